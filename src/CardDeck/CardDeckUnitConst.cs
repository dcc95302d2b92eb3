namespace CardDeck
{
    /// <summary>
    /// カードデッキ機能の定数
    /// </summary>
    public static class CardDeckUnitConst
    {
        /// <summary>
        /// デッキに編成できるカードの枚数（リーダー1枚とメンバー4枚）
        /// </summary>
        public const int DECK_CARD_NUM_MAX = 5;
    }
}
