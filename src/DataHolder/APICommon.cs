/*
 * Reports whether a JSON object is non-null and TryGetValue finds the given key in it.
 */
using LitJson;

namespace DataHolder
{
    public class APICommon
    {
        public static bool JsonCheck(JsonData json, string key)
        {
            JsonData out_json = null;
            if (json != null && json.TryGetValue(key, out out_json))
            {
                return true;
            }
            return false;
        }
    }
}
