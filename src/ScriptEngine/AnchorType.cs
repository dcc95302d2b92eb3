namespace ScriptEngine
{
    /// <summary>
    /// Declaration order sets the numbers, so MORE_RIGHT is 0, not CENTER.
    /// </summary>
    public enum AnchorType
    {
        MORE_RIGHT,     /* 右寄りの中寄り */
        RIGHT,          /* 右寄り */
        LEFT,           /* 左寄り */
        MORE_LEFT,      /* 左寄りの中寄り */
        CENTER,         /* 中央 */
        MORE_TOP,       /* 上寄りの中寄り */
        TOP,            /* 上寄り */
        BOTTOM,         /* 下寄り */
        MORE_BOTTOM     /* 下寄りの中寄り */
    }
}
