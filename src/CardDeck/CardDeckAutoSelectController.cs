/*
 * Runs the automatic deck-building dialog. OpenPopup shows the editing container, records the deck
 * index and stat type, and wires the five stat buttons and the execute, cancel and close buttons;
 * one frame later it highlights the chosen stat's button. A stat button tap changes the selection.
 * Execute builds a deck greedily in GetAutoSelectedCardList and raises OnFinishAutoDeck with the
 * deck index, the list of collect IDs and the stat type. The button list and type list are
 * parallel by index and are rebuilt on every open. ShowResultView switches to the result
 * container, and tutorial balloons appear depending on the tutorial state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DataHolder;

namespace CardDeck
{
    /// <summary>
    /// [自動でデッキを作る]ダイアログのController
    /// </summary>
    public class CardDeckAutoSelectController : MonoBehaviour
    {
        #region private

        /// <summary>
        /// 未選択時のボタン画像
        /// </summary>
        private const string BUTTON_IMAGE_UNSELECTED = "button_refine_sliced";

        /// <summary>
        /// 選択時のボタン画像
        /// </summary>
        private const string BUTTON_IMAGE_SELECTED = "button_select_sliced";


        /// <summary>
        /// 編集画面にいる時の各ウィジェットを格納するコンテナ
        /// </summary>
        [SerializeField, Header("Containers")]
        UIWidget topContainer;

        /// <summary>
        /// 編集直後の結果を表示する画面のコンテナ
        /// </summary>
        [SerializeField]
        UIWidget resultContainer;

        /// <summary>
        /// 実行ボタン
        /// </summary>
        [SerializeField, Header("buttons")]
        UIButton executeButton;

        /// <summary>
        /// キャンセルボタン
        /// </summary>
        [SerializeField]
        UIButton cancelButton;

        /// <summary>
        /// 閉じるボタン
        /// </summary>
        [SerializeField]
        UIButton closeButton;

        /// <summary>
        /// トータル指標ボタン
        /// </summary>
        [SerializeField, Header("select buttons")]
        UIButton totalButton;

        /// <summary>
        /// HP指標ボタン
        /// </summary>
        [SerializeField]
        UIButton hpButton;

        /// <summary>
        /// pow指標ボタン
        /// </summary>
        [SerializeField]
        UIButton powButton;

        /// <summary>
        /// tec指標ボタン
        /// </summary>
        [SerializeField]
        UIButton tecButton;

        /// <summary>
        /// spd指標ボタン
        /// </summary>
        [SerializeField]
        UIButton spdButton;



        /// <summary>
        /// 指標ボタンのリスト
        /// </summary>
        List<UIButton> autoSelectButtonList;

        /// <summary>
        /// 指標タイプのリスト
        /// </summary>
        List<DeckAutoSelectType> autoSelectTypeList;



        /// <summary>
        /// 現在選択しているデッキの番号
        /// </summary>
        int currentDeckIndex;

        /// <summary>
        /// 選択している自動編成タイプ
        /// </summary>
        DeckAutoSelectType autoSelectType;

        #endregion private

        #region events

        /// <summary>
        /// 自動でデッキを作る処理が終了した時
        /// </summary>
        public event Action<int, List<long>, DeckAutoSelectType> OnFinishAutoDeck;

        /// <summary>
        /// キャンセルボタンが押された時
        /// </summary>
        public event Action OnTapCancelButton;

        /// <summary>
        /// 閉じるボタンが押された時
        /// </summary>
        public event Action OnTapCloseButton;

        #endregion

        #region public

        /// <summary>
        /// ポップアップを開く
        /// </summary>
        /// <param name="selectedDeckIndex">Selected deck index.</param>
        /// <param name="autoSelectType">Auto select type.</param>
        public void OpenPopup(int selectedDeckIndex, DeckAutoSelectType autoSelectType)
        {
            topContainer.gameObject.SetActive(true);
            resultContainer.gameObject.SetActive(false);

            gameObject.SetActive(true);

            // Initialize must run before the coroutine starts, because the coroutine reads the
            // stat type and the button and type lists that Initialize sets.
            Initialize(selectedDeckIndex, autoSelectType);
            StartCoroutine(OpenPopupCoroutine());
        }
        System.Collections.IEnumerator OpenPopupCoroutine()
        {
            // The button highlight is applied on the frame after the popup is activated, not
            // during OpenPopup.
            yield return null;
            SetAutoSelectType(autoSelectType);
        }

        /// <summary>
        /// 結果画面を表示する
        /// </summary>
        public void ShowResultView()
        {
            topContainer.gameObject.SetActive(false);
            resultContainer.gameObject.SetActive(true);

            DoTutorialProcessOnEndEditDeck();
        }

        /// <summary>
        /// ポップアップを閉じる
        /// </summary>
        public void ClosePopup()
        {
            gameObject.SetActive(false);
        }

        #endregion

        #region private methods

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="selectedDeckIndex">Selected deck index.</param>
        /// <param name="autoSelectType">Auto select type.</param>
        void Initialize(int selectedDeckIndex, DeckAutoSelectType autoSelectType)
        {
            currentDeckIndex = selectedDeckIndex;
            this.autoSelectType = autoSelectType;

            // The lists are recreated on every open so that repeated opens do not add duplicate
            // entries. EventDelegate.Set replaces the earlier handlers in the same way.
            autoSelectButtonList = new List<UIButton>();
            autoSelectTypeList = new List<DeckAutoSelectType>();
            
            //並び順ボタンの配列
            AddButtonAndType(totalButton, DeckAutoSelectType.TOTAL_STATUS);
            AddButtonAndType(hpButton, DeckAutoSelectType.HP);
            AddButtonAndType(powButton, DeckAutoSelectType.POW);
            AddButtonAndType(tecButton, DeckAutoSelectType.TEC);
            AddButtonAndType(spdButton, DeckAutoSelectType.SPD);

            foreach (UIButton autoSelectButton in autoSelectButtonList)
            {
                EventDelegate.Set(autoSelectButton.onClick, delegate()
                {
                    // One shared handler serves all stat buttons. It finds which button fired
                    // through UIButton.current.
                    OnTapSortButton();
                });
            }


            EventDelegate.Set(executeButton.onClick, delegate()
                {
                    ExecuteAutoSelect();
                });

            EventDelegate.Set(cancelButton.onClick, delegate()
                {
                    if (OnTapCancelButton != null)
                    {
                        OnTapCancelButton();
                    }
                });

            EventDelegate.Set(closeButton.onClick, delegate()
                {
                    if (OnTapCloseButton != null)
                    {
                        OnTapCloseButton();
                    }
                });


            // Wiring is finished before the tutorial check, so a balloon shown on the execute
            // button points at a button that is already active.
            DoTutorialProcessOnInit();
        }

        /// <summary>
        /// 指標ボタンと指標番号のペアをリストに追加
        /// </summary>
        /// <param name="button">button.</param>
        /// <param name="type">type.</param>
        void AddButtonAndType(UIButton button, DeckAutoSelectType type)
        {
            autoSelectButtonList.Add(button);
            autoSelectTypeList.Add(type);
        }

        /// <summary>
        /// 指標の初期化
        /// </summary>
        /// <param name="type">指標のタイプ.</param>
        void SetAutoSelectType(DeckAutoSelectType type)
        {
            autoSelectType = type;

            // IndexOf returns -1 for a type that is not in the list. In that case every button
            // gets the unselected sprite.
            int selectedIndex = autoSelectTypeList.IndexOf(type);

            for (int i = 0; i < autoSelectButtonList.Count; i++)
            {
                if (i == selectedIndex)
                {
                    autoSelectButtonList[i].normalSprite = BUTTON_IMAGE_SELECTED;
                }
                else
                {
                    autoSelectButtonList[i].normalSprite = BUTTON_IMAGE_UNSELECTED;
                }
            }
        }

        /// <summary>
        /// [並び順指定]でボタンが押された時
        /// </summary>
        void OnTapSortButton()
        {
            // UIButton.current is the button whose click is being handled. Its position in the
            // button list selects the type at the same position in the type list.
            DeckAutoSelectType autoSelectType = autoSelectTypeList[autoSelectButtonList.IndexOf(UIButton.current)];
            SetAutoSelectType(autoSelectType);
        }

        /// <summary>
        /// 自動でデッキを作成する処理を実行
        /// </summary>
        void ExecuteAutoSelect()
        {
            // The build uses the stat type from the most recent SetAutoSelectType call, which may
            // differ from the one OpenPopup received.
            List<long> autoSelectedCardList = GetAutoSelectedCardList(autoSelectType);

            if (OnFinishAutoDeck != null)
            {
                OnFinishAutoDeck(currentDeckIndex, autoSelectedCardList, autoSelectType);
            }
        }

        /// <summary>
        /// 自動でデッキを編成して作成されたリストを取得
        /// </summary>
        /// <returns>The auto selected card list.</returns>
        /// <param name="type">Type.</param>
        public List<long> GetAutoSelectedCardList(DeckAutoSelectType type)
        {
            CardDeckSharedData sharedData = CardDeckSharedData.Instance;
            List<long> autoSelectedCardList = new List<long>();

            List<CardEntity> canSelectedCardList;

            // The budget starts at the deck's full maximum cost, because the deck is built from
            // empty rather than added to.
            int restCost = sharedData.maxCost;

            //選択可能なカード
            canSelectedCardList = sharedData.cardDataHolder.GetCardList().FindAll (cardData => 
                {
                    return (null != cardData) && "0" == cardData.Item.option_01 && cardData.Item.cost <= restCost;
                });

            // キャッシュしておくMap
            Dictionary<long, int> paramMap = new Dictionary<long, int>();
            // Each card's stat is computed once and looked up by collect_id in every round. A
            // collect_id that appeared twice would make Add throw.
            foreach (CardEntity card in canSelectedCardList)
            {
                // 値をキャッシュする
                paramMap.Add(card.Collect.collect_id, GetAutoSelectTargetParam(card, type));
            }

            // 同じキャラを編成させない判定に使うレア度の境界
            int sameCharaUpperRare = CardDeckSharedData.Instance.sameCharaUpperRare;

            //編成枠が埋まるまでループ
            while (autoSelectedCardList.Count < CardDeckUnitConst.DECK_CARD_NUM_MAX)
            {
                // Starting at int.MinValue lets any card win, even one with a negative stat. The
                // strict greater-than keeps the earliest card among ties. For example, stats of
                // 500, 700 and 700 pick index 1.
                int maxParam = int.MinValue;
                int maxParamIndex = -1;
                for (int i = 0; i < canSelectedCardList.Count; i++)
                {
                    int param = paramMap[canSelectedCardList[i].Collect.collect_id];

                    if (param > maxParam)
                    {
                        maxParamIndex = i;
                        maxParam = param;
                    }
                }

                // The loop ends early when no candidate is left, for example when every remaining
                // card exceeds the remaining cost. The deck is then shorter than the maximum.
                if (maxParamIndex == -1)
                {
                    //選択可能なカードが存在しない場合
                    break;
                }

                CardEntity addCard = canSelectedCardList[maxParamIndex];

                //デッキ枠に追加
                autoSelectedCardList.Add(addCard.Collect.collect_id);

                //残りコストから追加したカードのコストを引く
                restCost -= addCard.Item.cost;


                // ユニットの個体差をなくすため、毎回フィルタをやり直す。
                List<CardEntity> filterd = canSelectedCardList.FindAll(cardData =>
                    {
                        // 現在のコストを超えていなくて、
                        if (cardData.Item.cost > restCost)
                        {
                            // Cards that cost more than the remaining budget are dropped first,
                            // whatever their rarity.
                            return false;
                        }

                        // 「星6以上同士」は
                        if (addCard.Item.rare >= sameCharaUpperRare)
                        {
                            // その上で星6以上の中に追加したやつとまったく同じがあったら、それを編成できないフィルタでフィルタをかける
                            if (cardData.Item.rare >= sameCharaUpperRare && cardData.Item.card_id == addCard.Item.card_id)
                            {
                                // A picked card at or above the threshold removes every card at or
                                // above the threshold with the same card_id, including itself.
                                // Lower-rarity cards are not affected by this pick.
                                return false;
                            }

                            // さもなければ素通り
                            return true;

                        }
                        else
                        {
                            // 追加したカードが星5以下ならば、お互い星5以下なら、キャラがかぶっていたらダメなフィルタで絞る
                            if ((cardData.Item.rare < sameCharaUpperRare) && cardData.Item.chara_id == addCard.Item.chara_id)
                            {
                                // A picked card below the threshold removes every card below the
                                // threshold with the same chara_id, including itself. Cards at or
                                // above the threshold stay. In both branches the picked card
                                // removes itself, which keeps it from being picked again.
                                return false;
                            }

                            // 星6以上で絞るのでなければ素通り
                            return true;
                        }
                    });

                // The next round searches only the surviving cards. paramMap keeps every entry,
                // which is harmless because lookups only use surviving cards.
                canSelectedCardList = filterd;
            }

            //カード未選択時は０でうめる
            for (int i = autoSelectedCardList.Count; i < CardDeckUnitConst.DECK_CARD_NUM_MAX; i++)
            {
                // Empty slots are filled with 0 up to the deck size. For example, if the deck size
                // were 5 and 3 cards were picked, two zeros are appended.
                autoSelectedCardList.Add(0);
            }

            return autoSelectedCardList;
        }

        /// <summary>
        /// 自動でデッキを編成する時に使用する指標値を取得
        /// </summary>
        /// <returns>The auto select target param.</returns>
        /// <param name="cardData">Card data.</param>
        /// <param name="type">Type.</param>
        int GetAutoSelectTargetParam(CardEntity cardData, DeckAutoSelectType type)
        {
            CardCollectEntity collectData = cardData.Collect;

            // Every stat value is the base value plus its buff. TOTAL_STATUS adds all four pairs.
            switch (type)
            {
                case DeckAutoSelectType.TOTAL_STATUS:
                    return collectData.hp + collectData.pow + collectData.tec + collectData.spd
                    + cardData.HpBuff + cardData.PowBuff + cardData.TecBuff + cardData.SpdBuff;
                case DeckAutoSelectType.HP:
                    return collectData.hp + cardData.HpBuff;
                case DeckAutoSelectType.POW:
                    return collectData.pow + cardData.PowBuff;
                case DeckAutoSelectType.TEC:
                    return collectData.tec + cardData.TecBuff;
                case DeckAutoSelectType.SPD:
                    return collectData.spd + cardData.SpdBuff;
                default:
                    // An unknown type gives every card 0, so each round picks the first remaining
                    // candidate in list order.
                    return 0;

            }
        }

        /// <summary>
        /// チュートリアル時の処理（初期化時）
        /// </summary>
        void DoTutorialProcessOnInit()
        {
            CardDeckTutorialUtility.TutorialStateType currentTutorialStateType = CardDeckTutorialUtility.GetTutorialStatus();

            // The balloon on the execute button appears only in the BEFORE_EDIT state.
            if (currentTutorialStateType == CardDeckTutorialUtility.TutorialStateType.BEFORE_EDIT)
            {
                CardDeckTutorialUtility.ShowSingleTutorialBalloon(executeButton, 35, -20, -15.0f, Tutorial.TutorialBalloon.BallonType.TAP_LEFT, true);
            }
        }

        /// <summary>
        /// チュートリアル時の処理（編集後）
        /// </summary>
        void DoTutorialProcessOnEndEditDeck()
        {
            CardDeckTutorialUtility.TutorialStateType currentTutorialStateType = CardDeckTutorialUtility.GetTutorialStatus();

            // The balloon on the close button appears only in the AFTER_EDIT state, after the
            // result view is shown.
            if (currentTutorialStateType == CardDeckTutorialUtility.TutorialStateType.AFTER_EDIT)
            {
                CardDeckTutorialUtility.ShowSingleTutorialBalloon(closeButton, 35, -20, -15.0f, Tutorial.TutorialBalloon.BallonType.TAP_LEFT, false);
            }
        }

        #endregion private methods
    }
}
