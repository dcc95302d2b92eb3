using UnityEngine;
using System.Collections.Generic;
using System;

using Battle;
using BattleConfig;

/// <summary>
/// 戦闘チーム編成画面用／戦闘チーム変更ポップアップController
/// </summary>
public class GirlsBattleDeckChangePopupController : AttachUnitChildBehaviour {

	#region Controller
	//--------------------------------- コンポーネントコントローラー. 開始 ---------------------------------//
	/// <summary>
	/// 使用デッキコントローラー
	/// </summary>
	[Header("Controller")]
	[SerializeField]
	GirlsBattleSelfDeckController selfDeckController;

	//--------------------------------- コンポーネントコントローラー. 終了 ---------------------------------//
	#endregion

	#region Buttons
	//--------------------------------- ボタン. 開始 ---------------------------------//
	/// <summary>
	/// 決定ボタン
	/// </summary>
	[Header("Buttons")]
	[SerializeField]
	UIButton okButton;

	//--------------------------------- ボタン. 終了 ---------------------------------//
	#endregion

	/// <summary>
	/// チーム編成完了時に変更後チームデータを伝える リセットボタンもココ
	/// </summary>
	public Action<int> OnSelectedTeam;
	/// <summary>
	/// 現在選択しているチームのID ※一時選択していないID
	/// </summary>
	int selectedTeamId;

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="callBack">Call back.</param>
	public void Initialize(Action callBack = null) {

		// 決定ボタン
		EventDelegate.Set( okButton.onClick, () => {
			// ポップアップを閉じる
			ClosePopup(() => {
				// 選択したチーム編成を伝える
				if(OnSelectedTeam != null) {
					// selectedTeamId is the value ClosePopup just read back from
					// selfDeckController, not the ID given to OpenPopup, because ClosePopup
					// updates it before running this callback.
					OnSelectedTeam(selectedTeamId);
				}
				// The callBack given to Initialize always runs after OnSelectedTeam, once per OK
				// tap.
				if(callBack != null) {
					callBack();
				}
			});
		});
	}

	/// <summary>
	/// 開く.
	/// </summary>
	/// <param name="deck_Info">選択可能な戦闘チーム リスト</param>
	/// <param name="firstDeckId">現在使用中の戦闘チームID</param>
	public void OpenPopup(List<UserCardDeckList> deck_Info, int firstDeckId) {

		// 表示 ※先に表示しないとデータ更新時に呼ばれるOnUpdateDeckが呼ばれない
		gameObject.SetActive(true);

		// 現在選択チームIDを取得
		selectedTeamId = firstDeckId;

		// データを表示
		DisplayData(deck_Info, firstDeckId);
	}

	/// <summary>
	/// データを表示
	/// </summary>
	/// <param name="deck_Info">選択可能な戦闘チーム リスト</param>
	/// <param name="firstDeckId">現在使用中の戦闘チームID</param>
	void DisplayData(List<UserCardDeckList> deck_Info, int firstDeckId) {

		// 現在選択しているデッキを先頭にしてデッキリストを反映
		selfDeckController.OnStart(
			deck_Info, firstDeckId, DeckConst.DeckSizeType.LONG
		);
	}

	/// <summary>
	/// ポップアップ閉じる.
	/// </summary>
	/// <param name="closeCompleteCallback">Close complete callback.</param>
	void ClosePopup(Action closeCompleteCallback = null) {

		// 現在選択しているデッキのIDを更新
		selectedTeamId = selfDeckController.GetSelectDeckId();

		// 非表示
		gameObject.SetActive(false);

		// コールバック
		if(closeCompleteCallback != null) {
			// The callback runs after the popup is hidden. The deck ID must be read before this
			// point, or OnSelectedTeam would report the ID from OpenPopup.
			closeCompleteCallback();
		}
	}
}
