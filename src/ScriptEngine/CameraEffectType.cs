namespace ScriptEngine
{
    /// <summary>
    /// NONE is 0, so an unset field means no effect; inserting a member shifts every later member's
    /// number.
    /// </summary>
    public enum CameraEffectType
    {
        NONE,               /* 効果なし */
        FLASH,              /* フラッシュ */
        SHUTTER_IN,         /* シャッター・イン */
        SHUTTER_OUT,        /* シャッター・アウト */
        FADE_IN,            /* フェード・イン */
        FADE_OUT,           /* フェード・アウト */
        WHITE_IN,           /* 白フェード・イン */
        WHITE_OUT,          /* 白フェード・アウト */
        WINK_IN,            /* ウィンク・イン */
        WINK_IN_SLOWLY,     /* ウィンク・イン（スローモード） */
        WINK_OUT,           /* ウィンク・アウト */
        TWIRL,              /* 渦 */
        NOISE,              /* ノイズ */
        SEPIA,              /* セピア */
        GRAY                /* 白黒 */
    }
}
