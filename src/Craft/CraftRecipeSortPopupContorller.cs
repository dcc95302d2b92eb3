/*
 * Keeps one recipe sort choice and a set of stat filters for a popup. Initialize builds four sort
 * button/type pairs and four filter pairs and binds them. SetSortType and SetFilterType update the
 * state and the button sprites, and the fix button reports both choices. Initialize must run
 * before any other method, because it creates the lists they index.
 */
using System;
using System.Collections.Generic;

namespace Craft
{
    /// <summary>
    /// Recipe sort popup: one sort choice and a set of stat filters. The fix button hands both to
    /// OnSortCraftRecipe and closes the popup.
    /// </summary>
    public class CraftRecipeSortPopupContorller : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// One sort button at a time shows the selected sprite, while filter buttons switch their
        /// own sprite pair on and off independently.
        /// </summary>
        private const string BUTTON_SORT_IMAGE_UNSELECTED = "button_negative_sliced";
        private const string BUTTON_SORT_IMAGE_SELECTED = "button_disabled_sliced";
        private const string BUTTON_FILTER_IMAGE_UNSELECTED = "button_refine_simple_sliced";
        private const string BUTTON_FILTER_IMAGE_SELECTED = "button_select_simple_sliced";

        [UnityEngine.Header("ソート順選択ボタン")]
        [UnityEngine.SerializeField]
        private UIButton sortLatestGet;

        [UnityEngine.SerializeField]
        private UIButton sortPastGet;

        [UnityEngine.SerializeField]
        private UIButton sortRareliryHigh;

        [UnityEngine.SerializeField]
        private UIButton sortRarelityLow;

        [UnityEngine.Header("フィルター選択ボタン")]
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
        [UnityEngine.Header("決定ボタン")]
        private UIButton fixButton;

        /// <summary>
        /// Receives the live currentFilterTypeList, not a copy, so a receiver that keeps it sees
        /// later toggles and clears.
        /// </summary>
        public Action<SortCraftRecipeType, List<FilterCraftRecipeType>> OnSortCraftRecipe;

        /// <summary>
        /// The sort the recipe panel uses when it is opened with none. Newest first until one is
        /// chosen.
        /// </summary>
        public SortCraftRecipeType currentSortType = SortCraftRecipeType.latestGet;

        /// <summary>
        /// buttonList and sortTypeList are parallel, as are filterButtonList and filterTypeList:
        /// one index gives a button and its type.
        /// </summary>
        private List<UIButton> buttonList;
        private List<SortCraftRecipeType> sortTypeList;

        private List<UIButton> filterButtonList;
        private List<FilterCraftRecipeType> filterTypeList;
        /// <summary>
        /// No filter appears twice, because SetFilterType removes a filter before it would add it.
        /// </summary>
        private List<FilterCraftRecipeType> currentFilterTypeList;

        /// <summary>
        /// A null initial filter list becomes an empty one. A non-null list is kept and changed in
        /// place.
        /// </summary>
        public void Initialize(SortCraftRecipeType initialSortType, List<FilterCraftRecipeType> initialFilterTypeList)
        {
            this.currentSortType = initialSortType;
            this.currentFilterTypeList = initialFilterTypeList ?? new List<FilterCraftRecipeType>();

            this.buttonList = new List<UIButton>();
            this.sortTypeList = new List<SortCraftRecipeType>();
            this.AddButtonAndSortType(this.sortLatestGet, SortCraftRecipeType.latestGet);
            this.AddButtonAndSortType(this.sortPastGet, SortCraftRecipeType.pastGet);
            this.AddButtonAndSortType(this.sortRareliryHigh, SortCraftRecipeType.rareliryHigh);
            this.AddButtonAndSortType(this.sortRarelityLow, SortCraftRecipeType.rarelityLow);
            foreach (UIButton button in this.buttonList)
            {
                // Every sort button shares this handler, which finds the tapped button through
                // UIButton.current. EventDelegate.Set replaces earlier handlers, so a second
                // Initialize does not stack them.
                EventDelegate.Set(button.onClick, () => { this.OnTapSortButton(); });
            }

            this.filterButtonList = new List<UIButton>();
            this.filterTypeList = new List<FilterCraftRecipeType>();
            this.AddButtonAndFilterType(this.filterHp, FilterCraftRecipeType.HP);
            this.AddButtonAndFilterType(this.filterPow, FilterCraftRecipeType.Pow);
            this.AddButtonAndFilterType(this.filterTec, FilterCraftRecipeType.Tec);
            this.AddButtonAndFilterType(this.filterSpd, FilterCraftRecipeType.Spd);
            foreach (UIButton button in this.filterButtonList)
            {
                EventDelegate.Set(button.onClick, () => { this.OnTapFilterButton(); });
            }
            EventDelegate.Set(this.allRemove.onClick, () => { this.ClearFilterType(); });

            EventDelegate.Set(this.fixButton.onClick, () =>
            {
                // Closed first, so a receiver that rebuilds the panel sees the popup gone.
                this.ClosePopup();
                if (this.OnSortCraftRecipe != null)
                {
                    this.OnSortCraftRecipe(this.currentSortType, this.currentFilterTypeList);
                }
            });

            // Starts hidden until OpenPopup shows it.
            this.gameObject.SetActive(false);
        }

        private void AddButtonAndSortType(UIButton button, SortCraftRecipeType sortType)
        {
            this.buttonList.Add(button);
            this.sortTypeList.Add(sortType);
        }

        private void AddButtonAndFilterType(UIButton button, FilterCraftRecipeType filterType)
        {
            this.filterButtonList.Add(button);
            this.filterTypeList.Add(filterType);
        }

        public void SetSortType(SortCraftRecipeType sortType)
        {
            this.currentSortType = sortType;
            // A type missing from sortTypeList gives index -1, so every button shows unselected
            // while currentSortType still holds that type.
            int selectSortTypeIndex = this.sortTypeList.IndexOf(sortType);
            for (int i = 0; i < this.buttonList.Count; i++)
            {
                this.buttonList[i].normalSprite = (i == selectSortTypeIndex) ? BUTTON_SORT_IMAGE_SELECTED : BUTTON_SORT_IMAGE_UNSELECTED;
            }
        }

        /// <summary>
        /// Toggles the filter, and its button sprite with it.
        /// </summary>
        public void SetFilterType(FilterCraftRecipeType filterType)
        {
            // Remove returns true when the filter was on, and then it stays off; otherwise it is
            // added. Example: with {HP}, tapping Pow gives {HP, Pow}, and tapping HP then gives
            // {Pow}.
            bool selected = !this.currentFilterTypeList.Remove(filterType);
            if (selected)
            {
                this.currentFilterTypeList.Add(filterType);
            }
            // filterType must be one of the four registered types, since IndexOf gives -1 for any
            // other.
            this.filterButtonList[this.filterTypeList.IndexOf(filterType)].normalSprite = selected ? BUTTON_FILTER_IMAGE_SELECTED : BUTTON_FILTER_IMAGE_UNSELECTED;
        }

        public void ClearFilterType()
        {
            // Clears the list in place, so every holder of this list sees it empty.
            this.currentFilterTypeList.Clear();
            foreach (UIButton button in this.filterButtonList)
            {
                button.normalSprite = BUTTON_FILTER_IMAGE_UNSELECTED;
            }
        }

        private void OnTapSortButton()
        {
            // UIButton.current is the button whose onClick is running, so its index in buttonList
            // gives the matching sort type.
            this.SetSortType(this.sortTypeList[this.buttonList.IndexOf(UIButton.current)]);
        }

        private void OnTapFilterButton()
        {
            this.SetFilterType(this.filterTypeList[this.filterButtonList.IndexOf(UIButton.current)]);
        }

        public void OpenPopup()
        {
            this.gameObject.SetActive(true);
            // Initialize sets currentSortType without touching sprites, so the highlight is
            // applied here when the popup opens.
            this.SetSortType(this.currentSortType);
        }

        public void ClosePopup()
        {
            this.gameObject.SetActive(false);
        }
    }
}
