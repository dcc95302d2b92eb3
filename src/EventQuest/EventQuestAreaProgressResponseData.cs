namespace EventQuest
{
    /// <summary>
    /// エリア進行 受信データ. The walk ends on current_spot_number; when that spot is the goal,
    /// the area clear rewards come with it.
    /// </summary>
    public class EventQuestAreaProgressResponseData
    {
        public EventQuestCommonEntity quest_common;

        /// <summary>進行後にいるマスの番号（area_spot_listの添字）</summary>
        public int current_spot_number;

        /// <summary>全エリアをクリアしたか</summary>
        public bool complete_flag;

        /// <summary>限定抽選のチャンスが付いたか</summary>
        public bool limited_lot_flag;

        /// <summary>エリアクリア報酬</summary>
        public resultRewardInfo result_reward_info;

        /// <summary>ボーナスエリア開放情報</summary>
        public BonusAreaInfo bonus_area_info;
    }
}
