/*
 * Runs the deck screen. PreRequest loads decks and owned cards into CardDeckSharedData and shows
 * the first deck. Start wires the buttons and the popup callbacks, and those callbacks are set
 * only there. Every card edit goes through SetDeckCards, which writes the slot list into the deck,
 * refreshes the cards' deck data and redraws.
 */
using UnityEngine;
using System.Collections.Generic;
using DataHolder;
using CardPowerUp;

namespace CardDeck
{
    /// <summary>
    /// カードデッキ画面のユニット。カードトップでデッキと所持カードを読み込み、表示中のデッキに
    /// [編成名変更]、[切り替えるカードを選ぶ]、[自動でデッキを作る]を開く。
    /// The code names no request that saves a deck, so an exchange or an automatic deck is kept in
    /// the device's deck data.
    /// </summary>
    public class CardDeckUnit : AttachUnitBehaviour
    {
        #region private

        [SerializeField, Header("Popups")]
        CardDeckChangeNameController changeNameController;

        [SerializeField]
        CardDeckExchangeCardController exchangeCardController;

        [SerializeField]
        CardDeckAutoSelectController autoSelectController;

        /// <summary>
        /// 表示中のデッキの名前
        /// </summary>
        [SerializeField, Header("Deck")]
        UILabel deckNameLabel;

        /// <summary>
        /// 枠ごとのカード名
        /// </summary>
        [SerializeField]
        UILabel[] cardNameLabels;

        /// <summary>
        /// 枠ごとの[切り替える]ボタン
        /// </summary>
        [SerializeField, Header("Buttons")]
        UIButton[] cardButtons;

        [SerializeField]
        UIButton changeNameButton;

        [SerializeField]
        UIButton autoSelectButton;

        /// <summary>
        /// 次のデッキを表示するボタン
        /// </summary>
        [SerializeField]
        UIButton nextDeckButton;

        /// <summary>
        /// [切り替えるカードを選ぶ]を閉じるボタン
        /// </summary>
        [SerializeField]
        UIButton backButton;

        /// <summary>
        /// 表示中のデッキの番号
        /// </summary>
        int currentDeckIndex;

        /// <summary>
        /// 前回の自動編成の指標。次に開く時に選ばれている
        /// </summary>
        DeckAutoSelectType autoSelectType = DeckAutoSelectType.TOTAL_STATUS;

        CardDetail.CardDetailUnit cardDetailUnit;

        #endregion private

        protected override void Start()
        {
            base.Start();

            // These handlers read currentDeckIndex when a button is tapped, not when it is wired,
            // so each popup opens on the deck shown at that moment.
            EventDelegate.Set(changeNameButton.onClick, () => changeNameController.OpenPopup(currentDeckIndex));
            EventDelegate.Set(autoSelectButton.onClick, () => autoSelectController.OpenPopup(currentDeckIndex, autoSelectType));
            EventDelegate.Set(nextDeckButton.onClick, () =>
            {
                // Steps to the next deck and wraps around: with 3 decks, index 2 goes to (2 + 1) %
                // 3 = 0.
                currentDeckIndex = (currentDeckIndex + 1) % CardDeckSharedData.Instance.deckDataHolder.GetDeckList().Count;
                ShowDeck();
            });
            EventDelegate.Set(backButton.onClick, () => exchangeCardController.gameObject.SetActive(false));
            for (int i = 0; i < cardButtons.Length; i++)
            {
                // Each closure needs its own copy of the slot index; a closure that captured i
                // would see its final value, cardButtons.Length.
                int cardIndex = i;
                EventDelegate.Set(cardButtons[i].onClick, () =>
                {
                    exchangeCardController.gameObject.SetActive(true);
                    exchangeCardController.Initialize(currentDeckIndex, cardIndex);
                });
            }

            // The new name is written straight into the shared deck entry, then the popup closes
            // and the labels are redrawn.
            changeNameController.OnFinishChangeName = (deckIndex, deckName) =>
            {
                CardDeckSharedData.Instance.deckDataHolder.GetDeckList()[deckIndex].deck_name = deckName;
                changeNameController.ClosePopup();
                ShowDeck();
            };
            changeNameController.OnTapCancelButton = changeNameController.ClosePopup;

            exchangeCardController.OnExecuteExchange += OnExecuteExchange;
            exchangeCardController.OnLongTapCard += ShowCardDetail;

            // Keeps the chosen index for the next opening and applies the cards through
            // SetDeckCards before the result view is shown, so the deck labels are already
            // updated.
            autoSelectController.OnFinishAutoDeck += (deckIndex, cardList, type) =>
            {
                autoSelectType = type;
                SetDeckCards(deckIndex, cardList);
                autoSelectController.ShowResultView();
            };
            autoSelectController.OnTapCancelButton += autoSelectController.ClosePopup;
            autoSelectController.OnTapCloseButton += autoSelectController.ClosePopup;
        }

        public override void OnExclusion()
        {
            base.OnExclusion();
            OffExclusion();
        }

        /// <summary>
        /// カードトップでデッキと所持カードを読み込む
        /// </summary>
        public override void PreRequest(ApiRequest request)
        {
            AddPreRequest(request, "card_top_deck_api", new CardPowerUpRequestData(CardTopAPISceneType.CARD_DECK), (response) =>
            {
                // If the response does not parse, the shared data and the labels are left as they
                // were.
                CardPowerUpTopResponseData responseData = TryGetJsonToObject<CardPowerUpTopResponseData>(response.data);
                if (responseData == null)
                {
                    return;
                }

                CardDeckSharedData sharedData = CardDeckSharedData.Instance;
                // Decks are built first because the card holder's SetDeckData reads them. Each
                // load replaces both holders rather than updating them.
                sharedData.deckDataHolder = new DeckDataHolder();
                sharedData.deckDataHolder.InitWithJson(responseData.deck_list);
                sharedData.cardDataHolder = new CardDataHolder();
                sharedData.cardDataHolder.InitWithJson(responseData.card_list);
                sharedData.cardDataHolder.SetDeckData(sharedData.deckDataHolder);
                sharedData.cardDataHolder.SetAccessoryListJson(responseData.accessory_list);
                sharedData.cardDataHolder.SetCraftListJson(responseData.craft_list);
                sharedData.maxCost = responseData.deck_cost_max;

                // Every load goes back to the first deck, whatever deck was shown before.
                currentDeckIndex = 0;
                ShowDeck();
            });
        }

        /// <summary>
        /// 表示中のデッキの名前とカードを表示する
        /// </summary>
        void ShowDeck()
        {
            CardDeckSharedData sharedData = CardDeckSharedData.Instance;
            DeckEntity deckData = sharedData.deckDataHolder.GetDeckList()[currentDeckIndex];
            // Slot ids become entities in slot order, and a label is set to an empty string
            // wherever the lookup gives null.
            List<CardEntity> cardList = sharedData.cardDataHolder.GetCardListByCollectIdList(deckData.deck_card_list);

            deckNameLabel.text = deckData.deck_name;
            for (int i = 0; i < cardNameLabels.Length; i++)
            {
                cardNameLabels[i].text = (cardList[i] != null) ? cardList[i].Item.name : string.Empty;
            }
        }

        /// <summary>
        /// 切り替えを実行する。デッキの別の枠のカードを選んだ時は、2枚の枠を入れ替える。カードがnullなら枠を空ける
        /// </summary>
        void OnExecuteExchange(int deckIndex, int beforeCardIndex, CardEntity afterCardData)
        {
            // Works on a copy of the slot ids; SetDeckCards then puts the copy into the deck in
            // place of the old list.
            List<long> cardList = new List<long>(CardDeckSharedData.Instance.deckDataHolder.GetDeckList()[deckIndex].deck_card_list);
            long afterCollectId = (afterCardData == null) ? 0 : afterCardData.Collect.collect_id;
            int afterCardIndex = cardList.IndexOf(afterCollectId);
            // Trace with slots [10, 20, 30, 0, 0], beforeCardIndex 0 and a card whose collect id
            // is 30: the card sits at index 2, so slot 2 takes 10 and slot 0 takes 30, giving [30,
            // 20, 10, 0, 0]. A card that is not in the deck only replaces slot 0. The null check
            // stops a null card's 0 from matching an empty slot.
            if (afterCardData != null && afterCardIndex != -1)
            {
                cardList[afterCardIndex] = cardList[beforeCardIndex];
            }
            cardList[beforeCardIndex] = afterCollectId;

            SetDeckCards(deckIndex, cardList);
            exchangeCardController.gameObject.SetActive(false);
        }

        /// <summary>
        /// デッキのカードを置き換え、所持カードのデッキ情報と表示を更新する
        /// </summary>
        void SetDeckCards(int deckIndex, List<long> cardList)
        {
            CardDeckSharedData sharedData = CardDeckSharedData.Instance;
            // The whole list is replaced first, then SetDeckData brings each card's deck info in
            // line with the new slots before ShowDeck reads them.
            sharedData.deckDataHolder.GetDeckList()[deckIndex].deck_card_list = cardList;
            sharedData.cardDataHolder.SetDeckData(sharedData.deckDataHolder);
            ShowDeck();
        }

        void ShowCardDetail(CardEntity cardData)
        {
            // The detail unit is found once and cached. The lock handler is added only on that
            // first lookup, so it is never subscribed twice.
            if (null == cardDetailUnit)
            {
                cardDetailUnit = FindObjectOfType<CardDetail.CardDetailUnit>();
                cardDetailUnit.OnChangeCardLock += (changedCardData) =>
                {
                    // The changed card is updated in the shared holder, then the exchange list is
                    // rebuilt so it shows the new lock state.
                    CardDeckSharedData.Instance.cardDataHolder.UpdateCardByEntity(changedCardData);
                    exchangeCardController.ReInitialize();
                };
            }
            cardDetailUnit.Show(cardData, CardDetail.CardDetailUnit.ViewType.NORMAL, null);
        }
    }
}
