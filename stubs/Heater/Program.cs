// Stand-in heater (WRF station): entry point; runs until Ctrl-C or the end of standard input.
using Microsoft.Extensions.Configuration;

namespace FenlaRo.Heater;

internal static class Program
{
    public static async Task Main(string[] args)
    {
        var settings = new HeaterSettings();
        new ConfigurationBuilder()
            .AddJsonFile(Path.Combine(AppContext.BaseDirectory, "heater.appsettings.json"), optional: true)
            .AddCommandLine(args)
            .Build()
            .GetSection("Heater")
            .Bind(settings);

        await using var heater = await HeaterStandIn.StartAsync(settings);
        // The host's console lifetime turns Ctrl-C and SIGTERM into Stopping.
        var stdinEnd = settings.StopOnStdinEnd
            ? Task.Run(async () => { while (await Console.In.ReadLineAsync() != null) { } })
            : Task.Delay(Timeout.Infinite);
        Console.WriteLine("[heater] running; Ctrl-C" + (settings.StopOnStdinEnd ? " or end of input" : "") + " stops it");
        await Task.WhenAny(heater.Stopping, stdinEnd);
        Console.WriteLine("[heater] stopping");
    }
}
