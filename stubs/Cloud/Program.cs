// Stand-in of the FenlaRo cloud service: entry point and app construction (also used in-process by tests).
namespace FenlaRo.Cloud;

internal static class Program
{
    public static Task Main(string[] args) => CloudStandIn.Build(args).RunAsync();
}

/// <summary>Builds and starts the stand-in; tests call <see cref="StartAsync"/> and read the address from app.Urls.</summary>
public static class CloudStandIn
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    public static async Task<WebApplication> StartAsync(string url = "http://127.0.0.1:0")
    {
        var app = Build(new[] { "--urls", url });
        await app.StartAsync();
        return app;
    }

    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ApplicationName = typeof(CloudStandIn).Assembly.GetName().Name,
            // appsettings.json is copied next to the assembly; this works whatever the working directory.
            ContentRootPath = AppContext.BaseDirectory,
        });
        if (string.IsNullOrEmpty(builder.Configuration["Urls"]))
            builder.WebHost.UseUrls(DefaultUrl);
        builder.Logging.AddFilter("Microsoft", LogLevel.Warning);
        builder.Logging.AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);

        // Code defaults live in CloudSettings; configuration only overrides them.
        var settings = new CloudSettings();
        builder.Configuration.Bind(settings);
        builder.Services.AddSingleton(settings);
        builder.Services.AddSingleton<Store>();
        builder.Services.AddSingleton<NotificationHub>();

        var app = builder.Build();
        Api.Map(app);
        app.Services.GetRequiredService<NotificationHub>().Map(app);
        return app;
    }
}

public sealed class CloudSettings
{
    public string ProductKey { get; set; } = "SmartHeater";
    public double PollTimeoutSeconds { get; set; } = 5;
    public List<UserEntry> Users { get; set; } = new();
    public TermsSettings Terms { get; set; } = new();
}

public sealed class UserEntry
{
    public string Name { get; set; }
    public string Email { get; set; }
}

public sealed class TermsSettings
{
    public string Version { get; set; } = "1";
    public string Text { get; set; } = "FenlaRo terms and conditions (stand-in).";
    public string PrivacyPolicy { get; set; } = "FenlaRo privacy policy (stand-in).";
}
