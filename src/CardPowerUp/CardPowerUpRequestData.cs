namespace CardPowerUp
{
    /// <summary>
    /// 強化トップリクエストデータ
    /// </summary>
    public class CardPowerUpRequestData
    {
        public int scene_type;

        public CardPowerUpRequestData(CardTopAPISceneType type)
        {
            // Sent as the enum's integer value.
            this.scene_type = (int)type;
        }
    }
}
