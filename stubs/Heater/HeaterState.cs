// Stand-in heater (WRF station): its one interface com.beha.heater, the introspect and the property values.
using System.Globalization;
using System.Text.Json.Nodes;

namespace FenlaRo.Heater;

public sealed class HeaterState
{
    public const string InterfaceName = "com.beha.heater";

    /// <summary>Name, access, AllJoyn signature, initial value (null = now).</summary>
    private static readonly (string Name, string Access, string Type, string Initial)[] Properties =
    {
        ("TargetTemperature", "readwrite", "d", "21"),
        ("OperatingMode", "readwrite", "i", "1"),
        ("ChildLock", "readwrite", "b", "false"),
        ("WeekProgram", "readwrite", "s", ""),
        ("RoomTemperature", "read", "d", "19.5"),
        ("Heating", "read", "b", "true"),
        ("WindowOpen", "read", "b", "false"),
        ("DefectiveSensor", "read", "b", "false"),
        ("ReceptionStrength", "read", "i", "80"),
        ("Battery", "read", "i", "100"),
        ("Reachable", "read", "b", "true"),
        ("LastUpdated", "read", "s", null),
    };

    private readonly Dictionary<string, string> _values = new();

    public HeaterState()
    {
        foreach (var p in Properties)
            _values[p.Name] = p.Initial ?? Now();
        Recompute();
    }

    public static JsonObject Introspect() => new()
    {
        ["interfaces"] = new JsonArray(new JsonObject
        {
            ["name"] = InterfaceName,
            ["secure"] = false,
            ["properties"] = new JsonArray(Properties.Select(p => (JsonNode)new JsonObject
            {
                ["name"] = p.Name, ["access"] = p.Access, ["type"] = p.Type,
            }).ToArray()),
            ["methods"] = new JsonArray(new JsonObject { ["name"] = "enable_notify" }),
        }),
    };

    /// <summary>All values: {"interfaces":[{"name":"com.beha.heater","properties":[{"name":..,"value":".."}]}]}.</summary>
    public JsonObject Data()
    {
        lock (_values)
            return new JsonObject
            {
                ["interfaces"] = new JsonArray(new JsonObject
                {
                    ["name"] = InterfaceName,
                    ["properties"] = new JsonArray(Properties.Select(p => (JsonNode)new JsonObject
                    {
                        ["name"] = p.Name, ["value"] = _values[p.Name],
                    }).ToArray()),
                }),
            };
    }

    public string Get(string name)
    {
        lock (_values)
            return _values.TryGetValue(name, out var v) ? v : null;
    }

    /// <summary>Sets any property (read-only ones too, as the station itself may); false if unknown or not of its type.</summary>
    public bool Set(string name, string value, bool writableOnly = false)
    {
        var p = Properties.FirstOrDefault(x => x.Name == name);
        if (p.Name == null || (writableOnly && p.Access == "read"))
            return false;
        var normalized = Normalize(p.Type, value);
        if (normalized == null)
            return false;
        lock (_values)
        {
            _values[name] = normalized;
            Recompute();
        }
        return true;
    }

    /// <summary>Applies a message from the cloud; returns log lines describing what was done.</summary>
    public List<string> Apply(JsonNode message)
    {
        var log = new List<string>();
        foreach (var iface in (message?["interfaces"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
        {
            var ifaceName = Text(iface["name"]);
            if (ifaceName != null && ifaceName != InterfaceName)
            {
                log.Add($"unknown interface {ifaceName} ignored");
                continue;
            }
            foreach (var prop in (iface["properties"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                string name = Text(prop["name"]), value = Text(prop["value"]);
                log.Add(Set(name, value, writableOnly: true) ? $"{name} = {Get(name)}" : $"write {name} = {value} refused");
            }
            foreach (var method in (iface["methods"] as JsonArray ?? new JsonArray()).OfType<JsonObject>())
            {
                var name = Text(method["name"]);
                log.Add(name == "enable_notify" ? "enable_notify called" : $"unknown method {name} ignored");
            }
        }
        lock (_values)
            Recompute();
        return log;
    }

    private void Recompute()
    {
        var target = double.Parse(_values["TargetTemperature"], CultureInfo.InvariantCulture);
        var room = double.Parse(_values["RoomTemperature"], CultureInfo.InvariantCulture);
        var mode = int.Parse(_values["OperatingMode"], CultureInfo.InvariantCulture);
        _values["Heating"] = target > room && mode != 0 ? "true" : "false";
        _values["LastUpdated"] = Now();
    }

    private static string Normalize(string type, string value)
    {
        value ??= "";
        switch (type)
        {
            case "d":
                return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)
                    ? d.ToString(CultureInfo.InvariantCulture) : null;
            case "i":
                return int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)
                    ? i.ToString(CultureInfo.InvariantCulture) : null;
            case "b":
                return bool.TryParse(value, out var b) ? (b ? "true" : "false") : value == "1" ? "true" : value == "0" ? "false" : null;
            default:
                return value;
        }
    }

    private static string Text(JsonNode node) =>
        node == null ? null : node.GetValueKind() == System.Text.Json.JsonValueKind.String ? node.GetValue<string>() : node.ToJsonString();

    private static string Now() => DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss.fff'Z'", CultureInfo.InvariantCulture);
}
