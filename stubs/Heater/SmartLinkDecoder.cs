// Stand-in heater (WRF station): decodes the SmartLinkUp (ESP-Touch) datum code from datagram lengths.
using System.Net;
using System.Text;

namespace FenlaRo.Heater;

/// <summary>What one SmartLinkUp run carried.</summary>
public sealed record LinkUpData(byte TotalLength, string Password, IPAddress PhoneAddress, byte SsidCrc, byte BssidCrc);

/// <summary>
/// Guide code lengths (512..515) are skipped; every datum is three lengths
/// 40 + (crcHigh&lt;&lt;4 | dataHigh), 40 + 256 + index, 40 + (crcLow&lt;&lt;4 | dataLow), with
/// crc = CRC-8 (reflected 0x8C, init 0) over (data, index). The data are: total length, password
/// length, SSID crc, BSSID crc, xor, 4 IPv4 bytes of the phone, the password (then a hidden SSID).
/// </summary>
public sealed class SmartLinkDecoder
{
    private const int Extra = 40;
    private readonly List<int> _window = new();
    private readonly Dictionary<int, byte> _data = new();

    public void Reset()
    {
        _window.Clear();
        _data.Clear();
    }

    /// <summary>Feeds one datagram length; returns the run's data once the head, the IP and the password are all in.</summary>
    public LinkUpData Add(int length)
    {
        if (length is >= 512 and <= 515 || length < Extra || length > Extra + 0x1FF)
            return null; // guide code or noise
        _window.Add(length);
        if (_window.Count < 3)
            return null;
        if (TryDecode(_window[0], _window[1], _window[2], out var index, out var value))
        {
            _window.Clear();
            if (_data.TryGetValue(index, out var old) && old != value)
                _data.Clear(); // another run's data: start over
            _data[index] = value;
            return Complete();
        }
        _window.RemoveAt(0);
        return null;
    }

    private static bool TryDecode(int l1, int l2, int l3, out int index, out byte value)
    {
        index = l2 - Extra - 0x100;
        value = 0;
        if (index is < 0 or > 0xFF || l1 - Extra is < 0 or > 0xFF || l3 - Extra is < 0 or > 0xFF)
            return false;
        int a = l1 - Extra, b = l3 - Extra;
        value = (byte)(((a & 0x0F) << 4) | (b & 0x0F));
        var crc = (byte)((a & 0xF0) | (b >> 4));
        return Crc8(value, (byte)index) == crc;
    }

    private LinkUpData Complete()
    {
        if (!_data.TryGetValue(0, out var total) || !_data.TryGetValue(1, out var passwordLength))
            return null;
        var needed = 9 + passwordLength;
        if (total < needed)
            return null;
        for (var i = 0; i < needed; i++)
            if (!_data.ContainsKey(i))
                return null;
        var password = Encoding.UTF8.GetString(Enumerable.Range(9, passwordLength).Select(i => _data[i]).ToArray());
        var ip = new IPAddress(new[] { _data[5], _data[6], _data[7], _data[8] });
        return new LinkUpData(total, password, ip, _data[2], _data[3]);
    }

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
