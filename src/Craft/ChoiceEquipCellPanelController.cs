/*
 * Shows the card chosen on the previous panel, with its stats and one equipment frame per craft
 * slot, all read from CraftShareData. Init draws the card, hides the popups and the remove button,
 * builds the frames and fills those whose slot holds a craft. Tapping a frame stores that slot's
 * craft, or null, in CraftShareData.craftData and can move the craft unit to the craft-choice
 * panel. Tapping the card itself forwards the shared card through OnTapCard.
 */
using DataHolder;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Craft
{
    public class ChoiceEquipCellPanelController : AttachUnitChildBehaviour
    {
        public event Action<CardEntity> OnTapCard;

        [SerializeField]
        [Header("Card Infomation")]
        UITexture cardTexture;
        [SerializeField]
        UILabel cardName;
        [SerializeField]
        UILabel cardLv;
        [SerializeField]
        UILabel cardLvMax;
        [SerializeField]
        UILabel cardHP;
        [SerializeField]
        UILabel cardPow;
        [SerializeField]
        UILabel cardTec;
        [SerializeField]
        UILabel cardSpd;
        [SerializeField]
        UISprite cardLvSprite;
        [SerializeField]
        UILabel cardHPParam;
        [SerializeField]
        UILabel cardPowParam;
        [SerializeField]
        UILabel cardTecParam;
        [SerializeField]
        UILabel cardSpdParam;
        [SerializeField]
        UILabel cardSkillParam;
        [SerializeField]
        LongTapButton cardButton;

        [SerializeField]
        [Header("Equipment Object")]
        GameObject equipmentPrefab;
        [SerializeField]
        UIGrid grid;

        [SerializeField]
        [Header("Auto Choice Popup")]
        GameObject autoChoicePopup;
        [SerializeField]
        GameObject autoChoiceCompletePopup;

        [Header("Button")]
        [SerializeField]
        UIButton allRemoveButton;
        bool allRemoveEnableFlag;

        [SerializeField]
        [Header("AllTakeOffController")]
        AllTakeOffPopupController allTakeOffPopupController;

        bool autoChoiceEnableFlag;
        /// <summary>
        /// Frames created by the latest Init, in zero-based slot order; the second loop in Init
        /// indexes into this list by that order.
        /// </summary>
        List<EquipmentFlameController> equipmentList;
        [Header("Over Limit")]
        [SerializeField]
        CardLimitOverMark limitOverMark;

        void Start()
        {
            cardButton.OnTap += delegate ()
            {
                // Nothing is raised unless a handler is attached and a card is shared.
                if (OnTapCard != null && CraftShareData.Instance.cardData != null)
                {
                    OnTapCard(CraftShareData.Instance.cardData);
                }
            };
        }

        /// <summary>
        /// Expects CraftShareData.cardData to be set with a non-null CraftList, since the first
        /// loop reads CraftList.Count directly.
        /// </summary>
        public void Init()
        {
            CardEntity targetCardData = CraftShareData.Instance.cardData;
            ViewCardData();
            equipmentList = new List<EquipmentFlameController>();

            autoChoicePopup.gameObject.SetActive(false);
            autoChoiceCompletePopup.gameObject.SetActive(false);
            allRemoveButton.gameObject.SetActive(false);
            allTakeOffPopupController.gameObject.SetActive(false);
            for (int i = 0; i < targetCardData.CraftList.Count; i++)
            {
                // Each frame is instantiated, parented under the grid and reset to unit scale.
                GameObject flamePrefab = SingletonBehaviour<InstatiateController>.Instance.Instantiate(equipmentPrefab);
                grid.AddChild(flamePrefab.transform);
                flamePrefab.transform.localScale = Vector3.one;
                EquipmentFlameController equipController = flamePrefab.GetComponent<EquipmentFlameController>();
                // Frames get slot numbers starting at 1, while ViewSupportCraftData below receives
                // the zero-based index.
                equipController.SetEquipmentButtonEvent(i + 1);
                equipController.OnSelected += delegate (EquipmentFlameController controller, int choiceSlotNumber)
                {
                    if (controller.craftData != null)
                    {
                        CraftShareData.Instance.craftData = controller.craftData;
                    }
                    else
                    {
                        CraftShareData.Instance.craftData = null;
                    }
                    var skipText = SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_function_overwrite");
                    // The panel changes when the slot is empty or the external text
                    // craft_function_overwrite equals "1". Otherwise an occupied slot stays on
                    // this panel, with craftData still set to its craft.
                    if (CraftShareData.Instance.craftData == null || "1".Equals(skipText))
                    {
                        CraftUnit.craftUnit.OnChangePanel(PanelType.ChoiceEquipCraft);
                    }
                };

                equipmentList.Add(equipController);
            }

            // Null entries in CraftList leave their frame empty; only non-null crafts are drawn.
            int craftCount = 0;
            if (targetCardData.CraftList != null)
            {
                craftCount = targetCardData.CraftList.Count;
            }

            for (int i = 0; i < craftCount; i++)
            {
                if (targetCardData.CraftList[i] != null)
                {
                    equipmentList[i].ViewSupportCraftData(targetCardData.CraftList[i], i);
                }
            }

            // Repositioning runs once, after every frame has been added to the grid.
            grid.Reposition();
        }

        /// <summary>
        /// Draws the shared card's thumbnail, level, experience bar, limit-over mark, stats and
        /// skill.
        /// </summary>
        void ViewCardData()
        {
            CardEntity entityData = CraftShareData.Instance.cardData;
            CardCollectEntity collectData = entityData.Collect;
            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, cardTexture, entityData.Item.card_id);
            Color barColor = new Color(0.0f, 0.0f, 0.0f);
            // The level label's effect colour shows whether level equals total_current_level, with
            // one colour when equal and another otherwise.
            if (collectData.level == entityData.Collect.total_current_level)
            {
                barColor = new Color(0.88f, 0.0f, 0.69f);
            }
            else
            {
                barColor = new Color(0.400f, 0.390f, 0.000f);
            }
            // The mark is shown only for items whose max_limit_over_level is above 0.
            var isLimitOver = entityData.Item.max_limit_over_level > 0;
            limitOverMark.gameObject.SetActive(isLimitOver);
            if (isLimitOver)
            {
                limitOverMark.SetLimitOverLevelThumbnail(entityData.Collect.limit_over_image_type);
            }
            cardName.text = string.Format("{0}", entityData.Item.name);
            cardLv.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_template_card_lv"), collectData.level);
            cardLvMax.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_template_card_lv_max"), entityData.Collect.total_current_level);
            cardLv.effectColor = barColor;
            // The level sprite's fill comes from ExpRatioToLevelUp.
            cardLvSprite.fillAmount = entityData.ExpRatioToLevelUp;

            // カードステータスの表示
            cardHP.color = Color.white;
            // All stat colours are reset to white on every draw, before the texts are set.
            cardPow.color = Color.white;
            cardTec.color = Color.white;
            cardSpd.color = Color.white;
            cardHPParam.color = Color.white;
            cardPowParam.color = Color.white;
            cardTecParam.color = Color.white;
            cardSpdParam.color = Color.white;
            cardSkillParam.color = Color.white;

            // A stat counts as raised when either the card buff or the craft buff is positive. In
            // that case the base value plus both buffs goes through the param_up template into the
            // param label, and the plain label is cleared. Example: hp 1000, HpBuff 0 and
            // HpBuffByCraft 150 show 1150. Otherwise only the base value is shown, behind the
            // [ffffff] tag, even when a buff is negative.
            if (entityData.HpBuff > 0 || entityData.HpBuffByCraft > 0)
            {
                cardHP.text = string.Empty;
                cardHPParam.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_template_card_param_up"), (collectData.hp + entityData.HpBuff + entityData.HpBuffByCraft).ToString());
            }
            else
            {
                cardHP.text = string.Format("{0}{1}", "[ffffff]", collectData.hp.ToString());
                cardHPParam.text = string.Empty;
            }
            if (entityData.PowBuff > 0 || entityData.PowBuffByCraft > 0)
            {
                cardPow.text = string.Empty;
                cardPowParam.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_template_card_param_up"), (collectData.pow + entityData.PowBuff + entityData.PowBuffByCraft).ToString());
            }
            else
            {
                cardPow.text = string.Format("{0}{1}", "[ffffff]", collectData.pow.ToString());
                cardPowParam.text = string.Empty;
            }
            if (entityData.TecBuff > 0 || entityData.TecBuffByCraft > 0)
            {
                cardTec.text = string.Empty;
                cardTecParam.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_template_card_param_up"), (collectData.tec + entityData.TecBuff + entityData.TecBuffByCraft).ToString());
            }
            else
            {
                cardTec.text = string.Format("{0}{1}", "[ffffff]", collectData.tec.ToString());
                cardTecParam.text = string.Empty;
            }
            if (entityData.SpdBuff > 0 || entityData.SpdBuffByCraft > 0)
            {
                cardSpd.text = string.Empty;
                cardSpdParam.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_template_card_param_up"), (collectData.spd + entityData.SpdBuff + entityData.SpdBuffByCraft).ToString());
            }
            else
            {
                cardSpd.text = string.Format("{0}{1}", "[ffffff]", collectData.spd.ToString());
                cardSpdParam.text = string.Empty;
            }
            // A card without a skill shows the common nothing text; otherwise the label shows the
            // skill name, the card's skill_level and the skill's MaxSkillLevel.
            if (entityData.Skill == null)
            {
                cardSkillParam.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("common_label_nothing");
            }
            else
            {
                CardSkillEntity skillData = entityData.Skill;
                cardSkillParam.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_template_skill"), skillData.name, entityData.Collect.skill_level, skillData.MaxSkillLevel);
            }
        }

        public void ActivatePanel(bool isActive)
        {
            this.gameObject.SetActive(isActive);
        }
    }
}
