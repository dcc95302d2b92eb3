/*
 * Fills one enemy entry in the selection list with the user and team names, total HP, an optional
 * reward-effect line, the enemy-type text and sprite, the leader skill and thumbnail, and a lock
 * state that controls the select button. OnStart stores the self-reference and, for non-null data,
 * runs SetEnemyData, which writes every field from the EnemyList in one pass.
 */
using UnityEngine;
using Battle;

public class GirlsBattleEnemyInfoController : MonoBehaviour {

	public GirlsBattleEnemyInfoController enemyInfoController;

	/// <summary>
	/// HPラベル
	/// </summary>
	[SerializeField]
	UILabel labelHp;
	/// <summary>
	/// 敵マスターチーム名
	/// </summary>
	[SerializeField]
	UILabel labelTeamName;
	/// <summary>
	/// ユーザー名
	/// </summary>
	[SerializeField]
	UILabel labelUserName;
	/// <summary>
	/// ユーザーの強さラベル
	/// </summary>
	[SerializeField]
	UILabel labelEnemyGenre;
	/// <summary>
	/// 報酬効果ラベル
	/// </summary>
	[SerializeField]
	UILabel labelEnemyRewardEffect;

	/// <summary>
	/// 敵リーダー画像
	/// </summary>
	[SerializeField]
	UITexture textureleaderCard;
	/// <summary>
	/// 鍵掛かってる時に出すパネル
	/// </summary>
	[SerializeField]
	GameObject panelLock;

	/// <summary>
	/// 敵の鍵解除説明
	/// </summary>
	[SerializeField]
	UILabel labelLockDetail;
	/// <summary>
	/// 敵属性スプライト
	/// </summary>
	[SerializeField]
	UISprite enemyType;

	/// <summary>
	/// Holds the leader skill name, which falls back to the shared no-skill text when the data is
	/// null or empty.
	/// </summary>
	[SerializeField]
	UILabel labelSkillName;

	/// <summary>
	/// Holds the leader skill description, with the same no-skill fallback as labelSkillName.
	/// </summary>
	[SerializeField]
	UILabel labelSkillDetail;

	/// <summary>
	/// 敵を倒した時に出すボタン
	/// </summary>
	[SerializeField]
	UIButton buttonSelect;

	/// <summary>
	/// Numbering starts at 1, so WEAK=1, NORMAL=2 and STRONG=3.
	/// </summary>
	enum girlsBattleEnemyType{
		WEAK = 1,
		NORMAL,
		STRONG,
	}

	/// <summary>
	/// 開始
	/// </summary>
	/// <param name="enemyData">敵情報</param>
	public void OnStart(EnemyList enemyData)
	{
		enemyInfoController = this;

		if (enemyData != null)
		{
			SetEnemyData(enemyData);
		}//End if
	}//OnStart

	/// <summary>
	/// 敵キャラ情報セット
	/// </summary>
	/// <param name="enemyData">Enemy data.</param>
	void SetEnemyData(EnemyList enemyData){

		//敵のユーザー名をセット
		labelUserName.text = enemyData.enemy_user_data.name;
		//敵のチーム名をセット(マスタ?)

		labelTeamName.text = enemyData.enemy_deck_data.enemy_deck_name;
		labelHp.text = enemyData.enemy_deck_data.total_hp.ToString();

		// A null or empty rate hides the effect label entirely; otherwise the rate string is put
		// into the effect text template.
		if (string.IsNullOrEmpty(enemyData.enemy_user_data.reward_effect_rate)) {
		
			this.labelEnemyRewardEffect.gameObject.SetActive(false);

		} else {
			
			this.labelEnemyRewardEffect.gameObject.SetActive(true);
			labelEnemyRewardEffect.text = string.Format(
				ExternalTextController.Instance.GetText("girls_battle_select_label_enemy_type_effect"),
				enemyData.enemy_user_data.reward_effect_rate);

		}

		// The text key is built from the numeric enemy_type, so type 2 gives a key ending in
		// _type_2, and each type needs its own external text entry.
		string enemyTypeString ="girls_battle_select_label_enemy_type_" + enemyData.enemy_user_data.enemy_type;
		
		labelEnemyGenre.text = string.Format(ExternalTextController.Instance.GetText(enemyTypeString));

		// The sprite name is itself an external text template, filled with enemy_type.
		enemyType.spriteName = string.Format( 
			ExternalTextController.Instance.GetText("girls_battle_select_enemy_type_image"),
			enemyData.enemy_user_data.enemy_type
		);
		if( string.IsNullOrEmpty(enemyData.enemy_deck_data.leader_data.skill_name) ) {
			this.labelSkillName.text = ExternalTextController.Instance.GetText(
				"girls_battle_template_label_enemy_no_skill"
			);
		} else {
			this.labelSkillName.text = enemyData.enemy_deck_data.leader_data.skill_name;
		}
		if( string.IsNullOrEmpty(enemyData.enemy_deck_data.leader_data.skill_detail) ) {
			this.labelSkillDetail.text =  ExternalTextController.Instance.GetText(
				"girls_battle_template_label_enemy_no_skill"
			);
		} else {
			this.labelSkillDetail.text = enemyData.enemy_deck_data.leader_data.skill_detail;
		}

		//リーダーのカード画像を表示
		SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
			ImageLoader.CardImageType.THUMB_SQUARE,
			this.textureleaderCard,
			enemyData.enemy_deck_data.leader_data.card_id
		);

		// A locked enemy disables the select button and shows the lock panel with
		// unlock_condition. An unlocked one re-enables the button and hides the panel, so a reused
		// entry ends up in the right state either way.
		if (!enemyData.enemy_user_data.unlock_flag) {

			//鍵かかってる時は選択できない
			this.buttonSelect.isEnabled = false;
			//パネル表示
			this.panelLock.SetActive(true);
			//鍵の掛かり方を説明
			this.labelLockDetail.text = enemyData.enemy_user_data.unlock_condition;

		} else {

			//ボタン有効
			this.buttonSelect.isEnabled = true;
			//パネル非表示
			this.panelLock.SetActive(false);

		}

	}//SetEnemyData
}//EnemyInfoController
