/*
 * Shows one spot on the quest map. SetMapData picks the base graphic for the spot type, using the
 * bonus set of bases in a bonus area, then calls SetItemData to show the spot's item and friend
 * markers. Markers appear only on spots not yet passed, so calling SetItemData with isPassedSpot
 * true hides them.
 */
using UnityEngine;

namespace EventQuest
{
	public class QuestMapIcon : MonoBehaviour
	{
		private const string TREASURE_BOX_IMAGE_NAME_FORMAT = "object_battle_treasure_box_rare_{0}";
		
		[Header("下地")]
		[SerializeField]
		private GameObject spotNormalBase;
		[SerializeField]
		private GameObject spotStartBase;
		[SerializeField]
		private GameObject spotGoalBase;
		[SerializeField]
		private GameObject spotBossBase;
		
		[SerializeField]
		private GameObject spotBonusNormalBase;
		[SerializeField]
		private GameObject spotBonusStartBase;
		[SerializeField]
		private GameObject spotBonusGoalBase;
		
		[Header("アイテム表示")]
		[SerializeField]
		private GameObject itemContainer;
		[SerializeField]
		private UITexture itemTexture;
		[SerializeField]
		private UITexture treasureBoxTexture;
		[SerializeField]
		private UITexture ornamentTexture;
		[SerializeField]
		private UILabel itenNumLabel;
		
		[Header("フレンド表示")]
		[SerializeField]
		private GameObject friendIconContainer;
		[SerializeField]
		private UITexture friendCardThumb;
		
		private QuestMapSpotEntity spotData;
		private bool isBonusArea;
		
		public void SetMapData(QuestMapSpotEntity spotData, bool isPassedSpot, bool isBonusArea)
		{
			this.spotData = spotData;

			// FRIEND spots share the normal base; the bonus flag only chooses which set of normal,
			// start and goal bases is driven.
			if (isBonusArea)
			{
				spotBonusNormalBase.SetActive(spotData.spot_type == QuestMapSpotEntity.SpotType.NORMAL || spotData.spot_type == QuestMapSpotEntity.SpotType.FRIEND);
				spotBonusStartBase.SetActive(spotData.spot_type == QuestMapSpotEntity.SpotType.START);
				spotBonusGoalBase.SetActive(spotData.spot_type == QuestMapSpotEntity.SpotType.GOAL);
			}
			else
			{
				spotNormalBase.SetActive(spotData.spot_type == QuestMapSpotEntity.SpotType.NORMAL || spotData.spot_type == QuestMapSpotEntity.SpotType.FRIEND);
				spotStartBase.SetActive(spotData.spot_type == QuestMapSpotEntity.SpotType.START);
				spotGoalBase.SetActive(spotData.spot_type == QuestMapSpotEntity.SpotType.GOAL);
			}
			// Boss spots use the same base in both kinds of area.
			spotBossBase.SetActive(spotData.spot_type == QuestMapSpotEntity.SpotType.BOSS);
			
			this.SetItemData(spotData, isPassedSpot);
		}
		
		public void SetItemData(QuestMapSpotEntity spotData, bool isPassedSpot)
		{
			// アイテムアイコン
			if (spotData.item_info != null && !isPassedSpot)
			{
				// The texture matching the item type is shown and loaded and the other two are
				// hidden; an item type outside the three leaves all of them hidden.
				itemContainer.SetActive(true);
				
				itemTexture.gameObject.SetActive(spotData.item_info.item_type == QuestMapDropItemEntity.ItemType.ITEM);
				treasureBoxTexture.gameObject.SetActive(spotData.item_info.item_type == QuestMapDropItemEntity.ItemType.TREASURE_BOX);
				ornamentTexture.gameObject.SetActive(spotData.item_info.item_type == QuestMapDropItemEntity.ItemType.ORNAMENT);
				
				switch(spotData.item_info.item_type)
				{
					case QuestMapDropItemEntity.ItemType.ITEM: SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(itemTexture, spotData.item_info.image_file_name); break;
					case QuestMapDropItemEntity.ItemType.TREASURE_BOX: SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(treasureBoxTexture, spotData.item_info.image_file_name); break;
					case QuestMapDropItemEntity.ItemType.ORNAMENT: SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(ornamentTexture, spotData.item_info.image_file_name); break;
				}
				
				// The count label appears only for plain items numbering two or more, e.g.
				// item_num 3 shows the formatted count and item_num 1 hides the label.
				if (spotData.item_info.item_type == QuestMapDropItemEntity.ItemType.ITEM && spotData.item_info.item_num >= 2)
				{
					itenNumLabel.gameObject.SetActive(true);
					itenNumLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("quest_top_template_map_item_num"), spotData.item_info.item_num);
				}
				else
				{
					itenNumLabel.gameObject.SetActive(false);
				}
			}
			else
			{
				// Passed spots and spots without an item hide the whole item container.
				itemContainer.SetActive(false);
			}
			
			if (spotData.friend_info != null && !isPassedSpot)
			{
				// The friend's card thumbnail is loaded by card id in the square thumbnail form.
				friendIconContainer.SetActive(true);
				SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, friendCardThumb, spotData.friend_info.card_id);
			}
			else
			{
				friendIconContainer.SetActive(false);
			}
		}
	}
}
