// Stand-in of the FenlaRo cloud service: hand-written SignalR 2 endpoint (/signalr) serving NotificationHub.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.Json.Nodes;
using System.Threading.Channels;
using Microsoft.AspNetCore.Http.Features;

namespace FenlaRo.Cloud;

/// <summary>
/// The classic ASP.NET SignalR 2 wire protocol (negotiate, connect, reconnect, start, send, poll, abort, ping)
/// for the longPolling and serverSentEvents transports, with one hub: NotificationHub.
/// Clients call SubscribeDevice(id) / UnsubscribeDevice(id); the server calls Notify(userDeviceId, dataJson).
/// </summary>
public sealed class NotificationHub
{
    private const string HubName = "NotificationHub";
    private static readonly TimeSpan IdleLimit = TimeSpan.FromMinutes(1);
    private static readonly TimeSpan StreamKeepAlive = TimeSpan.FromSeconds(10);

    private readonly ConcurrentDictionary<string, Connection> _connections = new();
    private readonly Store _store;
    private readonly CloudSettings _settings;
    private readonly IHostApplicationLifetime _lifetime;

    private sealed class Connection
    {
        public string Id, Token, User;
        public readonly HashSet<int> Devices = new();
        public readonly Channel<string> Queue = Channel.CreateUnbounded<string>();
        public readonly CancellationTokenSource Aborted = new();
        public long Cursor;
        public int Active;
        public DateTime LastSeen = DateTime.UtcNow;
    }

    public NotificationHub(Store store, CloudSettings settings, IHostApplicationLifetime lifetime)
    {
        _store = store;
        _settings = settings;
        _lifetime = lifetime;
    }

    /// <summary>Queues Notify(id, data) for the owner's connections subscribed to the device.</summary>
    public void Notify(Device device)
    {
        var message = new JsonObject
        {
            ["H"] = HubName,
            ["M"] = "Notify",
            ["A"] = new JsonArray(device.Id.ToString(CultureInfo.InvariantCulture), device.Data.ToJsonString(Store.Json)),
        }.ToJsonString(Store.Json);
        foreach (var c in _connections.Values)
        {
            if (c.Active == 0 && DateTime.UtcNow - c.LastSeen > IdleLimit) { Drop(c); continue; }
            bool subscribed;
            lock (c.Devices) subscribed = c.User == device.Owner && c.Devices.Contains(device.Id);
            if (subscribed) c.Queue.Writer.TryWrite(message);
        }
    }

    /// <summary>
    /// HubConnection(url) appends "signalr" to the URL it is given (useDefaultUrl), so the SDK's
    /// HubConnection(base + "signalr") requests /signalr/signalr/...; both prefixes are served.
    /// </summary>
    public void Map(WebApplication app)
    {
        app.Map("/signalr/{action}", Handle);
        app.Map("/signalr/signalr/{action}", Handle);
    }

    private async Task Handle(HttpContext ctx, string action)
    {
        var user = Api.UserOf(ctx);
        var query = ctx.Request.Query;
        switch (action)
        {
            case "negotiate":
                await Negotiate(ctx, user, query["clientProtocol"]);
                return;
            case "ping":
                await Api.Write(ctx, new JsonObject { ["Response"] = "pong" });
                return;
        }

        if (!_connections.TryGetValue(query["connectionToken"].ToString(), out var c) || c.User != user.Name)
        {
            await Api.Write(ctx, new JsonObject { ["error"] = "Unrecognized connection token." }, 400);
            return;
        }
        c.LastSeen = DateTime.UtcNow;
        string transport = query["transport"];

        switch (action)
        {
            case "connect" or "reconnect" when transport == "serverSentEvents":
                await Stream(ctx, c);
                break;
            case "connect" when transport == "longPolling":
                await Api.Write(ctx, JsonNode.Parse(Batch(c, initialized: true)));
                break;
            case "reconnect" or "poll" when transport == "longPolling":
                await Poll(ctx, c);
                break;
            case "start":
                await Api.Write(ctx, new JsonObject { ["Response"] = "started" });
                break;
            case "send":
                await Send(ctx, c);
                break;
            case "abort":
                Drop(c);
                ctx.Response.StatusCode = 200;
                break;
            default:
                await Api.Write(ctx, new JsonObject { ["error"] = $"Unsupported request '{action}' for transport '{transport}'." }, 400);
                break;
        }
    }

    private async Task Negotiate(HttpContext ctx, User user, string clientProtocol)
    {
        foreach (var stale in _connections.Values.Where(c => c.Active == 0 && DateTime.UtcNow - c.LastSeen > IdleLimit))
            Drop(stale);
        var c = new Connection { Id = Guid.NewGuid().ToString(), Token = Store.NewToken(), User = user.Name };
        _connections[c.Token] = c;
        await Api.Write(ctx, new JsonObject
        {
            ["Url"] = ctx.Request.PathBase + ctx.Request.Path.Value![..^"/negotiate".Length],
            ["ConnectionToken"] = c.Token,
            ["ConnectionId"] = c.Id,
            ["KeepAliveTimeout"] = null,
            ["DisconnectTimeout"] = 30.0,
            ["ConnectionTimeout"] = _settings.PollTimeoutSeconds,
            ["TryWebSockets"] = false,
            // The client insists on getting back the version it asked for.
            ["ProtocolVersion"] = string.IsNullOrEmpty(clientProtocol) ? "1.5" : clientProtocol,
            ["TransportConnectTimeout"] = 5.0,
            ["LongPollDelay"] = 0.0,
        });
    }

    /// <summary>Long poll: returns as soon as something is queued, else after PollTimeoutSeconds or on shutdown.</summary>
    private async Task Poll(HttpContext ctx, Connection c)
    {
        Interlocked.Increment(ref c.Active);
        try
        {
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(ctx.RequestAborted, _lifetime.ApplicationStopping, c.Aborted.Token);
            cts.CancelAfter(TimeSpan.FromSeconds(_settings.PollTimeoutSeconds));
            try { await c.Queue.Reader.WaitToReadAsync(cts.Token); }
            catch (OperationCanceledException) { }
            if (ctx.RequestAborted.IsCancellationRequested) return;
            await Api.Write(ctx, JsonNode.Parse(Batch(c, initialized: false)));
        }
        finally
        {
            Interlocked.Decrement(ref c.Active);
            c.LastSeen = DateTime.UtcNow;
        }
    }

    /// <summary>Server-sent events: "initialized", the init message, then batches (or "{}" keep-alives) until closed.</summary>
    private async Task Stream(HttpContext ctx, Connection c)
    {
        Interlocked.Increment(ref c.Active);
        try
        {
            using var cts = CancellationTokenSource.CreateLinkedTokenSource(ctx.RequestAborted, _lifetime.ApplicationStopping, c.Aborted.Token);
            ctx.Response.ContentType = "text/event-stream";
            ctx.Response.Headers.CacheControl = "no-cache";
            ctx.Features.Get<IHttpResponseBodyFeature>()?.DisableBuffering();
            await Event(ctx, "initialized", cts.Token);
            await Event(ctx, Batch(c, initialized: true), cts.Token);
            while (!cts.IsCancellationRequested)
            {
                using var wait = CancellationTokenSource.CreateLinkedTokenSource(cts.Token);
                wait.CancelAfter(StreamKeepAlive);
                var ready = false;
                try { ready = await c.Queue.Reader.WaitToReadAsync(wait.Token); }
                catch (OperationCanceledException) { }
                if (cts.IsCancellationRequested || (!ready && !wait.IsCancellationRequested)) break;
                await Event(ctx, ready ? Batch(c, initialized: false) : "{}", cts.Token);
            }
        }
        catch (Exception ex) when (ex is OperationCanceledException or IOException) { }
        finally
        {
            Interlocked.Decrement(ref c.Active);
            c.LastSeen = DateTime.UtcNow;
        }
    }

    private static async Task Event(HttpContext ctx, string data, CancellationToken token)
    {
        await ctx.Response.WriteAsync("data: " + data + "\n\n", token);
        await ctx.Response.Body.FlushAsync(token);
    }

    /// <summary>Takes everything queued: {"C":cursor,("S":1,)"M":[...]}.</summary>
    private static string Batch(Connection c, bool initialized)
    {
        var messages = new List<string>();
        while (c.Queue.Reader.TryRead(out var m)) messages.Add(m);
        var cursor = messages.Count > 0 ? Interlocked.Increment(ref c.Cursor) : Interlocked.Read(ref c.Cursor);
        return "{\"C\":\"" + cursor + "\"" + (initialized ? ",\"S\":1" : "") + ",\"M\":[" + string.Join(",", messages) + "]}";
    }

    /// <summary>Hub invocation {"H":hub,"M":method,"A":[args],"I":id} → {"I":id} or {"I":id,"E":error}.</summary>
    private async Task Send(HttpContext ctx, Connection c)
    {
        string data;
        if (ctx.Request.HasFormContentType) data = (await ctx.Request.ReadFormAsync(ctx.RequestAborted))["data"];
        else
        {
            using var reader = new StreamReader(ctx.Request.Body);
            data = await reader.ReadToEndAsync(ctx.RequestAborted);
            if (data.StartsWith("data=", StringComparison.Ordinal)) data = Uri.UnescapeDataString(data[5..].Replace('+', ' '));
        }
        JsonNode invocation;
        try { invocation = JsonNode.Parse(data ?? ""); }
        catch (System.Text.Json.JsonException) { invocation = null; }

        var reply = new JsonObject { ["I"] = Store.Text(invocation?["I"]) };
        string hub = Store.Text(invocation?["H"]), method = Store.Text(invocation?["M"]);
        var args = invocation?["A"] as JsonArray;
        var subscribe = string.Equals(method, "SubscribeDevice", StringComparison.OrdinalIgnoreCase);
        var unsubscribe = string.Equals(method, "UnsubscribeDevice", StringComparison.OrdinalIgnoreCase);
        if (!string.Equals(hub, HubName, StringComparison.OrdinalIgnoreCase))
            reply["E"] = $"'{hub}' Hub could not be resolved.";
        else if (!subscribe && !unsubscribe)
            reply["E"] = $"'{method}' method could not be resolved.";
        else if (args is not { Count: 1 } || !int.TryParse(Store.Text(args[0]), NumberStyles.Integer, CultureInfo.InvariantCulture, out var deviceId))
            reply["E"] = $"'{method}' expects one device id.";
        else
        {
            bool owned;
            lock (_store.Sync) owned = _store.FindDevice(c.User, deviceId) != null;
            lock (c.Devices)
            {
                if (unsubscribe) c.Devices.Remove(deviceId);
                else if (owned) c.Devices.Add(deviceId);
            }
        }
        await Api.Write(ctx, reply);
    }

    private void Drop(Connection c)
    {
        if (!_connections.TryRemove(c.Token, out _)) return;
        c.Queue.Writer.TryComplete();
        c.Aborted.Cancel();
    }
}
