// Shared by the Facebook and PlayFab stand-ins: reads their JSON data files into the plain
// dictionaries and lists that the game's Facebook code casts the answers to.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

static class StandInData
{
    /// <summary>The file named by the variable, else the default beside the stand-ins; null when missing.</summary>
    internal static object Load(string variable, string defaultFile)
    {
        string path = Environment.GetEnvironmentVariable(variable) ?? Path.Combine(AppContext.BaseDirectory, defaultFile);
        if (!File.Exists(path) || new FileInfo(path).Length == 0) return null;
        using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path));
        return Plain(doc.RootElement);
    }

    static object Plain(JsonElement e) => e.ValueKind switch
    {
        JsonValueKind.Object => e.EnumerateObject().ToDictionary(p => p.Name, p => Plain(p.Value)),
        JsonValueKind.Array => e.EnumerateArray().Select(Plain).ToList(),
        JsonValueKind.String => e.GetString(),
        JsonValueKind.Number => e.GetInt64(),
        JsonValueKind.True => true,
        JsonValueKind.False => false,
        _ => null,
    };

    internal static Dictionary<string, object> Map(object o) => o as Dictionary<string, object> ?? new Dictionary<string, object>();
    internal static List<object> List(object o) => o as List<object> ?? new List<object>();
    internal static string Text(Dictionary<string, object> d, string key) => d.TryGetValue(key, out object v) ? v as string : null;
}
