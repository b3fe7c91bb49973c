using System;
using System.Linq;
using System.Text;

namespace FenlaRo.SmartLinkUp.Helpers
{
    public static class ByteHelper
    {
        public static byte[] GetBytesByString(string value)
        {
            return Encoding.UTF8.GetBytes(value ?? "");
        }

        /// <summary>
        /// Reads count bytes from offset as a MAC in lower-case hex without separators.
        /// </summary>
        public static string ParseBssid(byte[] data, int offset, int count)
        {
            return string.Concat(data.Skip(offset).Take(count).Select(b => b.ToString("x2")));
        }

        /// <summary>
        /// "aa:bb:cc:dd:ee:ff" (or without separators) to its six bytes.
        /// </summary>
        public static byte[] ParseBssidBytes(string bssid)
        {
            var hex = (bssid ?? "").Replace(":", "").Replace("-", "");
            var bytes = new byte[hex.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
                bytes[i] = Convert.ToByte(hex.Substring(i * 2, 2), 16);
            return bytes;
        }

        /// <summary>
        /// CRC-8 with the reflected polynomial 0x8C and initial value 0.
        /// </summary>
        public static byte Crc8(params byte[] data)
        {
            byte crc = 0;
            foreach (var b in data)
            {
                crc ^= b;
                for (var bit = 0; bit < 8; bit++)
                    crc = (crc & 0x01) != 0 ? (byte)((crc >> 1) ^ 0x8C) : (byte)(crc >> 1);
            }
            return crc;
        }
    }
}
