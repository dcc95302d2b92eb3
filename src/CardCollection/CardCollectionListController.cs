/*
 * Shows collection cards as a grid of reusable thumbnail items inside a scroll view.
 * SetCardEntities grows the item pool to the entity count, re-parents and refills the first items
 * in order, moves the surplus out of the grid, sizes two background sheets, then re-lays out the
 * grid and resets the scroll. Update runs every frame: it activates only grid items near the
 * visible band and slides both sheets to follow the scroll. Start must run before SetCardEntities,
 * because both it and Update divide by the column count that Start caches. A tap on an item
 * reaches OnSelectCard through OnSelectCardItemController.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace CardCollection
{
    public class CardCollectionListController : MonoBehaviour
    {
        #region serializable fields

        /// <summary>
        /// スクロールビュー
        /// </summary>
        [SerializeField]
        [Header("スクロールビュー")]
        UIScrollView scrollView;

        /// <summary>
        /// カードサムネイルを並べるGrid
        /// </summary>
        [Header("カードサムネイルを並べるGrid")]
        [SerializeField]
        UIGrid cardGrid;

        /// <summary>
        /// カード１枚表示オブジェクトのPrefab
        /// </summary>
        [Header("カード１枚表示オブジェクトのPrefab")]
        [SerializeField]
        GameObject itemPrefab;

        /// <summary>
        /// ScrollViewがセットされているPanel
        /// </summary>
        [Header("ScrollViewがセットされているPanel")]
        [SerializeField]
        UIPanel scrollPanel;

        /// <summary>
        /// 背景シート
        /// </summary>
        [Header("背景シート")]
        [SerializeField]
        UISprite backgroundSheet;

        /// <summary>
        /// 背景シート（最終行）
        /// </summary>
        [SerializeField]
        [Header("背景シート（最終行）")]
        UISprite lastBackgroundSheet;

        #endregion serializable fields

        #region callbacks

        /// <summary>
        /// カードがタップされた時のコールバック
        /// </summary>
        public Action<CollectionCardEntity> OnSelectCard;

        #endregion callbacks

        #region private members

        /// <summary>
        /// カードデータのリスト
        /// </summary>
        List<CollectionCardEntity> entityList;

        /// <summary>
        /// 使い回し用カードアイテムリスト
        /// </summary>
        List<CardCollectionListItem> itemList;

        /// <summary>
        /// サムネイルが１行に並ぶカード枚数
        /// </summary>
        int gridColumnNum;

        /// <summary>
        /// 背景シートのデフォルト座標
        /// </summary>
        Vector3 defaultSheetPosition;

        /// <summary>
        /// 待機せずに画像読み込みを行うサムネイル画像数の上限
        /// </summary>
        [Header("最初に読み込む画像数。指定した数を超えるものは遅延読み込みが行われる")]
        public float preloadImageNum = 30;

        /// <summary>
        /// 遅延読み込みを行う際の、ディレイ時間
        /// </summary>
        static float IMAGE_LOAD_DELAY = 0.01f;

        /// <summary>
        /// アイテムを退避させる座標（スクロールパネル範囲外の左端固定の座標）
        /// </summary>
        static Vector3 DISABLED_ITEM_POSITION = new Vector3(-640, 0, 0);

        #endregion private members

        #region public methods

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start ()
        {
            // The column count is cached once and used as the divisor for row counts and the
            // modulo in SetCardEntities and Update. A call to SetCardEntities before Start would
            // divide by zero.
            gridColumnNum = cardGrid.maxPerLine;
            // The sheet's authored position is the origin that both sheets are offset from, in
            // whole rows, by SetCardEntities and Update.
            defaultSheetPosition = backgroundSheet.transform.localPosition;
        }

        /// <summary>
        /// リストに表示するカードの情報・個数を更新する
        /// </summary>
        /// <param name="cardEntityList">Card entity list.</param>
        /// <param name="enableDelayLoad">Enable delay load.</param>
        public void SetCardEntities (List<CollectionCardEntity> cardEntityList, bool enableDelayLoad)
        {
            // The reference is kept so that Update can count rows from it. A null list is accepted
            // and counts as zero cards.
            entityList = cardEntityList;

            // The pool is created on the first call. Items are never destroyed, so the pool only
            // grows to the largest count ever shown.
            if (null == itemList) {
                itemList = new List<CardCollectionListItem>();
            }

            int newItemNum = (null != cardEntityList) ? 
                cardEntityList.Count : 0;
            // The pool size is read before the pool grows, so the last loop moves aside only older
            // items beyond the new count. With a pool of 10 and 4 new entries, nothing is created
            // and items 4 to 9 are moved aside. With 12 new entries, 2 are created and none are
            // moved.
            int currentListItemNum = itemList.Count;

            // NOTE:足りないアイテムを新しく生成する
            for (int index = currentListItemNum; index < newItemNum; index++) {
                CardCollectionListItem item = CreateCardItem();
                itemList.Add(item);
            }

            float loadDelay = 0;
            int delayItemIDX = 0;

            // NOTE:すでに生成したアイテムにカードデータをセットして再利用する
            for (int index = 0; index < newItemNum; index++) {
                // Items moved aside by an earlier call sit under the grid's parent, so each reused
                // item is put back under the grid before it is filled.
                itemList [index].transform.parent = cardGrid.transform;

                // The counter is 1-based. With preloadImageNum 30 and delayed loading on, items 1
                // to 30 load with zero delay, item 31 waits 0.01, item 32 waits 0.02, and so on.
                // With delayed loading off, every item gets zero delay.
                delayItemIDX++;
                if (enableDelayLoad && delayItemIDX > preloadImageNum) {
                    loadDelay += IMAGE_LOAD_DELAY;
                }
                itemList [index].SetCardData (cardEntityList [index], loadDelay);
            }

            // NOTE:余ったアイテムは全てスクロールの外に待避させる
            for (int index = newItemNum; index < currentListItemNum; index++) {
                // Items under the grid's parent are left out of Reposition's layout and are
                // skipped by the visibility pass in Update.
                itemList [index].transform.parent = cardGrid.transform.parent;
                itemList [index].transform.localPosition = DISABLED_ITEM_POSITION;
            }

            // NOTE:最終行の高さを確認する
            int mod = newItemNum % gridColumnNum;

            // NOTE:背景シートの位置と大きさを再設定する
            backgroundSheet.transform.localPosition = defaultSheetPosition;

            // Only full rows are counted. With 4 columns and 10 cards this gives 2 rows, and mod
            // is 2.
            int totalRowNum = Mathf.FloorToInt ((float)(newItemNum / gridColumnNum));
            // NOTE:最大行数は画面の表示行数プラス１とする
            totalRowNum = Mathf.Clamp (totalRowNum, 0, Mathf.CeilToInt (scrollPanel.GetViewSize ().y / cardGrid.cellHeight) + 1);

            // The row count is clamped to the visible rows plus one, so the sheet never grows
            // beyond one screen plus a row. For example, an 800-high view with 200-high cells
            // allows at most 5 rows. Update then moves this fixed-size sheet to follow the scroll.
            int backgroundSheetHeight = totalRowNum * (int)(cardGrid.cellHeight);
            // The height is zero when there are fewer cards than one full row, or no cards at all,
            // and the sheet is then hidden.
            if (0 == backgroundSheetHeight) {
                backgroundSheet.gameObject.SetActive (false);
            } else {
                backgroundSheet.gameObject.SetActive (true);

                backgroundSheet.height = backgroundSheetHeight;
            }

            // A partly filled last row gets its own sheet, as wide as its occupied cells. For
            // example, 2 leftover cards with 150-wide cells give a width of 300.
            if (0 == mod) {
                lastBackgroundSheet.gameObject.SetActive (false);
            } else {
                lastBackgroundSheet.gameObject.SetActive (true);

                lastBackgroundSheet.width = mod * (int)cardGrid.cellWidth;
            }

            // Reposition lays out the children that are currently under the grid. ResetPosition
            // then returns the scroll view to its start for the new content size.
            cardGrid.Reposition ();

            scrollView.ResetPosition ();
        }

        /// <summary>
        /// アイテムオブジェクトを新規作成する
        /// </summary>
        /// <returns>The card item.</returns>
        CardCollectionListItem CreateCardItem ()
        {
            // The item is created under the grid with an identity local transform, so it takes on
            // the grid's placement and scale.
            GameObject instance = GameObject.Instantiate (itemPrefab) as GameObject;
            if (null != instance) {
                Transform instanceTransform = instance.transform;
                instanceTransform.parent = cardGrid.transform;
                instanceTransform.localPosition = Vector3.zero;
                instanceTransform.localRotation = Quaternion.identity;
                instanceTransform.localScale = Vector3.one;
            }

            CardCollectionListItem item = instance.GetComponent<CardCollectionListItem> ();
            // Each item subscribes once, when it is created, so reusing it never adds a second
            // handler.
            item.OnSelected += OnSelectCardItemController;

            return item;
        }

        /// <summary>
        /// カードを選択した際のコントローラのコールバック
        /// </summary>
        /// <param name="item">Item.</param>
        void OnSelectCardItemController (CardCollectionListItem item)
        {
            // A tap is forwarded only when the item holds data with a nonzero card_id and a
            // listener is set. Taps on other items do nothing.
            if (null != item && null != item.cardData && 0 != item.cardData.card_id && null != OnSelectCard) {
                OnSelectCard (item.cardData);
            }
        }

        #endregion public methods

        #region monobehaviour methods

        /// <summary>
        /// スクロール範囲外にあるアイテムを非表示にするための更新処理
        /// </summary>
        void Update ()
        {
            // Nothing is done until SetCardEntities has filled the pool.
            if (null == itemList || itemList.Count == 0) {
                return;
            }

            float viewHeight = scrollPanel.GetViewSize ().y;
            float scrollY = scrollPanel.transform.localPosition.y;
            float gridY = cardGrid.transform.localPosition.y;
            float cellHeight = cardGrid.cellHeight;

            // NOTE:グリッドに属している最後のアイテムのindex
            int currentIndex = -1;
            int num = itemList.Count;

            for (int index = 0; index < num; index++) {
                CardCollectionListItem item = itemList [index];

                if (item.transform.parent != cardGrid.transform) {
                    // NOTE:親が切り替わっているオブジェクトは、グリッドの高さ計算から除外するのでスルー
                    continue;
                }

                if (-1 == currentIndex) {
                    // NOTE:一枚目は確実に表示しておく
                    item.gameObject.SetActive (true);
                } else {
                    bool isActive = true;

                    // An item stays active when y lies between -cellHeight and viewHeight +
                    // cellHeight. For an 800-high view and 200-high cells, that is from -200 to
                    // 1000. Items outside that range are deactivated.
                    float y = viewHeight * 0.5f + scrollY + gridY + item.transform.localPosition.y;

                    if (y < -1 * cellHeight) {
                        isActive = false;
                    } else if (y > viewHeight + cellHeight) {
                        isActive = false;
                    }

                    item.gameObject.SetActive (isActive);
                }
                currentIndex = index;
            }

            if (-1 != currentIndex) {
                // NOTE:末尾側は確実に表示しておく
                itemList [currentIndex].gameObject.SetActive (true);
            }

            int cardNum = (null != entityList) ? 
                entityList.Count : 0;
            if (backgroundSheet.gameObject.activeSelf) {

                // This is the furthest row the large sheet may move: full rows minus visible rows
                // minus one, never below zero. For example, 40 cards in 4 columns with an 800-high
                // view and 200-high cells gives 10 - 4 - 1 = 5.
                int totalRowNum = Mathf.FloorToInt ((float)(cardNum / gridColumnNum)) 
                                         - Mathf.CeilToInt (viewHeight / cellHeight) - 1;
                totalRowNum = Mathf.Max (totalRowNum, 0);

                // The scroll offset is turned into whole rows and clamped to the limit above. The
                // sheet then moves down that many cell heights from its default position, so it
                // steps along with the scroll.
                int currentRow = Mathf.Clamp (Mathf.FloorToInt (scrollY / cellHeight), 0, totalRowNum);

                float yOffset = defaultSheetPosition.y - cellHeight * currentRow;
                backgroundSheet.transform.localPosition = new Vector3 (defaultSheetPosition.x, yOffset);
            }

            if (lastBackgroundSheet.gameObject.activeSelf) {
                int totalRowNum = Mathf.FloorToInt ((float)(cardNum / gridColumnNum));
                totalRowNum = Mathf.Max (totalRowNum, 0);

                // The last-row sheet is placed below all full rows. For example, 10 cards in 4
                // columns give 2 full rows, so the sheet sits at the default y minus twice the
                // cell height. The count comes from the entity list, not the pool size.
                float yOffset = defaultSheetPosition.y - cellHeight * totalRowNum;
                lastBackgroundSheet.transform.localPosition = new Vector3 (defaultSheetPosition.x, yOffset);
            }
        }

        #endregion monobehaviour methods
    }
}
