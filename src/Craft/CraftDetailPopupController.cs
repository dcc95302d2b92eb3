/*
 * Fills a popup with one craft's image, a row of rarity notes, its name and effect text, and, when
 * the craft is equipped to a card, that card's thumbnail, stats and skill. Start makes the OK
 * button hide the popup, and Init must be called each time the popup shows a craft. Init hides the
 * card section first and returns early when the craft has no Equip, so the section only reappears
 * once every card label has been filled. The equipped card is looked up by collect_id in
 * CraftShareData's card list. Any stat with a positive buff is shown as a total in its Param label
 * instead of its plain label.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Craft
{
    public class CraftDetailPopupController : AttachUnitChildBehaviour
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
        [SerializeField] private UILabel   explain      = null;     // 説明文
        [SerializeField] private UILabel condition      = null;    // おまけパラメータの説明
        
        [Header("Card Data")]
        [SerializeField] private UITexture cardTexture   = null;                  // カード画像
        [SerializeField] private UILabel cardName        = null;    // カードの名称
        [SerializeField] private UILabel hp              = null;    // 耐久力
        [SerializeField] private UILabel pow             = null;    // 力
        [SerializeField] private UILabel tec             = null;    // 器用さ
        [SerializeField] private UILabel spd             = null;    // 素早さ
        [SerializeField] private UILabel skill           = null;    // スキル
        [SerializeField] private UILabel hpParam          = null;    // クラフトによる耐久力の増減値
        [SerializeField] private UILabel powParam          = null;    // クラフトによる力の増減値
        [SerializeField] private UILabel tecParam          = null;    // クラフトによる器用さの増減値
        [SerializeField] private UILabel spdParam          = null;    // クラフトによる素早さの増減値

        [SerializeField] private UILabel skillParam          = null;    // クラフトによるスキルの増減値

        [SerializeField] private GameObject equipmentCard   = null;                     // セットされているカード
        [SerializeField] private UIButton   confirmButton   = null;     // OKボタン
        [SerializeField] private UIGrid     grid            = null;         // レアノートを並べるグリッド
        [SerializeField] private GameObject rarePrefab      = null;        // レアノートのPrefab
        [SerializeField] private UIButton lockButton = null;
        /// <summary>
        /// Assigned only when a card in the shared list has a collect_id equal to the equip's
        /// card_collect_id.
        /// </summary>
        private DataHolder.CardEntity equipmentCardData = null;
        private DataHolder.CraftEntity craftData = null;

        private void Start()
        {
            // EventDelegate.Set replaces any delegates already on onClick, so OK does nothing but
            // hide this popup.
            EventDelegate.Set(confirmButton.onClick, () => { this.gameObject.SetActive(false); });
        }

        /// <summary>
        /// クラフトの詳細を表示
        /// </summary>
        public void Init (DataHolder.CraftEntity craftData)
        {

            // カードデータ非表示
            equipmentCard.SetActive(false);

            this.craftData = craftData;

            // Equip is null when the craft is not set on any card; Init then stops after the craft
            // section.
            var equipData = craftData.Equip;
            var itemData = craftData.Item;

            // The craft image is chosen by the item's file_name, not by an id.
            SingletonBehaviour<ImageLoader>.Instance.LoadCraftImage(
                this.craftTexture,
                itemData.file_name
            );

            #region クラフトサムネ下の精度表示

            // 詳細画面のレア度ノートを一度リセットしてから
            if(grid.GetChildList().Count != 0)
            {
                // Every note left from a previous Init is removed before the new count is added,
                // so the row always matches the current craft.
                List<Transform> list = grid.GetChildList();
                foreach (Transform child in list)
                {
                    // Detach before Destroy: Destroy only takes effect at the end of the frame, so
                    // a child left under the grid would still be counted and placed by Reposition
                    // below.
                    child.parent = null;
                    Destroy(child.gameObject);
                }
            }

            // グリッド上に配置していく。
            for (int i = 0; i < itemData.rare; i++)
            {
                // One note per point of rare; for example rare 3 adds three note objects, and rare
                // 0 leaves the row empty.
                NGUITools.AddChild(grid.gameObject, rarePrefab);
            }

            // Runs once after all adds so the layout covers the final number of notes.
            grid.Reposition();

            #endregion

            #region クラフトテキスト情報

            // クラフト名
            this.craftName.text = String.Format(
                SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_template_craft_name"),
                itemData.name
            );

            // 説明文
            this.explain.text = String.Format("{0}", itemData.effect.description);
            #endregion
            
            // セット無し
            if (equipData == null)
            {
                // The card section stays hidden, as set at the top of Init.
                return;
            }

            // セットしてあるカードデータを検索
            var cardDataList = CraftShareData.Instance.cardDataHolder.GetCardList();
            // Linear search; the break keeps the first card whose collect_id matches.
            foreach (var card in cardDataList)
            {
                if (card.Collect.collect_id == equipData.card_collect_id)
                {
                    this.equipmentCardData = card;
                    break;
                }
            }

            #region セットしていたカードの最終情報を算出

            // The stat values start from Collect alone; buffs are added per stat further down, and
            // only when they are positive.
            var cardCollect = this.equipmentCardData.Collect;
            var cardItem = this.equipmentCardData.Item;

            var hpValue = cardCollect.hp;
            var powValue = cardCollect.pow;
            var tecValue = cardCollect.tec;
            var spdValue = cardCollect.spd;

            #endregion

            // カードサムネ読み込み
            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
                ImageLoader.CardImageType.THUMB_SQUARE,
                this.cardTexture,
                cardItem.card_id.ToString()
            );

            // カード名
            this.cardName.text = String.Format("{0}", cardItem.name);
            // かーどの各パラメータ
            hp.text = String.Format("{0}{1}", "[ffffff]",hpValue.ToString());
            // "[ffffff]" is an NGUI colour tag, so each number is drawn in white.
            pow.text = String.Format("{0}{1}", "[ffffff]",powValue.ToString());
            tec.text = String.Format("{0}{1}", "[ffffff]",tecValue.ToString());
            spd.text = String.Format("{0}{1}", "[ffffff]",spdValue.ToString());

            // スキル
            if (this.equipmentCardData.Skill == null)
            {
                // A card without a skill shows the external "nothing" text instead of a skill
                // line.
                this.skill.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("common_label_nothing");
            }
            else{
                var skillData = this.equipmentCardData.Skill;
                // The template gets three values: skill name, the card's current skill_level and
                // the skill's MaxSkillLevel.
                this.skill.text = String.Format(
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_template_skill"),
                    skillData.name,
                    cardCollect.skill_level,
                    skillData.MaxSkillLevel
                );
            }

            #region 各パラメータの増減値の設定

            // All delta labels are cleared first so text from an earlier Init cannot stay on
            // screen for a stat that now has no buff.
            hpParam.text = string.Empty;
            powParam.text = string.Empty;
            tecParam.text = string.Empty;
            spdParam.text = string.Empty;
            skillParam.text = string.Empty;

            // If either buff is positive, the plain label is emptied and the total goes to hpParam
            // through the up template: hp 100, HpBuff 10 and HpBuffByCraft 5 show 115 in hpParam
            // and nothing in hp.
            if (this.equipmentCardData.HpBuff > 0||this.equipmentCardData.HpBuffByCraft>0){
                hpValue = hpValue + this.equipmentCardData.HpBuff+ this.equipmentCardData.HpBuffByCraft;
                hp.text = String.Empty;
                hpParam.color = Color.white;
                hpParam.text = String.Format(
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_template_card_param_up"),
                    hpValue.ToString()
                );
            }

            // Same rule as HP, applied to pow; spd and tec follow the same pattern below.
            if (this.equipmentCardData.PowBuff > 0||this.equipmentCardData.PowBuffByCraft>0)
            {
                powValue = powValue + this.equipmentCardData.PowBuff+ this.equipmentCardData.PowBuffByCraft;
                pow.text = String.Empty;
                powParam.color = Color.white;
                powParam.text = String.Format(
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_template_card_param_up"),
                    powValue.ToString()
                );
            }

            if (this.equipmentCardData.SpdBuff > 0||this.equipmentCardData.SpdBuffByCraft>0)
            {
                spdValue = spdValue + this.equipmentCardData.SpdBuff+ this.equipmentCardData.SpdBuffByCraft;
                spd.text = String.Empty;
                spdParam.color = Color.white;
                spdParam.text = String.Format(
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_template_card_param_up"),
                    spdValue.ToString()
                );
            }

            if (this.equipmentCardData.TecBuff > 0||this.equipmentCardData.TecBuffByCraft>0)
            {
                tecValue = tecValue + this.equipmentCardData.TecBuff+ this.equipmentCardData.TecBuffByCraft;
                tec.text = String.Empty;
                tecParam.color = Color.white;
                tecParam.text = String.Format(
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_template_card_param_up"),
                    tecValue.ToString()
                );
            }
            #endregion
            // カード情報表示
            equipmentCard.SetActive(true);
        }

    }
}
