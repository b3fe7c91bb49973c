namespace FenlaRo.SmartLinkUp.Contracts
{
    /// <summary>
    /// Timings, ports and result layout of one SmartLinkUp run.
    /// </summary>
    public interface ISmartLinkUpParameters
    {
        long IntervalGuideCodeMilliseconds { get; }
        long IntervalDataCodeMilliseconds { get; }
        long TimeoutGuideCodeMilliseconds { get; }
        long TimeoutDataCodeMilliseconds { get; }
        long TimeoutTotalCodeMillisecond { get; }
        int WaitUdpTotalMilliseconds { get; set; }
        long WaitUdpSendingMilliseconds { get; }

        int SmartLinkUpResultOneLength { get; }
        int SmartLinkUpResultMacLength { get; }
        int SmartLinkUpResultIpLength { get; }
        int SmartLinkUpResultTotalLength { get; }

        int ListeningPort { get; }
        int TargetPort { get; }

        string GetTargetHostName();
    }

    /// <summary>
    /// Builds the guide-code and datum-code datagrams; each row's length is the value it carries.
    /// </summary>
    public interface ISmartLinkUpGenerator
    {
        byte[][] GCBytesMatrix { get; }
        byte[][] DCBytesMatrix { get; }
    }
}
