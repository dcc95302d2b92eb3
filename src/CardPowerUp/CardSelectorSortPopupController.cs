/*
 * Runs the sort and filter popup for a card list. Initialize pairs each sort button with a
 * SortType and each filter button with a FilterCardType in parallel lists, wires up the clicks,
 * paints the filter buttons and hides the popup, so it must run before any other method. A tap
 * either sets currentSortType or toggles an entry in currentFilterTypeList and repaints the
 * sprites, and the fix button passes both values to OnSortCard. Filters are set up only when
 * filterSameAttr is assigned. OpenPopup shows the popup and repaints the sort buttons one frame
 * later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CardPowerUp
{
  public class CardSelectorSortPopupController : MonoBehaviour
  {
    /// <summary>
    /// Sprite names assigned to normalSprite for the unselected and selected states of sort and
    /// filter buttons.
    /// </summary>
    private const string BUTTON_IMAGE_SORT_UNSELECTED = "button_refine_sliced";
    private const string BUTTON_IMAGE_SORT_SELECTED = "button_select_sliced";
    private const string BUTTON_IMAGE_FILTER_UNSELECTED = "button_refine_simple_sliced";
    private const string BUTTON_IMAGE_FILTER_SELECTED = "button_select_simple_sliced";

    [SerializeField]
    [Header("ソート順選択ボタン")]
    private UIButton latestGetButton; // 最近GET
    [SerializeField]
    private UIButton rarityHighButton; // レア度
    [SerializeField]
    private UIButton rarityLowButton; // レア度†
    [SerializeField]
    private UIButton costHighButton; // コスト
    [SerializeField]
    private UIButton costLowButton; // コスト†
    [SerializeField]
    private UIButton levelHighButton; // レベル
    [SerializeField]
    private UIButton hpHighButton; // HP
    [SerializeField]
    private UIButton powHighButton; // 攻力
    [SerializeField]
    private UIButton tecHighButton; // 技力
    [SerializeField]
    private UIButton spdHighButton; // 砲力

    [SerializeField]
    [Header("フィルター選択ボタン")]
    private UIButton filterSameAttr; // 属性
    [SerializeField]
    private UIButton filterSkillUp; // スキルLv
    [SerializeField]
    private UIButton filterLvOne; // Lv1
    [SerializeField]
    private UIButton filterRarelityThree; // ★3以上
    [SerializeField]
    private UIButton filterExperienceItem; // 経験値アイテム
    [SerializeField]
    private UIButton filterNotEvolutionItem; // 進化なし
    [SerializeField]
    private UIButton allRemove; // 解除

    // UIButton 決定ボタン
    [SerializeField]
    [Header("決定ボタン")]
    private UIButton fixButton; // 決定

    /// <summary>
    /// Called only by the fix button; it receives the popup's own filter list object, not a copy.
    /// </summary>
    public Action<SortType, List<FilterCardType>> OnSortCard;

    /// <summary>
    /// Parallel lists: index i of buttonList pairs with index i of sortTypeList, in the order of
    /// the Add calls, and the filter lists pair the same way.
    /// </summary>
    private List<UIButton> buttonList;
    private List<SortType> sortTypeList;
    private SortType currentSortType;

    private List<UIButton> filterButtonList;
    private List<FilterCardType> filterTypeList;
    private List<FilterCardType> currentFilterTypeList;

    public void Initialize(SortType initialSortType, List<FilterCardType> initialFilterTypeList)
    {
      currentSortType = initialSortType;
      // The caller's list is kept by reference, so later toggles and clears change that same list.
      currentFilterTypeList = initialFilterTypeList;
      if (currentFilterTypeList == null)
      {
        currentFilterTypeList = new List<FilterCardType>();
      }
      buttonList = new List<UIButton>();
      sortTypeList = new List<SortType>();

      // ソートボタンたちに適切な SortType を追加
      AddButtonAndSortType(latestGetButton, SortType.LATEST_GET);
      AddButtonAndSortType(rarityHighButton, SortType.RARITY_HIGH);
      AddButtonAndSortType(rarityLowButton, SortType.RARITY_LOW);
      AddButtonAndSortType(costHighButton, SortType.COST_HIGH);
      AddButtonAndSortType(costLowButton, SortType.COST_LOW);
      AddButtonAndSortType(levelHighButton, SortType.LEVEL_HIGH);
      AddButtonAndSortType(hpHighButton, SortType.HP_HIGH);
      AddButtonAndSortType(powHighButton, SortType.POW_HIGH);
      AddButtonAndSortType(tecHighButton, SortType.TEC_HIGH);
      AddButtonAndSortType(spdHighButton, SortType.SPD_HIGH);

      // ソートボタンたちにイベントを登録
      foreach (var button in buttonList)
      {
        // Every sort button shares one handler; OnTapSortButton finds out which button fired
        // through UIButton.current.
        EventDelegate.Set(button.onClick, () => { OnTapSortButton(); });
      }

      // フィルターが必要な時だけ処理
      if (filterSameAttr != null)
      {
        // フィルターボタンたちに適切な FilterType を追加
        filterButtonList = new List<UIButton>();
        filterTypeList = new List<FilterCardType>();
        AddButtonAndFilterType(filterSameAttr, FilterCardType.SameAttr);
        AddButtonAndFilterType(filterSkillUp, FilterCardType.SkillLvUp);
        AddButtonAndFilterType(filterLvOne, FilterCardType.LvOne);
        AddButtonAndFilterType(filterRarelityThree, FilterCardType.RarelityThree);
        AddButtonAndFilterType(filterExperienceItem, FilterCardType.ExperienceItem);
        AddButtonAndFilterType(filterNotEvolutionItem, FilterCardType.NotEvolutionItem);

        //　フィルターボタンたちにイベントを登録
        foreach (var button in filterButtonList)
        {
          EventDelegate.Set(button.onClick, () => { OnTapFilterButton(); });
        }

        EventDelegate.Set(allRemove.onClick, () => { ClearFilterType(); });

        // Paints each filter button from the initial list; e.g. an initial list of {LvOne} marks
        // only the third button as selected.
        for (int i = 0; i < filterButtonList.Count; ++i)
        {
          filterButtonList[i].normalSprite = currentFilterTypeList.Contains(filterTypeList[i])
            ? BUTTON_IMAGE_FILTER_SELECTED
            : BUTTON_IMAGE_FILTER_UNSELECTED;
        }
      }

      // 決定ボタンの処理
      EventDelegate.Set(fixButton.onClick, () =>
      {
        // ソートと絞り込みの状態を渡して決定
        if (OnSortCard != null)
        {
          OnSortCard(currentSortType, currentFilterTypeList);
        }
      });

      // Hidden at the end of setup; OpenPopup shows it again.
      this.gameObject.SetActive(false);
    }

    private void AddButtonAndSortType(UIButton button, SortType sortType)
    {
      buttonList.Add(button);
      sortTypeList.Add(sortType);
    }

    private void AddButtonAndFilterType(UIButton button, FilterCardType filterType)
    {
      filterButtonList.Add(button);
      filterTypeList.Add(filterType);
    }

    /// <summary>
    /// 外部からソート順の指定が必要なので用意
    /// </summary>
    public void SetSortType(SortType sortType)
    {
      currentSortType = sortType;

      // A type missing from the list gives -1, which matches no index, so every sort button is
      // then painted as unselected.
      int selectIndex = sortTypeList.IndexOf(sortType);

      // 選択されているソートボタンの表示を切り替え
      for (int i = 0; i < buttonList.Count; ++i)
      {
        if (i == selectIndex)
        {
          buttonList[i].normalSprite = BUTTON_IMAGE_SORT_SELECTED;
        }
        else
        {
          buttonList[i].normalSprite = BUTTON_IMAGE_SORT_UNSELECTED;
        }
      }
    }

    public void SetFilterType(FilterCardType filterType)
    {
      // Toggle: a filter already present is removed, and an absent one is added.
      if (currentFilterTypeList.Contains(filterType))
      {
        currentFilterTypeList.Remove(filterType);
      }
      else
      {
        currentFilterTypeList.Add(filterType);
      }

      // filterType must be one of the six registered types; for any other, IndexOf gives -1 and
      // the list indexer throws.
      int selectedIndex = filterTypeList.IndexOf(filterType);
      // The sprite is read from the list, so it matches the filter state after each toggle.
      if (currentFilterTypeList.Contains(filterType))
      {
        filterButtonList[selectedIndex].normalSprite = BUTTON_IMAGE_FILTER_SELECTED;
      }
      else
      {
        filterButtonList[selectedIndex].normalSprite = BUTTON_IMAGE_FILTER_UNSELECTED;
      }
    }

    public void ClearFilterType()
    {
      // Empties the shared list in place, so the list given to Initialize is emptied too.
      currentFilterTypeList.Clear();
      for (int i = 0; i < filterButtonList.Count; ++i)
      {
        filterButtonList[i].normalSprite = BUTTON_IMAGE_FILTER_UNSELECTED;
      }
    }

    private void OnTapSortButton()
    {
      // UIButton.current is NGUI's button whose click is being handled, and its position in
      // buttonList picks the matching sort type.
      SortType type = sortTypeList[buttonList.IndexOf(UIButton.current)];
      SetSortType(type);
    }

    private void OnTapFilterButton()
    {
      FilterCardType type = filterTypeList[filterButtonList.IndexOf(UIButton.current)];
      SetFilterType(type);
    }

    public void OpenPopup()
    {
      this.gameObject.SetActive(true);
      StartCoroutine(OpenPopupCoroutine());
    }

    /// <summary>
    /// Waits one frame after the popup is activated before painting the sort buttons.
    /// </summary>
    private IEnumerator OpenPopupCoroutine()
    {
      // 次フレームになるまで待ちます
      yield return null;
      SetSortType(currentSortType);
    }

    /// <summary>
    /// Closing keeps the current selections and sends no callback.
    /// </summary>
    public void ClosePopup()
    {
      this.gameObject.SetActive(false);
    }
  }
}
