/*
 * Displays one drawn card as a row in the gacha result list: a square thumbnail, a background
 * sprite chosen by rarity, name, level, maximum level, four stats and a "new" icon. Init blanks
 * the row. SetListData fills it and remembers the card's position in the list. OnGachaCardDetail
 * later passes that position to the result view to open the card's detail.
 */
using UnityEngine;

namespace Gacha
{
    public class GachaResultController : MonoBehaviour
    {
        [SerializeField, Header("Texture")]
        UITexture cardImage;

        [SerializeField, Header("Sprite")]
        UISprite backSprite;

        [SerializeField, Header("Object")]
        GameObject newIcon;
        [SerializeField]
        GameObject presentBoxLabel;

        [SerializeField, Header("Label")]
        UILabel nameLabel;
        [SerializeField]
        UILabel levelLabel;
        [SerializeField]
        UILabel maxLevelLabel;
        [SerializeField]
        UILabel hpLabel;
        [SerializeField]
        UILabel powLabel;
        [SerializeField]
        UILabel tecLabel;
        [SerializeField]
        UILabel spdLabel;


        /// <summary>
        /// Position of this row's card in the result list. SetListData sets it, Init resets it to
        /// 0, and OnGachaCardDetail reads it.
        /// </summary>
        int index;


        public void Init()
        {
            index = 0;
            backSprite.spriteName = null;
            nameLabel.text = null;
            levelLabel.text = null;
            maxLevelLabel.text = null;
            hpLabel.text = null;
            powLabel.text = null;
            tecLabel.text = null;
            spdLabel.text = null;

            newIcon.SetActive(false);
        }

        public void SetListData(int dataIndex, DataHolder.CardEntity data, GachaOptions gachaOptions)
        {
            index = dataIndex;
            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, cardImage, data.Item.card_id, null);
            // The sprite name comes from formatting a text template with the card's rare value, so
            // each rarity yields its own background sprite name.
            backSprite.spriteName = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_template_result_list_bg"), data.Item.rare);
            nameLabel.text = string.Format("{0}", data.Item.name);
            levelLabel.text = string.Format("{0}", data.Collect.level);
            // Shows total_current_level through the "gacha_template_max" template, not as a bare
            // number.
            maxLevelLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_template_max"), data.Collect.total_current_level);
            hpLabel.text = string.Format("{0}", data.Collect.hp);
            powLabel.text = string.Format("{0}", data.Collect.pow);
            tecLabel.text = string.Format("{0}", data.Collect.tec);
            spdLabel.text = string.Format("{0}", data.Collect.spd);

            // The new mark follows gachaOptions.is_new_mark.
            newIcon.SetActive(gachaOptions.is_new_mark);
        }

        /// <summary>
        /// Opens the detail view through the static GachaUnit.gachaUnit reference, passing the
        /// stored index. If the row has only been through Init, that index is 0.
        /// </summary>
        public void OnGachaCardDetail()
        {
            GachaUnit.gachaUnit.gachaResultViewController.ShowGachaCardDetail(index);
        }
    }
}
