/*
 * Drives one row of the battle history list. SetData copies an entry's date, opponent name and
 * level, and win or lose marker into the row, loads the card thumbnail and activates the row. The
 * row's result button then passes that entry back through the stored callback.
 */
using System;
using DataHolder;
using UnityEngine;

/// <summary>
/// バトル履歴一覧画面のリストオブジェクトの挙動を制御する
/// </summary>
public class BattleHistoryListObjectController : MonoBehaviour {

	#region 変数

	[Header ("UI Parts")]
	[SerializeField]
	private UILabel battleDate;
	[SerializeField]
	private UILabel userName;
	[SerializeField]
	private UILabel userLevel;
	[SerializeField]
	private UITexture icon;
	[SerializeField]
	private GameObject winLabel;
	[SerializeField]
	private GameObject loseLabel;

	private  Action<BattleHistoryListApiResponse.BattleTrainingHistoryListData> resultCallback;

	private BattleHistoryListApiResponse.BattleTrainingHistoryListData data;

	#endregion

	#region publicメソッド

	/// <summary>
	/// 一覧データに画面の表示を変更する。
	/// </summary>
	/// <param name="data">Data.</param>
	public void SetData(BattleHistoryListApiResponse.BattleTrainingHistoryListData data,
						Action<BattleHistoryListApiResponse.BattleTrainingHistoryListData> resultCallback) {
		// The callback is stored before the null check, so a null entry still replaces the
		// callback while the row keeps its previous data.
		this.resultCallback = resultCallback;
		if (data == null) {
			return;
		}
		this.data = data;
		battleDate.text = data.battle_date;
		userName.text = data.enemy_info.player_name;
		userLevel.text = string.Format ("{0}", data.enemy_info.level);
		// 1 shows the win marker, 2 the lose marker, and any other value hides both.
		switch (data.battle_result_type) {
		case 1:
			winLabel.SetActive (true);
			loseLabel.SetActive (false);
			break;
		case 2:
			winLabel.SetActive (false);
			loseLabel.SetActive (true);
			break;
		default:
			winLabel.SetActive (false);
			loseLabel.SetActive (false);
			break;
		}
		SingletonBehaviour<ImageLoader>.Instance.LoadCardImage (ImageLoader.CardImageType.THUMB_SQUARE, icon, data.card_id);
		gameObject.SetActive (true);
	}

    /// <summary>
    /// 演出ボタンがタップされたら呼ばれる。
    /// </summary>
	public void OnTapResultButton() {
		if (resultCallback != null) {
			resultCallback (data);
		}
	}

	#endregion
}
