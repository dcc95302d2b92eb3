namespace ScriptEngine
{
    /// <summary>
    /// Settings of the script engine handed to ConfigHandler and ConfigHandling subscribers.
    /// </summary>
    public class Config
    {
    }
}
