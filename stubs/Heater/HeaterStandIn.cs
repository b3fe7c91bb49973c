// Stand-in heater (WRF station): the UDP SmartLinkUp answer, the HTTP WRF interface and the cloud calls.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace FenlaRo.Heater;

/// <summary>Starts a heater on 127.0.0.1; tests use this in-process, Program runs the same from the command line.</summary>
public static class HeaterStandIn
{
    public static async Task<HeaterHandle> StartAsync(HeaterSettings settings = null)
    {
        var handle = new HeaterHandle(settings ?? new HeaterSettings());
        await handle.StartAsync();
        return handle;
    }
}

/// <summary>A running heater: its actual ports, the token it registered, its values; stop with StopAsync/DisposeAsync.</summary>
public sealed class HeaterHandle : IAsyncDisposable
{
    /// <summary>A quiet gap this long between datagrams ends one SmartLinkUp run; the next run gets a fresh answer.</summary>
    public static readonly TimeSpan RunGap = TimeSpan.FromMilliseconds(1000);
    private const int AnswerRepeats = 3;
    private static readonly TimeSpan AnswerInterval = TimeSpan.FromMilliseconds(100);
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(10) };

    private readonly CancellationTokenSource _stop = new();
    private readonly SmartLinkDecoder _decoder = new();
    private UdpClient _udp;
    private Task _udpLoop;
    private WebApplication _web;

    internal HeaterHandle(HeaterSettings settings)
    {
        Settings = settings;
        Mac = new string((settings.Mac ?? "").Where(Uri.IsHexDigit).ToArray()).ToLowerInvariant();
        if (Mac.Length != 12)
            throw new ArgumentException($"Heater:Mac must have 12 hex digits, got '{settings.Mac}'");
        CloudUrl = new Uri(settings.CloudUrl.TrimEnd('/') + "/");
    }

    public HeaterSettings Settings { get; }
    public string Mac { get; }
    public Uri CloudUrl { get; }
    public HeaterState State { get; } = new();
    public int UdpPort { get; private set; }
    public int HttpPort { get; private set; }
    public string HttpUrl => $"http://127.0.0.1:{HttpPort}/";

    /// <summary>The token last registered with the cloud (null until linked).</summary>
    public string Token { get; private set; }
    /// <summary>Time zone and DST index passed with the token.</summary>
    public int TimeZone { get; private set; }
    public int Dst { get; private set; }
    /// <summary>Completes when the host is asked to stop (Ctrl-C / SIGTERM in a console run, or StopAsync).</summary>
    public Task Stopping { get; private set; } = Task.CompletedTask;

    internal async Task StartAsync()
    {
        _udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, Settings.UdpPort));
        UdpPort = ((IPEndPoint)_udp.Client.LocalEndPoint).Port;
        _udpLoop = Task.Run(UdpLoopAsync);

        var builder = WebApplication.CreateEmptyBuilder(new WebApplicationOptions { ApplicationName = typeof(HeaterHandle).Assembly.GetName().Name });
        builder.WebHost.UseKestrelCore().ConfigureKestrel(o => o.Listen(IPAddress.Loopback, Settings.HttpPort));
        builder.Services.AddRoutingCore();
        _web = builder.Build();
        _web.MapGet("/token", TokenAsync);
        _web.MapPost("/messages", MessagesAsync);
        var stopping = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        _web.Lifetime.ApplicationStopping.Register(() => stopping.TrySetResult());
        Stopping = stopping.Task;
        await _web.StartAsync();
        var address = _web.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        HttpPort = new Uri(address).Port;
        Log($"heater {Mac}: SmartLinkUp on udp://127.0.0.1:{UdpPort} (answers to port {Settings.AnswerPort}), WRF interface on {HttpUrl}, cloud {CloudUrl}");
    }

    public async Task StopAsync()
    {
        if (_stop.IsCancellationRequested)
            return;
        _stop.Cancel();
        _udp?.Dispose();
        if (_udpLoop != null)
            await _udpLoop;
        if (_web != null)
        {
            await _web.StopAsync();
            await _web.DisposeAsync();
        }
    }

    public async ValueTask DisposeAsync() => await StopAsync();

    // ---- UDP: SmartLinkUp ----

    private async Task UdpLoopAsync()
    {
        var last = DateTime.MinValue;
        var answered = false;
        while (!_stop.IsCancellationRequested)
        {
            UdpReceiveResult datagram;
            try
            {
                datagram = await _udp.ReceiveAsync(_stop.Token);
            }
            catch (Exception) when (_stop.IsCancellationRequested)
            {
                return;
            }
            catch (SocketException)
            {
                continue; // e.g. ICMP port unreachable from an earlier answer
            }

            var now = DateTime.UtcNow;
            if (now - last > RunGap)
            {
                _decoder.Reset(); // a new run
                answered = false;
            }
            last = now;
            if (answered)
                continue;

            var data = _decoder.Add(datagram.Buffer.Length);
            if (data == null)
                continue;
            answered = true;
            var to = IPAddress.IsLoopback(datagram.RemoteEndPoint.Address) ? datagram.RemoteEndPoint.Address : IPAddress.Loopback;
            Log($"SmartLinkUp decoded: total length {data.TotalLength}, password length {data.Password.Length}, phone {data.PhoneAddress}; answering {to}:{Settings.AnswerPort}");
            _ = AnswerAsync(data.TotalLength, new IPEndPoint(to, Settings.AnswerPort));
        }
    }

    private async Task AnswerAsync(byte totalLength, IPEndPoint to)
    {
        var answer = new byte[11];
        answer[0] = totalLength;
        Convert.FromHexString(Mac).CopyTo(answer, 1);
        IPAddress.Loopback.GetAddressBytes().CopyTo(answer, 7);
        try
        {
            for (var i = 0; i < AnswerRepeats && !_stop.IsCancellationRequested; i++)
            {
                if (i > 0)
                    await Task.Delay(AnswerInterval, _stop.Token);
                await _udp.SendAsync(answer, to, _stop.Token);
            }
        }
        catch (Exception ex) when (ex is OperationCanceledException or ObjectDisposedException or SocketException)
        {
            if (!_stop.IsCancellationRequested)
                Log("answer failed: " + ex.Message);
        }
    }

    // ---- HTTP: WRF interface ----

    private async Task TokenAsync(HttpContext ctx)
    {
        var token = ctx.Request.Query["token"].ToString();
        int.TryParse(ctx.Request.Query["tz"], out var tz);
        int.TryParse(ctx.Request.Query["dst"], out var dst);
        Log($"token received (tz {tz}, dst {dst}); registering with the cloud");
        var ok = !string.IsNullOrEmpty(token) && await RegisterAsync(token);
        if (ok)
        {
            Token = token;
            TimeZone = tz;
            Dst = dst;
        }
        await Write(ctx, new JsonObject { ["result"] = ok ? "OK" : "FAILED", ["mac"] = Mac });
    }

    private async Task MessagesAsync(HttpContext ctx)
    {
        JsonNode message;
        try
        {
            message = JsonNode.Parse(await new StreamReader(ctx.Request.Body, Encoding.UTF8).ReadToEndAsync());
        }
        catch (Exception)
        {
            await Write(ctx, new JsonObject { ["error"] = "invalid JSON" }, 400);
            return;
        }
        foreach (var line in State.Apply(message))
            Log("message: " + line);
        var token = Token;
        if (token != null)
            await PushDataAsync(token);
        await Write(ctx, new JsonObject());
    }

    // ---- cloud ----

    private async Task<bool> RegisterAsync(string token)
    {
        var body = new JsonObject
        {
            ["token"] = token,
            ["mac"] = Mac,
            ["introspect"] = HeaterState.Introspect(),
            ["data"] = State.Data(),
            ["callback"] = $"{HttpUrl}messages",
        };
        return await PostAsync("api/heaters/register", body, "registration");
    }

    private Task<bool> PushDataAsync(string token) =>
        PostAsync($"api/heaters/{Uri.EscapeDataString(token)}/data", State.Data(), "data");

    private async Task<bool> PostAsync(string path, JsonObject body, string what)
    {
        try
        {
            using var content = new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json");
            using var response = await Http.PostAsync(new Uri(CloudUrl, path), content, _stop.Token);
            Log($"{what} -> cloud answered {(int)response.StatusCode}");
            return response.IsSuccessStatusCode;
        }
        catch (Exception ex) when (ex is HttpRequestException or TaskCanceledException)
        {
            Log($"{what} -> cloud unreachable: {ex.Message}");
            return false;
        }
    }

    private static async Task Write(HttpContext ctx, JsonNode json, int status = 200)
    {
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = "application/json";
        await ctx.Response.WriteAsync(json.ToJsonString());
    }

    private void Log(string line) => Settings.Log?.Invoke("[heater] " + line);
}
