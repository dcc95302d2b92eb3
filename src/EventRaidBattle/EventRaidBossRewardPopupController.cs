/*
 * Plays the drop rewards one by one in a grid. Each cell first shows a treasure box sprite chosen
 * by the reward's rarity and waits 0.4 seconds, then swaps to the item image, name and count and
 * waits 0.3 seconds. OnStart removes the cells of a previous run and restarts the coroutine, so
 * calling it again mid-run cuts the old sequence off without its callback. With three drops the
 * callback comes about 2.1 seconds after OnStart; with none it runs at once, inside OnStart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Sound;

namespace EventRaidBattle
{
	/// <summary>
	/// ドロップ報酬ポップアップ: each drop appears as a treasure box of its rarity and opens on its
	/// item, one after another; the callback runs when the last one is open.
	/// </summary>
	public class EventRaidBossRewardPopupController : MonoBehaviour
	{
		private const float BOX_TIME = 0.4f;
		private const float OPEN_TIME = 0.3f;

		[SerializeField]
		private UIGrid rewardGrid;

		/// <summary>報酬1つ分のPrefab（Sprite_Box, Texture_Item, Label_ItemName, Label_ItemNum を持つ）</summary>
		[SerializeField]
		private GameObject rewardCellPrefab;

		[SerializeField]
		private UILabel titleLabel;

		private List<GameObject> cellList = new List<GameObject>();

		public void OnStart( List<EventDropRewordInfo> dropRewardList, Action onFinished )
		{
			foreach( var cell in cellList ) {
				// Destroy only takes effect at frame end, so the cell is detached first and the
				// grid's Reposition does not lay out the dying cells beside the new ones.
				cell.transform.parent = null;
				Destroy( cell );
			}
			cellList.Clear();

			titleLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText( "eventraid_result_label_drop_reward_title" );

			StopAllCoroutines();
			// A null list is played as empty, so the callback still runs.
			StartCoroutine( PlayRewardAnimation( dropRewardList ?? new List<EventDropRewordInfo>(), onFinished ) );
		}

		private IEnumerator PlayRewardAnimation( List<EventDropRewordInfo> dropRewardList, Action onFinished )
		{
			ExternalTextController externalText = SingletonBehaviour<ExternalTextController>.Instance;

			for( int i = 0; i < dropRewardList.Count; i++ ) {
				var reward = dropRewardList[ i ];
				var cell = NGUITools.AddChild( rewardGrid.gameObject, rewardCellPrefab );
				cell.name = "DropReward_" + i;
				cellList.Add( cell );
				// Repositioning after every add lays out the cells shown so far as each one
				// appears.
				rewardGrid.Reposition();

				// 宝箱
				var box = cell.transform.Find( "Sprite_Box" ).GetComponent<UISprite>();
				var itemTexture = cell.transform.Find( "Texture_Item" ).GetComponent<UITexture>();
				box.gameObject.SetActive( true );
				// The box sprite name comes from a text template filled with the reward's rarity.
				box.spriteName = string.Format( externalText.GetText( "eventraid_result_image_name_treasure_box" ), reward.rare );
				itemTexture.gameObject.SetActive( false );
				cell.transform.Find( "Label_ItemName" ).GetComponent<UILabel>().text = string.Empty;
				cell.transform.Find( "Label_ItemNum" ).GetComponent<UILabel>().text = string.Empty;
				SceneSoundManager.instance.SetSE( "SE_quest_treasure_box" );

				yield return new WaitForSeconds( BOX_TIME );

				// 開封
				box.gameObject.SetActive( false );
				itemTexture.gameObject.SetActive( true );
				// An item_type outside these four cases loads no image, but the name and count are
				// still shown.
				switch( reward.item_type ) {
					case "item":
						SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage( itemTexture, reward.thumbnail_image_file_name );
						break;
					case "card":
						SingletonBehaviour<ImageLoader>.Instance.LoadCardImage( ImageLoader.CardImageType.THUMB_SQUARE, itemTexture, reward.card_id );
						break;
					case "accessory":
						SingletonBehaviour<ImageLoader>.Instance.LoadAccessoryImage( ImageLoader.AccessoryImageType.THUMB_SQUARE, itemTexture, reward.accessory_id );
						break;
					case "craft":
						SingletonBehaviour<ImageLoader>.Instance.LoadCraftImage( itemTexture, reward.thumbnail_image_file_name );
						break;
				}
				cell.transform.Find( "Label_ItemName" ).GetComponent<UILabel>().text = reward.item_name;
				cell.transform.Find( "Label_ItemNum" ).GetComponent<UILabel>().text =
					string.Format( externalText.GetText( "quest_top_template_map_item_num" ), reward.item_num );
				SceneSoundManager.instance.SetSE( "SE_battle_reward" );

				yield return new WaitForSeconds( OPEN_TIME );
			}

			if( onFinished != null ) {
				onFinished();
			}
		}
	}
}
