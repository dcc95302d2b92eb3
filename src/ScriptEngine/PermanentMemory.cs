using UnityEngine;

namespace ScriptEngine
{
    /// <summary>
    /// Values kept for the script engine across scenes and sessions: each Set is written to the
    /// player prefs under "PermanentMemory." plus the key.
    /// </summary>
    public class PermanentMemory
    {
        private const string PREFS_PREFIX = "PermanentMemory.";

        private static PermanentMemory singleton;

        public static PermanentMemory Singleton()
        {
            if (singleton == null)
            {
                singleton = new PermanentMemory();
            }
            return singleton;
        }

        public void Set(string key, string value)
        {
            PlayerPrefs.SetString(PREFS_PREFIX + key, value);
            PlayerPrefs.Save();
        }
    }
}
