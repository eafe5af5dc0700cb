// Replacement for the JSONObject library (outside code): a live view of a Newtonsoft.Json document.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    private JToken token;

    /// <summary>A null value until AddField makes it an object.</summary>
    public JSONObject()
    {
        token = JValue.CreateNull();
    }

    public JSONObject(string str)
    {
        using (var reader = new JsonTextReader(new StringReader(str)) { DateParseHandling = DateParseHandling.None })
        {
            token = JToken.ReadFrom(reader);
        }
    }

    private JSONObject(JToken token)
    {
        this.token = token;
    }

    /// <summary>The field's value, or null when this is not an object or has no such field.</summary>
    public JSONObject this[string key] =>
        token is JObject obj && obj.TryGetValue(key, out JToken value) ? new JSONObject(value) : null;

    /// <summary>The array's element; setting it replaces the element inside the document.</summary>
    public JSONObject this[int index]
    {
        get => new JSONObject(token[index]);
        set => token[index] = value == null ? JValue.CreateNull() : value.token;
    }

    /// <summary>The field names of an object, null for anything else.</summary>
    public List<string> keys => token is JObject obj ? obj.Properties().Select(p => p.Name).ToList() : null;

    /// <summary>Fields of an object, elements of an array, else 0.</summary>
    public int Count => token is JContainer container ? container.Count : 0;

    public void AddField(string name, JSONObject obj)
    {
        if (!(token is JObject))
        {
            token = new JObject();
        }
        token[name] = obj == null ? JValue.CreateNull() : obj.token;
    }

    public string Print(bool pretty = false) => token.ToString(pretty ? Formatting.Indented : Formatting.None);

    public override string ToString() => Print();
}
