namespace CardDeck
{
    /// <summary>
    /// 編成名変更レスポンスデータ
    /// </summary>
    public class CardDeckChangeNameResponseData
    {
        /// <summary>
        /// The name the server saved.
        /// </summary>
        public string deck_name;
    }
}
