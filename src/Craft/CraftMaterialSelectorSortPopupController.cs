/*
 * Drives a popup with four sort buttons, four filter toggles, a clear button and a confirm button.
 * Initialize must run first: it pairs each button with its enum value in parallel lists, wires the
 * click handlers and hides the popup. A tap finds the clicked button's index to get its value, and
 * SetSortType or SetFilterType then update the current state and swap sprites to show it. The
 * confirm button hands the current sort type and filter list to OnSortCraft. OpenPopup and
 * ClosePopup show and hide the GameObject, and OpenPopup redraws the sort selection a frame later.
 */
using System.Collections.Generic;

namespace Craft
{
    public class CraftMaterialSelectorSortPopupController : UnityEngine.MonoBehaviour
    {

        /// <summary>
        /// ソート順選択ボタン
        /// </summary>
        [UnityEngine.Header("ソート順選択ボタン")]
        [UnityEngine.SerializeField]
        UIButton sortLatestGet;
        [UnityEngine.SerializeField]
        UIButton sortPastGet;
        [UnityEngine.SerializeField]
        UIButton sortRareliryHigh;
        [UnityEngine.SerializeField]
        UIButton sortRarelityLow;
        const string BUTTON_SORT_IMAGE_UNSELECTED = "button_negative_sliced";
        const string BUTTON_SORT_IMAGE_SELECTED = "button_disabled_sliced";
        

        /// <summary>
        /// フィルター選択ボタン
        /// </summary>
        [UnityEngine.Header("フィルター選択ボタン")]
        [UnityEngine.SerializeField]
        UIButton filterHp;
        [UnityEngine.SerializeField]
        UIButton filterPow;
        [UnityEngine.SerializeField]
        UIButton filterTec;
        [UnityEngine.SerializeField]
        UIButton filterSpd;
        [UnityEngine.SerializeField]
        UIButton allRemove;
        const string BUTTON_FILTER_IMAGE_UNSELECTED = "button_refine_simple_sliced";
        const string BUTTON_FILTER_IMAGE_SELECTED = "button_select_simple_sliced";

        /// <summary>
        /// 決定ボタン
        /// </summary>
        [UnityEngine.Header("決定ボタン")]
        [UnityEngine.SerializeField]
        UIButton fixButton;


        /// <summary>
        /// Called by the confirm button with the current sort type and the live filter list
        /// instance, not a copy. Nothing is raised while it is unassigned.
        /// </summary>
        public System.Action<SortCraftType, List<FilterCraftType>> OnSortCraft;

        /// <summary>
        /// Parallel to sortTypeList: the button at index i selects the sort type at index i. Only
        /// Initialize fills these lists.
        /// </summary>
        List<UIButton> buttonList;
        List<SortCraftType> sortTypeList;
        List<UIButton> filterButtonList;
        List<FilterCraftType> filterTypeList;

        SortCraftType currentSortType;
        /// <summary>
        /// Holds the caller's list reference when one is given, so filter toggles change that list
        /// in place. A null argument gets a fresh empty list instead.
        /// </summary>
        List<FilterCraftType> currentFilterTypeList;

        public void Initialize(SortCraftType initialSortType, List<FilterCraftType> initialFilterTypeList)
		{
            currentSortType = initialSortType;
            currentFilterTypeList = initialFilterTypeList;
            if(currentFilterTypeList == null)
            {
				currentFilterTypeList = new List<FilterCraftType>();
            }

            // Registration order fixes the index pairing that OnTapSortButton and SetSortType rely
            // on.
            buttonList = new List<UIButton>();
            sortTypeList = new List<SortCraftType>();
            AddButtonAndSortType(sortLatestGet, SortCraftType.latestGet);
            AddButtonAndSortType(sortPastGet, SortCraftType.pastGet);
            AddButtonAndSortType(sortRareliryHigh, SortCraftType.rareliryHigh);
            AddButtonAndSortType(sortRarelityLow, SortCraftType.rarelityLow);

            foreach (UIButton btn in buttonList)
            {
                // Every sort button shares one handler, which tells the buttons apart through
                // UIButton.current.
                EventDelegate.Set(btn.onClick, () => { this.OnTapSortButton(); });
            }

            filterButtonList = new List<UIButton>();
            filterTypeList = new List<FilterCraftType>();
            AddButtonAndFilterType(filterHp,    FilterCraftType.HP);
            AddButtonAndFilterType(filterPow,   FilterCraftType.Pow);
            AddButtonAndFilterType(filterTec,   FilterCraftType.Tec);
            AddButtonAndFilterType(filterSpd,   FilterCraftType.Spd);
            foreach (UIButton btn in filterButtonList)
            {
                EventDelegate.Set(btn.onClick, () => { this.OnTapFilterButton(); });
                EventDelegate.Set(allRemove.onClick, () => { this.ClearFilterType(); });
            }

            EventDelegate.Set(this.fixButton.onClick, () =>
            {
                if(OnSortCraft !=null){
	                OnSortCraft(this.currentSortType, this.currentFilterTypeList);
                }
            });

            // The popup starts hidden until OpenPopup is called.
            this.gameObject.SetActive(false);
        }

        void AddButtonAndSortType(UIButton button, SortCraftType sortType)
        {
            this.buttonList.Add(button);
            this.sortTypeList.Add(sortType);
        }
        void AddButtonAndFilterType(UIButton button, FilterCraftType filterType)
        {
            this.filterButtonList.Add(button);
            this.filterTypeList.Add(filterType);
        }

        public void SetSortType(SortCraftType sortType)
        {
            currentSortType = sortType;
            // A type that was never registered gives index -1, so every button is drawn unselected
            // while currentSortType still takes the value. Example: latestGet gives index 0, so
            // sortLatestGet gets the selected sprite and the other three get the unselected one.
            int index = this.sortTypeList.IndexOf(sortType);

            for(int i=0; i<buttonList.Count; i++)
            {
                if( i == index){
                    this.buttonList[i].normalSprite = BUTTON_SORT_IMAGE_SELECTED;
                }else{
                    this.buttonList[i].normalSprite = BUTTON_SORT_IMAGE_UNSELECTED;
                }
            }
        }

        public void SetFilterType(FilterCraftType filterType)
        {
            // Toggles membership: tapping HP once adds it and tapping it again removes it. Because
            // of the Contains check, this method never adds a duplicate.
            if(this.currentFilterTypeList.Contains(filterType)){
                this.currentFilterTypeList.Remove(filterType);
            }
            else{
                this.currentFilterTypeList.Add(filterType);
            }

            // filterType must be one of the four registered types. An index of -1 throws
            // ArgumentOutOfRangeException below. The sprite is recomputed from the list, not
            // flipped from its current value.
            int index = this.filterTypeList.IndexOf(filterType);
            if(this.currentFilterTypeList.Contains(filterType))
            {
                this.filterButtonList[index].normalSprite = BUTTON_FILTER_IMAGE_SELECTED;
            }
            else{
                this.filterButtonList[index].normalSprite = BUTTON_FILTER_IMAGE_UNSELECTED;
            }
        }

        public void ClearFilterType()
        {
            // Clears the list in place, which also empties the caller's list if Initialize was
            // given one.
            this.currentFilterTypeList.Clear();
            for(int i=0; i<this.filterButtonList.Count; i++)
            {
                this.filterButtonList[i].normalSprite = BUTTON_FILTER_IMAGE_UNSELECTED;
            }
        }

        void OnTapSortButton()
        {
            // UIButton.current is the button whose click is being handled. Its position in
            // buttonList selects the matching type.
            SortCraftType type = this.sortTypeList[this.buttonList.IndexOf(UIButton.current)];
            this.SetSortType(type);
        }

        void OnTapFilterButton()
        {
            FilterCraftType type = this.filterTypeList[this.filterButtonList.IndexOf(UIButton.current)];
            this.SetFilterType(type);
        }

        public void OpenPopup()
        {
            this.gameObject.SetActive(true);

            StartCoroutine(this.OpenPopupCoroutine());
        }

        System.Collections.IEnumerator OpenPopupCoroutine()
		{
            // Waits one frame after activation, then redraws the sort sprites from
            // currentSortType.
            yield return null;

            this.SetSortType(this.currentSortType);
		}

        public void ClosePopup()
		{
            this.gameObject.SetActive(false);
		}
    }
}
