// Stand-in for the JSON object type of the menu scripts, handing on to System.Text.Json.
using System.Text.Json;

public class JSONObject
{
	readonly JsonElement element;

	JSONObject(JsonElement element) { this.element = element; }

	public static JSONObject Parse(string text) { return new JSONObject(JsonDocument.Parse(text).RootElement.Clone()); }

	public string GetString(string key) { return element.GetProperty(key).GetString(); }

	public double GetNumber(string key) { return element.GetProperty(key).GetDouble(); }

	public JSONObject GetObject(string key) { return new JSONObject(element.GetProperty(key)); }
}
