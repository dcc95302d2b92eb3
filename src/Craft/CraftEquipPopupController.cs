/*
 * Fills the confirmation popup shown before a craft is set on a card: craft image, rarity notes,
 * name and text, then the card's stats with the craft's effect previewed on one stat. Start makes
 * the cancel button hide the popup, and Init takes the craft, the card and the name of a craft
 * already on that card. Stats are shown as Collect value plus existing buff. The stat named by the
 * effect's TargetParamType is instead shown in its Param label as that sum plus the gain the
 * effect computes for this card. The confirm and overwrite texts are chosen from the card's
 * IsCraft, the craft's turn_off_flag and whether beforeCraftName is given.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Craft
{
    public class CraftEquipPopupController : AttachUnitChildBehaviour
    {
        /// <summary>
        /// ロック済みのロックボタン画像名
        /// </summary>
        private const string LOCKBUTTON_IMAGE_NAME_LOCKED = "button_favorite_on";

        /// <summary>
        /// 未ロックのロックボタン画像名
        /// </summary>
        private const string LOCKBUTTON_IMAGE_NAME_UNLOCKED = "button_favorite_off";

        [Header("Craft Data")]
        [SerializeField] private UITexture craftTexture = null;     // クラフト画像
        [SerializeField] private UILabel   craftName    = null;     // クラフト名
        [SerializeField] private UILabel   explain      = null;         // 説明文

        [Header("Card Data")]
        [SerializeField] private UITexture cardTexture = null;                      // カード画像
        [SerializeField] private UILabel hp            = null;        // 耐久力
        [SerializeField] private UILabel pow           = null;        // 力
        [SerializeField] private UILabel tec           = null;        // 器用さ
        [SerializeField] private UILabel spd           = null;        // 素早さ
        [SerializeField] private UILabel skill         = null;        // スキル
        [SerializeField] private UILabel hpParam          = null;    // カードの耐久力の増減値
        [SerializeField] private UILabel powParam          = null;    // カードの力の増減値
        [SerializeField] private UILabel tecParam          = null;    // カードの器用さの増減値
        [SerializeField] private UILabel spdParam          = null;    // カードの素早さの増減値
        [SerializeField] private UILabel skillParam        = null;    // カードのスキルの増減値
        [SerializeField] private UILabel confirmText    = null;    // よろしいでしょうかテキスト
        [SerializeField] private UILabel confirmTurnOffText    = null;    // パラメータ説明テキスト
        [SerializeField] private UILabel overwriteText    = null;     // 上書きテキスト

        [SerializeField] private GameObject equipmentCard = null;                     // セットされているカード
        [SerializeField] private UIButton cancelButton    = null;                   // キャンセルボタン
        [SerializeField] private UIGrid grid              = null;         // レアノートを並べるグリッド
        [SerializeField] private GameObject rarePrefab    = null;        // レアノートのPrefab

        private void Start()
        {
            // Set replaces any delegates already on onClick; cancel only hides the popup and
            // confirms nothing.
            EventDelegate.Set(cancelButton.onClick, () => { this.gameObject.SetActive(false); });
        }

        /// <summary>
        /// 確認クラフト・カード情報を表示
        /// </summary>
        public void Init (DataHolder.CraftEntity craftData, DataHolder.CardEntity cardData, string beforeCraftName)
        {
            // カードデータ非表示
            this.equipmentCard.SetActive(false);

            // All craft-side text and the rarity row come from the craft's Item.
            var itemData     = craftData.Item;

            SingletonBehaviour<ImageLoader>.Instance.LoadCraftImage(
                this.craftTexture,
                itemData.file_name
            );

            #region クラフトサムネ下の精度表示

            // 詳細画面のレア度ノートを一度リセットしてから
            if(this.grid.GetChildList().Count != 0)
            {
                List<Transform> list = this.grid.GetChildList();
                foreach (Transform child in list)
                {
                    // Detach before Destroy, because Destroy is deferred to the end of the frame
                    // and the old note would otherwise still be laid out by Reposition.
                    child.parent = null;
                    Destroy(child.gameObject);
                }
            }

            // グリッド上に配置していく。
            for (int i = 0; i < itemData.rare; i++)
            {
                // One note per point of rare; rare 0 leaves the row empty.
                NGUITools.AddChild(this.grid.gameObject, rarePrefab);
            }

            this.grid.Reposition();

            #endregion

            #region クラフトテキスト情報

            // クラフト名
            this.craftName.text = String.Format(
                SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_template_craft_name"),
                itemData.name
            );

            //パラメータ：元々クラフトセットしてたかどうか
            if(craftData.Item.turn_off_flag && beforeCraftName != null){
                // When the craft has turn_off_flag and a previous craft name is given, the text
                // names the craft being replaced instead of the effect description.
                explain.text = String.Format(
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_label_equip_check_detail_5"),
                    beforeCraftName
                );
            }else{
                // 説明文
                explain.text = String.Format("{0}", itemData.effect.description);
            }

            #endregion

            #region カードステータスを表示

            // Collect holds the card's base stats and skill level; Item holds its id and name.
            var cardCollect  = cardData.Collect;
            var cardItem     = cardData.Item;

            // Each shown value is the Collect stat plus the card's existing buff, e.g. hp 100 and
            // HpBuff 10 give 110.
            var hpValue  = cardCollect.hp + cardData.HpBuff;
            var powValue = cardCollect.pow + cardData.PowBuff;
            var tecValue = cardData.TecBuff + cardCollect.tec;
            var spdValue = cardCollect.spd + cardData.SpdBuff;

            // カードサムネ読み込み
            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
                imageType: ImageLoader.CardImageType.THUMB_SQUARE,
                targetTexture: this.cardTexture,
                cardId: cardItem.card_id.ToString()
            );

            // かーどの各パラメータ
            hp.text = String.Format("{0}{1}", "[ffffff]",hpValue.ToString());
            // "[ffffff]" is an NGUI colour tag that draws the value in white.
            pow.text = String.Format("{0}{1}", "[ffffff]",powValue.ToString());
            tec.text = String.Format("{0}{1}", "[ffffff]",tecValue.ToString());
            spd.text = String.Format("{0}{1}", "[ffffff]",spdValue.ToString());

            // スキル
            if (cardData.Skill == null)
            {
                // A card without a skill shows the external "nothing" text.
                skill.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("common_label_nothing");
            }
            else{
                var skillData = cardData.Skill;
                // Filled with skill name, the card's skill_level and the skill's MaxSkillLevel.
                this.skill.text = String.Format(
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_template_skill"),
                    skillData.name,
                    cardCollect.skill_level,
                    skillData.MaxSkillLevel
                );
            }
            #endregion

            #region 各パラメータの増減値の設定

            // Every delta label is cleared so a preview from an earlier Init cannot remain on a
            // different stat.
            hpParam.text = String.Empty;
            powParam.text = String.Empty;
            tecParam.text = String.Empty;
            spdParam.text = String.Empty;
            skillParam.text = String.Empty;

            var cardBaseCollect = cardData.Collect;
            var gainValue = 0;
            var cardBaseValue = 0;


            UILabel targetParamLabel = null;
            float rate = 1f;
            // The gain is computed for this specific card by the craft's effect, multiplied by
            // rate and rounded to an int; with rate 1f this is plain rounding, e.g. 7.6 gives 8
            // and -2.3 gives -2.
            gainValue = (int)Mathf.Round(craftData.Item.effect.GetTargetGainParamNum(cardData) * rate);
            
            // Only the stat named by TargetParamType gets a preview: its plain label is blanked
            // and its Param label is chosen. For POW with pow 50, PowBuff 5 and gain -3,
            // cardBaseValue is 52.
            switch (craftData.Item.effect.TargetParamType)
            {
                case DataHolder.CardParamType.HP:
                    cardBaseValue = cardBaseCollect.hp + cardData.HpBuff + gainValue;
                    hp.text = String.Empty;
                    targetParamLabel = hpParam;
                    break;

                case DataHolder.CardParamType.POW:
                    cardBaseValue = cardBaseCollect.pow + cardData.PowBuff + gainValue;
                    pow.text = String.Empty;
                    targetParamLabel = powParam;
                    break;

                case DataHolder.CardParamType.TEC:
                    cardBaseValue = cardBaseCollect.tec + cardData.TecBuff + gainValue;
                    tec.text = String.Empty;
                    targetParamLabel = tecParam;
                    break;

                case DataHolder.CardParamType.SPD:
                    cardBaseValue = cardBaseCollect.spd + cardData.SpdBuff + gainValue;
                    spd.text = String.Empty;
                    targetParamLabel = spdParam;
                    break;
                
                // Any other param type leaves targetParamLabel null, so all four plain stats stay
                // visible and no delta is drawn.
                default:
                    break;
            }

            if (targetParamLabel != null)
            {
                // if -> 増加、減少、なしの順
        	    targetParamLabel.color = Color.white;
                // The label text was emptied above, so each branch yields just its template: up
                // for a positive gain, down for a negative one, and nothing for zero.
                if(gainValue > 0)
                    targetParamLabel.text = 
                        targetParamLabel.text + 
                        String.Format(
                            SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_template_card_param_up"),
                            cardBaseValue.ToString()
                        );
                else if(gainValue < 0)
                    targetParamLabel.text = 
                        targetParamLabel.text +
                        String.Format(
                            SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_template_card_param_down"),
                            cardBaseValue.ToString()
                        );
                else
                    targetParamLabel.text = targetParamLabel.text + String.Empty;
		    }

            #endregion

            //カードがクラフトセット済みかどうか
            overwriteText.text = String.Empty;
            // Warns that the card already carries a craft and that setting this one overwrites it.
            if(cardData.IsCraft)
                overwriteText.text = (String)SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_label_equip_check_detail_3");

            //パラメータ：既にクラフトがセットされているかどうか
            confirmText.text = String.Empty;
            // The replacement message takes precedence: it names beforeCraftName and clears the
            // overwrite warning, so the two are never shown together.
            if(craftData.Item.turn_off_flag && beforeCraftName != null){
                confirmText.text = String.Format(
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_label_equip_check_detail_4"), 
                    beforeCraftName
                );
                overwriteText.text = String.Empty;
            }else{
                // Otherwise the generic confirmation question is shown.
                confirmText.text = (String)SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_label_equip_check_detail_1");
            }
            // Set on every call, whichever confirmation branch ran.
            confirmTurnOffText.text = (String)SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_label_equip_check_detail_2");


            // カード情報表示
            equipmentCard.SetActive(true);
        }

    }
}
