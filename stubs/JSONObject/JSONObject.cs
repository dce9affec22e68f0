// Stand-in for JSONObject (third party JSON reader), over Newtonsoft.Json: parse, index by field or position, count, read fields with defaults.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	readonly JToken token;

	JSONObject(JToken token)
	{
		this.token = token;
	}

	public JSONObject(string str)
	{
		using (var reader = new JsonTextReader(new StringReader(str)) { DateParseHandling = DateParseHandling.None })
		{
			token = JToken.Load(reader);
		}
	}

	static JSONObject Wrap(JToken token)
	{
		return token == null ? null : new JSONObject(token);
	}

	// null when there is no such field
	public JSONObject this[string name]
	{
		get { return token is JObject ? Wrap(token[name]) : null; }
	}

	public JSONObject this[int index]
	{
		get { return token is JArray && index >= 0 && index < ((JArray)token).Count ? Wrap(token[index]) : null; }
	}

	public int Count
	{
		get { return token is JContainer ? ((JContainer)token).Count : 0; }
	}

	// the field's value, or the fallback when it is missing or of another kind; true when found
	bool Get<T>(out T field, string name, T fallback)
	{
		JToken value = token is JObject ? token[name] : null;
		if (value == null || value.Type == JTokenType.Null || value is JContainer)
		{
			field = fallback;
			return false;
		}
		try
		{
			field = value.ToObject<T>();
			return true;
		}
		catch (System.Exception)
		{
			field = fallback;
			return false;
		}
	}

	public bool GetField(out string field, string name, string fallback) { return Get(out field, name, fallback); }
	public bool GetField(out int field, string name, int fallback) { return Get(out field, name, fallback); }
	public bool GetField(out bool field, string name, bool fallback) { return Get(out field, name, fallback); }

	public override string ToString()
	{
		return token.ToString(Formatting.None);
	}
}
