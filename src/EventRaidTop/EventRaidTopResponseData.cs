using System.Collections.Generic;
using EventRaidHeader;

namespace EventRaidTop
{
    /// <summary>
    /// レイドトップ 受信データ.
    /// </summary>
    public class EventRaidTopResponseData
    {
        public EventRaidHeaderEntity raid_common;

        /// <summary>特殊救助依頼のみ挑戦可</summary>
        public bool raid_only_deck_flag;

        /// <summary>救助時にTP消費無し</summary>
        public bool cost_free_flag;

        /// <summary>再生するストーリー（無ければnull）</summary>
        public EventRaidStoryInfo story_info;

        /// <summary>背景に出すカードID（nullか0なら出さない）</summary>
        public long? display_card_id;

        /// <summary>自分が発見した研究員（いなければnull）</summary>
        public EventRaidBossInfoEntity enemy_info;

        /// <summary>救助中の研究員</summary>
        public List<EventRaidBossInfoEntity> help_enemy_info;

        public List<EventQuest.BannerInfoData> banner_info;

        /// <summary>救助依頼が来ているか</summary>
        public bool help_request_flag;

        /// <summary>特殊救助依頼編成ボタンを出すか</summary>
        public bool display_deck_edit_button;

        /// <summary>協力者引き連れボタンを出すか（協力プレイ中）</summary>
        public bool display_mate_button;
    }

    /// <summary>
    /// ストーリー情報: which story and when it plays.
    /// </summary>
    public class EventRaidStoryInfo
    {
        public StoryPlayTimingType story_play_type;
        public int special_story_id;
    }

    /// <summary>
    /// エリア情報.
    /// </summary>
    public class EventRaidAreaEntity
    {
        public long area_id;
        public string area_name;

        /// <summary>エリアの説明（出現する研究員など）</summary>
        public string area_detail;

        /// <summary>探索できるか</summary>
        public bool open_flag;
    }

    /// <summary>
    /// エリア一覧 受信データ.
    /// </summary>
    public class EventRaidAreaListResponseData
    {
        public EventRaidHeaderEntity raid_common;
        public List<EventRaidAreaEntity> area_info;
    }

    /// <summary>
    /// エリア探索 受信データ. encount_enemy_info is null when no boss was found.
    /// </summary>
    public class EventRaidAreaSelectResponseData
    {
        public EventRaidHeaderEntity raid_common;
        public EventRaidBossInfoEntity encount_enemy_info;
    }

    /// <summary>
    /// 研究員（ボス）情報 受信データ.
    /// </summary>
    public class EventRaidBossListResponseData
    {
        public EventRaidHeaderEntity raid_common;
        public EventRaidBossInfoEntity enemy_info;
    }

    /// <summary>
    /// 救助依頼一覧 受信データ. is_play_battle tells whether a rescue battle can be started now.
    /// </summary>
    public class EventRaidHelpListResponseData
    {
        public EventRaidHeaderEntity raid_common;
        public List<EventRaidBossInfoEntity> help_enemy_info;
        public bool is_play_battle;
    }
}
