namespace ScriptEngine
{
    /// <summary>
    /// An alarm raised by a script article and passed to AlarmHandler subscribers.
    /// </summary>
    public class ArticleAlarm
    {
    }
}
