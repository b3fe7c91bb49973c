/*
 * Checks the link-up packet generator by decoding its data datagrams from their lengths and
 * comparing the result with values worked out by hand. It also checks the MAC and CRC helpers.
 */
using System.Linq;
using FenlaRo.SmartLinkUp;
using FenlaRo.SmartLinkUp.Helpers;
using Xunit;

namespace SmartHeater.Tests
{
    public class SmartLinkUpGeneratorTests
    {
        // Worked out by hand: the data are total length 5 + 4 + 4 + 2 = 15, password length 4, crc of
        // "ab" 0x47, crc of the BSSID 0xB8, their xor, 127.0.0.1 and "1234": 13 values, 3 datagrams each.
        [Fact]
        public void Generator_EncodesEachDataByteInThreeDatagrams()
        {
            var generator = new SmartLinkUpGenerator("ab", "00:11:22:33:44:55", "1234", "127.0.0.1", false);

            // There are four guide datagrams, with lengths running 515, 514, 513 and 512.
            Assert.Equal(new[] { 515, 514, 513, 512 }, generator.GCBytesMatrix.Select(d => d.Length));
            Assert.Equal(39, generator.DCBytesMatrix.Length);
            // CRC-8 of (15, 0) is 0x18: 40 + 0x10, 40 + 256 + 0, 40 + 0x8F.
            Assert.Equal(new[] { 56, 296, 183 }, generator.DCBytesMatrix.Take(3).Select(d => d.Length));

            // With the 40 offset removed, the low four bits of the first and third lengths are the
            // value's high and low nibble, and the second is 256 plus the value's index. At index
            // 0, 16 and 143 give 0 and 15, the total length.
            var lengths = generator.DCBytesMatrix.Select(d => d.Length - 40).ToArray();
            var decoded = Enumerable.Range(0, 13).Select(i => (lengths[3 * i] & 0x0F) << 4 | lengths[3 * i + 2] & 0x0F).ToArray();
            Assert.Equal(Enumerable.Range(0, 13), Enumerable.Range(0, 13).Select(i => lengths[3 * i + 1] - 256));
            // The xor also covers the SSID bytes 'a' and 'b', although the plain run sends no SSID
            // bytes among its 13 values.
            var xor = 15 ^ 4 ^ 0x47 ^ 0xB8 ^ 127 ^ 1 ^ '1' ^ '2' ^ '3' ^ '4' ^ 'a' ^ 'b';
            Assert.Equal(new[] { 15, 4, 0x47, 0xB8, xor, 127, 0, 0, 1, '1', '2', '3', '4' }, decoded);

            var hidden = new SmartLinkUpGenerator("ab", "00:11:22:33:44:55", "", "127.0.0.1", true);
            // With no password and hidden set, eleven values go out: the nine left once the four
            // password bytes are gone, plus two more.
            Assert.Equal(3 * (9 + 2), hidden.DCBytesMatrix.Length);
        }

        [Fact]
        public void ByteHelper_ReadsTheMacAndCrc()
        {
            // Six bytes read from offset 1 come out as lower-case hex without separators; the
            // bytes before and after them are ignored.
            Assert.Equal("0a1b2c3d4e5f", ByteHelper.ParseBssid(new byte[] { 11, 0x0A, 0x1B, 0x2C, 0x3D, 0x4E, 0x5F, 127, 0, 0, 1 }, 1, 6));
            // "123456789" is the usual CRC check input.
            Assert.Equal(0xA1, ByteHelper.Crc8(ByteHelper.GetBytesByString("123456789")));
        }
    }
}
