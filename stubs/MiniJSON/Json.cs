// Stand-in for MiniJSON, the small JSON helper: hands on to LitJson.
using System;
using System.Collections.Generic;
using LitJson;

namespace MiniJSON
{
	public static partial class Json
	{
		public static string Serialize(object obj) { return JsonMapper.ToJson(obj); }

		// Objects become Dictionary<string, object>, arrays List<object>, numbers long or double; bad JSON null.
		public static object Deserialize(string json)
		{
			if (string.IsNullOrWhiteSpace(json))
				return null;
			try
			{
				// Wrapped in an array so that a bare string, number, true/false or null also parses.
				JsonData wrapped = JsonMapper.ToObject("[" + json + "]");
				return wrapped.Count == 1 ? Plain(wrapped[0]) : null;
			}
			catch (Exception)
			{
				return null;
			}
		}

		static object Plain(JsonData data)
		{
			switch (data == null ? JsonType.None : data.GetJsonType())
			{
				case JsonType.Object:
					var map = new Dictionary<string, object>();
					foreach (string key in data.Keys)
						map[key] = Plain(data[key]);
					return map;
				case JsonType.Array:
					var list = new List<object>();
					for (int i = 0; i < data.Count; i++)
						list.Add(Plain(data[i]));
					return list;
				case JsonType.String: return (string)data;
				case JsonType.Int: return (long)(int)data;
				case JsonType.Long: return (long)data;
				case JsonType.Double: return (double)data;
				case JsonType.Boolean: return (bool)data;
				default: return null;
			}
		}
	}
}
