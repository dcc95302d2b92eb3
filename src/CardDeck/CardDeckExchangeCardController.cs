/*
 * Builds the screen for swapping one slot of a deck. Initialize loads the deck's cards and the
 * outgoing card, lists every other card with isCardSelectable as the per-card rule, and passes the
 * remaining cost to the list. Picking a card sets afterCardData, and Redraw refreshes both card
 * views, the deck stat view and the execute button. Execute raises OnExecuteExchange with the deck
 * index, slot and chosen card; the list's first-cell button raises it with null instead of a card.
 * Start subscribes these handlers once, so they stay in effect for every later Initialize.
 * ReInitialize reruns Initialize and keeps the current choice.
 */
using UnityEngine;
using System.Collections.Generic ;
using System;
using DataHolder;

namespace CardDeck
{
    /// <summary>
    /// [切り替えるカードを選ぶ]のController
    /// </summary>
	public class CardDeckExchangeCardController : MonoBehaviour 
	{

		#region private

        /// <summary>
        /// カード一覧を表示するコンポーネント
        /// </summary>
		[SerializeField, Header("Components")]
        CardSelector.CardSelectorCraftListController cardListController;

        /// <summary>
        /// 切り替え前のカード情報を表示するView（左側）
        /// </summary>
        [SerializeField]
        DeckExchangeCardView beforeCardView;

        /// <summary>
        /// 切り替え後のカード情報を表示するView（右側）
        /// </summary>
        [SerializeField]
        DeckExchangeCardView afterCardView;

        /// <summary>
        /// デッキの現情報を表すView
        /// </summary>
        [SerializeField]
        DeckExchangeDeckParamView deckParamView;


        /// <summary>
        /// 実行ボタン
        /// </summary>
        [SerializeField, Header("Buttons")]
        UIButton executeButton;

        /// <summary>
        /// 切り替え前のカード情報ボタン(長押しで詳細を開くためにUIButtonではない)
        /// </summary>
        [SerializeField]
        LongTapButton beforeCardButton;

        /// <summary>
        /// 切り替え後のカード情報ボタン(長押しで詳細を開くためにUIButtonではない)
        /// </summary>
        [SerializeField]
        LongTapButton afterCardButton;


        /// <summary>
        /// 現在選択しているデッキの番号
        /// </summary>
        int currentDeckIndex;

        /// <summary>
        /// 切り替え前のカードの番号
        /// </summary>
        int beforeCardIndex;

        /// <summary>
        /// 現在選択されているデッキのデータ
        /// </summary>
        DeckEntity currentDeckData;

        /// <summary>
        /// 現在選択されているデッキに編成されているカードのリスト
        /// </summary>
        List<CardEntity> currentDeckCardDataList;

        /// <summary>
        /// 切り替え前のカードのデータ
        /// </summary>
        CardEntity beforeCardData;

        /// <summary>
        /// 切り替え後のカードのデータ
        /// </summary>
        CardEntity afterCardData;


        /// <summary>
        /// 表示するカードのリスト
        /// </summary>
        List<CardEntity> showCardList;


        #endregion private



        #region events

        /// <summary>
        /// [切り替える]が押された時のイベント
        /// </summary>
        public event Action<int, int, CardEntity> OnExecuteExchange;

        /// <summary>
        /// カードが長押しされた時のイベント
        /// </summary>
        public event Action<CardEntity> OnLongTapCard;

        #endregion

        #region private methods

        void Start()
        {
            // A card picked in the list becomes the replacement candidate. Redraw updates the
            // views and the enabled state of the execute button.
            cardListController.OnSelectSingleCard += (cardData) => 
                {
                    afterCardData = cardData;
                    Redraw();

                };

            cardListController.OnLongTapCard += (cardData) =>
                {
                    if (OnLongTapCard != null)
                    {
                        OnLongTapCard(cardData);
                    }
                };

            cardListController.OnTapFirstCellButton += () =>
                {
                    if (OnExecuteExchange != null)
                    {
                        // This passes null in place of a replacement card, for the slot given by
                        // beforeCardIndex.
                        OnExecuteExchange(currentDeckIndex, beforeCardIndex, null);
                    }
                };

            cardListController.OnChangeSortType += (sortType) =>
                {
                    // The sort order is stored in shared data so that the next Initialize hands it
                    // back to the list.
                    CardDeckSharedData.Instance.cardSortType = sortType;
                };

            EventDelegate.Set(executeButton.onClick, delegate()
                {
                    if (OnExecuteExchange != null)
                    {
                        OnExecuteExchange(currentDeckIndex, beforeCardIndex, afterCardData);
                    }
                });


            // A tap on either side card opens it through OnLongTapCard. Nothing happens when that
            // side is empty.
            beforeCardButton.OnTap += () =>
                {
                    if (OnLongTapCard != null && beforeCardData != null)
                    {
                        OnLongTapCard(beforeCardData);
                    }
                };

            afterCardButton.OnTap += () =>
                {
                    if (OnLongTapCard != null && afterCardData != null)
                    {
                        OnLongTapCard(afterCardData);
                    }
                };
        }

        /// <summary>
        /// 初期化
        /// 一覧カードリスト.
        /// 左カード表示.
        /// 右カード表示.
        /// 自分のデッキ情報.
        /// </summary>
        /// <param name="selectedDeckIndex">Selected deck index.</param>
        /// <param name="beforeCardIndex">Before card index.</param>
        /// <param name="isAfterCardReset">If set to <c>true</c> is after card reset.</param>
        public void Initialize (int selectedDeckIndex, int beforeCardIndex, bool isAfterCardReset = true)
        {


            CardDeckSharedData sharedData = CardDeckSharedData.Instance;

            

            this.currentDeckIndex = selectedDeckIndex;
            this.beforeCardIndex = beforeCardIndex;
            this.currentDeckData = sharedData.deckDataHolder.GetDeckList ()[selectedDeckIndex];
            this.currentDeckCardDataList = sharedData.cardDataHolder.GetCardListByCollectIdList (currentDeckData.deck_card_list);
            // This entry may be null for an empty slot. The code below checks for null before
            // using it.
            this.beforeCardData = currentDeckCardDataList[beforeCardIndex];

            if (isAfterCardReset)
            {
                this.afterCardData = null;
            }
            else
            {
                if (afterCardData != null)
                {
                    // When the choice is kept, it is replaced by the matching entry from the
                    // current card list so that the views show fresh data. If nothing matches, the
                    // old object is kept. If several match, the last one wins.
                    foreach (var c in sharedData.cardDataHolder.GetCardList ())
                    {
                        if (c.IsSameAs (afterCardData))
                        {
                            afterCardData = c;
                        }
                    }
                }
            }

            List<CardEntity> tempList = sharedData.cardDataHolder.GetCardList ();

            //表示するカードのリスト(入れ替え前のカードは表示させない)
            showCardList = tempList.FindAll(cardData =>
                {
                    if (cardData == null)
                    {
                        return false;
                    }
                    if (beforeCardData != null && beforeCardData.IsSameAs (cardData))
                    {
                        return false;
                    }
                    return true;
                });

            //現在のデッキコスト
            int totalDeckCost = 0;
            // The total counts only the filled slots, and the outgoing card's cost is taken off
            // afterwards. For example, slots costing 10, 8 and 12 with a maximum of 40, replacing
            // the 8, give a total of 22 and a remaining cost of 18.
            foreach (CardEntity cardData in currentDeckCardDataList)
            {
                if (cardData != null)
                {
                    totalDeckCost += cardData.Item.cost;
                }
            }
            if (beforeCardData != null)
            {
                //切り替える前のカードがあるならカードコストを削除
                totalDeckCost = totalDeckCost - beforeCardData.Item.cost;
            }

            //選択可能なカードの残りコストを計算
            int restCost = sharedData.maxCost - totalDeckCost;


            //カード一覧表示
            cardListController.Initialize (sharedData.cardSortType);
            cardListController.SetCardEntities (showCardList, isCardSelectable, restCost, currentDeckCardDataList, currentDeckData.deck_num, null, true);
            // The first-cell button is hidden when the slot is index 0 or already empty, and shown
            // otherwise.
            bool firstButtonVisible = !(beforeCardIndex == 0 || null == beforeCardData);
            cardListController.SetFirstCellButtonVisible (firstButtonVisible);
            cardListController.ResetScrollPosition ();

            Redraw ();
        }

        /// <summary>
        /// 表示カードのみを更新して、スクロールを戻す
        /// </summary>
        public void ReInitialize()
        {
            Initialize(currentDeckIndex, beforeCardIndex, false);
        }

        /// <summary>
        /// 各カードが選択可能かを判定
        /// </summary>
        /// <returns><c>true</c>, if selectable card was ised, <c>false</c> otherwise.</returns>
        /// <param name="cardData">Card data.</param>
		CardSelector.CardSelectableType isCardSelectable (CardEntity cardData) 
		{
            int sameCharaUpperRare = CardDeckSharedData.Instance.sameCharaUpperRare;

            // Another card of the same character as the outgoing card is always allowed when both
            // are below the threshold. This check runs before the deck is scanned, so the other
            // slots are never examined for it.
            if (beforeCardData != null && beforeCardData.Item.chara_id == cardData.Item.chara_id && beforeCardData.Item.rare < sameCharaUpperRare && cardData.Item.rare < sameCharaUpperRare)
            {
                return CardSelector.CardSelectableType.OK;
            }

            // デッキ内のカードを順に確認する
            for (int i = 0; i < currentDeckCardDataList.Count; i++)
            {
                CardEntity currentDeckCardData = currentDeckCardDataList[i];
                if (currentDeckCardData == null)
                {
                    // 白紙だったらスルー
                    continue;
                }

                // The outgoing card leaves the deck, so a copy of it may take its place.
                if (i == beforeCardIndex)
                {
                    continue;
                }

                // 同じデータなら、切り替えるカードが空かそうじゃないかでOKかNGリーダー
                if (currentDeckCardData.IsSameAs(cardData))
                {
                    // For example, if slot 2 holds the same card and the loop is at slot 2, the
                    // result is OK. Only when i is 0 and the outgoing slot is empty is the result
                    // NG_EMPTY_LEADER_CARD.
                    if (beforeCardData == null && i == 0)
                    {
                        return CardSelector.CardSelectableType.NG_EMPTY_LEADER_CARD;
                    }
                    return CardSelector.CardSelectableType.OK;
                }

                // ここに至る＝デッキの中に白紙でなく、かつ、同一カードがない状態

                // 星5以下ならば、
                if (cardData.Item.rare < sameCharaUpperRare)
                {
                    // A card below the threshold clashes only with a card below the threshold of
                    // the same character. A high-rarity card of that character does not block it.
                    if (currentDeckCardData.Item.chara_id == cardData.Item.chara_id && currentDeckCardData.Item.rare < sameCharaUpperRare)
                    {
                        return CardSelector.CardSelectableType.NG_SAME_CHARA;
                    }
                }
                else
                {
                    // 星6以上なら、
                    if (cardData.Item.rare >= sameCharaUpperRare)
                    {
                        // A card at or above the threshold clashes only with a card at or above
                        // the threshold that has the same card_id.
                        if ((currentDeckCardData.Item.card_id == cardData.Item.card_id) && currentDeckCardData.Item.rare >= sameCharaUpperRare)
                        {
                            return CardSelector.CardSelectableType.NG_SAME_CARD;
                        }
                    }
                }
            }

            // The loop returns at the first slot that decides the result. Reaching this point
            // means no slot other than the outgoing one matched or clashed.
            return CardSelector.CardSelectableType.OK;
        }

        /// <summary>
        /// 画面を更新
        /// </summary>
        void Redraw ()
        {
            beforeCardView.SetBeforeCard (beforeCardData);
            afterCardView.SetAfterCard (beforeCardData, afterCardData);
            deckParamView.SetData (beforeCardData, afterCardData, currentDeckData);

            // Execute is enabled only after a replacement card has been chosen, so tapping it
            // never sends a null card.
            executeButton.isEnabled = (null != afterCardData);
		}
		#endregion private methods
	}


}
