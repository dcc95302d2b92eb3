/*
 * Shows an enemy team's name, total HP and up to five card thumbnails (one leader, four members),
 * and lets a long tap on each filled slot open that enemy card's details. OnStart stores the
 * self-reference and, given non-null data, calls SetEnemyData. SetEnemyData first blanks every
 * slot and strips its long-tap handlers, then walks the deck entries and routes each one to its
 * slot by card_position. The leader entry also sets the attribute sprite through SetLeaderType,
 * and each filled slot gets its handler from SetButtonEvent.
 */
using UnityEngine;
using System.Collections.Generic;
using Battle;
using BattleConfig;

public class GirlsBattleEnemyDeckInfoController : MonoBehaviour
{
	/// <summary>
	/// Set to this instance in OnStart, and null until OnStart has run.
	/// </summary>
	public GirlsBattleEnemyDeckInfoController enemyDeckInfoController;

	/// <summary>
	/// HPラベル
	/// </summary>
	[Header("Label")]
	[SerializeField]
	UILabel labelHp;

	/// <summary>
	/// 敵マスターチーム名マスターラベル
	/// </summary>
	[SerializeField]
	UILabel labelTeamName;

	/// <summary>
	/// 敵リーダー画像
	/// </summary>
	[Header("Image")]
	[SerializeField]
	UITexture textureEnemyLeader;
	/// <summary>
	/// 敵メンバー１画像
	/// </summary>
	[SerializeField]
	UITexture textureEnemyMember1;
	/// <summary>
	/// 敵メンバー２画像
	/// </summary>
	[SerializeField]
	UITexture textureEnemyMember2;
	/// <summary>
	/// 敵メンバー３画像
	/// </summary>
	[SerializeField]
	UITexture textureEnemyMember3;
	/// <summary>
	/// 敵メンバー４画像
	/// </summary>
	[SerializeField]
	UITexture textureEnemyMember4;
	/// <summary>
	/// 敵リーダーボタン
	/// </summary>
	[SerializeField]
	LongTapButton buttonEnemyLeader;
	/// <summary>
	/// 敵メンバー１ボタン
	/// </summary>
	[SerializeField]
	LongTapButton buttonEnemyMember1;
	/// <summary>
	/// 敵メンバー２ボタン
	/// </summary>
	[SerializeField]
	LongTapButton buttonEnemyMember2;
	/// <summary>
	/// 敵メンバー３ボタン
	/// </summary>
	[SerializeField]
	LongTapButton buttonEnemyMember3;
	/// <summary>
	/// 敵メンバー４ボタン
	/// </summary>
	[SerializeField]
	LongTapButton buttonEnemyMember4;

	/// <summary>
	/// 敵属性スプライト
	/// </summary>
	[SerializeField]
	UISprite Type;

	/// <summary>
	/// 開始処理
	/// </summary>
	/// <param name="enemyData">敵情報</param>
	public void OnStart(EnemyList enemyData)
	{
		enemyDeckInfoController = this;

		// Null data leaves the panel exactly as it was, with nothing cleared or refilled.
		if (enemyData != null)
		{
			SetEnemyData(enemyData);
		}//End if
	}//OnStart

	/// <summary>
	/// 敵のチームの情報セット
	/// </summary>
	/// <param name="enemyData">Enemy data.</param>
	void SetEnemyData(EnemyList enemyData){

		// 表示エリアを非表示に
		this.textureEnemyLeader.mainTexture = null;
		// Every slot is cleared first, so a position missing from deck_data, or holding card_id 0,
		// stays blank instead of showing the previous enemy's card.
		this.textureEnemyMember1.mainTexture = null;
		this.textureEnemyMember2.mainTexture = null;
		this.textureEnemyMember3.mainTexture = null;
		this.textureEnemyMember4.mainTexture = null;

		#region 長押しボタンのイベント無効
		// Handlers are dropped before refilling, so a reused panel keeps no long taps on slots
		// that are empty in the new deck.
		this.buttonEnemyLeader.RemoveAllLongTapEvent();
		this.buttonEnemyMember1.RemoveAllLongTapEvent();
		this.buttonEnemyMember2.RemoveAllLongTapEvent();
		this.buttonEnemyMember3.RemoveAllLongTapEvent();
		this.buttonEnemyMember4.RemoveAllLongTapEvent();
		#endregion

		// Team name and total HP both come from enemy_deck_data, and the HP is passed as the
		// format argument of the external text template.
		labelTeamName.text = enemyData.enemy_deck_data.enemy_deck_name;

		// 3.3.23 表示するHPを合計HPへ変更
		labelHp.text = string.Format(
			ExternalTextController.Instance.GetText("girls_battle_confirm_label_enemy_hp"),
			enemyData.enemy_deck_data.total_hp
		);

		//リソース取得
		List<DeckData> getCharacterList = enemyData.enemy_deck_data.deck_data;

		//各カードを配置
		for(int i=0; i<getCharacterList.Count; i++){
			// card_position picks the slot, not the list index. An entry whose position matches
			// none of the five constants is skipped. If two entries share a position, the later
			// one supplies both the image and the handler.
			int position = getCharacterList[i].card_position;
			// 割り当てるカード
			int cardId = getCharacterList[i].card_id;

			switch (position) {
			case DeckConst.LEADER_POSITION:
				// A card_id of 0 marks an empty slot, so it gets no image, no attribute change and
				// no handler.
				if (cardId != 0) {
					// リーダーに割り当てる画像
					SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
						ImageLoader.CardImageType.THUMB_SQUARE,
						this.textureEnemyLeader,
						getCharacterList[i].card_id
					);
					// Only the leader's type sets the attribute sprite, so with no leader entry
					// the sprite keeps the name it had before.
					int type = getCharacterList[i].type;
					this.SetLeaderType (type);
					this.SetButtonEvent(this.buttonEnemyLeader,enemyData.enemy_user_data.enemy_user_id,getCharacterList[i].card_id);
				}
				break;

			// メンバー１
			case DeckConst.MEMBER_POSITION_1:
				// 対象カードが空欄カードで無ければメンバー１に刺す
				if (cardId != 0) {
					// メンバー１に割り当てる画像
					SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
						ImageLoader.CardImageType.THUMB_SQUARE,
						this.textureEnemyMember1,
						getCharacterList[i].card_id
					);
					this.SetButtonEvent(this.buttonEnemyMember1,enemyData.enemy_user_data.enemy_user_id,getCharacterList[i].card_id);
				}
				break;
			// メンバー２
			case DeckConst.MEMBER_POSITION_2:
				if (cardId != 0) {
					// メンバー２に割り当てる画像
					SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
						ImageLoader.CardImageType.THUMB_SQUARE,
						this.textureEnemyMember2,
						getCharacterList[i].card_id
					);
					this.SetButtonEvent(this.buttonEnemyMember2,enemyData.enemy_user_data.enemy_user_id,getCharacterList[i].card_id);
				}
				break;
			// メンバー３
			case DeckConst.MEMBER_POSITION_3:
				if (cardId != 0) {
					// メンバー３に割り当てる画像
					SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
						ImageLoader.CardImageType.THUMB_SQUARE,
						this.textureEnemyMember3,
						getCharacterList[i].card_id
					);
					this.SetButtonEvent(this.buttonEnemyMember3,enemyData.enemy_user_data.enemy_user_id,getCharacterList[i].card_id);
				}
				break;
			// メンバー４
			case DeckConst.MEMBER_POSITION_4:
				if (cardId != 0) {
					// メンバー４に割り当てる画像
					SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
						ImageLoader.CardImageType.THUMB_SQUARE,
						this.textureEnemyMember4,
						getCharacterList[i].card_id
					);
					this.SetButtonEvent(this.buttonEnemyMember4,enemyData.enemy_user_data.enemy_user_id,getCharacterList[i].card_id);
				}
				break;
			}
		}//End for
	}//SetEnemyData


	/// <summary>
	/// リーダーの属性スプライトを取得
	/// </summary>
	/// <param name="type">Type.</param>
	void SetLeaderType(int type){
		// Maps the three attribute constants to sprite names; any other type value leaves
		// spriteName unchanged.
		switch (type) {
		
		case DeckConst.RUBY:
			//属性SETルビー
			Type.spriteName = "object_type_ruby";
			
			break;
			
		case DeckConst.SAPPHIRE:
			//属性SET サファイア
			Type.spriteName = "object_type_sapphire";

			break;
			
		case DeckConst.EMERALD:
			//属性SET エメラルド
			Type.spriteName = "object_type_emerald";
			break;
			
		default:
			break;
		}//End switch
	}//End function


	/// <summary>
	/// 敵１人１人の詳細を見る
	/// </summary>
	/// <param name="button">Button.</param>
	/// <param name="userId">User identifier.</param>
	/// <param name="cardId">Card identifier.</param>
	void SetButtonEvent(LongTapButton button , int userId,int cardId){

		// Widens both ids to long by formatting and reparsing them (for example 1234 becomes
		// 1234L), because ShowCardDetail takes long ids.
		long enemyUserId = long.Parse (userId.ToString ());
		long enemyCardId = long.Parse (cardId.ToString ());

		// Clearing first makes repeated SetEnemyData calls replace the handler, so one long tap
		// never opens several detail views.
		button.RemoveAllLongTapEvent ();

		// The lambda captures the converted ids, so each button opens the card it was last bound
		// to. It always asks for the ENEMY view with both trailing arguments set to 0.
		button.OnLongTap += () => {

			GirlsBattle.GirlsBattleSelectUnit.girlsBattleSelectUnit.ShowCardDetail(
				BattleConfig.userType.ENEMY,
				enemyCardId,	
				enemyUserId,
				0,
				0
				);
		}; 

	}
}//EnemyDeckInfoController
