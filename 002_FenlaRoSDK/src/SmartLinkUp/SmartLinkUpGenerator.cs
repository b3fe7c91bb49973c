using System.Collections.Generic;
using System.Linq;
using System.Net;
using FenlaRo.SmartLinkUp.Contracts;
using FenlaRo.SmartLinkUp.Helpers;

namespace FenlaRo.SmartLinkUp
{
    /// <summary>
    /// The ESP-Touch encoding: the guide code is four datagrams of 515, 514, 513 and 512 bytes; the
    /// datum code sends each data byte with its sequence index as three datagrams whose lengths are
    /// 40 + (crc high nibble &lt;&lt; 4 | data high nibble), 40 + 256 + index and
    /// 40 + (crc low nibble &lt;&lt; 4 | data low nibble), the crc being CRC-8 of data and index.
    /// The data are: total length, password length, SSID crc, BSSID crc, xor of all data, the host's
    /// IPv4 address, the password and, for a hidden network, the SSID.
    /// </summary>
    public class SmartLinkUpGenerator : ISmartLinkUpGenerator
    {
        private const int ExtraLength = 40;
        private const int ExtraHeadLength = 5;
        private static readonly int[] GuideCode = { 515, 514, 513, 512 };

        public SmartLinkUpGenerator(string ssid, string bssid, string password, string hostAddress, bool isSsidHidden)
        {
            var ssidBytes = ByteHelper.GetBytesByString(ssid);
            var passwordBytes = ByteHelper.GetBytesByString(password);
            var ipBytes = IPAddress.Parse(hostAddress).GetAddressBytes();

            var totalLength = (byte)(ExtraHeadLength + ipBytes.Length + passwordBytes.Length + ssidBytes.Length);
            var head = new[]
            {
                totalLength,
                (byte)passwordBytes.Length,
                ByteHelper.Crc8(ssidBytes),
                ByteHelper.Crc8(ByteHelper.ParseBssidBytes(bssid))
            };

            var totalXor = head.Concat(ipBytes).Concat(passwordBytes).Concat(ssidBytes).Aggregate((byte)0, (x, b) => (byte)(x ^ b));
            var data = new List<byte>(head) { totalXor };
            data.AddRange(ipBytes);
            data.AddRange(passwordBytes);
            if (isSsidHidden)
                data.AddRange(ssidBytes);

            GCBytesMatrix = GuideCode.Select(length => new byte[length]).ToArray();
            DCBytesMatrix = data.SelectMany((value, index) => DataCodeLengths(value, (byte)index))
                .Select(length => new byte[length]).ToArray();
        }

        public byte[][] GCBytesMatrix { get; }

        public byte[][] DCBytesMatrix { get; }

        private static IEnumerable<int> DataCodeLengths(byte value, byte index)
        {
            var crc = ByteHelper.Crc8(value, index);
            yield return ExtraLength + ((crc & 0xF0) | (value >> 4));
            yield return ExtraLength + 0x100 + index;
            yield return ExtraLength + (((crc & 0x0F) << 4) | (value & 0x0F));
        }
    }
}
