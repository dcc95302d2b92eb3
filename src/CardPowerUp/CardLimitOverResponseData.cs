using LitJson;

namespace CardPowerUp
{
    /// <summary>
    /// 限界突破レスポンスデータ
    /// </summary>
    public class CardLimitOverResponseData
    {
        public JsonData card_list;

        public CardLimitOverResult limit_over;
    }

    /// <summary>
    /// The base card and its limit-over count and level cap before and after.
    /// </summary>
    public class CardLimitOverResult
    {
        public long collect_id;
        public long card_id;
        public int before_limit_over_count;
        public int after_limit_over_count;
        public int before_limit_over_max_level;
        public int after_limit_over_max_level;
    }
}
