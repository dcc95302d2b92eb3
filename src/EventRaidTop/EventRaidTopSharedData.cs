namespace EventRaidTop
{
    /// <summary>
    /// Raid data kept across the raid scenes and scene loads: the raid being played.
    /// </summary>
    public class EventRaidTopSharedData
    {
        private static EventRaidTopSharedData instance;

        public static EventRaidTopSharedData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new EventRaidTopSharedData();
                }
                return instance;
            }
        }

        /// <summary>開催中のレイドID</summary>
        public long raidId;
    }
}
