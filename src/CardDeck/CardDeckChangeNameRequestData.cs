/*
 * Carries a deck number and the new deck name for the request named by API_NAME.
 */
namespace CardDeck
{
    /// <summary>
    /// 編成名変更リクエストデータ
    /// </summary>
    public class CardDeckChangeNameRequestData
    {
        public static readonly string API_NAME = "deck_name_edit_api";

        public int deck_num;

        public string deck_name;

        public CardDeckChangeNameRequestData(int deckNum, string deckName)
        {
            this.deck_num = deckNum;
            this.deck_name = deckName;
        }
    }
}
