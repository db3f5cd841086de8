// Stand-in for the JSONObject library (Defective Studios style, global namespace): parse, read, add fields, print.
// Written from the project's calls; kept on System.Text.Json nodes.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

public class JSONObject
{
    static readonly JsonSerializerOptions printOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    JsonNode node;

    public JSONObject()
    {
        node = new JsonObject();
    }

    public JSONObject(string str, int maxDepth = -1)
    {
        try
        {
            node = string.IsNullOrWhiteSpace(str) ? null : JsonNode.Parse(str);
        }
        catch (JsonException)
        {
            node = null;
        }
    }

    JSONObject(JsonNode node)
    {
        this.node = node;
    }

    public bool IsArray => node is JsonArray;

    public List<JSONObject> list
    {
        get
        {
            // Each element is a fresh copy, so changing it never reaches this object, unlike the
            // library, whose list holds the stored children themselves.
            if (node is JsonArray a) return a.Select(n => new JSONObject(n?.DeepClone())).ToList();
            if (node is JsonObject o) return o.Select(p => new JSONObject(p.Value?.DeepClone())).ToList();
            return new List<JSONObject>();
        }
    }

    public bool HasField(string name)
    {
        return node is JsonObject o && o.ContainsKey(name);
    }

    public JSONObject GetField(string name)
    {
        // Gives a copy of the child, unlike the library, which returns the stored child object, so
        // edits to the result do not reach this object here.
        if (node is JsonObject o && o.TryGetPropertyValue(name, out JsonNode child)) return new JSONObject(child?.DeepClone());
        return null;
    }

    bool TryValue(string name, out JsonNode value)
    {
        value = null;
        return node is JsonObject o && o.TryGetPropertyValue(name, out value) && value != null;
    }

    public bool GetField(out string field, string name, string fallback)
    {
        field = fallback;
        if (!TryValue(name, out JsonNode v)) return false;
        field = v is JsonValue jv && jv.TryGetValue(out string s) ? s : v.ToJsonString(printOptions);
        return true;
    }

    public bool GetField(out int field, string name, int fallback)
    {
        field = fallback;
        if (!TryValue(name, out JsonNode v) || !double.TryParse(Text(v), NumberStyles.Float, CultureInfo.InvariantCulture, out double d)) return false;
        field = (int)d;
        return true;
    }

    public bool GetField(out bool field, string name, bool fallback)
    {
        field = fallback;
        if (!TryValue(name, out JsonNode v) || !bool.TryParse(Text(v), out bool b)) return false;
        field = b;
        return true;
    }

    static string Text(JsonNode v)
    {
        return v is JsonValue jv && jv.TryGetValue(out string s) ? s : v.ToJsonString(printOptions);
    }

    JsonObject Fields()
    {
        if (!(node is JsonObject))
        {
            node = new JsonObject();
        }
        return (JsonObject)node;
    }

    public void AddField(string name, JSONObject obj)
    {
        Fields()[name] = obj == null || obj.node == null ? null : obj.node.DeepClone();
    }

    public void AddField(string name, string val) { Fields()[name] = val; }
    public void AddField(string name, int val) { Fields()[name] = val; }

    public override string ToString()
    {
        return node == null ? "null" : node.ToJsonString(printOptions);
    }
}
