/*
 * Implements a popup where the player picks one sort order and toggles any number of stat filters
 * for an accessory list. It reports both through OnSortAccessory when the decide button is
 * pressed. Initialize must run first: it seeds the current state, pairs each sort and filter
 * button with its type in parallel lists, wires every click handler and hides the popup. A tap
 * resolves the pressed button to its type by index in those lists, and SetSortType or
 * SetFilterType then updates the state and swaps the button sprites. OpenPopup shows the popup and
 * reapplies the sort highlight one frame later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace SupportAccessory
{

/// <summary>
/// 並び替え、フィルター用ポップアップ.
/// </summary>
public class AccessorySelectorSortPopupController : MonoBehaviour
{

	/// <summary>
	/// Sprite names assigned to a button's normalSprite; sort buttons use this pair and filter
	/// buttons use the pair below.
	/// </summary>
	private const string BUTTON_SORT_IMAGE_UNSELECTED = "button_refine_sliced";
	private const string BUTTON_SORT_IMAGE_SELECTED = "button_select_sliced";

	private const string BUTTON_FILTER_IMAGE_UNSELECTED = "button_refine_simple_sliced";
	private const string BUTTON_FILTER_IMAGE_SELECTED = "button_select_simple_sliced";

	[SerializeField, Header("ソート順選択ボタン")]
	private UIButton sortLatestGet;
	[SerializeField]
	private UIButton sortPastGet;
	[SerializeField]
	private UIButton sortRareliryHigh;
	[SerializeField]
	private UIButton sortRarelityLow;

	[SerializeField, Header("フィルター選択ボタン")]
	private UIButton filterHp;
	[SerializeField]
	private UIButton filterPow;
	[SerializeField]
	private UIButton filterTec;
	[SerializeField]
	private UIButton filterSpd;
	[SerializeField]
	private UIButton allRemove;

	//決定ボタン
	[SerializeField, Header("決定ボタン")]
	private UIButton fixButton;

	/// <summary>
	/// Raised by the decide button with the current sort type and the live filter list itself
	/// rather than a copy, so a receiver that keeps the list sees later toggles and clears.
	/// </summary>
	public System.Action<SortAccessoryType, List<FilterAccessoryType>> OnSortAccessory;

	/// <summary>
	/// ソート用の各ボタンのリスト
	/// </summary>
	private List<UIButton> buttonList;

	/// <summary>
	/// 各ソートボタンのソート種類リスト
	/// </summary>
	private List<SortAccessoryType> sortTypeList;

	/// <summary>
	/// 現在のソート種別
	/// </summary>
	private SortAccessoryType currentSortType;

	/// <summary>
	/// フィルター用の各ボタンのリスト
	/// </summary>
	private List<UIButton> filterButtonList;

	/// <summary>
	/// 各フィルターボタンのフィルター種類リスト
	/// </summary>
	private List<FilterAccessoryType> filterTypeList;

	/// <summary>
	/// 現在のフィルター種別
	/// </summary>
	private List<FilterAccessoryType> currentFilterTypeList;

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Initialize(SortAccessoryType initialSortType, List<FilterAccessoryType> initialFilterTypeList)
	{
		currentSortType = initialSortType;
		// The caller's list is stored by reference, so toggles and clears made here change that
		// same list object. Only a null argument gets a fresh empty list.
		currentFilterTypeList = initialFilterTypeList;
		if (currentFilterTypeList == null)
		{
			currentFilterTypeList = new List<FilterAccessoryType>();
		}

		// buttonList and sortTypeList are parallel: index i of one matches index i of the other,
		// and the tap handlers depend on that. The registration order here decides those indices.
		buttonList = new List<UIButton>();
		sortTypeList = new List<SortAccessoryType>();
		AddButtonAndSortType(sortLatestGet, SortAccessoryType.latestGet);
		AddButtonAndSortType(sortPastGet, SortAccessoryType.pastGet);
		AddButtonAndSortType(sortRareliryHigh, SortAccessoryType.rareliryHigh);
		AddButtonAndSortType(sortRarelityLow, SortAccessoryType.rarelityLow);

		foreach (var button in buttonList)
		{
			// Every sort button gets the same handler; OnTapSortButton works out which button was
			// pressed by itself.
			EventDelegate.Set(button.onClick, new EventDelegate.Callback(() =>
			{
				this.OnTapSortButton();
			}));
		}

		filterButtonList = new List<UIButton>();
		filterTypeList = new List<FilterAccessoryType>();
		AddButtonAndFilterType(filterHp, FilterAccessoryType.HP);
		AddButtonAndFilterType(filterPow, FilterAccessoryType.Pow);
		AddButtonAndFilterType(filterTec, FilterAccessoryType.Tec);
		AddButtonAndFilterType(filterSpd, FilterAccessoryType.Spd);

		foreach (var button in filterButtonList)
		{
			EventDelegate.Set(button.onClick, new EventDelegate.Callback(() =>
			{
				this.OnTapFilterButton();
			}));

			EventDelegate.Set(allRemove.onClick, new EventDelegate.Callback(() =>
			{
				this.ClearFilterType();
			}));
		}

		EventDelegate.Set(fixButton.onClick, new EventDelegate.Callback(() =>
		{
			if (OnSortAccessory != null)
			{
				OnSortAccessory(currentSortType, currentFilterTypeList);
			}
		}));

		// The popup starts hidden and is only shown by OpenPopup.
		this.gameObject.SetActive(false);
	}

	private void AddButtonAndSortType(UIButton button, SortAccessoryType sortType)
	{
		this.buttonList.Add(button);
		this.sortTypeList.Add(sortType);
	}

	private void AddButtonAndFilterType(UIButton button, FilterAccessoryType filterType)
	{
		this.filterButtonList.Add(button);
		this.filterTypeList.Add(filterType);
	}

	public void SetSortType(SortAccessoryType sortType)
	{
		this.currentSortType = sortType;

		// If sortType is not one of the four registered types, IndexOf gives -1 and no index
		// matches. Every sort button then gets the unselected sprite, while currentSortType still
		// takes the value.
		var index = sortTypeList.IndexOf(sortType);
		for (var i = 0; i < buttonList.Count; i++)
		{
			if (i == index)
			{
				buttonList[i].normalSprite = BUTTON_SORT_IMAGE_SELECTED;
			}
			else
			{
				buttonList[i].normalSprite = BUTTON_SORT_IMAGE_UNSELECTED;
			}
		}
	}

	public void SetFilterType(FilterAccessoryType filterType)
	{
		// Toggles membership: a type already in the list is removed, otherwise it is added, so
		// this method never builds up duplicates.
		if (currentFilterTypeList.Contains(filterType))
		{
			currentFilterTypeList.Remove(filterType);
		}
		else
		{
			currentFilterTypeList.Add(filterType);
		}

		// filterType must be one of the four registered filter types; otherwise index is -1 and
		// indexing filterButtonList throws.
		var index = this.filterTypeList.IndexOf(filterType);
		// The sprite is set from the list contents, not flipped from its current name.
		if (currentFilterTypeList.Contains(filterType))
		{
			filterButtonList[index].normalSprite = BUTTON_FILTER_IMAGE_SELECTED;
		}
		else
		{
			filterButtonList[index].normalSprite = BUTTON_FILTER_IMAGE_UNSELECTED;
		}
	}

	public void ClearFilterType()
	{
		currentFilterTypeList.Clear();

		// Every filter button is reset to the unselected sprite, whichever ones were selected
		// before.
		for (var i = 0; i < filterButtonList.Count; i++)
		{
			filterButtonList[i].normalSprite = BUTTON_FILTER_IMAGE_UNSELECTED;
		}
	}

	private void OnTapSortButton()
	{
		// UIButton.current is the button whose click is being handled. Handlers are attached only
		// to buttonList entries, so its index is found and maps to the matching sort type.
		var index = buttonList.IndexOf(UIButton.current);
		var sortType = sortTypeList[index];
		SetSortType(sortType);
	}

	private void OnTapFilterButton()
	{
		var index = filterButtonList.IndexOf(UIButton.current);
		var filterType = filterTypeList[index];
		SetFilterType(filterType);
	}

	/// <summary>
	/// 並び替え、フィルターポップアップのオープン
	/// </summary>
	public void OpenPopup()
	{
		this.gameObject.SetActive(true);
		StartCoroutine(this.OpenPopupCoroutine());
	}

	/// <summary>
	/// Only the sort highlight is reapplied, one frame after activation. Filter sprites keep
	/// whatever SetFilterType or ClearFilterType last set.
	/// </summary>
	private IEnumerator OpenPopupCoroutine()
	{
		yield return null;
		this.SetSortType(this.currentSortType);
	}

	/// <summary>
	/// 並び替え、フィルターポップアップのクローズ
	/// </summary>
	public void ClosePopup()
	{
		this.gameObject.SetActive(false);
	}
}

}
