/*
 * Two static helpers show an OK-only message popup with external texts. One is for cards sent to
 * the present box, and one is for a raid point shortage, whose message is filled with the global
 * raid point name.
 */
namespace EventRaidGacha
{
    /// <summary>
    /// The raid gacha's one-button notices.
    /// </summary>
    public static class EventRaidGachaPopupUtility
    {
        /// <summary> プレゼントボックスへ送られたカードがある時 </summary>
        public static void ToPresentBoxPopup()
        {
            PopupUtility.ShowOKOnlyMessagePopup(
                ExternalTextController.Instance.GetText("eventraid_gacha_label_to_present_box_title"),
                ExternalTextController.Instance.GetText("eventraid_gacha_label_to_present_box_message"));
        }

        /// <summary> レイドPtが足りない時 </summary>
        public static void ShowShortagePointPopup()
        {
            PopupUtility.ShowOKOnlyMessagePopup(
                ExternalTextController.Instance.GetText("eventraid_gacha_label_shortage_point_title"),
                string.Format(ExternalTextController.Instance.GetText("eventraid_gacha_template_shortage_point_message"), DataHolder.GlobalData.Instance.raidPointName));
        }
    }
}
