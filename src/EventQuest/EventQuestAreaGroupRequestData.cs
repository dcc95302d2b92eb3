/*
 * Carries the quest ID for the area group list request, set by the constructor.
 */
namespace EventQuest
{
    /// <summary>
    /// エリアグループ一覧 送信データ.
    /// </summary>
    public class EventQuestAreaGroupRequestData
    {
        public long quest_id;

        public EventQuestAreaGroupRequestData(long questId)
        {
            quest_id = questId;
        }
    }
}
