namespace LitJson
{
	/// <summary>
	/// TryGetValue on a JSON object, as the data holders read optional keys.
	/// </summary>
	public static class JsonDataExtension
	{
		public static bool TryGetValue(this JsonData json, string key, out JsonData value)
		{
			value = null;
			if (!json.IsObject || !json.ContainsKey(key))
			{
				return false;
			}
			value = json[key];
			return true;
		}
	}
}
