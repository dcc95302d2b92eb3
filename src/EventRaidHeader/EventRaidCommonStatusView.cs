/*
 * Fills the shared raid status header from an EventRaidHeaderEntity: area and reward text, point
 * totals, the recovery item count, the early-clear reward timer and the reward badge. Create
 * builds the prefab under a parent panel, and Awake binds the reward and shop buttons once.
 * SetData writes all labels from the entity and global menu data. The BP bar is not stored here;
 * UpdateBpData reads it from the status bar unit on every frame through Update, so it keeps moving
 * between SetData calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using LitJson;

namespace EventRaidHeader
{
	/// <summary>
	/// レイド系ヘッダー共通
	/// </summary>
	public class EventRaidCommonStatusView : AttachUnitChildBehaviour
	{
		private const string PREFAB_NAME = "EventRaidCommonStatusView";

		/// <summary>プレハブ</summary>
		private const string PREFAB_PATH = "EventRaidCommonStatusView";

		#region Inspectorで設定するオブジェクト

		#region Area情報
		[Header("Area Info")]
		[SerializeField]
		private UILabel currentAreaLabel;

		[SerializeField]
		private UILabel nextAreaRewardLabel;
		#endregion

		#region プレイヤー情報
		[Header("Player Info")]
		[SerializeField]
		private UILabel userLevelLabel;

		[SerializeField]
		private ExpBarController expBarController;

		[SerializeField]
		private BpBarController bpBarController;
		#endregion

		[SerializeField, Header("Item Info")]
		private UILabel bpRecoveryItemNumLabel;

		#region イベント固有の情報
		[Header("Event Point Info")]
		[SerializeField]
		private UILabel totalPointNameLabel;

		[SerializeField]
		private UILabel PointNameLabel;

		[SerializeField]
		private UILabel totalPointLabel;
		
		[SerializeField]
		private UILabel nextPointRewardLabel;
		
		[Header("Eealy Bonus")]
		[SerializeField]
		private GameObject earlyRewardContainer;
		
		[SerializeField]
		private UILabel earlyRewardRestPointLabel;
		
		[SerializeField]
		private CountdownTimer earlyRewardRestTimer;

		#endregion

		[Header("Button")]
		[SerializeField]
		private UIButton rewardButton;
		
		[SerializeField]
		private UIButton buyBpRecoveryButton;

		#region 賞品の更新
		[SerializeField, Header("Badge")]
		private GameObject rewardBadge;
		#endregion

		#endregion

		/// <summary>
		/// Loads the prefab from Resources, parents it under parentObj or the first UIRoot, resets
		/// local scale and sets the panel depth. The default depth of 98 sits one below
		/// EventRaidHeaderView's default of 99.
		/// </summary>
		public static EventRaidCommonStatusView Create(GameObject parentObj = null,int panelDepth = 98)
		{
			// プレハブを読み込み
			var prefab = (GameObject)Resources.Load (PREFAB_PATH);
			var instance = SingletonBehaviour<InstatiateController>.Instance.Instantiate (prefab);
			instance.name = PREFAB_NAME;

			// 親が指定されていなければ一番上に表示
			if (null == parentObj) {
				var uiRoot = FindObjectOfType<UIRoot> ();
				if (null != uiRoot) {
					parentObj = uiRoot.gameObject;
				}
			}
			instance.transform.parent = parentObj.transform;
			instance.transform.localScale = Vector3.one;

			var panel = instance.GetComponent<UIPanel>();
			panel.depth = panelDepth;

			// スクリプトを取得して返す
			var controller = instance.GetComponent<EventRaidCommonStatusView> ();
			return controller;
		}

		/// <summary>
		/// リミテッドイベントの情報(取得した報酬と、次の報酬の話)を表示している画面です。
		/// #Assets/AssetBundles/Download/StandardAsset/Prefabs/eventlimited/EventRaidTopObject.prefab
		/// で
		/// #Assets/AssetBundles/Download/StandardAsset/Prefabs/eventlimited/EventRaidHeaderView.prefab
		/// の子供なので、setDataをEventRaidHeaderViewから呼び出してもらっちゃいます。
		/// </summary>
		private void Awake ()
		{

			// Buttons are bound in Awake, so they work before the first SetData call.
			EventDelegate.Set(rewardButton.onClick, () =>
			{
				// The web view address is built from a PlayerPrefs id, the platform id and the
				// current raid id in the shared top-screen data.
				var url = string.Format("https://game.example/webview/raid_reward_list.php?ns={0}&pfid={1}&raid_id={2}", PlayerPrefs.GetString("dlap_uid"), PlatformPlugin.GetPlatformID(), EventRaidTop.EventRaidTopSharedData.Instance.raidId);
				PopupUtility.ShowWebViewPopup(url);
			});
			// Opens the shop scene in the recovery drink popup mode, leaving this view in place.
			EventDelegate.Set(buyBpRecoveryButton.onClick, () =>
			{
				Dictionary<string, object> parameter = new Dictionary<string, object>()
				{
					{"mode", "BpRecoveryDrinkPopup"}
				};
				this.ParentUnit.Controller.GotoScene(SceneNameType.SHOP, parameter, true, SceneTransition.FadeAnimationType.FADE_BLACK);
			});
		}

		/// <summary>
		/// A null entity returns at once, leaving every label as it was.
		/// </summary>
		public void SetData (EventRaidHeaderEntity headerData,bool showEarlyReward = false)
		{
			if (null == headerData) {
				return;
			}

			var textController = SingletonBehaviour<ExternalTextController>.Instance;
			
			currentAreaLabel.text = headerData.area_name;
			nextAreaRewardLabel.text = string.Format(textController.GetText("eventraid_commonstatus_template_next_area_reward"), headerData.next_area_reward);

			//ユーザー関係の情報
			var menuEntity = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.GetMenuData();
			// The exp bar is updated only when the cached menu data and its player info exist.
			if (null != menuEntity && null != menuEntity.player_info)
			{
				expBarController.SetExp(menuEntity.player_info.now_experience, menuEntity.player_info.next_rank_experience);
			}
			
			//BP
			this.UpdateBpData();

			//回復アイテム
			bpRecoveryItemNumLabel.text = headerData.bp_recovery_drink.ToString();

			// Both name labels wrap the same simple point-name text in different templates.
			totalPointNameLabel.text = string.Format(textController.GetText("eventraid_commonstatus_label_event_friend_total_point_name"),
			                                         SingletonBehaviour<ExternalTextController>.Instance.GetText("eventraid_commonstatus_label_event_point_name_simple"));
			PointNameLabel.text = string.Format(textController.GetText("eventraid_commonstatus_label_event_total_point_name"),
			                                    SingletonBehaviour<ExternalTextController>.Instance.GetText("eventraid_commonstatus_label_event_point_name_simple"));
			totalPointLabel.text = headerData.total_raid_point.ToString();
			// The label wired as userLevelLabel receives total_mate_raid_point, not a level.
			userLevelLabel.text = headerData.total_mate_raid_point.ToString();
			
			if (null != headerData.next_raid_point_reward)
			{
				nextPointRewardLabel.text = string.Format(textController.GetText("eventraid_commonstatus_template_next_point_reward"),
				                                          headerData.next_raid_point_reward.necessary_raid_point, headerData.next_raid_point_reward.reward_name);
			}
			else
			{
				// With no next point reward, the label is cleared rather than kept.
				nextPointRewardLabel.text = null;
			}
			
			
			// The early reward shows only if the caller asks for it, the entity has one and its
			// display_flag is true.
			if (showEarlyReward && null != headerData.early_clear_reward && headerData.early_clear_reward.display_flag)
			{
				earlyRewardContainer.SetActive(true);
				earlyRewardRestPointLabel.text = string.Format(textController.GetText("eventraid_commonstatus_template_early_reward_point"), headerData.early_clear_reward.necessary_raid_point);
				// The limit time is handed to the countdown as remaining seconds with the timer
				// running.
				earlyRewardRestTimer.SetRestSecond(headerData.early_clear_reward.early_clear_limit_time, true);
			}
			else
			{
				earlyRewardContainer.SetActive(false);
				// Zero seconds with false stops the countdown while the container is hidden.
				earlyRewardRestTimer.SetRestSecond(0, false);
			}
			
			// The nullable flag overwrites the global badge flag only when present, so a header
			// without it keeps the last known state.
			if (null != headerData.reward_new_badge_flag)
			{
				SingletonBehaviour<DataHolder.GlobalData>.Instance.raidRewardNewBadgeFlag = (bool)headerData.reward_new_badge_flag;
			}
			
			if (SingletonBehaviour<DataHolder.GlobalData>.Instance.raidRewardNewBadgeFlag)
			{
				rewardBadge.SetActive(true);
			}
			else
			{
				rewardBadge.SetActive(false);
			}

		}

		/// <summary>
		/// Polling every frame keeps the BP bar in step with the status bar unit.
		/// </summary>
		private void Update()
		{
			this.UpdateBpData();
		}

		private void UpdateBpData()
		{
			var statusBarUnit = StatusBar.StatusBarUnit.statusBarUnit;
			// With no status bar unit the bar keeps its previous values.
			if (null == statusBarUnit)
			{
				return;
			}

			var battlePoint = statusBarUnit.GetCurrentBp();
			var maxBattlePoint = statusBarUnit.GetMaxBp();
			var battlePointRemainTime = statusBarUnit.GetBpRemainTime();

			this.bpBarController.SetBp(battlePoint, maxBattlePoint, battlePointRemainTime);
		}

		public void Show()
		{
			this.gameObject.SetActive(true);
		}
		
		public void Hide()
		{
			this.gameObject.SetActive(false);
		}
	}
}
