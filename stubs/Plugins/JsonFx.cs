// Stands in for the JsonFx.Json plug-in (JsonReader/JsonWriter): maps JSON to and from public fields by name, handing on to Newtonsoft.Json.
using Newtonsoft.Json;

namespace JsonFx.Json
{
	static class JsonFxSettings
	{
		// Lenient as JsonFx was: unknown members ignored, missing ones keep their defaults, numbers accepted into strings.
		public static readonly JsonSerializerSettings Value = new JsonSerializerSettings {
			MissingMemberHandling = MissingMemberHandling.Ignore,
			DateParseHandling = DateParseHandling.None,
			FloatParseHandling = FloatParseHandling.Decimal,
		};
	}

	public class JsonReader
	{
		public static T Deserialize<T>(string value) { return JsonConvert.DeserializeObject<T>(value, JsonFxSettings.Value); }
	}

	public class JsonWriter
	{
		public static string Serialize(object value) { return JsonConvert.SerializeObject(value, JsonFxSettings.Value); }
	}
}
