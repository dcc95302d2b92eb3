/*
 * Shows one drawn card in the raid gacha result list. Init clears the row, and SetListData then
 * fills it from one RaidGachaItemListData: thumbnail, rarity background, name and the two markers.
 */
using UnityEngine;

namespace EventRaidGacha
{
    /// <summary>
    /// レイドガシャ結果リストの1行：引いたカードの画像と名前、新規マーク、プレゼントボックス行きの表示
    /// </summary>
    public class ResultListObjectManager : MonoBehaviour
    {
        [Header("Texture")]
        [SerializeField]
        private UITexture cardTexture;

        [Header("Sprite")]
        [SerializeField]
        private UISprite backSprite;

        [Header("Label")]
        [SerializeField]
        private UILabel nameLabel;

        [Header("Object")]
        [SerializeField]
        private GameObject newIcon;
        [SerializeField]
        private GameObject presentBoxLabel;

        /// <summary>
        /// 初期化
        /// </summary>
        public void Init()
        {
            // Every field is blanked so that a row being reused shows nothing from the previous
            // card.
            cardTexture.mainTexture = null;
            backSprite.spriteName = null;
            nameLabel.text = null;
            newIcon.SetActive(false);
            presentBoxLabel.SetActive(false);
        }

        /// <summary>
        /// データセット
        /// </summary>
        public void SetListData(RaidGachaItemListData data)
        {
            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, cardTexture, data.card_id, null);
            // The same rarity backgrounds as the normal gacha's result rows.
            backSprite.spriteName = string.Format(ExternalTextController.Instance.GetText("gacha_template_result_list_bg"), data.rare);
            nameLabel.text = data.name;
            newIcon.SetActive(data.is_new_mark);
            // Both markers follow their flags in either direction, so SetListData alone also hides
            // a marker that an earlier card turned on.
            presentBoxLabel.SetActive(data.is_to_present_box);
        }
    }
}
