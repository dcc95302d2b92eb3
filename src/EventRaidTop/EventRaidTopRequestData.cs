/*
 * Request bodies for the raid top, area list, area search, boss info, rescue list and battle start
 * calls. Each class holds only public fields and a constructor that copies its arguments into them
 * unchanged, with no checks, and every one carries the raid id.
 */
namespace EventRaidTop
{
    /// <summary>
    /// レイドトップ 送信データ.
    /// </summary>
    public class EventRaidTopRequestData
    {
        public long raid_id;

        public EventRaidTopRequestData(long raidId)
        {
            raid_id = raidId;
        }
    }

    /// <summary>
    /// エリア一覧 送信データ.
    /// </summary>
    public class EventRaidAreaListRequestData
    {
        public long raid_id;

        public EventRaidAreaListRequestData(long raidId)
        {
            raid_id = raidId;
        }
    }

    /// <summary>
    /// エリア探索 送信データ.
    /// </summary>
    public class EventRaidAreaSelectRequestData
    {
        public long raid_id;
        public long area_id;

        /// <summary>
        /// Both arguments are long, so swapping raidId and areaId still compiles; keep the order
        /// raid, then area.
        /// </summary>
        public EventRaidAreaSelectRequestData(long raidId, long areaId)
        {
            raid_id = raidId;
            area_id = areaId;
        }
    }

    /// <summary>
    /// 研究員（ボス）情報 送信データ. enemy_user_id 0 asks for the player's own boss.
    /// </summary>
    public class EventRaidBossListRequestData
    {
        public long raid_id;
        public long enemy_user_id;
        public bool first_encount_flag;

        /// <summary>
        /// raidId and enemyUserId are both long and passed by position, so nothing but the caller
        /// keeps their order right.
        /// </summary>
        public EventRaidBossListRequestData(long raidId, long enemyUserId, bool firstEncountFlag)
        {
            raid_id = raidId;
            enemy_user_id = enemyUserId;
            first_encount_flag = firstEncountFlag;
        }
    }

    /// <summary>
    /// 救助依頼一覧 送信データ.
    /// </summary>
    public class EventRaidHelpListRequestData
    {
        public long raid_id;

        public EventRaidHelpListRequestData(long raidId)
        {
            raid_id = raidId;
        }
    }

    /// <summary>
    /// レイドバトル開始 送信データ. play_type is one of EventRaidBattlePlayType.
    /// </summary>
    public class EventRaidBattlePlayAPIData
    {
        public long self_deck_id;
        public long enemy_user_id;
        public int play_type;
        public long raid_id;

        /// <summary>
        /// raidId comes last here, while the other constructors take it first; three of the four
        /// parameters are long, so a misplaced one still compiles.
        /// </summary>
        public EventRaidBattlePlayAPIData(long selfDeckId, long enemyUserId, int playType, long raidId)
        {
            self_deck_id = selfDeckId;
            enemy_user_id = enemyUserId;
            play_type = playType;
            raid_id = raidId;
        }
    }
}
