// Stand-in for MiniJSON, the small JSON helper: hands on to LitJson.
using LitJson;

namespace MiniJSON
{
	public static class Json
	{
		public static string Serialize(object obj) { return JsonMapper.ToJson(obj); }
	}
}
