// Stand-in heater (WRF station): its settings (section "Heater" of appsettings.json / command line; code defaults here).
namespace FenlaRo.Heater;

public sealed class HeaterSettings
{
    /// <summary>The station's MAC, 12 hex digits (separators allowed); reported lower-case without separators.</summary>
    public string Mac { get; set; } = "5ccf7f0a1b2c";

    /// <summary>UDP port the SmartLinkUp datagrams arrive on (SmartLinkUpParameters.DefaultTargetPort); 0 picks a free one.</summary>
    public int UdpPort { get; set; } = 7001;

    /// <summary>UDP port the answer goes to (SmartLinkUpParameters.DefaultListeningPort).</summary>
    public int AnswerPort { get; set; } = 18266;

    /// <summary>HTTP port of the WRF interface (WrfHttpProvider.Port); 0 picks a free one.</summary>
    public int HttpPort { get; set; } = 8080;

    /// <summary>Base address of the cloud stand-in.</summary>
    public string CloudUrl { get; set; } = "http://127.0.0.1:5080/";

    /// <summary>Program only: stop when standard input ends (set false when started in the background).</summary>
    public bool StopOnStdinEnd { get; set; } = true;

    /// <summary>Where log lines go; null keeps quiet. Not a configuration value.</summary>
    public Action<string> Log { get; set; } = line => Console.WriteLine(line);
}
