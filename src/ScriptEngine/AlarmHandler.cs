/*
 * Defines a callback that receives an ArticleAlarm and returns nothing.
 */
namespace ScriptEngine
{
    public delegate void AlarmHandler(ArticleAlarm alarm);
}
