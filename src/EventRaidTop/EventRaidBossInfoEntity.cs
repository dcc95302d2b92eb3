namespace EventRaidTop
{
    /// <summary>
    /// 研究員（レイドボス）情報. hp 0 means the boss is already defeated.
    /// </summary>
    public class EventRaidBossInfoEntity
    {
        /// <summary>ボスを発見したユーザーのID（ボスの識別子）</summary>
        public long enemy_user_id;

        /// <summary>ボス種別</summary>
        public int enemy_type;

        /// <summary>ボス名</summary>
        public string enemy_name;

        /// <summary>ボスのカードID（画像）</summary>
        public long card_id;

        /// <summary>ボスのレベル</summary>
        public int level;

        /// <summary>残りHP</summary>
        public int hp;

        /// <summary>最大HP</summary>
        public int max_hp;

        /// <summary>逃げるまでの残り時間（秒）</summary>
        public int rest_time;

        /// <summary>通常バトルに必要なBP</summary>
        public int need_bp;

        /// <summary>全力バトルに必要なBP</summary>
        public int full_power_need_bp;

        /// <summary>発見者名</summary>
        public string finder_name;

        /// <summary>ボスの状態</summary>
        public EnemyStatusType enemy_status;

        /// <summary>救助依頼の状態</summary>
        public HelpRequestStatusType help_request_status;

        /// <summary>
        /// True when the BP is enough for a normal battle against this boss.
        /// </summary>
        public bool hasBpToBattle(int currentBp)
        {
            return currentBp >= need_bp;
        }
    }
}
