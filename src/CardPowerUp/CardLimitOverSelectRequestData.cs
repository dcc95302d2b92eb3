namespace CardPowerUp
{
    /// <summary>
    /// 限界突破するカードの選択リクエストデータ。The reply carries the card list with the base
    /// card (target_collect) and its materials (material_collect).
    /// </summary>
    public class CardLimitOverSelectRequestData
    {
        public int target_collect_id;

        public CardLimitOverSelectRequestData(int target_collect_id)
        {
            this.target_collect_id = target_collect_id;
        }
    }
}
