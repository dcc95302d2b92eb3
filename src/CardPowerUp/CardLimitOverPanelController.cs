/*
 * Drives the panel where materials are picked to raise a card's limit-over cap. Init takes the
 * first limit-over base card into CardPowerUpShareData and fills the material list. Each select or
 * unselect in that list runs OnSelectedCard, which keeps the running point cost, cap total and
 * added count. The confirm button hands a snapshot of the chosen materials to the confirm popup.
 * When the popup raises ExecuteLimitOver, the request is sent; the response reloads the shared
 * card data and fills the effect data pool, and after the large image is pre-downloaded,
 * CompleteLimitOver is raised. Sorting and unselect-all both reset the running totals to the base
 * card's values.
 */
using System;
using System.Collections.Generic;
using CardSelector;
using DataHolder;
using UnityEngine;
using CardDetail;
using LitJson;

namespace CardPowerUp
{
    public class CardLimitOverPanelController : AttachUnitChildBehaviour
    {
		/// <summary>
		/// Raised for a long tap in the material list, always with ViewType.NORMAL, and for a tap
		/// in the confirm popup, with the popup's own view type.
		/// </summary>
		public event Action<CardEntity, CardDetailUnit.ViewType> OnLongTapCard;
        public event Action<float> UpdateExpBarExperience;
        /// <summary>
        /// Invoked directly once the limit-over response is handled and the image download
        /// finishes, so a handler has to be attached before a request completes.
        /// </summary>
        public event Action CompleteLimitOver;
        public CardSelectorListController materialCardListController;
        public CardLimitOverConfirmPopupController limitOverConfirmPopupController;

        [SerializeField]
        [Header("ボタン")]
        UIButton buttonConfirm;
        [SerializeField]
        UIButton buttonUnSelectAll;
        [Header("ラベル")]
        [SerializeField]
        UILabel needPowerUpPoint;
        [SerializeField]
        UILabel havePowerUpPoint;
        [SerializeField]
        UILabel subTitle;
        [SerializeField]
        UILabel partnerLabel;
        [SerializeField]
        UILabel level;
        [SerializeField]
        UILabel levelUpStatusLabel;
        int sumAcquireExp;
        int _adjustNeedPowerUpPoint;
        /// <summary>
        /// Running power-up point cost of the selected materials; the setter also sets the confirm
        /// and unselect-all button states. Example with 500 points held: 600 shows the shortage
        /// text with confirm disabled, 0 or less is stored as 0 with both buttons disabled, and 300
        /// enables both.
        /// </summary>
        int adjustNeedPowerUpPoint
        {
            get
            {
                return _adjustNeedPowerUpPoint;
            }
            set
            {
                // The check uses the user data cached in CardPowerUpShareData, which the
                // limit-over response refreshes. The held-points label below reads GlobalData
                // directly.
                if (value > CardPowerUpShareData.Instance.userData.appli_point)
                {
                    ChangeConfirmButton(false, SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_label_power_up_point_shortage"));
                    buttonUnSelectAll.isEnabled = true;
                }
                else if (value <= 0)
                {
                    ChangeConfirmButton(false, SingletonBehaviour<ExternalTextController>.Instance.GetText("common_button_fix"));
                    buttonUnSelectAll.isEnabled = false;
                    // Negative values are clamped, so the stored cost never drops below 0.
                    value = 0;
                }
                else
                {
                    ChangeConfirmButton(true, SingletonBehaviour<ExternalTextController>.Instance.GetText("common_button_fix"));
                    buttonUnSelectAll.isEnabled = true;
                }
                int havePowerUpPointNum = (SingletonBehaviour<GlobalData>.Instance.apiCommon.GetUserData().appli_point);
                havePowerUpPoint.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_template_have_power_up_point_yellow"), havePowerUpPointNum);
                _adjustNeedPowerUpPoint = value;
                needPowerUpPoint.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_template_consume_point"), _adjustNeedPowerUpPoint);
            }
        }
        CardExperienceConsumePointTable experiencePointData;
        /// <summary>
        /// Selected materials captured when confirm is tapped; the limit-over request and the
        /// effect's material id list both use this snapshot, not the list's current selection.
        /// </summary>
        List<CardEntity> materialList;
        bool isSelectedFlag;
        CardDataHolder dataHolder;
        int _nextLevel;
        /// <summary>
        /// Base card's total_current_level plus the up_limit_over_count of every selected material;
        /// this running sum is compared with the item's max_limit_over_level.
        /// </summary>
        int _totalCurrentLevel;
        /// <summary>
        /// Sum of up_limit_over_count over the selected materials, reset to 0 by Init and
        /// UnSelectAll.
        /// </summary>
        int _addLimitCount;
        int addLimitCount
        {
            get
            {
                return _addLimitCount;
            }
            set
            {
                _addLimitCount = value;

            }
        }
        int totalCurrentLevel
        {
            get
            {
                return _totalCurrentLevel;
            }
            set
            {
                _totalCurrentLevel = value;

            }
        }
        /// <summary>
        /// NGUI colour tag passed into the max-level label template: one tag while under the cap,
        /// the other once the cap is reached.
        /// </summary>
        string limitOverColorCode;

        /// <summary>
        /// Every enable resets the limit-over filter to the two base filters and clears the list
        /// controller's filter type, so filters chosen before the panel was hidden do not carry
        /// over.
        /// </summary>
        void OnEnable()
        {
            InitFilterType();
            if (materialCardListController != null)
            {
                materialCardListController.ClearFilterType();
            }
        }

        void InitFilterType()
        {
            // A new list is created each time, so the base filters appear once before any user
            // filters are appended.
            CardPowerUpShareData.Instance.limitOverFilterType = new List<FilterCardType>();
            CardPowerUpShareData.Instance.limitOverFilterType.Add(FilterCardType.NotDeckCard);
            CardPowerUpShareData.Instance.limitOverFilterType.Add(FilterCardType.NotProtected);
        }

        void Start()
        {
            // 強化ボタンの処理
            EventDelegate.Set(buttonConfirm.onClick, delegate()
            {
                // The material list is read at tap time. It is passed to the popup together with
                // the current cost, cap total and added count, and the popup is activated before
                // its Init runs.
                dataHolder = CardPowerUpShareData.Instance.cardDataHolder;
                this.materialList = this.materialCardListController.GetSelectedCardDataList();
                this.limitOverConfirmPopupController.gameObject.SetActive(true);
                this.limitOverConfirmPopupController.Init(this.materialList, this.adjustNeedPowerUpPoint, totalCurrentLevel, addLimitCount);
            });

            EventDelegate.Set(buttonUnSelectAll.onClick, delegate()
            {
                UnSelectAll();
            });

            materialCardListController.OnLongTapCard += delegate (CardEntity cardData)
            {
                if (OnLongTapCard != null)
                {
                    OnLongTapCard(cardData, CardDetailUnit.ViewType.NORMAL);
                }
            };


            limitOverConfirmPopupController.OnTapCard += delegate (CardEntity cardData, CardDetailUnit.ViewType viewType)
            {
                if (OnLongTapCard != null)
                {
                    OnLongTapCard(cardData, viewType);
                }
            };

            // 素材カードのソート
            materialCardListController.OnChangeSortType += delegate (SortType sortType, List<FilterCardType> filterType)
            {
                // The filter is rebuilt from the two base filters plus the chosen ones and the
                // list is re-sorted. Every selection is then cleared, so the running totals match
                // the emptied selection.
                CardPowerUpShareData.Instance.sortType = sortType;
                InitFilterType();
                CardPowerUpShareData.Instance.limitOverFilterType.AddRange(filterType);
                materialCardListController.ExecuteSort(CardPowerUpShareData.Instance.sortType, CardPowerUpShareData.Instance.limitOverFilterType);
                UnSelectAll();
            };

            materialCardListController.OnSelectMaterialCard += delegate (bool isSelected, CardEntity materialCardData)
            {
                OnSelectedCard(isSelected, materialCardData);
            };

            // 限界突破タップ
            limitOverConfirmPopupController.ExecuteLimitOver += delegate
            {
                // The request carries the base card's collect_id and the materials captured at
                // confirm time.
                CardPowerUpShareData shareData = CardPowerUpShareData.Instance;
                var requestData = new CardLimitOverRequestData(shareData.cardData.Collect.collect_id, this.materialList);
                DoRequest(CardLimitOverRequestData.API_NAME, requestData, delegate (ApiRequest.Response response)
                {
                    // The card holder is reloaded from card_list before the base card is looked up
                    // again by the collect_id returned in limit_over, so shareData.cardData points
                    // at the refreshed entry.
                    shareData.cardDataHolder.InitWithJson(response.data["card_list"]);
                    var limitOverResponseData = JsonMapper.ToObject<CardLimitOverResponseData>(response.data.ToJson());

                    CardPowerUp.Effect.Data data = new CardPowerUp.Effect.Data();
                    shareData.cardData = shareData.cardDataHolder.GetCardByCollectId(limitOverResponseData.limit_over.collect_id);
                    shareData.userData = SingletonBehaviour<GlobalData>.Instance.apiCommon.GetUserData();
                    var cardColleData = shareData.cardData.Collect;
                    var cardItemData = shareData.cardData.Item;
                    data._baseCardId_before = limitOverResponseData.limit_over.card_id;
                    List<object> materialCardIdList = new List<object>();
                    for (int i = 0, iMax = materialList.Count; i < iMax; i++)
                    {
                        materialCardIdList.Add(materialList[i].Collect.card_id);
                    }
                    data._matCardIdList = materialCardIdList;
                    // Example: a before_limit_over_count of 1 and an after_limit_over_count of 3
                    // give 2 added steps for the effect.
                    data._add_limit_over_count = limitOverResponseData.limit_over.after_limit_over_count - limitOverResponseData.limit_over.before_limit_over_count;
                    data._level_max_before = limitOverResponseData.limit_over.before_limit_over_max_level;
                    data._level_max_after = limitOverResponseData.limit_over.after_limit_over_max_level;
                    // Stored in the effect data pool for the limit-over effect to read.
                    CardPowerUp.Effect.DataPool.Singleton().Set(data);
					var cardIdListlg = new List<string>();
            cardIdListlg.Add(shareData.cardData.Item.card_id.ToString());
            // The refreshed base card's large image is queued so StartPreDownloadImage fetches it
            // before the effect loads.
            SingletonBehaviour<ImageLoader>.Instance.AddPreDownloadCardList(ImageLoader.CardImageType.CARD_LARGE, cardIdListlg);
					
                    ParentUnit.StartPreDownloadImage(delegate ()
                    {
						// The effect is loaded only inside the download callback, and then
						// CompleteLimitOver hands control back to the owner.
						CardPowerUp.Effect.EffectManager.Singleton().LoadEffect( CardPowerUp.Effect.E_EFFECT_TYPE.LimitOver );
                        CompleteLimitOver();
                    },true);

                });

            };
        }
        /// <summary>
        /// Needs at least one limit-over base card, since list[0] is taken as the card being
        /// raised. Resetting adjustNeedPowerUpPoint to 0 through its setter disables both confirm
        /// and unselect-all until a material is chosen.
        /// </summary>
        public void Init()
        {
            var list = CardPowerUpShareData.Instance.cardDataHolder.GetLimitOverBaseCard();
            CardPowerUpShareData.Instance.cardData = list[0];
            var materialCards = CardPowerUpShareData.Instance.cardDataHolder.GetLimitOverMaterialCard();
            subTitle.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_limit_over_confirm_popup_label_subtitle"));
            partnerLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_limit_over_base_select_label_subtitle"));
            adjustNeedPowerUpPoint = 0;
            totalCurrentLevel = CardPowerUpShareData.Instance.cardData.Collect.total_current_level;
            addLimitCount = 0;
            // Nothing is added yet, so the label takes the normal colour, not the one of an earlier selection.
            limitOverColorCode = "[39c300]";
            levelUpStatusLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_limit_over_label_max_level"), totalCurrentLevel.ToString(), limitOverColorCode, addLimitCount);
            isSelectedFlag = false;
            // Looked up by the base card's level written as a string.
            experiencePointData = CardPowerUpShareData.Instance.experiencePointTable[CardPowerUpShareData.Instance.cardData.Collect.level.ToString()];
            // The material list is filled with the limit-over material cards under the current
            // limit-over filter.
            materialCardListController.SetCardEntities(materialCards, null, 0, CardPowerUpShareData.Instance.limitOverFilterType);
        }
        /// <summary>
        /// Updates the running cost, cap total and added count for one card being selected or
        /// unselected, then redraws the max-level label. Example: max_limit_over_level 80, base
        /// total_current_level 70, each material adds 5. The first pick shows 75 and +5, and every
        /// card stays selectable. The second pick reaches 80, so the label shows 80 and +10 and
        /// SetSelectableAll(false) is called. A single material adding 15 would also show 80 and
        /// +10.
        /// </summary>
        void OnSelectedCard(bool isSelected, CardEntity materialCardData)
        {
            int limitOverLevel = CardPowerUpShareData.Instance.cardData.Item.max_limit_over_level;
            // The gap between the item's max_limit_over_level and max_level.
            int baseAddLimitCount = CardPowerUpShareData.Instance.cardData.Item.max_limit_over_level - CardPowerUpShareData.Instance.cardData.Item.max_level;
            int labelAddLimitCount = 0;
            long labelTotalLimitCount = 0;
            if (isSelected == true)
            {
                adjustNeedPowerUpPoint += materialCardData.Collect.use_appli_point;
                totalCurrentLevel += materialCardData.Collect.up_limit_over_count;
                labelTotalLimitCount = totalCurrentLevel;
                addLimitCount += materialCardData.Collect.up_limit_over_count;
                labelAddLimitCount = addLimitCount;
                limitOverColorCode = "[39c300]";
            }
            else
            {
                adjustNeedPowerUpPoint -= materialCardData.Collect.use_appli_point;
                totalCurrentLevel -= materialCardData.Collect.up_limit_over_count;
                labelTotalLimitCount = totalCurrentLevel;
                addLimitCount -= materialCardData.Collect.up_limit_over_count;
                if (addLimitCount >= baseAddLimitCount)
                {
                    labelAddLimitCount = baseAddLimitCount;
                    labelTotalLimitCount = limitOverLevel;
                    limitOverColorCode = "[f40783]";
                }
                else
                {
                    labelAddLimitCount = addLimitCount;
                    labelTotalLimitCount = totalCurrentLevel;
                    limitOverColorCode = "[39c300]";
                }
            }
            // These two conditions cover every case and run after either branch above, so they set
            // the label values, colour and selectability that are finally shown.
            if (totalCurrentLevel >= limitOverLevel)
            {
                isSelectedFlag = true;
                labelTotalLimitCount = limitOverLevel;
                materialCardListController.SetSelectableAll(false);
                // The added count is measured from the base card's stored total_current_level, not
                // the running sum, so it equals the remaining room rather than the materials' full
                // total.
                labelAddLimitCount = CardPowerUpShareData.Instance.cardData.Item.max_limit_over_level - CardPowerUpShareData.Instance.cardData.Collect.total_current_level;
                limitOverColorCode = "[f40783]";
            }
            else if (totalCurrentLevel < limitOverLevel)
            {
                isSelectedFlag = false;
                labelTotalLimitCount = totalCurrentLevel;
                materialCardListController.SetSelectableAll(true);
                labelAddLimitCount = addLimitCount;
                limitOverColorCode = "[39c300]";
            }

            levelUpStatusLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_limit_over_label_max_level"),
                labelTotalLimitCount.ToString(), limitOverColorCode, labelAddLimitCount);
        }

        /// <summary>
        /// Sets the text of the first UILabel under the confirm button together with the button's
        /// enabled state.
        /// </summary>
        void ChangeConfirmButton(bool isValid, string label)
        {
            buttonConfirm.GetComponentInChildren<UILabel>().text = label;
            buttonConfirm.isEnabled = isValid;
        }

        /// <summary>
        /// Disables both buttons and resets the running values to the base card's state. It then
        /// redraws the label before the list controller drops its selection.
        /// </summary>
        void UnSelectAll()
        {
            // ボタン
            buttonUnSelectAll.isEnabled = false;
            buttonConfirm.isEnabled = false;
            adjustNeedPowerUpPoint = 0;
            totalCurrentLevel = CardPowerUpShareData.Instance.cardData.Collect.total_current_level;
            addLimitCount = 0;
            limitOverColorCode = "[39c300]";
            levelUpStatusLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_limit_over_label_max_level"), totalCurrentLevel.ToString(), limitOverColorCode, addLimitCount);

            // 素材の選択解除
            materialCardListController.UnselectAll();
        }
    }
}
