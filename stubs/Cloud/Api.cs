// Stand-in of the FenlaRo cloud service: auth, REST, terms and heater routes.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;

namespace FenlaRo.Cloud;

public static class Api
{
    private static readonly HttpClient Forwarder = new() { Timeout = TimeSpan.FromSeconds(5) };

    public static void Map(WebApplication app)
    {
        var store = app.Services.GetRequiredService<Store>();
        var hub = app.Services.GetRequiredService<NotificationHub>();
        var settings = app.Services.GetRequiredService<CloudSettings>();

        // Bearer check for /api/ (except the heater routes, which use the device token) and /signalr.
        app.Use(async (ctx, next) =>
        {
            var path = ctx.Request.Path;
            if ((path.StartsWithSegments("/api") && !path.StartsWithSegments("/api/heaters")) || path.StartsWithSegments("/signalr"))
            {
                User user;
                lock (store.Sync) user = store.UserForToken(BearerToken(ctx));
                if (user == null)
                {
                    await Write(ctx, new JsonObject { ["error"] = "unauthorized" }, 401);
                    return;
                }
                ctx.Items[typeof(User)] = user;
            }
            await next();
        });

        // ---- auth ----
        app.MapPost("/auth/token", async ctx =>
        {
            var body = await ReadJson(ctx);
            var name = Store.Text(body?["name"]);
            if (string.IsNullOrWhiteSpace(name)) { await Write(ctx, new JsonObject { ["error"] = "name required" }, 400); return; }
            var email = Store.Text(body["email"]);
            JsonObject result;
            lock (store.Sync)
            {
                var (token, user) = store.IssueToken(name, string.IsNullOrWhiteSpace(email) ? null : email);
                result = new JsonObject { ["token"] = token, ["name"] = user.Name, ["email"] = user.Email };
            }
            await Write(ctx, result);
        });
        app.MapGet("/auth/verify", async ctx =>
        {
            User user;
            lock (store.Sync) user = store.UserForToken(BearerToken(ctx));
            if (user == null) await Write(ctx, new JsonObject { ["error"] = "unauthorized" }, 401);
            else await Write(ctx, new JsonObject { ["name"] = user.Name, ["email"] = user.Email });
        });

        // ---- devices (DeviceClient, base /api/) ----
        app.MapGet("/api/devices", async ctx =>
        {
            JsonArray list;
            lock (store.Sync)
                list = new JsonArray(store.Devices.Values.Where(d => d.Owner == UserOf(ctx).Name)
                    .Select(d => (JsonNode)Store.ToJson(d)).ToArray());
            await Write(ctx, list);
        });
        app.MapPut("/api/devices/{**name}", async (HttpContext ctx, string name) =>
        {
            JsonObject result;
            lock (store.Sync) result = Store.ToJson(store.CreateDevice(UserOf(ctx).Name, name));
            await Write(ctx, result);
        });
        app.MapDelete("/api/devices/{id:int}", async (HttpContext ctx, int id) =>
        {
            bool found;
            lock (store.Sync)
            {
                var device = store.FindDevice(UserOf(ctx).Name, id);
                if (found = device != null) store.DeleteDevice(device);
            }
            await Done(ctx, found);
        });
        app.MapGet("/api/devices/{id:int}", async (HttpContext ctx, int id) =>
        {
            JsonObject result = null;
            lock (store.Sync)
            {
                var d = store.FindDevice(UserOf(ctx).Name, id);
                if (d != null)
                    result = new JsonObject
                    {
                        ["user_device"] = Store.ToJson(d), ["data"] = d.Data.DeepClone(), ["introspect"] = d.Introspect.DeepClone(),
                    };
            }
            await Write(ctx, result ?? NotFound, result == null ? 404 : 200);
        });
        app.MapPost("/api/devices/{id:int}", async (HttpContext ctx, int id) =>
        {
            var data = (await ReadJson(ctx))?["data"];
            if (data is not JsonObject) { await Write(ctx, new JsonObject { ["error"] = "data object required" }, 400); return; }
            string callback;
            lock (store.Sync)
            {
                var d = store.FindDevice(UserOf(ctx).Name, id);
                if (d == null) callback = null;
                else
                {
                    Store.MergeData(d, data, DateTime.UtcNow);
                    hub.Notify(d);
                    callback = d.Callback ?? "";
                }
            }
            if (callback == null) { await Write(ctx, NotFound, 404); return; }
            await ForwardAsync(callback, data, app.Logger);
            await Write(ctx, new JsonObject());
        });
        app.MapPost("/api/v2/devices/{id:int}", async (HttpContext ctx, int id) =>
        {
            var name = Store.Text((await ReadJson(ctx))?["Name"]);
            bool found;
            lock (store.Sync)
            {
                var d = store.FindDevice(UserOf(ctx).Name, id);
                if (found = d != null && name != null) d.Name = name;
            }
            await Done(ctx, found);
        });

        // ---- account ----
        app.MapGet("/api/account/email", async ctx => await Write(ctx, JsonValue.Create(UserOf(ctx).Email)));

        // ---- groups (GroupClient, base /api/v1/) ----
        app.MapGet("/api/v1/groups", async ctx =>
        {
            JsonArray list;
            lock (store.Sync)
                list = new JsonArray(store.Groups.Values.Where(g => g.Owner == UserOf(ctx).Name)
                    .Select(g => (JsonNode)Store.ToJson(g)).ToArray());
            await Write(ctx, list);
        });
        app.MapPut("/api/v1/groups", async ctx =>
        {
            var body = await ReadJson(ctx);
            JsonObject result;
            lock (store.Sync)
            {
                var parent = ParentOf(store, ctx, body);
                result = Store.ToJson(store.CreateGroup(UserOf(ctx).Name, Store.Text(body?["name"]) ?? "", parent));
            }
            await Write(ctx, result);
        });
        app.MapPost("/api/v1/groups/{id:int}", async (HttpContext ctx, int id) =>
        {
            var body = await ReadJson(ctx);
            bool found;
            lock (store.Sync)
            {
                var g = store.FindGroup(UserOf(ctx).Name, id);
                if (found = g != null)
                {
                    g.Name = Store.Text(body?["name"]) ?? g.Name;
                    var parent = ParentOf(store, ctx, body);
                    g.ParentId = parent == g.Id ? g.ParentId : parent;
                }
            }
            await Done(ctx, found);
        });
        app.MapDelete("/api/v1/groups/{id:int}", async (HttpContext ctx, int id) =>
        {
            bool found;
            lock (store.Sync)
            {
                var g = store.FindGroup(UserOf(ctx).Name, id);
                if (found = g != null) store.DeleteGroup(g);
            }
            await Done(ctx, found);
        });
        app.MapPut("/api/v1/groups/{gid:int}/devices/{did:int}", async (HttpContext ctx, int gid, int did) =>
        {
            bool found;
            lock (store.Sync)
            {
                var g = store.FindGroup(UserOf(ctx).Name, gid);
                if (found = g != null && store.FindDevice(UserOf(ctx).Name, did) != null)
                {
                    foreach (var other in store.Groups.Values) other.Devices.Remove(did);
                    g.Devices.Add(did);
                }
            }
            await Done(ctx, found);
        });
        app.MapDelete("/api/v1/groups/{gid:int}/devices/{did:int}", async (HttpContext ctx, int gid, int did) =>
        {
            bool found;
            lock (store.Sync)
            {
                var g = store.FindGroup(UserOf(ctx).Name, gid);
                if (found = g != null) g.Devices.Remove(did);
            }
            await Done(ctx, found);
        });

        // ---- time series (TimeSeriesClient, base /api/v1/) ----
        app.MapGet("/api/v1/timeseries", async ctx =>
        {
            var q = ctx.Request.Query;
            if (!int.TryParse(q["deviceId"], out var id) || !TryTime(q["fromTime"], out var from) || !TryTime(q["toTime"], out var to))
            {
                await Write(ctx, new JsonObject { ["error"] = "deviceId, fromTime and toTime required" }, 400);
                return;
            }
            string iface = q["interfaceName"], prop = q["propertyName"];
            List<Sample> samples;
            lock (store.Sync)
            {
                var d = store.FindDevice(UserOf(ctx).Name, id);
                samples = d?.Series.Where(s => s.Interface == iface && s.Property == prop
                                               && s.Time >= from && s.Time < to.AddSeconds(1)).ToList();
            }
            if (samples == null) { await Write(ctx, NotFound, 404); return; }
            var baseTime = samples.Count > 0 ? samples[0].Time : from;
            baseTime = new DateTime(baseTime.Ticks - baseTime.Ticks % TimeSpan.TicksPerMillisecond, DateTimeKind.Utc);
            await Write(ctx, new JsonObject
            {
                ["time"] = Store.Iso(baseTime),
                ["values"] = new JsonArray(samples.Select(s => (JsonNode)s.Value).ToArray()),
                ["offsetMillis"] = new JsonArray(samples.Select(s => (JsonNode)(int)(s.Time - baseTime).TotalMilliseconds).ToArray()),
            });
        });

        // ---- terms (TermsService, base /api/v1/terms/) ----
        app.MapGet("/api/v1/terms/{appId}", async ctx => await Write(ctx, new JsonObject
        {
            ["version"] = settings.Terms.Version,
            ["terms"] = new JsonObject { ["encodedDoc"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(settings.Terms.Text ?? "")) },
            ["privacyPolicy"] = new JsonObject { ["encodedDoc"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(settings.Terms.PrivacyPolicy ?? "")) },
        }));
        app.MapPost("/api/v1/terms/agreement/{appId}/check", async (HttpContext ctx, string appId) =>
        {
            var version = Store.Text((await ReadJson(ctx))?["version"]) ?? settings.Terms.Version;
            bool accepted;
            lock (store.Sync) accepted = UserOf(ctx).AcceptedTerms.TryGetValue(appId, out var v) && v == version;
            await Write(ctx, accepted ? new JsonObject { ["accepted"] = true } : new JsonObject { ["accepted"] = false }, accepted ? 200 : 403);
        });
        foreach (var answer in new[] { "accept", "reject" })
            app.MapPut("/api/v1/terms/agreement/{appId}/" + answer, async (HttpContext ctx, string appId) =>
            {
                var version = Store.Text((await ReadJson(ctx))?["version"]) ?? settings.Terms.Version;
                lock (store.Sync)
                {
                    if (answer == "accept") UserOf(ctx).AcceptedTerms[appId] = version;
                    else UserOf(ctx).AcceptedTerms.Remove(appId);
                }
                await Write(ctx, new JsonObject());
            });

        // ---- heater routes (device token, no bearer) ----
        app.MapPost("/api/heaters/register", async ctx =>
        {
            var body = await ReadJson(ctx);
            var token = Store.Text(body?["token"]);
            JsonObject result = null;
            lock (store.Sync)
            {
                var d = token == null ? null : store.DeviceByToken(token);
                if (d != null)
                {
                    d.State = 1;
                    d.Uid = Store.Text(body["mac"]);
                    d.Introspect = body["introspect"]?.DeepClone() as JsonObject ?? Store.EmptyInterfaces();
                    d.Callback = Store.Text(body["callback"]);
                    Store.ReplaceData(d, body["data"], DateTime.UtcNow);
                    hub.Notify(d);
                    result = Store.ToJson(d);
                }
            }
            await Write(ctx, result ?? NotFound, result == null ? 404 : 200);
        });
        app.MapPost("/api/heaters/{token}/data", async (HttpContext ctx, string token) =>
        {
            var data = await ReadJson(ctx);
            bool found;
            lock (store.Sync)
            {
                var d = store.DeviceByToken(token);
                if (found = d != null)
                {
                    Store.MergeData(d, data, DateTime.UtcNow);
                    hub.Notify(d);
                }
            }
            await Done(ctx, found);
        });
    }

    private static JsonObject NotFound => new() { ["error"] = "not found" };

    /// <summary>{} when the thing was found, else 404.</summary>
    private static Task Done(HttpContext ctx, bool found) => found ? Write(ctx, new JsonObject()) : Write(ctx, NotFound, 404);

    public static User UserOf(HttpContext ctx) => (User)ctx.Items[typeof(User)];

    public static string BearerToken(HttpContext ctx)
    {
        string header = ctx.Request.Headers.Authorization;
        return header != null && header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : null;
    }

    /// <summary>Reads the body as JSON whatever the content type (the SDK posts text/json or text/plain); null if empty or invalid.</summary>
    public static async Task<JsonNode> ReadJson(HttpContext ctx)
    {
        using var reader = new StreamReader(ctx.Request.Body, Encoding.UTF8);
        var text = await reader.ReadToEndAsync(ctx.RequestAborted);
        try { return string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text); }
        catch (System.Text.Json.JsonException) { return null; }
    }

    public static async Task Write(HttpContext ctx, JsonNode body, int status = 200)
    {
        ctx.Response.StatusCode = status;
        ctx.Response.ContentType = "application/json; charset=utf-8";
        await ctx.Response.WriteAsync(body?.ToJsonString(Store.Json) ?? "null", ctx.RequestAborted);
    }

    private static int? ParentOf(Store store, HttpContext ctx, JsonNode body) =>
        int.TryParse(Store.Text(body?["parentId"]), out var p) && store.FindGroup(UserOf(ctx).Name, p) != null ? p : null;

    private static bool TryTime(string text, out DateTime time) =>
        DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out time);

    /// <summary>Best-effort POST of the written data to the heater's callback (loopback only).</summary>
    private static async Task ForwardAsync(string callback, JsonNode data, ILogger logger)
    {
        if (!Uri.TryCreate(callback, UriKind.Absolute, out var uri) || !uri.IsLoopback) return;
        try
        {
            using var content = new StringContent(data.ToJsonString(Store.Json), Encoding.UTF8, "application/json");
            using var response = await Forwarder.PostAsync(uri, content);
        }
        catch (Exception ex)
        {
            logger.LogWarning("Forwarding to heater callback {Callback} failed: {Message}", callback, ex.Message);
        }
    }
}
