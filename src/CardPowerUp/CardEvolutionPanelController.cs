/*
 * Evolution panel for the card held in CardPowerUpShareData. Init reads the base card's evolution
 * entry and shows the card it evolves into. It takes material cards from the owned list, sets the
 * point cost from the evolve point table by rarity, and enables or disables the confirm button.
 * Confirm calls ExecuteEvolution, which sends the collect ids of the materials Init picked. The
 * callback rebuilds the shared card list, builds the before and after effect data, and replaces
 * the shared card with the evolved one. After the evolved card's large image is downloaded, it
 * loads the effect and raises CompleteEvolution.
 */
using System;
using System.Collections.Generic;
using DataHolder;
using LitJson;
using UnityEngine;

namespace CardPowerUp
{
    /// <summary>
    /// カードの進化のパネル。It shows the card the base card evolves into, the material cards the
    /// evolution takes from the owned cards and the point cost, and sends the evolution.
    /// </summary>
    public class CardEvolutionPanelController : AttachUnitChildBehaviour
    {
        /// <summary>
        /// Raised after the evolution effect has been loaded, inside the image download callback.
        /// </summary>
        public event Action CompleteEvolution;

        [Header("ボタン")]
        [SerializeField] private UIButton buttonConfirm;

        [Header("ラベル")]
        [SerializeField] private UILabel needPowerUpPoint;
        [SerializeField] private UILabel havePowerUpPoint;
        [SerializeField] private UILabel subTitle;
        [SerializeField] private UILabel partnerLabel;
        [SerializeField] private UILabel materialLabel;

        [Header("進化後のカード")]
        [SerializeField] private UITexture afterCardTexture;
        [SerializeField] private UILabel afterCardName;

        [Header("素材リストのコントローラー")]
        [SerializeField] private CardSelectorListController materialCardListController;

        /// <summary>
        /// The base card's evolution entry as of the last Init; null when the card has no
        /// evolution, which leaves the confirm button disabled.
        /// </summary>
        private CardEvolveEntity evolveData;

        /// <summary>
        /// The owned cards the evolution uses, amount cards for each material.
        /// </summary>
        private List<CardEntity> materialList;

        /// <summary>
        /// Points the evolution costs; it stays 0 when the table or the rarity key is absent.
        /// </summary>
        private int needPoint;

        private void Start()
        {
            EventDelegate.Set(this.buttonConfirm.onClick, delegate()
            {
                this.ExecuteEvolution();
            });
        }

        /// <summary>
        /// Looks up the evolution of the selected card and picks the materials: for each material
        /// card id, the lowest-level owned cards that are not the base card, in no deck and not
        /// locked. The confirm button opens only when every material is there and the points are
        /// enough.
        /// </summary>
        public void Init()
        {
            var shareData = CardPowerUpShareData.Instance;
            var card = shareData.cardData;
            var text = SingletonBehaviour<ExternalTextController>.Instance;

            this.subTitle.text = text.GetText("cardpowerup_label_evolution_title");
            this.partnerLabel.text = text.GetText("cardpowerup_label_evolution_member");

            // Init resets every result field, so calling it again after an evolution starts from
            // an empty material list.
            this.evolveData = card.Evolve;
            this.materialList = new List<CardEntity>();
            this.needPoint = 0;
            bool materialEnough = true;
            string materialText = string.Empty;

            if (this.evolveData != null)
            {
                SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, this.afterCardTexture, this.evolveData.after_card_id);
                CardItemEntity afterItem = shareData.cardDataHolder.GetItemByCardId(this.evolveData.after_card_id);
                this.afterCardName.text = (afterItem != null) ? afterItem.name : string.Empty;

                List<CardEntity> ownCardList = shareData.cardDataHolder.GetCardList();
                // The ascending level sort is what makes the inner loop's first matches the
                // lowest-level cards.
                CardDataUtility.SortCardList(ownCardList, CardDataUtility.SortConditionType.LEVEL, CardDataUtility.SortOrderType.ASCENDANT);

                // A null material_list is treated as empty, so no materials are needed and
                // materialEnough stays true.
                foreach (CardEvolveMaterialEntity material in this.evolveData.material_list ?? new List<CardEvolveMaterialEntity>())
                {
                    int found = 0;
                    foreach (CardEntity ownCard in ownCardList)
                    {
                        // The check runs before each candidate. For amount 2 with three matching
                        // cards, the first two are added and the loop stops on the third.
                        if (found >= material.amount)
                        {
                            break;
                        }
                        // The base card itself is skipped even when its card_id matches the
                        // material id.
                        if (ownCard.Collect.card_id != material.material_id || ownCard.IsSameAs(card)
                            || ownCard.DeckNumList != null || ownCard.Locked)
                        {
                            continue;
                        }
                        this.materialList.Add(ownCard);
                        found++;
                    }

                    // A shortage only clears the flag; the loop continues, so every material still
                    // gets its text line and the partial picks stay in materialList.
                    if (found < material.amount)
                    {
                        materialEnough = false;
                    }

                    CardItemEntity materialItem = shareData.cardDataHolder.GetItemByCardId(material.material_id);
                    // The newline is added only before the second and later entries.
                    if (materialText != string.Empty)
                    {
                        materialText += "\n";
                    }
                    // The template gets the material's name (empty when the item is unknown), how
                    // many were found and how many are needed; for example 1 and 2 when one of two
                    // cards is owned and free.
                    materialText += string.Format(text.GetText("cardpowerup_template_evolution_material"),
                                                  (materialItem != null) ? materialItem.name : string.Empty, found, material.amount);
                }

                CardExperienceConsumePointTable pointData;
                // The key is the base card's rarity as a string, so rare 3 looks up "3".
                if (shareData.evolvePointTable != null && shareData.evolvePointTable.TryGetValue(card.Item.rare.ToString(), out pointData))
                {
                    this.needPoint = pointData.use_appli_point;
                }
            }
            else
            {
                this.afterCardName.text = string.Empty;
            }

            this.materialLabel.text = materialText;
            this.needPowerUpPoint.text = string.Format(text.GetText("cardpowerup_template_consume_point"), this.needPoint);
            int havePoint = shareData.userData.appli_point;
            this.havePowerUpPoint.text = string.Format(text.GetText("cardpowerup_template_have_power_up_point_yellow"), havePoint);

            // A material shortage, including a card with no evolution, wins over a point shortage.
            // For example, with materials complete, a cost of 500 and 300 points owned, the point
            // shortage label shows.
            if (this.evolveData == null || !materialEnough)
            {
                this.ChangeConfirmButton(false, text.GetText("cardpowerup_label_evolution_material_shortage"));
            }
            else if (this.needPoint > havePoint)
            {
                this.ChangeConfirmButton(false, text.GetText("cardpowerup_label_power_up_point_shortage"));
            }
            else
            {
                this.ChangeConfirmButton(true, text.GetText("common_button_fix"));
            }

            // The list shows the picked materials even when they are incomplete and the button is
            // disabled.
            this.materialCardListController.SetCardEntities(this.materialList, null, Int32.MaxValue, null);
        }

        private void ChangeConfirmButton(bool isValid, string label)
        {
            // The button's text is the first UILabel found among its children.
            this.buttonConfirm.GetComponentInChildren<UILabel>().text = label;
            this.buttonConfirm.isEnabled = isValid;
        }

        /// <summary>
        /// Sends the evolution, then hands the effect its data and loads it once the evolved
        /// card's large image is downloaded.
        /// </summary>
        private void ExecuteEvolution()
        {
            var shareData = CardPowerUpShareData.Instance;
            // Read before the request, then handed to the effect as its material list.
            var evolveMaterials = this.evolveData.material_list;
            // The request uses the materials picked by the last Init.
            var reqData = new CardEvolutionRequestData(shareData.cardData.Collect.collect_id, this.materialList);
            this.DoRequest(CardEvolutionRequestData.API_NAME, reqData, (response) =>
            {
                // The shared card list is rebuilt from the reply before the evolved card is looked
                // up by collect id below.
                shareData.cardDataHolder.InitWithJson(response.data["card_list"]);
                // The whole reply data is parsed again into the typed response to read the
                // evolution ids.
                var result = JsonMapper.ToObject<CardEvolutionResponseData>(response.data.ToJson());

                Effect.Data data = new Effect.Data();
                // The before values come from shareData.cardData before it is replaced by the
                // evolved card further down.
                CardCollectEntity beforeCollect = shareData.cardData.Collect;
                data._level_before = beforeCollect.level;
                data._rare_before = shareData.cardData.Item.rare;
                data._hp_before = beforeCollect.hp;
                data._pow_before = beforeCollect.pow;
                data._tec_before = beforeCollect.tec;
                data._spd_before = beforeCollect.spd;
                data._skillLevel_before = beforeCollect.skill_level;
                data._baseCardId_before = result.evolution.before_card_id;
                data._cardBack = result.evolution.before_card_id;
                data._materialList = evolveMaterials;

                // 進化後のカード
                shareData.cardData = shareData.cardDataHolder.GetCardByCollectId(result.evolution.collect_id);
                // The user data is reloaded, so later point checks use the count after the cost
                // was spent.
                shareData.userData = SingletonBehaviour<GlobalData>.Instance.apiCommon.GetUserData();

                CardCollectEntity afterCollect = shareData.cardData.Collect;
                CardItemEntity afterItem = shareData.cardData.Item;
                data._baseCardId_after = result.evolution.after_card_id;
                data._level_after = afterCollect.level;
                data._rare_after = afterItem.rare;
                data._starCount_after = afterItem.rare;
                data._hp_after = afterCollect.hp;
                data._pow_after = afterCollect.pow;
                data._tec_after = afterCollect.tec;
                data._spd_after = afterCollect.spd;
                data._skillLevel_after = afterCollect.skill_level;
                // When there is no skill or no skill name, the effect shows the no-skill text.
                if (shareData.cardData.Skill != null && shareData.cardData.Skill.name != null)
                {
                    data._skillName = shareData.cardData.Skill.name;
                }
                else
                {
                    data._skillName = SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_label_no_skill");
                }
                // The buffs are sums of the normal and craft buffs, as in the card detail view.
                data._hp_buff = shareData.cardData.HpBuff + shareData.cardData.HpBuffByCraft;
                data._pow_buff = shareData.cardData.PowBuff + shareData.cardData.PowBuffByCraft;
                data._tec_buff = shareData.cardData.TecBuff + shareData.cardData.TecBuffByCraft;
                data._spd_buff = shareData.cardData.SpdBuff + shareData.cardData.SpdBuffByCraft;

                // The effect data is stored in the pool before the effect is loaded in the
                // download callback.
                Effect.DataPool.Singleton().Set(data);

                var bigBandList = new List<string>();
                bigBandList.Add(result.evolution.after_card_id.ToString());
                // Only the evolved card's large image is queued for download.
                SingletonBehaviour<ImageLoader>.Instance.AddPreDownloadCardList(ImageLoader.CardImageType.CARD_LARGE, bigBandList);

                // The callback runs once the queued image is downloaded; it loads the Kakusei
                // effect and then raises CompleteEvolution.
                this.ParentUnit.StartPreDownloadImage(() =>
                {
                    Effect.EffectManager.Singleton().LoadEffect(Effect.E_EFFECT_TYPE.Kakusei);
                    if (this.CompleteEvolution != null)
                    {
                        this.CompleteEvolution();
                    }
                }, true);
            });
        }
    }
}
