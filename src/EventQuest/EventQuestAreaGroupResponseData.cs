/*
 * Holds the area group list reply: the quest's common data and its area groups, one entry each.
 */
using System.Collections.Generic;

namespace EventQuest
{
    /// <summary>
    /// エリアグループ一覧 受信データ.
    /// </summary>
    public class EventQuestAreaGroupResponseData
    {
        public EventQuestCommonEntity quest_common;

        /// <summary>エリアグループ一覧</summary>
        public List<EventQuestAreaGroupEntity> area_group_info;
    }
}
