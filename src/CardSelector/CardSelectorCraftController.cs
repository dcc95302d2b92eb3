/*
 * Drives one card tile of a selector list. Init takes a card and its selectability, loads the
 * thumbnail at once, later or not at all, builds the footer info lines and redraws the marks. Taps
 * reach OnSelected only while the tile is selectable both initially and temporarily, while long
 * taps are always passed on. SetSelected, SetSelectable, SetRestCost, SetShowSettleDeckMarkDeckId
 * and SetArenaDeckPositionText change state and may call Redraw, which sets the marks from the
 * flags and the card data. Update never advances animationTime itself; it only reads it to switch
 * and fade the footer line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CardSelector
{
	/// <summary>
	/// One card tile of CardSelectorCraftListController. The Show*Flag properties are read by Init
	/// and Redraw, so set them before calling Init. The list advances animationTime, which cycles
	/// the footer info lines.
	/// </summary>
	public class CardSelectorCraftController : MonoBehaviour
	{
		/// <summary>
		/// Kinds of footer line. InitInfoLabel picks which appear and in what order, and
		/// GetInfoLabelText renders each one; NONE falls to its default case, an empty string.
		/// </summary>
		private enum InfoLabelType
		{
			NONE,
			CARD_LEVEL,
			SKILL_LEVEL,
			EVENT_MULTIPLY,
			CRAFT_LIST,
			COST_OVER,
			LIMIT_OVER
		}

		/// <summary>
		/// Each info line is shown this long, fading in and out over the first and last half unit.
		/// </summary>
		private const float INFO_LINE_TIME = 4f;

		[SerializeField]
		[Header("CardImage")]
		private UITexture cardTexture;

		[SerializeField]
		private LongTapButton button;

		[SerializeField]
		private UILabel selectedLabel;

		[SerializeField]
		[Header("Marks")]
		private GameObject selectedMark;

		[SerializeField]
		private GameObject lockedMark;

		[SerializeField]
		private GameObject settledDeckMark;

		[SerializeField]
		private GameObject equipCraftMark;

		[SerializeField]
		[Header("Arena Deck")]
		private UILabel arenaDeckPositionLabel;

		[SerializeField]
		[Header("Event Multiplay")]
		private UISprite eventMultiplyContainer;

		[SerializeField]
		private UILabel eventMultiplyLabel;

		[SerializeField]
		[Header("Over Limit")]
		private CardLimitOverMark limitOverMark;

		[Header("Footer Labels")]
		[SerializeField]
		private UILabel infoLabel;

		private bool isSelected;

		/// <summary>
		/// isInitialSelectable is fixed by each Init, and isTemporarySelectable is toggled by
		/// SetSelectable. Both must be true for taps, selection changes and the white image tint.
		/// </summary>
		private bool isInitialSelectable;

		private bool isTemporarySelectable;

		/// <summary>
		/// Starts at int.MaxValue, so no card counts as over cost until SetRestCost gives a real
		/// budget.
		/// </summary>
		private int restCost = int.MaxValue;

		/// <summary>
		/// -1 marks a card in any deck; another value marks only cards in that deck.
		/// </summary>
		private int showSettleDeckMarkDeckId = -1;

		private string arenaDeckPositionText;

		/// <summary>
		/// After InitInfoLabel this is never empty, and currentShowInfoIndex always points into it.
		/// </summary>
		private List<InfoLabelType> showInfoList;

		private int currentShowInfoIndex;

		/// <summary>
		/// False when there is only one line, which keeps Update from touching the label.
		/// </summary>
		private bool infoAnimationFlag;

		/// <summary>
		/// Update subtracts INFO_LINE_TIME when this passes it and keeps the remainder, so line
		/// timing does not drift.
		/// </summary>
		public float animationTime;

		internal int serialNumber;

		public DataHolder.CardEntity cardData { get; private set; }

		internal bool ShowSelectedMarkFlag { private get; set; }

		internal bool ShowLockMarkFlag { private get; set; }

		internal bool ShowCostOverMarkFlag { private get; set; }

		internal bool ShowSettledDeckMarkFlag { private get; set; }

		internal bool ShowArenaDeckMarkFlag { private get; set; }

		internal bool ShowCardLevelFlag { private get; set; }

		internal bool ShowSkillLevelFlag { private get; set; }

		internal bool ShowEventMultipyFlag { private get; set; }

		internal bool ShowCraftFlag { private get; set; }

		internal bool ShowLimitOverMarkFlag { private get; set; }

		internal bool ShowLimitOverUpLevelFlag { private get; set; }

		internal event Action<CardSelectorCraftController> OnSelected;

		internal event Action<CardSelectorCraftController> OnLongTap;

		private void Start()
		{
			// A tap does not change isSelected itself; the receiver decides what to do with it.
			button.OnTap += delegate
			{
				if (isInitialSelectable && isTemporarySelectable && OnSelected != null)
				{
					OnSelected(this);
				}
			};
			// Forwarded whatever the selectability, so an unselectable tile still reports long
			// taps.
			button.OnLongTap += delegate
			{
				if (OnLongTap != null)
				{
					OnLongTap(this);
				}
			};
		}

		/// <summary>
		/// A negative loadImageDelay loads no image (the tile is hidden). Without reloadImage, a
		/// tile that already shows the same card keeps its image.
		/// </summary>
		internal void Init(DataHolder.CardEntity cardEntity, bool initialSelectable, int serialNumber, float loadImageDelay, CardSelectableType selectableType, bool reloadImage)
		{
			// Checked before cardData is overwritten. A null previous card counts as different, so
			// the first Init loads the image whenever the delay allows.
			bool sameCard = cardData != null && cardData.IsSameAs(cardEntity);
			cardData = cardEntity;
			this.serialNumber = serialNumber;
			// Every Init clears the selection and the temporary lock, so a reused tile carries no
			// state from its previous card.
			isSelected = false;
			isInitialSelectable = initialSelectable;
			isTemporarySelectable = true;

			if (reloadImage || !sameCard)
			{
				// Cleared first so the old card's image is not shown while the new one loads.
				// CancelInvoke drops a delayed load still pending, so only one load runs per Init.
				cardTexture.mainTexture = null;
				CancelInvoke("LoadCardImage");
				// A delay of 0 loads at once and a positive delay goes through Invoke. A negative
				// delay leaves the texture empty.
				if (loadImageDelay == 0f)
				{
					LoadCardImage();
				}
				else if (0f < loadImageDelay)
				{
					Invoke("LoadCardImage", loadImageDelay);
				}
			}

			if (null != selectedLabel)
			{
				// Hidden for OK and shown for every other type. A type without a case in
				// GetSelectableTypeText sets null text.
				selectedLabel.gameObject.SetActive(selectableType != CardSelectableType.OK);
				selectedLabel.text = GetSelectableTypeText(selectableType);
			}
			// Must follow the cardData update, since it reads the new card and the current flags.
			// Unlike Redraw, it has no null guard for the card's parts.
			InitInfoLabel();
			Redraw();
		}

		private void LoadCardImage()
		{
			// Reads cardData at call time, so a delayed call loads whichever card the tile holds
			// by then.
			SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, cardTexture, cardData.Collect.card_id, null);
		}

		private string GetSelectableTypeText(CardSelectableType selectableType)
		{
			switch (selectableType)
			{
			case CardSelectableType.NG_SAME_CHARA:
				return ExternalTextController.Instance.GetText("cardselector_label_selected_deck");
			case CardSelectableType.NG_EMPTY_LEADER_CARD:
				return ExternalTextController.Instance.GetText("cardselector_label_no_empty_leader");
			case CardSelectableType.NG_EMPTY_ACCESSORY_SLOT:
				return ExternalTextController.Instance.GetText("cardselector_label_empty_slot");
			case CardSelectableType.NG_EMPTY_CRAFT_SLOT:
				return ExternalTextController.Instance.GetText("cardselector_label_no_craft_slot");
			case CardSelectableType.NG_IN_DECK:
				return ExternalTextController.Instance.GetText("cardselector_label_in_deck");
			case CardSelectableType.NG_EVENT_DECK:
				return ExternalTextController.Instance.GetText("cardselector_label_on_event");
			case CardSelectableType.NG_COST_OVER:
				return ExternalTextController.Instance.GetText("cardselector_label_cost_over");
			case CardSelectableType.NG_LOCKED:
				return ExternalTextController.Instance.GetText("cardselector_label_locked");
			case CardSelectableType.NG_SAME_CARD:
				return ExternalTextController.Instance.GetText("cardselector_label_same_card");
			default:
				return null;
			}
		}

		internal bool IsSelected()
		{
			return isSelected;
		}

		internal void SwapSelected()
		{
			// Goes through SetSelected, so an unselectable tile does not toggle.
			SetSelected(!isSelected);
		}

		internal void SetSelected(bool selected)
		{
			// Ignored on unselectable tiles and on calls that would not change the state, so
			// Redraw runs only on a real change.
			if (isInitialSelectable && isTemporarySelectable && isSelected != selected)
			{
				isSelected = selected;
				Redraw();
			}
		}

		internal void SetSelectable(bool selectable)
		{
			// A selected tile keeps its temporary selectability, so a caller has to deselect it
			// before it can be greyed out.
			if (isInitialSelectable && isTemporarySelectable != selectable && !isSelected)
			{
				isTemporarySelectable = selectable;
				Redraw();
			}
		}

		internal void SetRestCost(int restCost, bool redraw)
		{
			// With redraw false the new budget waits for the next Redraw. The COST_OVER footer
			// line is chosen only in InitInfoLabel, so that line changes only on the next Init.
			this.restCost = restCost;
			if (redraw)
			{
				Redraw();
			}
		}

		internal void SetShowSettleDeckMarkDeckId(int deckId, bool redraw)
		{
			showSettleDeckMarkDeckId = deckId;
			if (redraw)
			{
				Redraw();
			}
		}

		internal void SetArenaDeckPositionText(string text, bool redraw)
		{
			arenaDeckPositionText = text;
			if (redraw)
			{
				Redraw();
			}
		}

		private void Redraw()
		{
			// A card without Collect or Item data is not drawn, and the marks keep their last
			// state.
			if (cardData == null || cardData.Collect == null || cardData.Item == null)
			{
				return;
			}
			selectedMark.SetActive(ShowSelectedMarkFlag && isSelected);
			lockedMark.SetActive(ShowLockMarkFlag && cardData.Locked);
			// A null DeckNumList means the card is in no deck. Example: deck id 2 with DeckNumList
			// {1, 3} hides the mark, while id -1 shows it for any non-null list, even an empty
			// one.
			bool inDeck = cardData.DeckNumList != null && (showSettleDeckMarkDeckId == -1 || cardData.DeckNumList.Contains(showSettleDeckMarkDeckId));
			settledDeckMark.SetActive(ShowSettledDeckMarkFlag && inDeck);
			equipCraftMark.SetActive(ShowCraftFlag && cardData.IsCraft);

			bool showArenaPosition = ShowArenaDeckMarkFlag && !string.IsNullOrEmpty(arenaDeckPositionText);
			arenaDeckPositionLabel.gameObject.SetActive(showArenaPosition);
			arenaDeckPositionLabel.text = showArenaPosition ? arenaDeckPositionText : string.Empty;

			// A preset multiplier string is shown even when ShowEventMultipyFlag is off. A
			// multiplier of 0 or 1 means no bonus.
			bool showEventMultiply = !string.IsNullOrEmpty(cardData.EventMultiplyString) || (ShowEventMultipyFlag && cardData.EventMultiply != 0f && cardData.EventMultiply != 1f);
			eventMultiplyContainer.gameObject.SetActive(showEventMultiply);
			if (showEventMultiply)
			{
				eventMultiplyLabel.text = GetInfoLabelText(InfoLabelType.EVENT_MULTIPLY);
			}

			// Only items with a max_limit_over_level above 0 show the limit-over mark.
			bool showLimitOver = ShowLimitOverMarkFlag && 0 < cardData.Item.max_limit_over_level;
			limitOverMark.gameObject.SetActive(showLimitOver);
			if (showLimitOver)
			{
				limitOverMark.SetLimitOverLevelThumbnail(cardData.Collect.limit_over_image_type);
			}

			// Grey when the tile cannot be chosen now, white otherwise.
			cardTexture.color = (!isInitialSelectable || !isTemporarySelectable) ? Color.gray : Color.white;
		}

		private void InitInfoLabel()
		{
			showInfoList = new List<InfoLabelType>();
			// A cost overrun replaces every other info line.
			if (ShowCostOverMarkFlag && cardData.Item.cost > restCost)
			{
				showInfoList.Add(InfoLabelType.COST_OVER);
			}
			else
			{
				// Lines go in the fixed order card level, skill level, crafts, limit over, which
				// is also the order they cycle in.
				if (ShowCardLevelFlag)
				{
					showInfoList.Add(InfoLabelType.CARD_LEVEL);
				}
				if (ShowSkillLevelFlag)
				{
					showInfoList.Add(InfoLabelType.SKILL_LEVEL);
				}
				if (ShowCraftFlag)
				{
					showInfoList.Add(InfoLabelType.CRAFT_LIST);
				}
				if (ShowLimitOverUpLevelFlag)
				{
					showInfoList.Add(InfoLabelType.LIMIT_OVER);
				}
			}
			// NONE keeps the list non-empty, so showInfoList[0] here and the modulo in Update stay
			// valid.
			if (showInfoList.Count == 0)
			{
				showInfoList.Add(InfoLabelType.NONE);
			}
			currentShowInfoIndex = 0;
			infoLabel.text = GetInfoLabelText(showInfoList[0]);
			infoLabel.alpha = 1f;
			// With a single entry there is nothing to cycle. Starting at 0.5 shows the first line
			// at full alpha, skipping its fade-in.
			infoAnimationFlag = showInfoList.Count > 1;
			animationTime = 0.5f;
		}

		private void Update()
		{
			if (cardData == null || !infoAnimationFlag)
			{
				return;
			}
			// One switch per frame. Example: animationTime 4.1 moves to the next line and leaves
			// 0.1, which is in the fade-in range, so alpha is 0.2. The modulo brings the first
			// line back after the last.
			if (INFO_LINE_TIME < animationTime)
			{
				currentShowInfoIndex = (currentShowInfoIndex + 1) % showInfoList.Count;
				infoLabel.text = GetInfoLabelText(showInfoList[currentShowInfoIndex]);
				animationTime -= INFO_LINE_TIME;
			}
			// Alpha rises from 0 to 1 over [0, 0.5), holds at 1 until 3.5, then falls to 0 at 4.
			// For example, 3.75 gives 1 - 0.25 * 2 = 0.5.
			if (animationTime < 0.5f)
			{
				infoLabel.alpha = animationTime * 2f;
			}
			else if (animationTime < INFO_LINE_TIME - 0.5f)
			{
				infoLabel.alpha = 1f;
			}
			else
			{
				infoLabel.alpha = 1f - (animationTime - (INFO_LINE_TIME - 0.5f)) * 2f;
			}
		}

		private string GetInfoLabelText(InfoLabelType type)
		{
			switch (type)
			{
			case InfoLabelType.CARD_LEVEL:
			{
				// The colour tells a level below total_current_level from one that has reached it.
				string colorPrefix = (cardData.Collect.level < cardData.Collect.total_current_level) ? "[ffd300]" : "[ff00b1]";
				// The arguments go in the order colour prefix, level, the NGUI colour end tag,
				// total level; the template text decides how they are laid out.
				return string.Format(ExternalTextController.Instance.GetText("cardselector_template_card_lv"), colorPrefix, cardData.Collect.level, "[-]", cardData.Collect.total_current_level);
			}
			case InfoLabelType.SKILL_LEVEL:
				// A card without a skill gets an empty line, not a level.
				if (cardData.Skill == null)
				{
					return string.Empty;
				}
				return string.Format(ExternalTextController.Instance.GetText("cardselector_template_skill_lv"), cardData.Collect.skill_level, cardData.Item.max_skill_level);
			case InfoLabelType.EVENT_MULTIPLY:
				// The preset string wins over the number, the same rule Redraw uses to decide
				// whether to show the multiplier.
				if (!string.IsNullOrEmpty(cardData.EventMultiplyString))
				{
					return cardData.EventMultiplyString;
				}
				return string.Format(ExternalTextController.Instance.GetText("cardselector_template_event_multiply"), cardData.EventMultiply);
			case InfoLabelType.CRAFT_LIST:
			{
				// One mark per craft slot: on for a set craft, off for an empty slot.
				string result = string.Empty;
				// A null CraftList gives an empty line. A list {craft, null} gives the on text
				// followed by the off text.
				if (cardData.CraftList != null)
				{
					foreach (var craft in cardData.CraftList)
					{
						result += ExternalTextController.Instance.GetText(craft != null ? "cardselector_label_craft_slot_on" : "cardselector_label_craft_slot_off");
					}
				}
				return result;
			}
			case InfoLabelType.COST_OVER:
				return ExternalTextController.Instance.GetText("cardselector_label_cost_over");
			case InfoLabelType.LIMIT_OVER:
				// A card that gained no limit-over step gets an empty line.
				if (cardData.Collect.up_limit_over_count == 0)
				{
					return string.Empty;
				}
				return string.Format(ExternalTextController.Instance.GetText("cardselector_template_limit_over_up_level"), cardData.Collect.up_limit_over_count);
			default:
				return string.Empty;
			}
		}
	}
}
