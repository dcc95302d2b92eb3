/*
 * Holds one instance, created on first access to Instance and then reused, so every deck popup
 * reads the same owned cards, deck list, cost cap, rarity rule and sort order. CardDeckUnit's
 * PreRequest replaces both holders and the cost cap each time the deck data loads.
 */
using DataHolder;

namespace CardDeck
{
    /// <summary>
    /// カードデッキ機能の各ポップアップが共有するデータ
    /// </summary>
    public class CardDeckSharedData
    {
        private static CardDeckSharedData instance;

        public static CardDeckSharedData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CardDeckSharedData();
                }
                return instance;
            }
        }

        /// <summary>
        /// 所持カード
        /// </summary>
        public CardDataHolder cardDataHolder;

        /// <summary>
        /// デッキ一覧
        /// </summary>
        public DeckDataHolder deckDataHolder;

        /// <summary>
        /// デッキに編成できるコストの合計の上限
        /// </summary>
        public int maxCost;

        /// <summary>
        /// このレア度（星6）以上のカードは、同じキャラでも別のカードなら同じデッキに編成できる
        /// </summary>
        public int sameCharaUpperRare = 6;

        /// <summary>
        /// カード一覧の並び順
        /// </summary>
        public CardSelector.SortType cardSortType = CardSelector.SortType.LATEST_GET;
    }
}
