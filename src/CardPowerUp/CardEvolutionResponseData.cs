using LitJson;

namespace CardPowerUp
{
    /// <summary>
    /// 進化レスポンスデータ
    /// </summary>
    public class CardEvolutionResponseData
    {
        public JsonData card_list;

        public CardEvolutionResult evolution;
    }

    /// <summary>
    /// The evolved card: its collect_id and its card before and after.
    /// </summary>
    public class CardEvolutionResult
    {
        public long collect_id;
        public long before_card_id;
        public long after_card_id;
    }
}
