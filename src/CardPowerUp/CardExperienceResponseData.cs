using LitJson;

namespace CardPowerUp
{
    /// <summary>
    /// 経験値強化レスポンスデータ
    /// </summary>
    public class CardExperienceResponseData
    {
        public JsonData card_list;

        public CardExperienceResult experience;
    }

    /// <summary>
    /// The card that was powered up.
    /// </summary>
    public class CardExperienceResult
    {
        public long collect_id;
        public long card_id;
    }
}
