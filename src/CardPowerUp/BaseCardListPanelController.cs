/*
 * Shows the owned cards a player can pick as the base for a power-up, in one of three modes set by
 * Init. Init reads the card cap, point balance and card list from the CardPowerUpShareData
 * singleton, so that holder must be filled before Init runs, and each mode hands the card list its
 * own selectability check. A single tap stores the card in shared data and then either asks the
 * static page unit for a limit-over selection or raises OnMovePanel. Long taps are passed on
 * through OnLongTapCard, and a sort change is stored and, in "Evolution" mode only, sorted again
 * with the evolution filter added.
 */
using CardDetail;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CardPowerUp
{
  public class BaseCardListPanelController : MonoBehaviour
  {
    /// <summary>
    /// Raised after a single tap in any mode except "LimitOver"; the subscriber reads the tapped
    /// card from CardPowerUpShareData.Instance.cardData, which is set just before.
    /// </summary>
    public event Action OnMovePanel;
    public event Action<DataHolder.CardEntity> OnLongTapCard;

    [SerializeField]
    private CardSelectorListController cardListController; // カード一覧

    [SerializeField]
    private UILabel haveMember; // 所持枚数
    [SerializeField]
    private UILabel havePowerUpPoint; // 所持クリスタル
    [SerializeField]
    private UILabel haveMemberTitle; // 可能キャラ一覧表示

    private string modeName;

    private void Awake()
    {
      // Awake runs before Start and Init, so this list exists when Init passes it in "Evolution"
      // mode and when the sort handler appends it.
      CardPowerUpShareData.Instance.evolutionFilterType = new List<FilterCardType>() { FilterCardType.PossibleEvolution };
    }

    private void Start()
    {
      // カードを長押しした時のイベントに処理追加
      cardListController.OnLongTapCard += (cardData) =>
        {
          if (OnLongTapCard != null)
          {
            OnLongTapCard(cardData);
          }
        };

      // カードを1タップした時
      cardListController.OnSelectSingleCard += (cardData) =>
        {
          // Stored before the mode branch so that both the next panel and the limit-over request
          // path can find the chosen card.
          CardPowerUpShareData.Instance.cardData = cardData;
          if ("LimitOver" == modeName) {
                  int tmpCollectId = Convert.ToInt32(cardData.Collect.collect_id.ToString());
                  CardPowerUpPageUnit.cardPowerUpPageUnit.RequestLimitOverSelect(tmpCollectId);
              }else {
                  OnMovePanel();
              }
        };

      // ソートと絞り込みポップアップ側の処理を定義
      cardListController.OnChangeSortType += (sortType, filterType) =>
      {
        CardPowerUpShareData.Instance.sortType = sortType;
        // In the other modes the sort type is only stored and no sort is run here.
        if ("Evolution" == modeName)
        {
          // AddRange changes the list the event handed in, in place, rather than a copy of it.
          filterType.AddRange(CardPowerUpShareData.Instance.evolutionFilterType);
          cardListController.ExecuteSort(CardPowerUpShareData.Instance.sortType, filterType);
        }
      };
    }

    /// <summary>
    /// modeName is expected to be "Experience", "Evolution" or "LimitOver"; any other value still
    /// sets the count labels but leaves the card list and title untouched.
    /// </summary>
    public void Init(string modeName)
    {
      int max = 0;
      max = CardPowerUpShareData.Instance.cardMaxCount;
      this.modeName = modeName;
      int membersCount = MemberCardCount();
      string colorText = "[ffd300]";
      // The first colour markup is used while the counted cards are at or below the cap, the
      // second once they exceed it; for example, 101 counted cards with cardMaxCount 100 takes the
      // second.
      if (membersCount > max)
      {
        colorText = "[ff00b1]";
      }

      haveMember.text = string.Format(ExternalTextController.Instance.GetText("cardpowerup_template_have_member"), colorText, MemberCardCount().ToString(), max.ToString());
      havePowerUpPoint.text = string.Format(ExternalTextController.Instance.GetText("cardpowerup_template_have_power_up_point"), CardPowerUpShareData.Instance.userData.appli_point);

      switch (modeName)
      {
        case "Experience":
          cardListController.SetCardEntities(CardPowerUpShareData.Instance.cardDataHolder.GetCardList(), isExperienceCardSelectable, 0, null, CardPowerUpShareData.Instance.arenaDeckData);
          haveMemberTitle.text = ExternalTextController.Instance.GetText("cardpowerup_label_can_experience_member");
          break;
        case "Evolution":
          cardListController.SetCardEntities(CardPowerUpShareData.Instance.cardDataHolder.GetCardList(), isEvolutionCardSelectable, 0, CardPowerUpShareData.Instance.evolutionFilterType, CardPowerUpShareData.Instance.arenaDeckData);
          haveMemberTitle.text = ExternalTextController.Instance.GetText("cardpowerup_label_can_evolution_member");
          break;
        case "LimitOver":
          // Limit-over passes no filter and no arena deck list, and it shows the same title text
          // as experience mode.
          cardListController.SetCardEntities(CardPowerUpShareData.Instance.cardDataHolder.GetCardList(), isLimitOverCardSelectable, 0, null, null);
          haveMemberTitle.text = ExternalTextController.Instance.GetText("cardpowerup_label_can_experience_member");
          break;
      }
    }

    /// <summary>
    /// 強化できるカードかを上限チェック
    /// </summary>
    /// <param name="cardData"></param>
    /// <returns></returns>
    private CardSelectableType isExperienceCardSelectable(DataHolder.CardEntity cardData)
    {
      // A card is blocked only when both its level and its skill level are capped; a card at level
      // 50 of 50 with skill 3 of 5 still returns OK.
      if (cardData.Collect.level >= cardData.Collect.total_current_level && cardData.Collect.skill_level >= cardData.Item.max_skill_level)
      {
        return CardSelectableType.NG_POWER_UP_FULL;
      }
      return CardSelectableType.OK;
    }

    /// <summary>
    /// 進化できるカードか進化先があるかで判定
    /// </summary>
    /// <param name="cardData"></param>
    /// <returns></returns>
    private CardSelectableType isEvolutionCardSelectable(DataHolder.CardEntity cardData)
    {
      // An evolution_id of zero is treated as having no evolution target.
      if (cardData.Item.evolution_id == 0)
      {
        return CardSelectableType.NG_CAN_NOT_EVOLVE;
      }

      return CardSelectableType.OK;
    }

    /// <summary>
    /// 限界突破できるかLvMaxチェック
    /// </summary>
    /// <param name="cardData"></param>
    /// <returns></returns>
    private CardSelectableType isLimitOverCardSelectable(DataHolder.CardEntity cardData)
    {
      // Blocked once total_current_level has reached max_limit_over_level, so a card at 80 with a
      // maximum of 80 is refused.
      if (cardData.Collect.total_current_level >= cardData.Item.max_limit_over_level)
      {
        return CardSelectableType.NG_CAN_NOT_LIMIT_OVER;
      }
      return CardSelectableType.OK;
    }

    /// <summary>
    /// Counts only the cards whose Item.option_01 parses to 0; int.Parse throws on text that is not
    /// an integer.
    /// </summary>
    private int MemberCardCount()
    {
      int count = 0;
      List<DataHolder.CardEntity> cardList = CardPowerUpShareData.Instance.cardDataHolder.GetCardList();

      for (int i = 0; i < cardList.Count; i++)
      {
        if (int.Parse(cardList[i].Item.option_01) == 0)
        {
          count++;
        }
      }
      return count;
    }
  }
}
