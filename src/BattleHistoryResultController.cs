/*
 * Fills and runs the detail screen for one battle history entry. Visible marks the history phase
 * as RESULT, copies the entry into the self, support and enemy panels, and shows the screen. The
 * replay button sends the entry's detail id to the battle manager as a replay request, the skill
 * button swaps this screen for the skill list, and the friend button opens the friend application
 * popup for the support player. SetResult must run before these handlers, because they read the
 * entry and the detail id it stores.
 */
using DataHolder;
using UnityEngine;

/// <summary>
/// バトル履歴画面・演出画面の挙動を制御する。
/// </summary>
public class BattleHistoryResultController : MonoBehaviour {

	#region 変数
	[Header ("ctrl")]
	[SerializeField]
	private BattleHistorySkillListController battleHistorySkillListController;

	[Header ("UIPanel")]
	[SerializeField]
	private UILabel Label_Time;
	[SerializeField]
	private UILabel Label_Turn;
	[SerializeField]
	private GameObject Result_Win;
	[SerializeField]
	private GameObject Result_Lose;
	[SerializeField]
	private UIButton Skill_Button;
	[SerializeField]
	private UIButton Replay_Button;

	[Header ("Self_History")]
	[SerializeField]
	private UITexture Texture_User;
	[SerializeField]
	private UILabel Label_User_Name;
	[SerializeField]
	private UILabel Label_User_Level;
	[SerializeField]
	private UILabel Label_User_HP;
	[SerializeField]
	private UILabel Label_User_Leader_Skill;
	[SerializeField]
	private UILabel Label_User_Skill;
	[SerializeField]
	private UILabel Label_User_Combo_Skill;

	[Header ("Support_History")]
	[SerializeField]
	private GameObject Support_History;
	[SerializeField]
	private UITexture Texture_Support;
	[SerializeField]
	private UILabel Label_Support_Name;
	[SerializeField]
	private UILabel Label_Support_Level;
	[SerializeField]
	private UILabel Label_Support_Leader_Skill;
	[SerializeField]
	private UIButton Button;
	[SerializeField]
	private GameObject Friend_Button;
		
	[Header ("Enemy_History")]
	[SerializeField]
	private UITexture Texture_Enemy;
	[SerializeField]
	private UILabel Label_Enemy_Name;
	[SerializeField]
	private UILabel Label_Enemy_Level;
	[SerializeField]
	private UILabel Label_Enemy_HP;
	[SerializeField]
	private UILabel Label_Enemy_Leader_Skill;
	[SerializeField]
	private UILabel Label_Enemy_Skill;
	[SerializeField]
	private UILabel Label_Enemy_Combo_Skill;
		
	/// <summary>
	/// Entry last shown; OnTapSkillButton and OnTapFriendButton read it later.
	/// </summary>
	private BattleHistoryListApiResponse.BattleTrainingHistoryListData data;
	/// <summary>
	/// Copied from the entry's battle detail in SetResult and sent by OnTapReplayButton.
	/// </summary>
	private int battle_training_detail_id;

	private FriendPopup.FriendPopupUnit friendPopupUnit;

	#endregion

	#region publicメソッド

	/// <summary>
	/// 演出画面を表示する。
	/// </summary>
	public void Visible(BattleHistoryListApiResponse.BattleTrainingHistoryListData data) {
		// The phase is updated first, and the panels are filled before activation, so the screen
		// appears already populated.
		BattleHistoryUnit.battleHistory.currentPhase = HistoryPhaseType.RESULT;
		SetResult (data);
		gameObject.SetActive (true);
	}

	#endregion

	#region privateメソッド
	/// <summary>
	/// 演出データを画面にセットする。
	/// </summary>
	private void SetResult(BattleHistoryListApiResponse.BattleTrainingHistoryListData data) {
		this.data = data;
		Label_Time.text = data.battle_date.ToString();
		Label_Turn.text = string.Format (SingletonBehaviour<ExternalTextController>.Instance.GetText ("traininghistory_label_result_turn"), data.battle_detail.total_turn_number);
		// Same mapping as the list row: 1 is a win, 2 a loss, and anything else hides both
		// results.
		switch (data.battle_result_type) {
		case 1:
			Result_Win.SetActive (true);
			Result_Lose.SetActive (false);
			break;
		case 2:
			Result_Win.SetActive (false);
			Result_Lose.SetActive (true);
			break;
		default:
			Result_Win.SetActive (false);
			Result_Lose.SetActive (false);
			break;
		}
		Label_User_Name.text = data.self_info.player_name;
		// Level, HP and skill counts go through external format strings, each receiving one value.
		Label_User_Level.text = string.Format (SingletonBehaviour<ExternalTextController>.Instance.GetText ("training_label_template_level"),	data.self_info.level);
		Label_User_HP.text = string.Format (SingletonBehaviour<ExternalTextController>.Instance.GetText ("traininghistory_label_result_total_hp"), data.self_info.total_hp);
		Label_User_Skill.text = string.Format (SingletonBehaviour<ExternalTextController>.Instance.GetText ("traininghistory_label_result_skill"), data.self_info.exec_card_skill_number);
		Label_User_Combo_Skill.text = string.Format (SingletonBehaviour<ExternalTextController>.Instance.GetText ("traininghistory_label_result_skill_deck"), data.self_info.exec_deck_skill_number);
		// A null or empty leader skill name shows the external "nothing" text instead; the support
		// and enemy panels follow the same rule.
		if (string.IsNullOrEmpty (data.self_info.leader_skill_name)) {
			Label_User_Leader_Skill.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("common_label_nothing");
		} else {
			Label_User_Leader_Skill.text = data.self_info.leader_skill_name;
		}
		SingletonBehaviour<ImageLoader>.Instance.LoadCardImage (
			ImageLoader.CardImageType.THUMB_SQUARE, Texture_User, data.self_info.card_id);
		// The support panel appears only when a helper was used; otherwise it is hidden and its
		// labels keep older values.
		if (data.help_use_flag) {
			Support_History.SetActive (true);
			Label_Support_Name.text = data.help_info.player_name;
			Label_Support_Level.text = string.Format (SingletonBehaviour<ExternalTextController>.Instance.GetText ("training_label_template_level"),	data.help_info.level);
			if (string.IsNullOrEmpty (data.help_info.leader_skill_name)) {
				Label_Support_Leader_Skill.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("common_label_nothing");
			} else {
				Label_Support_Leader_Skill.text = data.help_info.leader_skill_name;
			}
			SingletonBehaviour<ImageLoader>.Instance.LoadCardImage (
				ImageLoader.CardImageType.THUMB_SQUARE, Texture_Support, data.help_info.card_id);


			// The friend request button appears only for a helper who is not yet a friend.
			// EventDelegate.Set replaces earlier handlers, so showing several entries never stacks
			// callbacks. When the helper is already a friend, the button is hidden if it was
			// active.
			if (!data.help_info.is_friend_flag) {
				Friend_Button.SetActive (true);
				UIButton button = Friend_Button.GetComponent<UIButton>();
				EventDelegate.Set (button.onClick, new EventDelegate.Callback (OnTapFriendButton));
			} else if (Friend_Button.activeSelf) {
				Friend_Button.SetActive (false);
			}
		} else {
			Support_History.SetActive (false);
		}
		Label_Enemy_Name.text = data.enemy_info.player_name;
		Label_Enemy_Level.text = string.Format (SingletonBehaviour<ExternalTextController>.Instance.GetText ("training_label_template_level"),	data.enemy_info.level);
		Label_Enemy_HP.text = string.Format (SingletonBehaviour<ExternalTextController>.Instance.GetText ("traininghistory_label_result_total_hp"), data.enemy_info.total_hp);
		Label_Enemy_Skill.text = string.Format (SingletonBehaviour<ExternalTextController>.Instance.GetText ("traininghistory_label_result_skill"), data.enemy_info.exec_card_skill_number);
		Label_Enemy_Combo_Skill.text = string.Format (SingletonBehaviour<ExternalTextController>.Instance.GetText ("traininghistory_label_result_skill_deck"), data.enemy_info.exec_deck_skill_number);
		SingletonBehaviour<ImageLoader>.Instance.LoadCardImage (
			ImageLoader.CardImageType.THUMB_SQUARE, Texture_Enemy, data.enemy_info.card_id);

		if (string.IsNullOrEmpty (data.enemy_info.leader_skill_name)) {
			Label_Enemy_Leader_Skill.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("common_label_nothing");
		} else {
			Label_Enemy_Leader_Skill.text = data.enemy_info.leader_skill_name;
		}
		// Stored for the replay request, because that handler takes no arguments.
		battle_training_detail_id = data.battle_detail.battle_training_detail_id;

		// Set rather than Add, so each call leaves exactly one replay handler.
		EventDelegate.Set (Replay_Button.onClick, new EventDelegate.Callback (OnTapReplayButton));
	}

	/// <summary>
	/// リプレイボタンを押したら呼ばれる。
	/// </summary>
	private void OnTapReplayButton() {
		// Sends the stored detail id under the key battle_training_detail_id together with the
		// replay API name; the battle manager's SetRequestData handles the request.
		Battle.BattleManagerUnit.battleManager.SetRequestData (
			new System.Collections.Generic.Dictionary<string, int?>() {
				{ "battle_training_detail_id", battle_training_detail_id}
			}, "battle_training_history_replay_api"
		);
	}


	/// <summary>
	/// スキルリスト画面を表示する。
	/// 下記スキルボタンが押されたら呼ばれる。
	/// </summary>
	public void OnTapSkillButton() {
		// Hides this screen first, then passes the entry's executed skill list to the skill list
		// controller.
		gameObject.SetActive (false);
		battleHistorySkillListController.Visible(data.exec_skill_list);
	}

    /// <summary>
    /// フレンド申請を行う。
    /// </summary>
	private void OnTapFriendButton(){
		// Repeats the friend check, so nothing opens for a helper already marked as a friend.
		if (!data.help_info.is_friend_flag) {
			FriendEntity friendEntity = new FriendEntity();
			friendEntity = data.help_info.friend_request_info;

			
			// The popup unit is found in the scene on each tap and opened with the helper's friend
			// request info and a null callback.
			friendPopupUnit = GameObject.FindObjectOfType<FriendPopup.FriendPopupUnit>();
			friendPopupUnit.OpenApplyPopup(friendEntity,null);
		}
	}


	#endregion


}
