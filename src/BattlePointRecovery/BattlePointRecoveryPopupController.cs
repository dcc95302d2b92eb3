/*
 * Runs a popup that lists battle-point recovery items, sends a recovery request for the chosen one
 * and shows the outcome. Create builds and parents the prefab, and DisplayPopup must come next: it
 * rebuilds the grid rows from the crystal id and item list and binds the list buttons. A row tap
 * reaches OnTapUseItem, which hides the list and starts the request. The response callback rereads
 * cached user and menu data and calls DisplayResult. That opens either the success panel, with
 * before/after BP and item counts, or the error panel; only the success close also runs the stored
 * callback.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using System.Linq;

namespace BattlePointRecovery
{
	/// <summary>
    /// BP回復アイテム制御クラス
    /// </summary>
	public class BattlePointRecoveryPopupController : AttachUnitChildBehaviour
	{
		/// <summary>プレハブ</summary>
		private const string PREFAB_PATH = "BattlePointRecoveryPopup";

		#region Inspectorで設定するオブジェクト

		#region 回復アイテム使用前
		[SerializeField,Header("Panel"), Header("=====回復アイテム一覧=====")]
		GameObject panelUseItem;

		[SerializeField, Header("ScrollView")]
		private UIScrollView mainScroll;

		[Header("Grid"), SerializeField]
		private UIGrid Grid;

		[SerializeField,Header("Prefab")]
		GameObject Prefab;

		[Header("Button"), SerializeField]
		private UIButton buttonNegative;

		[SerializeField]
		private UIButton buttonShop;

		[Header("Label"), SerializeField]
		private UILabel labelTitleItem;

		[SerializeField]
		private UILabel labelInfoItem;
		#endregion

		#region 回復アイテム使用後
		[Header("=====回復後=====")]
		[Header("Panel"), SerializeField]
		GameObject panelRecovery;

		[SerializeField]
		GameObject panelSuccess;

		[SerializeField]
		GameObject panelError;

		[SerializeField]
		GameObject panelItmePanel;

		[Header("Button"), SerializeField]
		private UIButton buttonSuccessClose;

		[SerializeField]
		private UIButton buttonErrorClose;

		[SerializeField]
		private UIButton buttonShopRecovery;

		[SerializeField, Header("Label")]
		private UILabel labelTitleRecovery;

		[SerializeField]
		private UILabel labelInfoRecovery;

		[SerializeField]
		private UILabel labelBpBefore;

		[SerializeField]
		private UILabel labelBpAfter;

		[SerializeField]
		private UILabel labelErrorMessage;

		[SerializeField]
		private UILabel labelErrorTitle;

		[SerializeField]
		private UILabel labelHaveItemName;

		[SerializeField]
		private UILabel labelHaveCountBefore;

		[SerializeField]
		private UILabel labelHaveCountAfter;

		[Header("Sprite"), SerializeField]
		private UISprite barSprite;

		#endregion
		#endregion

		/// <summary>
		/// BP values for the result panel, filled by DisplayRecoveryAfter from user data and the
		/// status bar.
		/// </summary>
		private int recoveryBeforeBp;
		private int recoveryAfterBp;
		private int maxBp;
		/// <summary>
		/// Set by DisplayPopup only when a non-null callback is given, so a later call with null
		/// keeps the earlier one; OnTapClose runs it.
		/// </summary>
		private System.Action closeCallback;
		private DataHolder.UserEntity userEntityData = null;
		private DataHolder.MenuEntity menuEntity = null;
		/// <summary>
		/// Last parsed response; DisplayResult reads it, so it must be assigned before that call.
		/// </summary>
		private BattleRecoveryResponseData battleRecoveryResponseData = null;
		List<RecoveryItemList> recoveryItemList = null;

		/// <summary>
		/// Loads the prefab from Resources, clones it through InstatiateController and parents it
		/// under parentObj, or under the first UIRoot found when none is passed.
		/// </summary>
		public static BattlePointRecoveryPopupController Create(GameObject parentObj = null)
		{
			// プレハブを読み込み
			var prefab = (GameObject)Resources.Load(PREFAB_PATH);
			var instance = SingletonBehaviour<InstatiateController>.Instance.Instantiate(prefab);
			instance.name = PREFAB_PATH;

			// 親が指定されていなければ一番上に表示
			if (null == parentObj)
			{
				var uiRoot = FindObjectOfType<UIRoot>();
				if (null != uiRoot)
				{
					parentObj = uiRoot.gameObject;
				}
			}
			instance.transform.parent = parentObj.transform;
			// Assigning transform.parent keeps the world scale, so the local scale is reset to one
			// to fit the new parent.
			instance.transform.localScale = Vector3.one;

			// スクリプトを取得, 値をセットして返す
			var controller = instance.GetComponent<BattlePointRecoveryPopupController>();
			return controller;
		}

		/// <summary>
		/// ポップアップの表示
		/// </summary>
		public void DisplayPopup(List<RecoveryItemList> itemList,int crystalId, System.Action callback)
		{

			userEntityData = new DataHolder.UserEntity();
			userEntityData = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.GetUserData();
			// Old rows are removed from the last index down and detached before Destroy. Destroy
			// is deferred to the end of the frame, so a row still attached would be counted by
			// Grid.Reposition, and going backwards keeps the remaining indices valid.
			for (int i = Grid.transform.childCount - 1; i >= 0; i--) {
				var oldRow = Grid.transform.GetChild (i);
				oldRow.parent = null;
				Destroy (oldRow.gameObject);
			}
			// Zero means no crystal; otherwise the crystal row is added first, showing the
			// exchange coin count from user data.
			if (crystalId != 0) {
				CreateCrystal (crystalId,userEntityData);
			}

			if (recoveryItemList != null) {
				recoveryItemList = null;
			}

			// A null list becomes empty, so CreateItemList adds no rows and leaves the title
			// labels as they were.
			if (null == itemList) {
				recoveryItemList = new List<RecoveryItemList>();
			} else {
				recoveryItemList = itemList;
			}
			CreateItemList (recoveryItemList);


			if (null != callback) {
				this.closeCallback = callback;
			}

			// EventDelegate.Set replaces existing handlers, so repeated DisplayPopup calls do not
			// stack close or shop actions.
			EventDelegate.Set (buttonNegative.GetComponent<UIButton> ().onClick, OnDestroy);
			EventDelegate.Set (buttonShop.GetComponent<UIButton> ().onClick, OnTapShop);

		}

		/// <summary>
		/// The crystal id takes the same OnTapUseItem path as item ids, so it is sent in the same
		/// recovery request.
		/// </summary>
		private void CreateCrystal(int crystal_id , DataHolder.UserEntity userData) {
			int exchangeCoin = userData.exchange_coin;
			int crystalItemId = crystal_id;

			var newSkill = SingletonBehaviour<InstatiateController>.Instance.Instantiate(Prefab);
			Grid.AddChild(newSkill.transform);
			newSkill.transform.localScale = Vector3.one;

			var itemLabel = newSkill.transform.FindChild ("Label_ItemName").GetComponent<UILabel> ();
			itemLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_stamina_popup_label_crystal_name");

			var countLabel = newSkill.transform.FindChild ("Label_Count").GetComponent<UILabel> ();
			countLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_stamina_popup_label_crystal_count"),exchangeCoin);

			var buutonUse = newSkill.transform.FindChild ("Button_Use").GetComponent<UIButton> ();
			// NGUI finds OnTapUseItem by name and parameters[0] is its int argument; renaming that
			// method or changing its signature breaks every row button.
			var eventDelegate = new EventDelegate(this, "OnTapUseItem");
			var parameter = eventDelegate.parameters[0];
			parameter.value = crystalItemId;
			buutonUse.onClick.Add (eventDelegate);

			// Resetting the scroll and repositioning the grid lays out the new row with the list
			// starting at the top.
			mainScroll.ResetPosition();
			Grid.Reposition();
		}

		private void CreateItemList(List<RecoveryItemList> List) {
			if (null != List) {
				List<RecoveryItemList> currentItemList = new List<RecoveryItemList> ();
				currentItemList = List;

				if (0 < currentItemList.Count) {
					for (int i = 0; i < currentItemList.Count; i++) {
						// Only held items get a row; counts of 3, 0 and 1 yield two rows.
						if (0 < currentItemList [i].have_count) {
							var newSkill = SingletonBehaviour<InstatiateController>.Instance.Instantiate (Prefab);
							Grid.AddChild (newSkill.transform);
							newSkill.transform.localScale = Vector3.one;
							var itemLabel = newSkill.transform.FindChild ("Label_ItemName").GetComponent<UILabel> ();
							itemLabel.text = currentItemList [i].item_name;

							var countLabel = newSkill.transform.FindChild ("Label_Count").GetComponent<UILabel> ();
							countLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_stamina_popup_label_item_count"),currentItemList [i].have_count);

							var buutonUse = newSkill.transform.FindChild ("Button_Use").GetComponent<UIButton> ();
							var eventDelegate = new EventDelegate (this, "OnTapUseItem");
							var parameter = eventDelegate.parameters [0];
							parameter.value = currentItemList [i].m_item_id;
							buutonUse.onClick.Add (eventDelegate);
						}
					}

					// Title and info text are set whenever the list is non-empty, even if every
					// count is zero.
					labelTitleItem.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_stamina_popup_label_recovery_title");
					labelInfoItem.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_stamina_popup_label_use_item");
				}

				mainScroll.ResetPosition();
				Grid.Reposition();
			}
		}

		/// <summary>
		/// 回復アイテムクリック時のAPI
		/// </summary>
		public void BattleRecoveryApiBegin(BattleRecoveryRequestData battleRecoveryRequestData)
		{
			battleRecoveryResponseData = new BattleRecoveryResponseData ();

			DoRequest(BattleRecoveryRequestData.API_NAME,battleRecoveryRequestData,
				(ApiRequest.Response response) =>
				{
					// A response that does not parse ends here with no result panel, while the
					// list panel stays hidden from OnTapUseItem.
					battleRecoveryResponseData = TryGetJsonToObject<BattleRecoveryResponseData>(response.data);
					if (null == battleRecoveryResponseData) {
						return;
					}

					userEntityData = new DataHolder.UserEntity();
					// User and menu data are reread from the global cache after the request, so
					// the result panel sees post-recovery values.
					userEntityData = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.GetUserData();
					menuEntity = new DataHolder.MenuEntity ();
					menuEntity = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.GetMenuData ();

					// 回復アイテムAPI成功後の演出
					this.DisplayResult();
				});
		}

		/// <summary>
		/// 各回復アイテム押下時、APIレスポンスのデータで演出する
		/// </summary>
		private void DisplayRecoveryAfter(BattleRecoveryResponseData battleRecoveryResponseData)
		{
			// The after value and max come from the refreshed user data, while the before value is
			// read from the status bar unit.
			recoveryAfterBp = userEntityData.battle_stamina;
			recoveryBeforeBp = StatusBar.StatusBarUnit.statusBarUnit.GetCurrentBp ();
			maxBp = userEntityData.battle_stamina_max;

			// For example, 80 of a max of 100 fills the bar to 0.8.
			SetRecoveryProgressBar (recoveryAfterBp,maxBp);

			//回復前のBP
			labelBpBefore.text = string.Format (SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_stamina_popup_label_before_bp"), recoveryBeforeBp);
			//回復後のBP
			labelBpAfter.text = string.Format (SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_stamina_popup_label_after_bp"), recoveryAfterBp);

			//回復アイテム名でデータが無ければ所持アイテムを非表示にする
			if (string.IsNullOrEmpty (battleRecoveryResponseData.name)) {
				// An empty or null item name in the response hides the owned-count panel.
				panelItmePanel.SetActive (false);
			} else {
				// 所持アイテム
				panelItmePanel.SetActive (true);
				labelHaveItemName.text = string.Format (SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_stamina_popup_label_have_item_count_title"), battleRecoveryResponseData.name);
				labelHaveCountBefore.text = string.Format (SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_stamina_popup_label_have_item_count_before"), battleRecoveryResponseData.before_item_number);
				labelHaveCountAfter.text = string.Format (SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_stamina_popup_label_have_item_count_after"), battleRecoveryResponseData.after_item_number);
			}

		}

		protected void SetRecoveryProgressBar(int totalPoint, int max)
		{
			// A zero or negative total leaves the fill untouched. A positive total over a zero max
			// divides to infinity and is clamped to a full bar, and 120 of 100 is likewise clamped
			// to 1.0.
			if (0 < totalPoint)
			{
				var progressRate = (float)totalPoint / (float)max;
				if (1.0f < progressRate)
				{
					progressRate = 1.0f;
				}

				if (progressRate <= 1.0f)
				{
					barSprite.fillAmount = progressRate;
				}
			}
		}

		// 閉じる処理
		public void OnTapClose()
		{

			// Destroy takes effect at the end of the frame, so the callback still runs while the
			// popup object exists.
			OnDestroy ();
			if (null != this.closeCallback)
			{
				this.closeCallback.Invoke();
			}
		}

		// ショップに誘導
		public void OnTapShop(){
			Dictionary<string, object> parameter = new Dictionary<string, object>()
			{
				{"mode", "PurchasePopup"}
			};
			// Switches to the shop scene in purchase popup mode and destroys this popup without
			// running the close callback.
			this.ParentUnit.Controller.GotoScene(SceneNameType.SHOP, parameter, true, SceneTransition.FadeAnimationType.FADE_BLACK);

			Destroy(this.gameObject);
		}

		private void OnTapUseItem(int item_id){
			// 使用するアイテム以外を非表示にする
			panelUseItem.SetActive (false);

			// 選択アイテムid
			int selectItemId = item_id;

			//　アイテム回復APIを送る
			var BattleRecoveryRequestData = new BattleRecoveryRequestData (selectItemId,"battle_strength_recovery_api");
			// The request constructor also writes the static API_NAME that BattleRecoveryApiBegin
			// passes to DoRequest.
			BattleRecoveryApiBegin (BattleRecoveryRequestData);
		}

		/// <summary>
		/// API結果に伴う演出
		/// </summary>
		public void DisplayResult() {
			// Success binds close to OnTapClose, which runs the stored callback; failure binds
			// close to OnDestroy, which does not, and binds the shop button.
			panelRecovery.SetActive (true);
			var result = battleRecoveryResponseData.result;
			if (result == true) {
				panelSuccess.SetActive (true);
				EventDelegate.Set (buttonSuccessClose.GetComponent<UIButton> ().onClick, OnTapClose);

				labelInfoRecovery.text = SingletonBehaviour<ExternalTextController>.Instance.GetText ("battle_stamina_popup_label_recovery");

				// 回復アイテムAPIのレスポンスでBP回復させる
				DisplayRecoveryAfter (battleRecoveryResponseData);
			} else {
				panelError.SetActive (true);
				// The error text is shown exactly as the response's err_str gives it.
				labelErrorMessage.text = battleRecoveryResponseData.err_str;
				EventDelegate.Set (buttonErrorClose.GetComponent<UIButton> ().onClick, OnDestroy);
				EventDelegate.Set (buttonShopRecovery.GetComponent<UIButton> ().onClick, OnTapShop);
			}
		}

		/// <summary>
		/// モーダルウィンドウを閉じます
		/// </summary>
		private void OnDestroy()
		{
			// Unity also calls a method with this name when the object is destroyed, so this runs
			// on teardown as well as from the close buttons.
			if (this.gameObject != null)
			{
				Destroy(this.gameObject);
			}
		}
	}

	public class BattleRecoveryRequestData
	{
		/// <summary>
		/// Static, so each new request object overwrites the name shared by all requests.
		/// </summary>
		public static string API_NAME;
		public const string SELF_DECK_ID = "use_item_type_id";

		/// <summary>　アイテムID</summary>
		public int use_item_type_id;

		public BattleRecoveryRequestData(int item_id,string Api_Name)
		{
			API_NAME = Api_Name;
			this.use_item_type_id = item_id;
		}
	}

	public class BattleRecoveryResponseData
	{
		/// <summary>リザルト</summary>
		public bool result;

		/// <summary>string errstr</summary>
		public string err_str;

		/// <summary>name</summary>
		public string name;

		/// <summary>回復前所持数</summary>
		public int before_item_number;

		/// <summary>回復後所持数</summary>
		public int after_item_number;
	}

	/// <summary>
	/// Item rows for DisplayPopup: m_item_id is passed to OnTapUseItem and have_count decides
	/// whether a row appears.
	/// </summary>
	public class RecoveryItemList{
		public int m_item_id;
		public string item_name;
		public int have_count;
	}
}
