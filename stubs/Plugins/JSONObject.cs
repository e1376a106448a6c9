// Stand-in for the JSONObject plugin (plain; only the members this project calls). It wraps a
// Newtonsoft.Json JToken, which does the parsing and writing.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
    private readonly JToken token;

    public JSONObject(string json)
    {
        // dates are left as the strings they are
        using (JsonTextReader reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
        {
            token = JToken.Load(reader);
        }
    }

    private JSONObject(JToken token)
    {
        this.token = token;
    }

    // this is the number of items of an array (or fields of an object)
    public int Count => token is JContainer container ? container.Count : 0;

    // this is the item at index of an array
    public JSONObject this[int index] => new JSONObject(token[index]);

    // this is the value of the field called name, or null when there is none
    public JSONObject GetField(string name)
    {
        return token is JObject obj && obj.TryGetValue(name, out JToken value) ? new JSONObject(value) : null;
    }

    // this is the JSON text: a string keeps its quotes
    public override string ToString()
    {
        return token.ToString(Formatting.None);
    }
}
