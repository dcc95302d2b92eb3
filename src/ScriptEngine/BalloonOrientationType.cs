namespace ScriptEngine
{
    /// <summary>
    /// NONE is 0, the default for an unset field of this type.
    /// </summary>
    public enum BalloonOrientationType
    {
        NONE,           /* 向きを指示しない */
        LEFT,           /* 左向き */
        CENTER,         /* 中向き */
        RIGHT,          /* 右向き */
        SELF            /* 自動 */
    }
}
