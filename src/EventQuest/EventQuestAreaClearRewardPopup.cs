/*
 * Declares the payload classes exchanged with the server for event quest area selection, deck
 * selection, the quest top screen and area-clear rewards, and a popup that stages lot rewards. The
 * popup takes up to three lot rewards and maps each reward's category_type to one of three fixed
 * slots. It builds each slot's box and glow sprite names from text templates and the reward's
 * rarity, and loads the slot's thumbnail by item_type. It plays every box animation in turn,
 * upgrades boxes whose retry succeeded, then reveals slots one by one. Each reveal removes the
 * front of itemList and restarts the reveal coroutine, until the list is empty and callbackEnd
 * runs. Drink rewards and the queen ticket panel are filled by separate public calls.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace EventQuest
{
	/// <summary>
	/// Groups every reward kind one area-clear result can carry: lists for area, lot, drink and
	/// completion rewards, and a single queen ticket entry.
	/// </summary>
	public class resultRewardInfo
	{
		public List<AreaClearReward> area_clear_reward;
		public List<LotReward> lot_reward;
		public List<DrinkReword> drink_reward;
		public List<CompleteReward> complete_reward;
		public QueenTicketReward queen_ticket_reward;
	}

	/// <summary>
	/// Bonus area state; the time values are kept as strings, exactly as they were received.
	/// </summary>
	public class BonusAreaInfo
	{
		public bool open_flag;
		public bool limited_flag;
		public int limited_member_count;
		public string limited_add_time;
		public string total_time;
	}

	public class AreaClearReward
	{
		public int reward_type;
		public string item_type;
		public long card_id;
		public long accessory_id;
		public string reward_name;
		public string reward_message;
		public string image_file_name;
	}

	public class LotReward
	{
		public int card_id;
        public int accessory_id;
        public int give_number;
		public bool retry_success;
		public int before_rare;
		public int after_rare;
		public int category_type;
		public string item_thumbnail_image_file_name;
		public string item_type;
		public int collect_id;
	}

	public class DrinkReword
	{
		public string item_type;
		public int card_id;
		public int accessory_id;
		public string image_file_name;
	}

	public class CompleteReward
	{
		public int reward_type;
		public string item_type;
		public long card_id;
		public long accessory_id;
		public string reward_name;
		public string reward_message;
		public string image_file_name;
	}

	public class QueenTicketReward
	{
		public bool limited_flag;
		public int limited_member_count;
		public string limited_effect_detail;
		public string get_queen_ticket;
		public string image_file_name;
	}

	public class EventQuestAreaSelectRequestData
	{
		public long quest_id;
		public long area_id;

		/// <summary>
		/// areaId is an int that is widened into the long field, so every int value is stored
		/// unchanged.
		/// </summary>
		public EventQuestAreaSelectRequestData(long questId, int areaId)
		{
			quest_id = questId;
			area_id = areaId;
		}
	}

	public class EventQuestAreaSelectResponseData
	{
		public EventQuestCommonEntity quest_common;
		public int special_story_id;
		public QuestMapEntity map_info;
		public List<BannerInfoData> banner_info;
		public QuestBonusInfo quest_bonus_info;
	}

	public class EventQuestDeckSelectRequestData
	{
		public long quest_id;
		public long deck_id;

		/// <summary>
		/// As with area selection, the int deckId is widened into the long deck_id.
		/// </summary>
		public EventQuestDeckSelectRequestData(long questId, int deckId)
		{
			quest_id = questId;
			deck_id = deckId;
		}
	}

	public class EventQuestDeckSelectResponseData
	{
		public EventQuestCommonEntity quest_common;
		public int special_story_id;
		public QuestMapEntity map_info;
		public List<BannerInfoData> banner_info;
		public QuestBonusInfo quest_bonus_info;
	}

	public class EventQuestTopRequestData
	{
		public long quest_id;

		public EventQuestTopRequestData(long questId)
		{
			quest_id = questId;
		}
	}

	public class EventQuestTopResponseData
	{
		public EventQuestCommonEntity quest_common;
		public string extension_image_file_name;
		public int current_spot_number;
		public int special_story_id;
		public QuestMapEntity area_info;
		public List<BannerInfoData> banner_info;
		public QuestBonusInfo quest_bonus_info;
		public bool area_list_display_flag;
		public bool area_group_button_display_flag;
		public List<EventQuestAreaEntity> area_list_info;
		public bool show_limited_image_flag;
		public string show_limited_image_file_name;
	}
	public class EventQuestAreaClearRewardPopup : MonoBehaviour
	{
		private const string OBJECT_NAME_FIRST = "FirstBonus";
		private const string OBJECT_NAME_SECOND = "SecondBonus";
		private const string OBJECT_NAME_THIRD = "ThirdBonus";

		// Set at run time to this popup itself, so it is not serialized.
		[System.NonSerialized]
		public EventQuestAreaClearRewardPopup rewardPopup;

		/// <summary>
		/// Holds the list passed to DisplayData, or an empty list when it was null; both the reveal
		/// lookups and the retry checks read it.
		/// </summary>
		private List<LotReward> rewardData;
		/// <summary>
		/// itemList, tresureImageList and bgImageList are parallel lists, appended together in
		/// DisplayData in the order of the reward data; itemList is consumed from index 0 as each
		/// slot is revealed.
		/// </summary>
		private List<Transform> itemList = new List<Transform>();
		private List<UISprite> tresureImageList = new List<UISprite>();
		private List<UISprite> bgImageList = new List<UISprite>();
		private GameObject Reward_item;
		private int item_count;
		private bool limitedLotFlag;
		/// <summary>
		/// Set from the displayCallback given to OnStart, and invoked once no slots remain to
		/// reveal.
		/// </summary>
		private System.Action callbackEnd;
		private System.Action onTapCloseButton;
		private bool isPlaySe;
		private EventQuestAreaClearView eventQuestAreaClearView;

		/// <summary>
		/// Starts at 1, so SECOND is 2 and THIRD is 3, matching the category_type values; a
		/// category of 0 or above 3 matches no slot.
		/// </summary>
		private enum rewardCategoryType
		{
			FIRST = 1,
			SECOND,
			THIRD,
		}

		[Header("Gameobject")]
		[SerializeField]
		private GameObject objectFirstImage;
		[SerializeField]
		private GameObject objectSecondImage;
		[SerializeField]
		private GameObject objectThirdImage;


		[Header("Sprite")]
		[SerializeField]
		private UISprite spriteFirstTresureBox;
		[SerializeField]
		private UISprite spriteSecondTresureBox;
		[SerializeField]
		private UISprite spriteThirdTresureBox;
		[SerializeField]
		private UISprite spriteFirstBg;
		[SerializeField]
		private UISprite spriteSecondBg;
		[SerializeField]
		private UISprite spriteThirdBg;
		[SerializeField]
		private UISprite lotLimitedChanse;
		[SerializeField]
		private UISprite lotLimitedSuccess;

		[Header("Texture")]
		[SerializeField]
		private UITexture textureFirst;
		[SerializeField]
		private UITexture textureSecond;
		[SerializeField]
		private UITexture textureThird;
		[SerializeField]
		private UITexture textureTicket;

		[Header("Label")]
		[SerializeField]
		private UILabel limitedMemberCountLabel;
		[SerializeField]
		private UILabel limitedEffectDetailLabel;
		[SerializeField]
		private UILabel getQueenTicketLabe;
		[SerializeField]
		private UIGrid grid_reward;
		[SerializeField]
		private GameObject Reward_item_prefab;
		[SerializeField]
		private UICenterOnChild centeronchild_reward;

		[Header("Buttons")]
		[SerializeField]
		public UIButton okButton;
		[SerializeField]
		public UIButton vipRetryButton;
		[SerializeField]
		public UIButton vipTopButton;

		/// <summary>
		/// completeFlag is accepted but not read in this method. With null data no animation runs
		/// and the OK button is shown at once; otherwise DisplayData starts the box and reveal
		/// sequence.
		/// </summary>
		public void OnStart(EventQuestAreaClearView eventQuestAreaClearView ,bool limitedLotFlag, bool completeFlag, List<LotReward> data, System.Action displayCallback)
		{
			this.eventQuestAreaClearView = eventQuestAreaClearView;
			this.limitedLotFlag = limitedLotFlag;
			gameObject.SetActive(true);

			// EventDelegate.Set replaces any earlier handlers, so calling OnStart again does not
			// stack close actions. Closing runs the optional tap hook, hides the popup, then asks
			// the view to move on to its next popup.
			EventDelegate.Set(okButton.onClick, delegate ()
			{
				if (onTapCloseButton != null)
				{
					onTapCloseButton();
				}
				gameObject.SetActive(false);
				eventQuestAreaClearView.NextPopupCheck();
			});

			okButton.gameObject.SetActive(false);
			vipRetryButton.gameObject.SetActive(false);
			vipTopButton.gameObject.SetActive(false);
            // Blank every slot's sprites so a slot left out of this data cannot show a box from an
            // earlier display.
            spriteFirstTresureBox.spriteName = null;
			spriteSecondTresureBox.spriteName = null;
			spriteThirdTresureBox.spriteName = null;
			spriteFirstBg.spriteName = null;
			spriteSecondBg.spriteName = null;
			spriteThirdBg.spriteName = null;
			rewardPopup = this;

			if(data != null)
        	{
				DisplayData(data, displayCallback);
			}
			else
			{
				okButton.gameObject.SetActive(true);
			}
		}

		private void DisplayData(List<LotReward> data, System.Action callback = null)
		{
			// All three slots start hidden; only slots whose category appears in the data are
			// switched back on in the loop below.
			rewardData = null;
			objectFirstImage.gameObject.SetActive(false);
			objectSecondImage.gameObject.SetActive(false);
			objectThirdImage.gameObject.SetActive(false);

			if (data == null)
			{
				rewardData = new List<LotReward>();
			}
			else
			{
				rewardData = data;
			}
			if (limitedLotFlag)
			{
				lotLimitedChanse.gameObject.SetActive(true);
			}

			for (int i = 0; i < rewardData.Count; i++)
			{
				// The templates are formatted with before_rare, so a reward with before_rare 3
				// gets the rarity-3 box and glow; the post-retry rarity is applied later in
				// PlayAnimationBox.
				string spriteName = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("eventraid_result_image_name_treasure_box"), rewardData[i].before_rare);
				string spriteNameBg = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("eventraid_result_image_name_shine"), rewardData[i].before_rare);
				UITexture target = null;
				// A category outside 1 to 3 leaves target null and adds nothing to the slot lists.
				// Data ordered [SECOND, FIRST] gives itemList [Second, First], so reveals follow
				// data order, not slot order.
				switch (rewardData[i].category_type)
				{
					case (int)rewardCategoryType.FIRST:
						objectFirstImage.gameObject.SetActive(true);
						spriteFirstTresureBox.spriteName = spriteName;
						spriteFirstBg.spriteName = spriteNameBg;
						target = textureFirst;
						itemList.Add(objectFirstImage.transform);
						tresureImageList.Add(spriteFirstTresureBox);
						bgImageList.Add(spriteFirstBg);
						break;

					case (int)rewardCategoryType.SECOND:
						objectSecondImage.gameObject.SetActive(true);
						spriteSecondTresureBox.spriteName = spriteName;
						spriteSecondBg.spriteName = spriteNameBg;
						target = textureSecond;
						itemList.Add(objectSecondImage.transform);
						tresureImageList.Add(spriteSecondTresureBox);
						bgImageList.Add(spriteSecondBg);
						break;

					case (int)rewardCategoryType.THIRD:
						objectThirdImage.gameObject.SetActive(true);
						spriteThirdTresureBox.spriteName = spriteName;
						spriteThirdBg.spriteName = spriteNameBg;
						target = textureThird;
						itemList.Add(objectThirdImage.transform);
						tresureImageList.Add(spriteThirdTresureBox);
						bgImageList.Add(spriteThirdBg);
						break;
				}
				
                // An item_type not listed here loads nothing, and the slot keeps whatever texture
                // it had.
                switch (rewardData[i].item_type)
                {
                    case "item":
                        SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(
                            target, 
							rewardData[i].item_thumbnail_image_file_name
                        );
                        break;
                    case "card":
                        SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
                                ImageLoader.CardImageType.THUMB_SQUARE,
                                target,
                                rewardData[i].card_id
                        );
                        break;
                    case "accessory":
                        SingletonBehaviour<ImageLoader>.Instance.LoadAccessoryImage(
                                ImageLoader.AccessoryImageType.THUMB_SQUARE,
                                target,
                                rewardData[i].accessory_id
                        );
						break;
					case "craft":
						SingletonBehaviour<ImageLoader>.Instance.LoadCraftImage(
							target,
							rewardData[i].item_thumbnail_image_file_name
						);
						break;
				}
			}

            // A null callback keeps any callbackEnd already stored, rather than clearing it.
            if (callback != null)
            {
                this.callbackEnd = callback;
            }
            StartCoroutine(PlayAnimation());
		}

		/// <summary>
		/// Box animations finish first, a 0.1 second pause follows, and then the slot-by-slot
		/// reveal begins.
		/// </summary>
		private IEnumerator PlayAnimation()
		{
			yield return StartCoroutine(PlayAnimationBox());
			yield return new WaitForSeconds(0.1f);
			yield return StartCoroutine(PlayRewardAnimation());
		}

		/// <summary>
		/// Each slot's child named Image is switched on and its box animation awaited before the
		/// next slot starts, so boxes open strictly in turn after an initial 0.5 second wait.
		/// </summary>
		private IEnumerator PlayAnimationBox()
		{
			isPlaySe = false;
			yield return new WaitForSeconds(0.5f);
			if(itemList != null)
			{
				for (int i = 0; i < itemList.Count; i++)
				{
					GameObject obj = itemList[i].FindChild("Image").gameObject;
					obj.SetActive(true);
					yield return StartCoroutine(itemList[i].transform.GetComponent<EventQuestRewardAnimationController>().DisplayAnimationBox());
				}
			}

			bool isRetrySuccessFlag = false;
			// Scan every reward; one retry_success is enough to play the success stage.
			for (int i = 0; i < rewardData.Count; i++)
			{
				if (rewardData[i].retry_success)
				{
					isRetrySuccessFlag = true;
				}
			}
			if (isRetrySuccessFlag)
			{
				yield return new WaitForSeconds(0.5f);
				lotLimitedSuccess.gameObject.SetActive(true);

				for (int i = 0; i < rewardData.Count; i++)
				{
					// Indexes tresureImageList and bgImageList with the reward index, which lines
					// up only while every reward filled a slot in DisplayData, that is each
					// category_type is 1, 2 or 3.
					if (rewardData[i].retry_success)
					{
						string spriteName = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("arena_result_treasure_box_image"), rewardData[i].after_rare);
						string spriteNameBg = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("eventraid_result_image_name_shine"), rewardData[i].after_rare);
						tresureImageList[i].spriteName = spriteName;
						bgImageList[i].spriteName = spriteNameBg;
						// These box animations are started without waiting on them; the fixed 0.7
						// second wait below gives them time to play.
						StartCoroutine(itemList[i].transform.GetComponent<EventQuestRewardAnimationController>().DisplayAnimationBox());
					}
				}

				yield return new WaitForSeconds(0.7f);
			}
		}

		/// <summary>
		/// Acts as one step of a loop driven by RemoveItem. With three slots it reveals First,
		/// RemoveItem drops it and restarts this coroutine for Second, then Third, and the fourth
		/// pass finds the list empty and takes the end branch.
		/// </summary>
		private IEnumerator PlayRewardAnimation()
		{
			if (itemList.Count != 0)
			{
				yield return StartCoroutine(DisplayReward(itemList[0]));
			}
			else
			{
				// End of the sequence: BGM volume goes back to full, the caller is notified, and
				// both limited-lot sprites are hidden.
				Sound.SceneSoundManager.instance.SetBGMVolume(1f);
				if (callbackEnd != null)
				{
					callbackEnd();
				}
				lotLimitedChanse.gameObject.SetActive(false);
				lotLimitedSuccess.gameObject.SetActive(false);
				yield return null;
			}
		}

		/// <summary>
		/// Identifies the slot by its GameObject name, so slot objects must be named FirstBonus,
		/// SecondBonus or ThirdBonus. Any other name leaves collect_id at 0 and goes straight to
		/// RemoveItem.
		/// </summary>
		private IEnumerator DisplayReward(Transform Item)
		{
			yield return StartCoroutine(Item.transform.GetComponent<EventQuestRewardAnimationController>().DisplayAnimationReward());
			string objectName = Item.gameObject.name;
			LotReward data = new LotReward();
			int collect_id = 0;

			switch (objectName)
			{
				case OBJECT_NAME_FIRST:
					collect_id = GetCollectId(rewardCategoryType.FIRST);
					data = GetRewardData(rewardCategoryType.FIRST);
					break;
				case OBJECT_NAME_SECOND:
					collect_id = GetCollectId(rewardCategoryType.SECOND);
					data = GetRewardData(rewardCategoryType.SECOND);
					break;
				case OBJECT_NAME_THIRD:
					collect_id = GetCollectId(rewardCategoryType.THIRD);
					data = GetRewardData(rewardCategoryType.THIRD);
					break;
			}
			// Both branches reach RemoveItem, so the reveal always moves on; a nonzero collect id
			// only adds a 0.3 second pause first.
			if (collect_id != 0)
			{
				yield return new WaitForSeconds(0.3f);
				CheckNewCard(collect_id, data);
			}
			else
			{
				RemoveItem();
			}
			yield return new WaitForSeconds(0.1f);
		}

		/// <summary>
		/// Returns the collect_id of the first reward in this category whose item_type is not item;
		/// 0 means no such reward, and rewards of type item always give 0.
		/// </summary>
		private int GetCollectId(rewardCategoryType categoryType)
		{
			foreach (var reward in rewardData)
			{
				if (reward.category_type == (int)categoryType && reward.item_type != "item")
				{
					return reward.collect_id;
				}
			}
			return 0;
		}

		/// <summary>
		/// Returns the first reward whose category matches, or null when the category is absent.
		/// </summary>
		private LotReward GetRewardData(rewardCategoryType categoryType)
		{
			foreach (var reward in rewardData)
			{
				if (reward.category_type == (int)categoryType)
				{
					return reward;
				}
			}
			return null;
		}

		/// <summary>
		/// Only advances to the next slot; collect_id and data are not read here.
		/// </summary>
		private void CheckNewCard(int collect_id, LotReward data)
		{
			RemoveItem();
		}

		/// <summary>
		/// Looks up the card by collect id in the battle manager's card holder, and returns
		/// silently when the holder or the card is missing.
		/// </summary>
		private void DisplayUpRewardCardPopup(int collect_id, LotReward data)
		{
			if (Battle.BattleManagerUnit.battleManager.cardDataHolder == null)
			{
				return;
			}

			var cardList = Battle.BattleManagerUnit.battleManager.cardDataHolder.GetCardList();
			DataHolder.CardEntity cardData = null;
			cardData = Battle.BattleManagerUnit.battleManager.cardDataHolder.GetCardByCollectId(collect_id);

			if (cardData == null)
			{
				return;
			}

			GetItemEffect.GetItemEffectController getItemEffect
				= GetItemEffect.GetItemEffectController.Create();

			// The new mark comes from battleOptions, keyed by the collect id as a string. Closing
			// the effect destroys its object and opens the card detail.
			getItemEffect.ShowGetCardEffect(cardData.Item.card_id
				, cardData.Item.name
				, null
				, cardData.Item.rare
				, Battle.BattleManagerUnit.battleManager.battleOptions[collect_id.ToString()].is_new_mark
				, null
				, () =>
				{
					GameObject.Destroy(getItemEffect.gameObject);
					ShowCardDetail(cardData);
				});
		}

		private void ShowCardDetail(DataHolder.CardEntity cardData)
		{
			// Caches a CardDetailUnit found in the scene on the raid result unit so later calls
			// skip the search; Show runs only when both the unit and the card exist.
			if (null == EventRaidBattle.EventRaidBossResultUnit.eventRaidBossResult.cardDetailUnit)
			{
				EventRaidBattle.EventRaidBossResultUnit.eventRaidBossResult.cardDetailUnit = FindObjectOfType<CardDetail.CardDetailUnit>();
			}

			if (null != EventRaidBattle.EventRaidBossResultUnit.eventRaidBossResult.cardDetailUnit
				&& cardData != null)
			{
				EventRaidBattle.EventRaidBossResultUnit.eventRaidBossResult.cardDetailUnit.Show(cardData
					, CardDetail.CardDetailUnit.ViewType.BATTLE_RESULT
					, () =>
                    {
						// Closing the detail view advances the reveal to the next slot.
						RemoveItem();
					});
			}
		}

		/// <summary>
		/// Requires at least one slot in itemList, because RemoveAt(0) throws on an empty list.
		/// Removing the front slot before restarting PlayRewardAnimation is what makes the next
		/// call see the next slot.
		/// </summary>
		private void RemoveItem()
		{
			itemList.RemoveAt(0);
			StartCoroutine(PlayRewardAnimation());
		}

		/// <summary>
		/// Adds one prefab instance under the grid for each drink reward without clearing earlier
		/// children, so calling this twice shows both sets. Reward_item ends up holding the last
		/// instance.
		/// </summary>
		public void setDrinkData(List<DrinkReword> get_reward_list)
		{
			var data = get_reward_list;
			item_count = data.Count;

			for (int i = 0; i < item_count; i++)
			{
				Reward_item = SingletonBehaviour<InstatiateController>.Instance.Instantiate(Reward_item_prefab);

				// The instance is parented under the grid and its scale reset to one, so it takes
				// the grid's scale and Reposition can lay it out.
				Reward_item.transform.parent = grid_reward.transform;
				Reward_item.transform.localScale = Vector3.one;
				// The prefab must have a child named Item_Img_under carrying a UITexture, which
				// receives the thumbnail.
				GameObject item_img = Reward_item.transform.FindChild("Item_Img_under").gameObject;
				UITexture thumb_img = item_img.GetComponent<UITexture>();

				switch (data[i].item_type)
				{
					case "item":
						SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(
							thumb_img
							, data[i].image_file_name
						);
						break;

					case "card":
						SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
							ImageLoader.CardImageType.THUMB_SQUARE,
							thumb_img,
							data[i].card_id
						);
						break;

					case "accessory":
						SingletonBehaviour<ImageLoader>.Instance.LoadAccessoryImage(
							ImageLoader.AccessoryImageType.THUMB_SQUARE,
							thumb_img,
							data[i].accessory_id
						);
						break;
					case "craft":
						SingletonBehaviour<ImageLoader>.Instance.LoadCraftImage(
							thumb_img,
							data[i].image_file_name
						);
						break;
				}
				item_img.SetActive(true);
				// The grid is repositioned after every instance, not once at the end, so it is
				// laid out again each time an item is added.
				grid_reward.Reposition();
			}
		}

		public void setQueenTicketData(QueenTicketReward queenTicketReward)
		{
			SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(textureTicket, queenTicketReward.image_file_name);
			ExternalTextController externalText = SingletonBehaviour<ExternalTextController>.Instance;
			getQueenTicketLabe.text = queenTicketReward.get_queen_ticket;
            // Clear both limited labels first, so a ticket without limited_flag never keeps text
            // from an earlier call.
            limitedMemberCountLabel.text = string.Empty;
            limitedEffectDetailLabel.text = string.Empty;
            if (queenTicketReward.limited_flag) {
                // The member count and the effect detail are each put into their own text
                // template, and only when limited_flag is true.
                limitedMemberCountLabel.text = string.Format(externalText.GetText("quest_result_drop_popup_limited_member_count")
                    , queenTicketReward.limited_member_count);

                limitedEffectDetailLabel.text = string.Format(externalText.GetText("quest_result_drop_popup_get_queen_ticket")
                    , queenTicketReward.limited_effect_detail);
            }
        }
	}
}
