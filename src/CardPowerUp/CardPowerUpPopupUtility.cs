namespace CardPowerUp
{
    /// <summary>
    /// Error popups of the power-up panels. Each is a plain OK popup that only closes.
    /// </summary>
    public static class CardPowerUpPopupUtility
    {
        /// <summary>
        /// The card is already at its level cap.
        /// </summary>
        public static void LvMaxErrorPopup()
        {
            ShowError("cardpowerup_label_error_lv_max");
        }

        /// <summary>
        /// The player has too few training points.
        /// </summary>
        public static void PointShortageErrorPopup()
        {
            ShowError("cardpowerup_label_error_point_shortage");
        }

        /// <summary>
        /// No material card could be chosen.
        /// </summary>
        public static void PartnerSelectErrorPopup()
        {
            ShowError("cardpowerup_label_error_partner_select");
        }

        private static void ShowError(string messageKey)
        {
            PopupUtility.ShowOKOnlyMessagePopup(
                SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_label_error_title"),
                SingletonBehaviour<ExternalTextController>.Instance.GetText(messageKey));
        }
    }
}
