namespace EventQuest
{
    /// <summary>
    /// Quest data kept across the quest top scene's views and scene loads: the quest being played.
    /// </summary>
    public class EventQuestTopSharedData
    {
        private static EventQuestTopSharedData instance;

        public static EventQuestTopSharedData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EventQuestTopSharedData();
                }
                return instance;
            }
        }

        /// <summary>開催中のクエストID</summary>
        public long questId;
    }
}
