namespace EventArena
{
    /// <summary>
    /// 闘技場の全APIで共通するデータ.
    /// </summary>
    public class EventArenaCommonEntity
    {
        public string arena_name;                   ///< 闘技場名
        public string arena_open_period;            ///< 開催期間（表示用テキスト）
        public string background_image_file_name;   ///< 背景画像ファイル名
        public ArenaFeverInfo fever_info;           ///< フィーバー情報
    }

    /// <summary>
    /// フィーバータイム情報. While fever_flag is set, the fever background replaces the usual one.
    /// </summary>
    public class ArenaFeverInfo
    {
        public bool fever_flag;                     ///< フィーバー中か
        public string background_image_file_name;   ///< フィーバー中の背景画像ファイル名
        public string fever_period;                 ///< フィーバー期間（表示用テキスト）
        public string fever_bonus_rate;             ///< フィーバー中のポイント倍率（表示用テキスト）
    }
}
