/*
 * Builds the scrollable list of selectable enemies and handles taps on it. SetEnemyLeder destroys
 * the grid's current children, then instantiates one info entry per EnemyList from a template,
 * fills it through GirlsBattleEnemyInfoController.OnStart and names it by its list index. A tap
 * calls OnSelectedEnemy, which finds the entry by that name, hands it and its prior local position
 * to the select unit, then destroys it. A long tap calls OnLongTapEnemy to show the leader card's
 * details. During the tutorial the normal handlers are not attached, and at one step a tappable
 * copy is placed over each entry instead.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Battle;

public class GirlsBattleEnemySelectController : MonoBehaviour{

	public GirlsBattleEnemySelectController enemySelectController;
	/// <summary>
	/// 敵リストのグリッド
	/// </summary>
	public UIGrid gridEnemy;

	/// <summary>
	/// 敵リストのスクロール
	/// </summary>
	[SerializeField]
	UIScrollView scrollEnemy;

	/// <summary>
	/// 敵情報
	/// </summary>
	[SerializeField]
	GameObject objectEnemyInfo;

	/// <summary>
	/// 開始
	/// </summary>
	/// <param name="enemyList">敵リスト</param>
	public void OnStart(List<EnemyList> enemyList)
	{
		enemySelectController = this;

		if (enemyList!=null)
		{
			SetEnemyLeder(enemyList);
		}//End if
	}//OnStart
	/// <summary>
	/// タップした時のイベント
	/// </summary>
	public event Action<int> OnSelected;

	/// <summary>
	/// 長押した時のイベント
	/// </summary>
	public event Action<int> OnLongTap;

	/// <summary>
	/// 敵のリーダー情報
	/// </summary>
	/// <param name="enemyList">敵一覧リスト</param>
	public void SetEnemyLeder(List<EnemyList> enemyList){
		//グリッドに入ったボタン（子）を一覧リスト化
		List<Transform> childList = this.gridEnemy.GetChildList();
		// DestroyImmediate removes old entries at once, so the new entries named 0, 1, 2 and so on
		// cannot clash with leftovers when OnSelectedEnemy looks them up by name.
		foreach(var child in childList)
		{
			//子を解除 → DestroyImmediateで削除
			this.gridEnemy.RemoveChild(child);
			GameObject.DestroyImmediate(child.gameObject);
		}//End for
		
		// 敵情報を表示
		for(int i = 0; i < enemyList.Count; i++){
			
			GameObject enemyInfo = SingletonBehaviour<InstatiateController>.Instance.Instantiate(objectEnemyInfo);
			enemyInfo.SetActive(true);
			enemyInfo.transform.GetComponent<GirlsBattleEnemyInfoController>().OnStart(enemyList[i]);
			gridEnemy.AddChild(enemyInfo.transform);
			enemyInfo.transform.localScale = Vector3.one;
			enemyInfo.name = i.ToString(); //オブジェクト名を決めて置かないとSetActiveがうまく機能しない
			
			LongTapButton ObjectEnemy = enemyInfo.GetComponent<LongTapButton>();

			// イベントに渡す敵情報
			int enemyUserId = enemyList[i].enemy_user_data.enemy_user_id;
			// These values are copied into locals on each pass, so every lambda below captures its
			// own enemy's ids.
			int enemyType = enemyList[i].enemy_user_data.enemy_type;
			int enemyCardId = enemyList[i].enemy_deck_data.leader_data.card_id;

			//チュートリアル分岐のBooliean
			bool tutorialFlag = BattleManagerUnit.battleManager.CheckTutorial(BattleManagerUnit.battleManager.userEntity.tutorial);

			//チュートリアル終わっていない、かつバトル一覧で敵情報タップの事前チュートリアル時
			if (tutorialFlag) {

				//tutorial==111（バトル一覧で敵情報浮き出てくる時のチュートリアル） → 処理実行
				if(BattleManagerUnit.battleManager.userEntity.tutorial == 111){

					// グリッド上の位置を取得
					Vector3 baseEnemyBasePosition = enemyInfo.transform.position;

					// 枠追加用チュートリアル情報インスタンス化
					GameObject tutorialInfo = SingletonBehaviour<InstatiateController>.Instance.Instantiate(enemyInfo);
					// The copy is cloned from the entry just filled, parented under it, placed at
					// the entry's position and filled again with the same data. Tapping it selects
					// the underlying entry and then destroys the copy.
					tutorialInfo.SetActive(true);
					tutorialInfo.transform.GetComponent<GirlsBattleEnemyInfoController>().OnStart(enemyList[i]);
					tutorialInfo.transform.parent = enemyInfo.transform;
					tutorialInfo.transform.localPosition = baseEnemyBasePosition;
					tutorialInfo.transform.localScale = Vector3.one;
					tutorialInfo.name = "TutorialObject";
					
					LongTapButton ObjectTutorialEnemy = tutorialInfo.GetComponent<LongTapButton>();

					//エネミーにイベント追加
					ObjectTutorialEnemy.OnTap += () => {

						//現在押しているチュートリアル用エネミー情報から、選ぶ
						OnSelectedEnemy(enemyUserId,enemyType,enemyInfo.name,ObjectEnemy);

						//チュートリアル終わったらチュートリアルボタンは削除する。
						GameObject.Destroy(tutorialInfo);
					};
				}

			} else {

				// Outside the tutorial each entry gets a long tap for card details and a tap for
				// selection. During the tutorial, entries get neither, except through the copy
				// made at the step checked above.
				ObjectEnemy.RemoveAllLongTapEvent();
				
				ObjectEnemy.OnLongTap += () =>
				{
					OnLongTapEnemy(enemyUserId,enemyCardId);
				};

				ObjectEnemy.OnTap += () =>
				{
					OnSelectedEnemy(enemyUserId,enemyType,enemyInfo.name,ObjectEnemy);
				};
			}
		
		}//End for

		// Both run once, after all entries are added, so the grid lays them out together and the
		// scroll view returns to its start.
		scrollEnemy.ResetPosition();
		gridEnemy.Reposition();

	}//SetEnemyLeder

	/// <summary>
	/// 敵を選んだ時の処理。敵情報を敵選択の位置に動かす。
	/// </summary>
	/// <param name="enemyUserId">Enemy user identifier User_ID.</param>
	/// <param name="enemyType">Enemy type 3-03-19 敵種 without TOTAL_BASE(4) for DB.</param>
	/// <param name="objectName">Object name 3-03-19 仮</param>
	/// <param name="ObjectEnemy">Object enemy 3-03-19オブジェクトエネミー本体</param>
	public void OnSelectedEnemy(int enemyUserId,int enemyType,string objectName,LongTapButton ObjectEnemy){

		//変数定義
		GameObject targetObject = null;
		
		//選択した敵オブジェクトを取得
		targetObject = this.gridEnemy.transform.FindChild(objectName).gameObject;

		//GetPositionで選択前の位置を取得する。
		Vector3 objectPosition = targetObject.transform.localPosition;

		// objectName must match a current grid child. The localPosition is read before
		// deactivating and is passed on, because the entry is destroyed right after the call.
		targetObject.SetActive (false);

		//タップしたらOnEnemySelectedを参照し、バトルの敵選択中に切り替わる。
		GirlsBattle.GirlsBattleSelectUnit.girlsBattleSelectUnit.OnEnemySelected (enemyUserId, enemyType, targetObject, objectPosition);

		//Animation空だから直接消しておく。
		Destroy (targetObject);

	}//OnSelectedEnemy

	/// <summary>
	/// 敵選択時のアニメーション
	/// </summary>
	/// <returns>The animation enemy select.</returns>
	/// <param name="enemyObject">Enemy object.</param>
	IEnumerator DisplayAnimationEnemySelect(GameObject enemyObject){

		// Waits 0.1 s, tweens the object's y to 0.5 over 0.4 s, then waits a further 1 s, so the
		// coroutine ends about 1.1 s after it starts, with the move already finished.
		yield return new WaitForSeconds(0.1f);
		float animationTime = 0.4f;
		Hashtable table = new Hashtable();
		table.Add("y",0.5f);
		table.Add("time",animationTime);
		iTween.MoveTo(enemyObject,table);
		yield return new WaitForSeconds(1);

	}//DisplayAnimationEnemySelect

	/// <summary>
	/// 敵を長押しした時にカード詳細を表示
	/// </summary>
	/// <param name="enemyId">Enemy user identifier.</param>
	/// <param name="cardId">Enemy card identifier.</param>
	public void OnLongTapEnemy(int enemyId,int cardId){

		// Uses the same int-to-long widening as the deck info panel, and opens the detail view for
		// ENEMY with the trailing arguments fixed at 0.
		long enemyUserId = long.Parse (enemyId.ToString ());
		long enemyCardId = long.Parse (cardId.ToString ());

		GirlsBattle.GirlsBattleSelectUnit.girlsBattleSelectUnit.ShowCardDetail(
			BattleConfig.userType.ENEMY,
			enemyCardId,	
			enemyUserId,
			0,
			0
			);
	}//OnLongTapEnemy

}//GirlsBattleEnemySelectController
