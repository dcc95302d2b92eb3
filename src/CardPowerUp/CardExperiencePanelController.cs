/*
 * Lets the player pick material cards that feed experience to the card held in
 * CardPowerUpShareData, and previews the resulting level, experience bar and point cost as cards
 * are toggled. Init must run after the share data holds the target card. It resets the running
 * totals, takes the per-material point cost from the experience table row for the card's current
 * level, and fills the material list. Selections arrive through the list controller's
 * OnSelectMaterialCard, or AutoChoicePowerUp builds a list itself. Either way, materialList is
 * what the confirm popup shows and what its ExecuteExperience sends to the server. The response
 * refreshes the card holder and user data, fills an Effect.Data with before and after values, and
 * preloads the large card image before CompleteExperience is raised.
 */
using System;
using System.Collections.Generic;
using DataHolder;
using LitJson;
using UnityEngine;

namespace CardPowerUp
{
    /// <summary>
    /// カードの経験値アップのパネル
    /// </summary>
	public class CardExperiencePanelController : AttachUnitChildBehaviour
    {
        public CardSelectorListController materialCardListController;
        public CardExperienceConfirmPopupController experienceConfirmPopupController;

        [Header("ボタン")]
        [SerializeField] private UIButton buttonConfirm;
        [SerializeField] private UIButton buttonUnSelectAll;
        [SerializeField] private UIButton autoChoice;

        [Header("ラベル")]
        [SerializeField] private UILabel needPowerUpPoint;
        [SerializeField] private UILabel subTitle;
        [SerializeField] private UILabel partnerLabel;
        [SerializeField] private UILabel level;

        public event Action<CardEntity, CardDetail.CardDetailUnit.ViewType> OnLongTapCard;
        public event Action<float> UpdateExpBarExperience;
        public event Action CompleteExperience;

        /// <summary>
        /// Total experience the selected materials would give the target card. Each select adds to
        /// it and each deselect subtracts from it, and Init and UnSelectAll set it back to zero.
        /// </summary>
        private int sumAcquireExp;
        private int _adjustNeedPowerUpPoint;

        /// <summary>
        /// Every assignment also sets the confirm button's state and label, the unselect-all button
        /// and the cost label, so assigning it is how the UI is kept in step with the selection.
        /// </summary>
        private int adjustNeedPowerUpPoint
        {
            get
            {
                return this._adjustNeedPowerUpPoint;
            }

            set
            {
                // Over the owned points, confirm is disabled with the shortage label but the value
                // is stored unchanged. With a cost of 100 and 250 points, three selections give
                // 300 and disable confirm, and one deselect gives 200 and enables it again.
                if (value > CardPowerUpShareData.Instance.userData.appli_point)
                {
                    this.ChangeConfirmButton(false, SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_label_power_up_point_shortage"));
                    this.buttonUnSelectAll.isEnabled = true;
                }
                else if (value <= 0)
                {
                    // Zero or less means nothing is selected. Confirm and unselect-all are both
                    // disabled, and a negative total is stored as 0.
                    this.ChangeConfirmButton(false, SingletonBehaviour<ExternalTextController>.Instance.GetText("common_button_fix"));
                    this.buttonUnSelectAll.isEnabled = false;
                    value = 0;
                }
                else
                {
                    this.ChangeConfirmButton(true, SingletonBehaviour<ExternalTextController>.Instance.GetText("common_button_fix"));
                    this.buttonUnSelectAll.isEnabled = true;
                }

                this._adjustNeedPowerUpPoint = value;
                this.needPowerUpPoint.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_template_consume_point"), this._adjustNeedPowerUpPoint.ToString());
            }
        }

        /// <summary>
        /// Level shown as the preview result. The setter rewrites the level label on each
        /// assignment.
        /// </summary>
        private int _nextLevel;

        private int nextLevel
        {
            get
            {
                return this._nextLevel;
            }

            set
            {
                this._nextLevel = value;
                this.level.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_template_next_lv"), this._nextLevel);
            }
        }

        /// <summary>
        /// Row of the experience point table picked in Init by the target card's level at that
        /// moment. Its use_appli_point is charged once for each material.
        /// </summary>
        private CardExperienceConsumePointTable experiencePointData;
        /// <summary>
        /// Materials last handed to the confirm popup, set either by the confirm button or by
        /// AutoChoicePowerUp. ExecuteExperience reads it again to build the request and the
        /// effect's material id list.
        /// </summary>
        private List<CardEntity> materialList;
        /// <summary>
        /// True while the preview has reached total_current_level and OnSelectedCard has locked the
        /// list. Because of this flag, the lock and the unlock each run once per crossing instead
        /// of on every selection.
        /// </summary>
        private bool isSelectedFlag;

        #region UnityEvent

        private void OnEnable()
        {
            // Each time the panel is enabled, the shared experience filter goes back to its base
            // set and the list controller's own filter type is cleared.
            this.InitFilterType();
            if (this.materialCardListController != null)
            {
                this.materialCardListController.ClearFilterType();
            }
        }

        private void InitFilterType()
        {
            // Base filters that are always applied. They leave out deck cards, protected cards and
            // limit-over items.
            CardPowerUpShareData.Instance.experienceFilterType = new List<FilterCardType>
            {
                FilterCardType.NotDeckCard,
                FilterCardType.NotProtected,
                FilterCardType.NotLimitOverItem
            };
        }

        private void Start()
        {
            // Takes the list controller's current selection as materialList and opens the confirm
            // popup with the cost and preview level already computed by the properties.
            EventDelegate.Set(this.buttonConfirm.onClick, delegate()
            {
                this.materialList = this.materialCardListController.GetSelectedCardDataList();
                this.experienceConfirmPopupController.gameObject.SetActive(true);
                this.experienceConfirmPopupController.Init(this.materialList, this.adjustNeedPowerUpPoint, this.nextLevel);
            });

            EventDelegate.Set(this.buttonUnSelectAll.onClick, delegate()
            {
                this.UnSelectAll();
            });

            EventDelegate.Set(this.autoChoice.onClick, delegate()
            {
                this.AutoChoicePowerUp();
            });

            // Long taps in the material list are forwarded with the NORMAL view type. Taps inside
            // the confirm popup pass on the view type the popup chose.
            this.materialCardListController.OnLongTapCard += delegate(CardEntity cardData)
            {
                if (this.OnLongTapCard != null)
                {
                    this.OnLongTapCard(cardData, CardDetail.CardDetailUnit.ViewType.NORMAL);
                }
            };

            this.experienceConfirmPopupController.OnTapCard += delegate(CardEntity cardData, CardDetail.CardDetailUnit.ViewType viewType)
            {
                if (this.OnLongTapCard != null)
                {
                    this.OnLongTapCard(cardData, viewType);
                }
            };

            this.materialCardListController.OnChangeSortType += delegate(SortType sortType, List<FilterCardType> filterType)
            {
                CardPowerUpShareData.Instance.sortType = sortType;
                // The three base filters are rebuilt before the user's filters are appended.
                // Without this, filters from earlier sort changes would pile up in the shared
                // list.
                this.InitFilterType();
                CardPowerUpShareData.Instance.experienceFilterType.AddRange(filterType);
                this.materialCardListController.ExecuteSort(CardPowerUpShareData.Instance.sortType, CardPowerUpShareData.Instance.experienceFilterType);

                // A re-sort clears the selection, so the totals, cost and preview are reset to
                // match.
                this.UnSelectAll();
            };

            this.materialCardListController.OnSelectMaterialCard += delegate(bool isSelected, CardEntity materialCardData)
            {
                this.OnSelectedCard(isSelected, materialCardData);
            };

            this.experienceConfirmPopupController.ExecuteExperience += () =>
            {
                var shareData = CardPowerUpShareData.Instance;
                // The request carries the target's collect_id and the materials in materialList.
                var reqData = new CardExperienceRequestData(shareData.cardData.Collect.collect_id, this.materialList);
                this.DoRequest(CardExperienceRequestData.API_NAME, reqData, (response) =>
                {
                    // 経験値Upするべきカードのパラメータ
                    shareData.cardDataHolder.InitWithJson(response.data["card_list"]);
                    // The whole response is also mapped to CardExperienceResponseData. Its
                    // experience.collect_id is used below to find the updated target card.
                    var result = JsonMapper.ToObject<CardExperienceResponseData>(response.data.ToJson());

                    Effect.Data UpData = new Effect.Data();

                    // The before values come from shareData.cardData, which still refers to the
                    // entity held before the response. It is replaced only further down, after the
                    // material ids are collected.
                    CardCollectEntity beforeLevel = shareData.cardData.Collect;
                    CardItemEntity beforeData = shareData.cardData.Item;
                    int beforeExp = shareData.cardDataHolder.GetExpToAnyLevelUp(shareData.cardData, beforeLevel.level);
                    int beforeExpMax = shareData.cardDataHolder.GetExpToAnyLevelUp(shareData.cardData, beforeLevel.level + 1);

                    UpData._level_before = beforeLevel.level;
                    UpData._rare_before = beforeData.rare;
                    // Experience within the current level: the card's exp minus the value for its
                    // level, out of the gap to the next level. With exp 1500 and values 1200 and
                    // 2000, the bar starts at 300 of 800.
                    UpData._exp_before = beforeLevel.exp - beforeExp;
                    UpData._exp_before_max = beforeExpMax - beforeExp;
                    UpData._hp_before = beforeLevel.hp;
                    UpData._pow_before = beforeLevel.pow;
                    UpData._tec_before = beforeLevel.tec;
                    UpData._spd_before = beforeLevel.spd;
                    // A missing skill, or a skill without a name, falls back to the localized
                    // no-skill text.
                    if (shareData.cardData.Skill != null && shareData.cardData.Skill.name != null)
                    {
                        UpData._skillName = shareData.cardData.Skill.name;
                    }
                    else
                    {
                        UpData._skillName = SingletonBehaviour<ExternalTextController>.Instance.
                            GetText("cardpowerup_label_no_skill");
                    }
                    UpData._skillLevel_before = beforeLevel.skill_level;
                    UpData._baseCardId_before = beforeLevel.card_id;
                    UpData._cardBack = beforeLevel.card_id;

                    // Only the card_id of each material is passed to the effect, in selection
                    // order.
                    List<object> mats = new List<object>();
                    for (int i = 0, l = this.materialList.Count; i < l; i++)
                    {
                        mats.Add(this.materialList[i].Collect.card_id);
                    }

                    // 経験値Upするカードのパラメータ
                    UpData._matCardIdList = mats;

                    // アルバムから経験値Upするべきカードの情報を取得
                    shareData.cardData = shareData.cardDataHolder.GetCardByCollectId(result.experience.collect_id);

                    // 取得したカードのパラメータ
                    shareData.userData = SingletonBehaviour<GlobalData>.Instance.apiCommon.GetUserData();

                    // The after values come from the refreshed entity. The in-level experience is
                    // worked out the same way as for the before values.
                    CardCollectEntity afterLevel = shareData.cardData.Collect;
                    CardItemEntity afterData = shareData.cardData.Item;
                    UpData._level_after = afterLevel.level;
                    UpData._rare_after = afterData.rare;
                    UpData._starCount_after = afterData.rare;
                    int afterExp = shareData.cardDataHolder.GetExpToAnyLevelUp(shareData.cardData, afterLevel.level);
                    int afterExpMax = shareData.cardDataHolder.GetExpToAnyLevelUp(shareData.cardData, afterLevel.level + 1);

                    UpData._exp_after = afterLevel.exp - afterExp;
                    UpData._exp_after_max = afterExpMax - afterExp;
                    UpData._hp_after = afterLevel.hp;
                    UpData._pow_after = afterLevel.pow;
                    UpData._tec_after = afterLevel.tec;
                    UpData._spd_after = afterLevel.spd;
                    UpData._skillLevel_after = afterLevel.skill_level;
                    UpData._baseCardId_after = 0;



                    // カードのパラメータをセッティング
                    UpData._hp_buff = shareData.cardData.HpBuff + shareData.cardData.HpBuffByCraft;
                    // Each buff handed to the effect is the sum of the card's normal buff and its
                    // craft buff.
                    UpData._pow_buff = shareData.cardData.PowBuff + shareData.cardData.PowBuffByCraft;
                    UpData._tec_buff = shareData.cardData.TecBuff + shareData.cardData.TecBuffByCraft;
                    UpData._spd_buff = shareData.cardData.SpdBuff + shareData.cardData.SpdBuffByCraft;

                    // The filled data is stored in the effect data pool before the effect is
                    // loaded below.
                    Effect.DataPool.Singleton().Set(UpData);

                    // 最後に画像プリロード
                    var bigBandList = new List<string>();
                    // Only the updated target card's large image is queued for preload.
                    bigBandList.Add(shareData.cardData.Item.card_id.ToString());

                    SingletonBehaviour<ImageLoader>.Instance.AddPreDownloadCardList(
                        ImageLoader.CardImageType.CARD_LARGE, bigBandList);

                    // The growth effect is loaded, and CompleteExperience is raised, only once the
                    // preload has finished.
                    this.ParentUnit.StartPreDownloadImage(() =>
                    {
                        Effect.EffectManager.Singleton().LoadEffect(Effect.E_EFFECT_TYPE.Ikusei);
                        this.CompleteExperience();
                    }, true);
                });
            };
        }
        #endregion

        /// <summary>
        /// Prepares the panel for the card currently in CardPowerUpShareData. It must be called
        /// again after the target card changes, because the point cost row depends on the card's
        /// level.
        /// </summary>
        public void Init()
        {
            this.subTitle.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_label_experience_title"));
            this.partnerLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_label_experience_member"));

            nextLevel = CardPowerUpShareData.Instance.cardData.Collect.level;
            sumAcquireExp = 0;
            // Assigning through the property also disables confirm and unselect-all and writes the
            // zero cost label.
            adjustNeedPowerUpPoint = 0;
            isSelectedFlag = false;

            // The bar starts at the card's own progress toward its next level, with no materials
            // counted.
            var expRatio = CardPowerUpShareData.Instance.cardDataHolder.GetExpRatioToLevelUp(CardPowerUpShareData.Instance.cardData);
            if (this.UpdateExpBarExperience != null)
            {
                this.UpdateExpBarExperience(expRatio);
            }

            experiencePointData = CardPowerUpShareData.Instance.experiencePointTable[CardPowerUpShareData.Instance.cardData.Collect.level.ToString()];

            // The selection rule is passed in as isCardSelectable, so each card in the list is
            // checked against the target card.
            this.materialCardListController.SetCardEntities(
                CardPowerUpShareData.Instance.cardDataHolder.GetCardList(),
                isCardSelectable,
                0,
                CardPowerUpShareData.Instance.experienceFilterType,
                CardPowerUpShareData.Instance.arenaDeckData
            );
        }

        /// <summary>
        /// Once the target card's level has reached total_current_level, only cards of the same
        /// chara_id stay selectable. Below that cap, every card is OK.
        /// </summary>
        private CardSelectableType isCardSelectable(CardEntity cardData)
        {
            // 上げるカードがレベル最大で、同じキャラのカードでない
            if (CardPowerUpShareData.Instance.cardData.Collect.level >= CardPowerUpShareData.Instance.cardData.Collect.total_current_level &&
                CardPowerUpShareData.Instance.cardData.Item.chara_id != cardData.Item.chara_id)
            {
                return CardSelectableType.NG_SKILL_LEVEL_FULL;
            }

            return CardSelectableType.OK;
        }

        /// <summary>
        /// カードが選択/非選択された時のコールバックです
        /// </summary>
        /// <param name="isSelected"></param>
        /// <param name="materialCardData"></param>
        private void OnSelectedCard(bool isSelected, CardEntity materialCardData)
        {
            // The experience gained is computed from the material relative to the target card. The
            // same amount is subtracted on deselect, so the total stays consistent.
            int tmpAquireExp = materialCardData.GetAquireExp(CardPowerUpShareData.Instance.cardData);

            if (isSelected)
            {
                this.sumAcquireExp += tmpAquireExp;
                // Each material costs the same fixed use_appli_point, whatever experience it
                // gives.
                this.adjustNeedPowerUpPoint += this.experiencePointData.use_appli_point;
            }
            else
            {
                this.sumAcquireExp -= tmpAquireExp;
                this.adjustNeedPowerUpPoint -= this.experiencePointData.use_appli_point;
            }

            // 経験値バーセット
            var expRatio = CardPowerUpShareData.Instance.cardData.GetExpRatioToAnyLevelUp(this.sumAcquireExp);
            if (this.UpdateExpBarExperience != null)
            {
                this.UpdateExpBarExperience(expRatio);
            }

            // レベルを取得
            nextLevel = CardPowerUpShareData.Instance.cardData.GetLevelWithAddExp(this.sumAcquireExp);
            // The preview level is capped at total_current_level. If the added experience would
            // reach level 55 with a cap of 50, the label shows 50.
            nextLevel = Mathf.Min(nextLevel, CardPowerUpShareData.Instance.cardData.Collect.total_current_level);

            DebugMenu.Log("所持経験値：" + CardPowerUpShareData.Instance.cardData.Collect.exp.ToString() + ", 合計取得経験値：" + sumAcquireExp.ToString());

            // 選択可能なカードを次のレベルから最大になる必要経験値分に抑える。
            if (nextLevel >= CardPowerUpShareData.Instance.cardData.Collect.total_current_level && !isSelectedFlag)
            {
                // When the cap is reached, every card is made unselectable. If the target's skill
                // level is still below max_skill_level, the list controller's SetSelectableCard is
                // called with the target card so selection stays open for it.
                isSelectedFlag = true;
                this.materialCardListController.SetSelectableAll(false);

                int maxSkillLevel = CardPowerUpShareData.Instance.cardData.Item.max_skill_level;
                int skillLevel = CardPowerUpShareData.Instance.cardData.Collect.skill_level;
                if (skillLevel < maxSkillLevel)
                {
                    this.materialCardListController.SetSelectableCard(CardPowerUpShareData.Instance.cardData, true);
                }
            }
            else if (nextLevel < CardPowerUpShareData.Instance.cardData.Collect.total_current_level && isSelectedFlag)
            {
                // Dropping below the cap after a deselect makes every card selectable again.
                isSelectedFlag = false;
                this.materialCardListController.SetSelectableAll(true);
            }
        }

        private void ChangeConfirmButton(bool isValid, string label)
        {
            // The button's label is the first UILabel found among its children.
            this.buttonConfirm.GetComponentInChildren<UILabel>().text = label;
            this.buttonConfirm.isEnabled = isValid;
        }

        private void UnSelectAll()
        {
            // The setter at the next assignment also disables both buttons, because it takes the
            // zero branch.
            this.buttonUnSelectAll.isEnabled = false;
            this.buttonConfirm.isEnabled = false;

            this.adjustNeedPowerUpPoint = 0;
            this.sumAcquireExp = 0;
            // The list is all selectable again, so the cap lock starts over as well.
            this.isSelectedFlag = false;

            // レベル
            nextLevel = CardPowerUpShareData.Instance.cardData.Collect.level;

            // ゲージ
            var expRatio = CardPowerUpShareData.Instance.cardDataHolder.GetExpRatioToLevelUp(CardPowerUpShareData.Instance.cardData);
            if (this.UpdateExpBarExperience != null)
            {
                this.UpdateExpBarExperience(expRatio);
            }

            this.materialCardListController.UnselectAll();
        }

        /// <summary>
        /// 自動的に育成カードを選択します
        /// </summary>
        private void AutoChoicePowerUp()
        {
            // Builds a material list without using the list's selection. It then opens the confirm
            // popup directly with the point total and the capped result level.
            int needAppliPoint = 0;
            this.materialList = new List<CardEntity>();

            var card = CardPowerUpShareData.Instance.cardData;
            var cardDataHolder = CardPowerUpShareData.Instance.cardDataHolder;

            // 最大レベルの場合
            if (card.Collect.total_current_level <= card.Collect.level)
            {
                // A card already at total_current_level gets the max-level popup, and no list is
                // built.
                CardPowerUpPopupUtility.LvMaxErrorPopup();
                return;
            }

            // 育成ポイントが足りない場合
            if (this.experiencePointData.use_appli_point > CardPowerUpShareData.Instance.userData.appli_point)
            {
                // If the points cannot pay for even one material, the shortage popup is shown.
                CardPowerUpPopupUtility.PointShortageErrorPopup();
                return;
            }

            var ownCardList = cardDataHolder.GetCardList();

            var sortType = DataHolder.CardDataUtility.SortConditionType.RARITY;
            var orderType = DataHolder.CardDataUtility.SortOrderType.DESCENDANT;
            // Sorts the list from GetCardList by rarity in descending order. Cards over rarity 2
            // are filtered out below, so the highest rarity still allowed is tried first.
            DataHolder.CardDataUtility.SortCardList(ownCardList, sortType, orderType);

            int totalExp = card.Collect.exp;
            // Experience value for total_current_level. Materials are added until the card's exp
            // plus their gains reaches it.
            int nextLevelUpExp = cardDataHolder.GetExpToAnyLevelUp(card, card.Collect.total_current_level);
            int needExp = 0;

            // For each eligible card, the loop stops if the target exp is already reached or the
            // next material's cost would exceed the points. Otherwise it adds the card. With 250
            // points and a cost of 100, at most two materials are picked.
            foreach (CardEntity materialCard in ownCardList)
            {
                // AutoChoice可能な素材かどうか確認
                if (!this.IsAutoChoiceMaterial(materialCard))
                {
                    continue;
                }

                // This check runs before a material is added, so the last material picked can take
                // the total past the needed experience.
                if (nextLevelUpExp <= totalExp)
                {
                    // 必要な経験値が集積されていればAutoChoice完了。
                    break;
                }

                // Appli不足した場合はAutoChoice完了。
                needExp = needAppliPoint + this.experiencePointData.use_appli_point;
                if (CardPowerUpShareData.Instance.userData.appli_point < needExp)
                {
                    break;
                }

                // 素材追加
                needAppliPoint = needExp;
                totalExp += materialCard.GetAquireExp(card);
                this.materialList.Add(materialCard);
            }

            // 選択しているカードがない場合
            if (this.materialList.Count == 0)
            {
                CardPowerUpPopupUtility.PartnerSelectErrorPopup();
                return;
            }

            // Only the experience gained from materials is passed in, which is why the card's own
            // exp is subtracted from the running total.
            int resultLevel = card.GetLevelWithAddExp(totalExp - card.Collect.exp);
            // As in the manual preview, the level shown never passes total_current_level.
            resultLevel = Mathf.Min(resultLevel, card.Collect.total_current_level);
            DebugMenu.Log("所持経験値：" + CardPowerUpShareData.Instance.cardData.Collect.exp.ToString() + ", 合計取得経験値：" + (totalExp - card.Collect.exp).ToString());

            this.experienceConfirmPopupController.gameObject.SetActive(true);
            this.experienceConfirmPopupController.Init(this.materialList, needAppliPoint, resultLevel);
        }

        /// <summary>
        /// AutoChoiceが可能な素材かどうか。
        /// </summary>
        /// <returns>AutoChoiceが可能な素材なら<c>true</c></returns>
        /// <param name="cardData">Card data.</param>
        private bool IsAutoChoiceMaterial(CardEntity cardData)
        {
            // デッキに入っている
            if (cardData.DeckNumList != null)
            {
                // Any non-null DeckNumList counts as being in a deck.
                return false;
            }

            // 守護している
            if (cardData.Collect.is_protect == 1)
            {
                return false;
            }

            // Both option fields must equal the string "0" for the card to be used.
            if ("0" != cardData.Item.option_01)
            {
                return false;
            }

            if ("0" != cardData.Item.option_02)
            {
                return false;
            }

            // レア度が高い
            if (2 < cardData.Item.rare)
            {
                // Rarity above 2 is never picked automatically. The limit-over confirm popup shows
                // its warning for the same rarity range.
                return false;
            }

            // レベルが1でない
            if (cardData.Collect.level != 1)
            {
                return false;
            }

            // アクセサリ
            if (cardData.IsAccessory)
            {
                return false;
            }

            // 育成対象
            // コレクトIDをチェック。
            if (CardPowerUpShareData.Instance.cardData != null && cardData.Collect.collect_id == CardPowerUpShareData.Instance.cardData.Collect.collect_id)
            {
                // The target card itself is excluded by comparing collect_id.
                return false;
            }

            // アリーナデッキに入っている
            if (CardPowerUpShareData.Instance.arenaDeckData != null && CardPowerUpShareData.Instance.arenaDeckData.Find(arenaCardData => cardData.IsSameAs(arenaCardData)) != null)
            {
                // Cards that match any card in the arena deck, by IsSameAs, are excluded.
                return false;
            }

            return true;
        }
    }
}
