/*
 * Drives one card thumbnail in a card selection list. Init binds a card entity, resets selection
 * state, loads the image now or after a delay, sets the reason label, builds the footer info list
 * and redraws. Redraw turns the Show*Flag settings and the card data into marks, the event
 * multiplier badge, the limit-over mark and a grey or white tint. Update cycles the footer label
 * through the info entries with a fade. The flags and restCost must be set before Init, because
 * the info list is only built there. Taps reach OnSelected only while both selectable flags are
 * true, but long taps are always forwarded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CardPowerUp
{
	public class CardSelectorItemController : MonoBehaviour
	{
		/// <summary>
		/// Kinds of footer text that InitInfoLabel queues and GetInfoLabelText renders.
		/// EVENT_MULTIPLY is never queued in this class.
		/// </summary>
		private enum InfoLabelType
		{
			NONE,
			CARD_LEVEL,
			SKILL_LEVEL,
			EVENT_MULTIPLY,
			ACCESSORY_LIST,
			COST_OVER,
			SKILL_LVUP_RATE,
			LIMIT_OVER
		}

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
		private GameObject equipAccessoryMark;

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

		private bool multiSelectMode;

		private bool isSelected;

		/// <summary>
		/// Fixed by Init. While it is false, SetSelected and SetSelectable do nothing and the card
		/// stays grey.
		/// </summary>
		private bool isInitialSelectable;

		/// <summary>
		/// Reset to true by Init and toggled by SetSelectable, but only while the card is not
		/// selected.
		/// </summary>
		private bool isTemporarySelectable;

		/// <summary>
		/// Compared with the card cost only inside InitInfoLabel. SetRestCost just redraws, so it
		/// does not add or remove the COST_OVER entry.
		/// </summary>
		private int restCost;

		private List<InfoLabelType> showInfoList;

		private int currentShowInfoIndex;

		/// <summary>
		/// Seconds into the current 4-second label cycle. This class only sets, wraps and reads it.
		/// </summary>
		public float animationTime;

		private bool infoAnimationFlag;

		internal int serialNumber;

		public DataHolder.CardEntity cardData
		{
			get;
			private set;
		}

		internal bool ShowSelectedMarkFlag
		{
			private get;
			set;
		}

		internal bool ShowLockMarkFlag
		{
			private get;
			set;
		}

		internal bool ShowCostOverMarkFlag
		{
			private get;
			set;
		}

		internal bool ShowSettledDeckMarkFlag
		{
			private get;
			set;
		}

		internal bool ShowCardLevelFlag
		{
			private get;
			set;
		}

		internal bool ShowSkillLevelFlag
		{
			private get;
			set;
		}

		internal bool ShowEventMultipyFlag
		{
			private get;
			set;
		}

		internal bool ShowAccessoryFlag
		{
			private get;
			set;
		}

		internal bool ShowSkillLevelUpRateFlag
		{
			private get;
			set;
		}

		internal bool ShowLimitOverMarkFlag
		{
			private get;
			set;
		}

		internal bool ShowLimitOverUpLevelFlag
		{
			private get;
			set;
		}

		internal event Action<CardSelectorItemController> OnSelected;

		internal event Action<CardSelectorItemController> OnLongTap;

		private void Start()
		{
			button.OnTap += delegate
			{
				if (isInitialSelectable && isTemporarySelectable && this.OnSelected != null)
				{
					this.OnSelected(this);
				}
			};
			button.OnLongTap += delegate
			{
				if (this.OnLongTap != null)
				{
					this.OnLongTap(this);
				}
			};
		}

		/// <summary>
		/// Binds a card and resets all per-card state. A loadImageDelay of 0 loads at once, a
		/// positive delay schedules the load, and a negative one skips it.
		/// </summary>
		internal void Init(DataHolder.CardEntity cardEntity, bool initialSelectable, int serialNumber, float loadImageDelay = 0f, CardSelectableType selectableType = CardSelectableType.OK)
		{
			cardData = cardEntity;
			this.serialNumber = serialNumber;
			isSelected = false;
			isInitialSelectable = initialSelectable;
			isTemporarySelectable = true;
			selectedMark.SetActive(false);
			lockedMark.SetActive(false);
			settledDeckMark.SetActive(false);
			equipAccessoryMark.SetActive(false);
			// Cards with rare above 2 and option_01 equal to "0" get the looping shader. All other
			// cards clear it.
			if (cardData.Item.rare > 2 && cardData.Item.option_01 == "0")
			{
				cardTexture.shader = Shader.Find("Custom/Kira_Loop (SoftClip)");
			}
			else
			{
				cardTexture.shader = null;
			}
			cardTexture.mainTexture = null;
			// Cancels a delayed load from the previous card so that it cannot later overwrite this
			// card's texture.
			CancelInvoke("LoadCardImage");
			if (loadImageDelay == 0f)
			{
				LoadCardImage();
			}
			else if (0f < loadImageDelay)
			{
				Invoke("LoadCardImage", loadImageDelay);
			}
			if (null != selectedLabel)
			{
				// Shown for any type except OK. A type not listed below shows an empty label.
				selectedLabel.gameObject.SetActive(selectableType != CardSelectableType.OK);
				switch (selectableType)
				{
				case CardSelectableType.NG_SAME_CHARA:
					selectedLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("cardselector_label_selected_deck");
					break;
				case CardSelectableType.NG_EMPTY_LEADER_CARD:
					selectedLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("cardselector_label_no_empty_leader");
					break;
				case CardSelectableType.NG_EMPTY_ACCESSORY_SLOT:
					selectedLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("cardselector_label_empty_slot");
					break;
				case CardSelectableType.NG_EVENT_DECK:
					selectedLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("arena_card_label_on_event");
					break;
				default:
					selectedLabel.text = null;
					break;
				}
			}
			// Must run before Redraw so that the footer text exists when the marks are first
			// drawn.
			InitInfoLabel();
			Redraw();
		}

		private void LoadCardImage()
		{
			SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, cardTexture, cardData.Collect.card_id, null);
		}

		internal bool IsSelected()
		{
			return isSelected;
		}

		internal void SwapSelected()
		{
			SetSelected(!isSelected);
		}

		/// <summary>
		/// Does nothing when the card is unselectable or already in the requested state, so redraws
		/// happen only on a real change.
		/// </summary>
		internal void SetSelected(bool selected)
		{
			if (isInitialSelectable && isTemporarySelectable && isSelected != selected)
			{
				isSelected = selected;
				Redraw();
			}
		}

		/// <summary>
		/// Ignored while the card is selected, so a selected card is never greyed out.
		/// </summary>
		internal void SetSelectable(bool selectable)
		{
			if (isInitialSelectable && isTemporarySelectable != selectable && !isSelected)
			{
				isTemporarySelectable = selectable;
				Redraw();
			}
		}

		internal void SetRestCost(int restCost)
		{
			this.restCost = restCost;
			Redraw();
		}

		private void Redraw()
		{
			// Skips drawing when any part of the card data is missing.
			if (cardData == null || cardData.Collect == null || cardData.Item == null)
			{
				return;
			}
			selectedMark.SetActive(ShowSelectedMarkFlag && isSelected);
			bool showLock = ShowLockMarkFlag && cardData.Locked;
			lockedMark.SetActive(showLock);
			// Only checks that DeckNumList is non-null, so an empty list still shows the mark.
			bool showDeckMark = ShowSettledDeckMarkFlag && null != cardData.DeckNumList;
			settledDeckMark.SetActive(showDeckMark);
			bool showAccessory = ShowAccessoryFlag && cardData.AccessoryList != null && 0 != cardData.AccessoryList.Count;
			equipAccessoryMark.SetActive(showAccessory);
			// A non-empty EventMultiplyString is always shown, even when ShowEventMultipyFlag is
			// false. It is passed as a format string with no arguments.
			if (!string.IsNullOrEmpty(cardData.EventMultiplyString))
			{
				eventMultiplyContainer.gameObject.SetActive(true);
				eventMultiplyLabel.text = string.Format(cardData.EventMultiplyString);
			}
			else
			{
				// Multipliers of 0 and 1 are hidden. For example, 1.5 shows the badge and 1 hides
				// it.
				bool showMultiplier = ShowEventMultipyFlag && cardData.EventMultiply != 0f && cardData.EventMultiply != 1f;
				eventMultiplyContainer.gameObject.SetActive(showMultiplier);
				if (showMultiplier)
				{
					eventMultiplyLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardselector_template_event_multiply"), cardData.EventMultiply);
				}
			}
			bool showLimitOver = ShowLimitOverMarkFlag && 0 < cardData.Item.max_limit_over_level;
			limitOverMark.gameObject.SetActive(showLimitOver);
			if (showLimitOver)
			{
				limitOverMark.SetLimitOverLevelThumbnail(cardData.Collect.limit_over_image_type);
			}
			if (!isInitialSelectable || !isTemporarySelectable)
			{
				cardTexture.color = Color.gray;
			}
			else
			{
				cardTexture.color = Color.white;
			}
		}

		private void InitInfoLabel()
		{
			showInfoList = new List<InfoLabelType>();
			// Cost over replaces every other entry. For example, cost 12 against restCost 10 gives
			// only COST_OVER.
			bool flag = ShowCostOverMarkFlag && cardData.Item.cost > restCost;
			if (flag)
			{
				showInfoList.Add(InfoLabelType.COST_OVER);
			}
			else
			{
				if (ShowCardLevelFlag)
				{
					showInfoList.Add(InfoLabelType.CARD_LEVEL);
				}
				if (ShowSkillLevelFlag)
				{
					showInfoList.Add(InfoLabelType.SKILL_LEVEL);
				}
				if (ShowAccessoryFlag)
				{
					showInfoList.Add(InfoLabelType.ACCESSORY_LIST);
				}
				if (ShowSkillLevelUpRateFlag)
				{
					showInfoList.Add(InfoLabelType.SKILL_LVUP_RATE);
				}
				if (ShowLimitOverUpLevelFlag)
				{
					showInfoList.Add(InfoLabelType.LIMIT_OVER);
				}
			}
			// NONE renders as an empty string, so the list is never empty when it is indexed
			// below.
			if (showInfoList.Count == 0)
			{
				showInfoList.Add(InfoLabelType.NONE);
			}
			infoLabel.text = GetInfoLabelText(showInfoList[0]);
			// A single entry stays static. With more than one, the cycle starts at 0.5 so the
			// first label appears at full alpha.
			if (showInfoList.Count == 1)
			{
				infoAnimationFlag = false;
				return;
			}
			infoAnimationFlag = true;
			currentShowInfoIndex = 0;
			animationTime = 0.5f;
		}

		private void Update()
		{
			if (cardData != null && infoAnimationFlag)
			{
				// Past 4 seconds the label moves to the next entry, wrapping to the first, and 4
				// is subtracted. For example, 4.2 becomes 0.2, which gives alpha 0.4.
				if (4f < animationTime)
				{
					currentShowInfoIndex++;
					if (currentShowInfoIndex >= showInfoList.Count)
					{
						currentShowInfoIndex = 0;
					}
					if (cardData.Item != null)
					{
						infoLabel.text = GetInfoLabelText(showInfoList[currentShowInfoIndex]);
					}
					animationTime -= 4f;
				}
				// Fades in over 0 to 0.5, holds from 0.5 to 3.5, and fades out from 3.5 to 4.
				if (animationTime < 0.5f)
				{
					infoLabel.alpha = animationTime * 2f;
				}
				else if (animationTime < 3.5f)
				{
					infoLabel.alpha = 1f;
				}
				else
				{
					infoLabel.alpha = 1f - (animationTime - 3.5f) * 2f;
				}
			}
		}

		private string GetInfoLabelText(InfoLabelType type)
		{
			if (cardData == null)
			{
				return string.Empty;
			}
			switch (type)
			{
			case InfoLabelType.CARD_LEVEL:
			{
				string colorPrefix = null;
				// The first color is used while level is below total_current_level, and the second
				// once they are equal or higher. "[-]" ends the color span.
				colorPrefix = ((cardData.Collect.level < cardData.Collect.total_current_level) ? "[ffd300]" : "[ff00b1]");
				return string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_template_card_lv"), colorPrefix, cardData.Collect.level, "[-]", cardData.Collect.total_current_level);
			}
			case InfoLabelType.SKILL_LEVEL:
				if (cardData.Skill == null)
				{
					return string.Empty;
				}
				return string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_template_skill_lv"), cardData.Collect.skill_level, cardData.Item.max_skill_level);
			case InfoLabelType.EVENT_MULTIPLY:
				if (!string.IsNullOrEmpty(cardData.EventMultiplyString))
				{
					return string.Format(cardData.EventMultiplyString);
				}
				if (cardData.EventMultiply == 0f || cardData.EventMultiply == 1f)
				{
					return string.Empty;
				}
				return NGUILabelColor.GetColoredString("[00ff06]", string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_template_event_multiply"), cardData.EventMultiply));
			case InfoLabelType.SKILL_LVUP_RATE:
			{
				// Compares this card, as a candidate material, with the card in
				// CardPowerUpShareData. Text is shown only for the same chara_id and a rare other
				// than 1.
				if (cardData.Item.chara_id != CardPowerUpShareData.Instance.cardData.Item.chara_id || cardData.Item.rare == 1)
				{
					return string.Empty;
				}
				// A base card of rare 3 accepts material of rare 2 or higher. Any other base rare
				// needs material of rare 3 or higher. For example, base 4 with material 2 gives
				// empty text.
				if (CardPowerUpShareData.Instance.cardData.Item.rare == 3)
				{
					if (cardData.Item.rare < 2)
					{
						return string.Empty;
					}
				}
				else if (cardData.Item.rare < 3)
				{
					return string.Empty;
				}
				// A base card already at its max skill level gets no rate text.
				if (CardPowerUpShareData.Instance.cardData.Collect.skill_level >= CardPowerUpShareData.Instance.cardData.Item.max_skill_level)
				{
					return string.Empty;
				}
				// The rate is looked up by the material rarity as a string key, such as "3".
				return NGUILabelColor.GetColoredString("[ffffff]", string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_template_skill_lv_up_percent"), CardPowerUpShareData.Instance.skillLevelUpRate[cardData.Item.rare.ToString()]));
			}
			case InfoLabelType.ACCESSORY_LIST:
			{
				string result = string.Empty;
				if (cardData.AccessoryList != null)
				{
					// Adds one on or off text per slot, with null slots counted as off. A null or
					// empty list gives an empty string.
					for (int i = 0; i < cardData.AccessoryList.Count; i++)
					{
						if (cardData.AccessoryList[i] != null)
						{
							result += SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_label_accessory_slot_on");
						}
						else
						{
							result += SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_label_accessory_slot_off");
						}
					}
				}
				return result;
			}
			case InfoLabelType.COST_OVER:
				return SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_label_cost_over");
			case InfoLabelType.LIMIT_OVER:
				// A zero up_limit_over_count hides the text.
				if (cardData.Collect.up_limit_over_count == 0)
				{
					return string.Empty;
				}
				return string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardpowerup_template_limit_over_up_level"), cardData.Collect.up_limit_over_count);
			default:
				return string.Empty;
			}
		}
	}
}
