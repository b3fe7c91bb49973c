using FenlaRo.SmartLinkUp.Contracts;

namespace FenlaRo.SmartLinkUp
{
    public class SmartLinkUpParameters : ISmartLinkUpParameters
    {
        /// <summary>
        /// Settings read by every new run: where the datagrams go and where the answer comes in.
        /// On a phone the target is the Wi-Fi broadcast address.
        /// </summary>
        public static string TargetHostName = "255.255.255.255";
        public static int DefaultTargetPort = 7001;
        public static int DefaultListeningPort = 18266;

        public SmartLinkUpParameters()
        {
            WaitUdpTotalMilliseconds = 45000;
        }

        public long IntervalGuideCodeMilliseconds => 8;
        public long IntervalDataCodeMilliseconds => 8;
        public long TimeoutGuideCodeMilliseconds => 2000;
        public long TimeoutDataCodeMilliseconds => 4000;
        public long TimeoutTotalCodeMillisecond => TimeoutGuideCodeMilliseconds + TimeoutDataCodeMilliseconds;

        /// <summary>
        /// The broadcast stops after this time when no heater answered.
        /// </summary>
        public int WaitUdpTotalMilliseconds { get; set; }
        public long WaitUdpSendingMilliseconds => WaitUdpTotalMilliseconds;

        public int SmartLinkUpResultOneLength => 1;
        public int SmartLinkUpResultMacLength => 6;
        public int SmartLinkUpResultIpLength => 4;
        public int SmartLinkUpResultTotalLength => SmartLinkUpResultOneLength + SmartLinkUpResultMacLength + SmartLinkUpResultIpLength;

        public int ListeningPort { get; } = DefaultListeningPort;
        public int TargetPort { get; } = DefaultTargetPort;

        public string GetTargetHostName()
        {
            return TargetHostName;
        }
    }
}
