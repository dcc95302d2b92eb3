/*
 * Sort and filter popup for craft lists. It keeps buttons and types as parallel lists, so a tapped
 * button's index maps to its type. Initialize must run before any other call: it sets the starting
 * state, builds both lists, binds the buttons and hides the popup. Sort taps pick one of two
 * rarity orders, and filter taps toggle membership in currentFilterTypeList. Only the fix button
 * sends both values out through OnSortCraft; the popup applies nothing itself.
 */
using System;
using System.Collections.Generic;

namespace Craft
{
    public class CraftSelectorSortPopupController : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// These sprite names are swapped onto normalSprite to show which sort button and which
        /// filter buttons are selected.
        /// </summary>
        private const string BUTTON_SORT_IMAGE_UNSELECTED = "button_negative_sliced";
        private const string BUTTON_SORT_IMAGE_SELECTED = "button_disabled_sliced";
        private const string BUTTON_FILTER_IMAGE_UNSELECTED = "button_refine_simple_sliced";
        private const string BUTTON_FILTER_IMAGE_SELECTED = "button_select_simple_sliced";

        [UnityEngine.HeaderAttribute("ソート順選択ボタン")]
        [UnityEngine.SerializeField]
        private UIButton sortLatestGet;

        [UnityEngine.SerializeField]
        private UIButton sortPastGet;

        [UnityEngine.SerializeField]
        private UIButton sortRareliryHigh;

        [UnityEngine.SerializeField]
        private UIButton sortRarelityLow;

        [UnityEngine.HeaderAttribute("フィルター選択ボタン")]
        [UnityEngine.SerializeField]
        private UIButton filterHp;

        [UnityEngine.SerializeField]
        private UIButton filterPow;

        [UnityEngine.SerializeField]
        private UIButton filterTec;

        [UnityEngine.SerializeField]
        private UIButton filterSpd;

        [UnityEngine.SerializeField]
        private UIButton allRemove;

        [UnityEngine.SerializeField]
        [UnityEngine.HeaderAttribute("決定ボタン")]
        private UIButton fixButton;

        /// <summary>
        /// Raised only from the fix button. It passes the live filter list rather than a copy, so a
        /// listener that keeps the list sees later toggles.
        /// </summary>
        public Action<SortCraftType, List<FilterCraftType>> OnSortCraft;

        /// <summary>
        /// Parallel to sortTypeList: entry i of one list belongs with entry i of the other.
        /// </summary>
        private List<UIButton> buttonList;
        private List<SortCraftType> sortTypeList;
        private SortCraftType currentSortType;

        /// <summary>
        /// Parallel to filterTypeList in the same way.
        /// </summary>
        private List<UIButton> filterButtonList;
        private List<FilterCraftType> filterTypeList;
        /// <summary>
        /// Never null after Initialize, which replaces a null argument with an empty list. A
        /// non-null argument is used as is, so toggles also change the caller's list.
        /// </summary>
        private List<FilterCraftType> currentFilterTypeList = null;

        public void Initialize(SortCraftType initialSortType, List<FilterCraftType> initialFilterTypeList)
        {
            // 所持順は使用しないので非表示にする
            this.sortLatestGet.gameObject.SetActive(false);
            this.sortPastGet.gameObject.SetActive(false);

            this.currentSortType = initialSortType;
            this.currentFilterTypeList = initialFilterTypeList;
            if (this.currentFilterTypeList == null)
            {
                this.currentFilterTypeList = new List<FilterCraftType>();
            }

            // ソート順選択ボタンのEventDelegateセット
            this.buttonList = new List<UIButton>();
            this.sortTypeList = new List<SortCraftType>();
            // Only the two rarity orders are registered. The hidden acquisition-order buttons get
            // no click handler and map to no type.
            this.AddButtonAndSortType(this.sortRareliryHigh, SortCraftType.rareliryHigh);
            this.AddButtonAndSortType(this.sortRarelityLow, SortCraftType.rarelityLow);
            foreach (UIButton button in this.buttonList)
            {
                // Set replaces the click list, so running Initialize again still leaves one
                // handler per button.
                EventDelegate.Set(button.onClick, () =>
                {
                    this.OnTapSortButton();
                });
            }

            // フィルター選択ボタンのEventDelegateセット
            this.filterButtonList = new List<UIButton>();
            this.filterTypeList = new List<FilterCraftType>();
            this.AddButtonAndFilterType(this.filterHp, FilterCraftType.HP);
            this.AddButtonAndFilterType(this.filterPow, FilterCraftType.Pow);
            this.AddButtonAndFilterType(this.filterTec, FilterCraftType.Tec);
            this.AddButtonAndFilterType(this.filterSpd, FilterCraftType.Spd);
            foreach (UIButton button in filterButtonList)
            {
                EventDelegate.Set(button.onClick, () =>
                {
                    this.OnTapFilterButton();
                });
                // Set replaces the clear button's handler on each pass, so the button ends with
                // one handler even though this runs once per filter button.
                EventDelegate.Set(allRemove.onClick, () =>
                {
                    this.ClearFilterType();
                });
            }

            // 決定ボタンのEventDelegateセット
            EventDelegate.Set(this.fixButton.onClick, () =>
            {
                if (this.OnSortCraft != null)
                {
                    this.OnSortCraft(this.currentSortType, this.currentFilterTypeList);
                }
            });

            // The popup starts hidden; OpenPopup shows it.
            this.gameObject.SetActive(false);
        }

        private void AddButtonAndSortType(UIButton button, SortCraftType sortType)
        {
            this.buttonList.Add(button);
            this.sortTypeList.Add(sortType);
        }
        private void AddButtonAndFilterType(UIButton button, FilterCraftType filterType)
        {
            this.filterButtonList.Add(button);
            this.filterTypeList.Add(filterType);
        }

        /// <summary>
        /// Highlights the button at the type's index and resets every other button. A type that is
        /// not in the list gives index -1: every button then shows unselected, while
        /// currentSortType still changes.
        /// </summary>
        public void SetSortType(SortCraftType sortType)
        {
            // ソートボタンの表示変更
            this.currentSortType = sortType;
            int selectSortTypeIndex = this.sortTypeList.IndexOf(sortType);
            for (int i = 0; i < this.buttonList.Count; i++)
            {
                if (i == selectSortTypeIndex)
                {
                    this.buttonList[i].normalSprite = BUTTON_SORT_IMAGE_SELECTED;
                }
                else
                {
                    this.buttonList[i].normalSprite = BUTTON_SORT_IMAGE_UNSELECTED;
                }
            }
        }

        /// <summary>
        /// Toggles the tapped type. Example: with HP and Pow selected, tapping Pow removes it and
        /// sets its button to unselected, while tapping Tec adds it and marks its button selected.
        /// </summary>
        public void SetFilterType(FilterCraftType filterType)
        {
            // タップしたタイプによってフィルターリストの変更
            if (this.currentFilterTypeList.Contains(filterType))
            {
                this.currentFilterTypeList.Remove(filterType);
            }
            else
            {
                this.currentFilterTypeList.Add(filterType);
            }

            // フィルターボタンの表示変更
            int selectFilterTypeIndex = this.filterTypeList.IndexOf(filterType);
            // The sprite is derived from list membership, so it matches the filter state after
            // each toggle.
            if (this.currentFilterTypeList.Contains(filterType))
            {
                filterButtonList[selectFilterTypeIndex].normalSprite = BUTTON_FILTER_IMAGE_SELECTED;
            }
            else
            {
                filterButtonList[selectFilterTypeIndex].normalSprite = BUTTON_FILTER_IMAGE_UNSELECTED;
            }
        }

        /// <summary>
        /// Empties the live list and unmarks every filter button. No event is raised until the fix
        /// button is pressed.
        /// </summary>
        public void ClearFilterType()
        {
            this.currentFilterTypeList.Clear();
            for (int i = 0; i < this.filterButtonList.Count; i++)
            {
                this.filterButtonList[i].normalSprite = BUTTON_FILTER_IMAGE_UNSELECTED;
            }
        }

        private void OnTapSortButton()
        {
            // UIButton.current is the button whose click is being handled, so its index in
            // buttonList selects the matching sort type.
            SortCraftType sortType = this.sortTypeList[this.buttonList.IndexOf(UIButton.current)];
            this.SetSortType(sortType);
        }

        private void OnTapFilterButton()
        {
            FilterCraftType filterType = this.filterTypeList[this.filterButtonList.IndexOf(UIButton.current)];
            this.SetFilterType(filterType);
        }

        // ポップアップの開閉
        public void OpenPopup()
        {
            this.gameObject.SetActive(true);
            // The object is activated first because Unity cannot start a coroutine on an inactive
            // object.
            StartCoroutine(this.OpenPopupCoroutine());
        }
        private System.Collections.IEnumerator OpenPopupCoroutine()
        {
            yield return null;
            // ソートボタンの表示リセット
            this.SetSortType(this.currentSortType);
        }
        public void ClosePopup()
        {
            this.gameObject.SetActive(false);
        }
    }
}
