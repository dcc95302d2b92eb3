/*
 * Create loads the popup prefab, parents it under the given object or the scene's UIRoot, and sets
 * its panel depth. OpenRankingPopup activates it and sends the shared raid id. A reply that parses
 * is passed to SetData, which fills the own rank and point and rebuilds one cell per ranker.
 * cellList carries the cells from one reply to the next, so that each rebuild can remove the old
 * ones first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EventRaidHeader
{
	/// <summary>
	/// ランキングポップアップ. Each opening asks raid_ranking_api for the current raid and lists
	/// the rankers with the player's own rank on top. The close button hides it for reuse.
	/// </summary>
	public class EventRaidRankingPopup : AttachUnitChildBehaviour
	{
		/// <summary>
		/// Name given to the instantiated object in the hierarchy.
		/// </summary>
		private const string PREFAB_NAME = "EventRaidRankingPopup";

		/// <summary>プレハブ</summary>
		private const string PREFAB_PATH = "EventRaidRankingPopup";

		private const string RANKING_API = "raid_ranking_api";

		/// <summary>Drawn above the header (99) and the status view (98).</summary>
		private const int PANEL_DEPTH = 100;

		#region Inspectorで設定するオブジェクト
		[Header("Self")]
		[SerializeField]
		private UILabel selfRankingLabel;

		[SerializeField]
		private UILabel selfPointLabel;

		[Header("List")]
		[SerializeField]
		private UIScrollView scrollView;

		[SerializeField]
		private UIGrid rankingGrid;

		/// <summary>1人分のPrefab（Label_Rank, Label_UserName, Label_Point を持つ）</summary>
		[SerializeField]
		private GameObject rankingCellPrefab;

		[Header("Button")]
		[SerializeField]
		private UIButton closeButton;
		#endregion

		/// <summary>
		/// Cells made by the last SetData; they are destroyed and the list cleared before each
		/// rebuild, so rows never pile up across openings.
		/// </summary>
		private readonly List<GameObject> cellList = new List<GameObject>();

		public static EventRaidRankingPopup Create(GameObject parentObj = null)
		{
			// プレハブを読み込み
			var prefab = (GameObject)Resources.Load(PREFAB_PATH);
			var instance = SingletonBehaviour<InstatiateController>.Instance.Instantiate(prefab);
			instance.name = PREFAB_NAME;

			// 親が指定されていなければ一番上に表示
			if (null == parentObj) {
				var uiRoot = FindObjectOfType<UIRoot>();
				if (null != uiRoot) {
					parentObj = uiRoot.gameObject;
				}
			}
			instance.transform.parent = parentObj.transform;
			// Setting the parent keeps the world transform, so local scale is reset to one to take
			// on the parent's scale.
			instance.transform.localScale = Vector3.one;

			var panel = instance.GetComponent<UIPanel>();
			panel.depth = PANEL_DEPTH;

			// スクリプトを取得して返す
			var controller = instance.GetComponent<EventRaidRankingPopup>();
			return controller;
		}

		private void Awake()
		{
			// Set replaces any earlier onClick delegates, so the button runs only this hide
			// handler.
			EventDelegate.Set(this.closeButton.onClick, () =>
			{
				this.gameObject.SetActive(false);
			});
		}

		public void OpenRankingPopup()
		{
			this.gameObject.SetActive(true);

			// The raid id is read at each opening, so a change in the shared raid id is picked up
			// the next time the popup opens.
			var requestData = new EventRaidRankingRequestData(EventRaidTop.EventRaidTopSharedData.Instance.raidId);
			DoRequest(RANKING_API, requestData, (response) =>
			{
				var responseData = TryGetJsonToObject<EventRaidRankingResponseData>(response.data);
				// A reply that fails to parse leaves the previous labels and cells as they were.
				if (responseData == null)
				{
					return;
				}
				this.SetData(responseData);
			});
		}

		private void SetData(EventRaidRankingResponseData responseData)
		{
			var textController = SingletonBehaviour<ExternalTextController>.Instance;

			// The own rank uses the same template as each row's rank, formatted with self_ranking
			// in place of ranking_position.
			this.selfRankingLabel.text = string.Format(textController.GetText("eventraid_ranking_template_rank"), responseData.self_ranking);
			this.selfPointLabel.text = responseData.self_raid_point.ToString();

			foreach (var cell in this.cellList)
			{
				// Destroy only takes effect at the end of the frame, so each cell is detached
				// first; this keeps Reposition below from laying out cells that are about to be
				// removed.
				cell.transform.parent = null;
				Destroy(cell);
			}
			this.cellList.Clear();

			// A null ranking_info leaves the list empty, while the own rank and point are still
			// shown.
			if (responseData.ranking_info != null)
			{
				foreach (var ranker in responseData.ranking_info)
				{
					var cell = NGUITools.AddChild(this.rankingGrid.gameObject, this.rankingCellPrefab);
					cell.name = "Rank_" + ranker.ranking_position;
					// Transform.Find without a path looks only at direct children, so the cell
					// prefab must hold Label_Rank, Label_UserName and Label_Point at its top
					// level.
					cell.transform.Find("Label_Rank").GetComponent<UILabel>().text = string.Format(textController.GetText("eventraid_ranking_template_rank"), ranker.ranking_position);
					cell.transform.Find("Label_UserName").GetComponent<UILabel>().text = ranker.user_name;
					cell.transform.Find("Label_Point").GetComponent<UILabel>().text = ranker.raid_point.ToString();
					this.cellList.Add(cell);
				}
			}

			// Reposition lays out the new cells first, then ResetPosition moves the scroll view
			// back to its start.
			this.rankingGrid.Reposition();
			this.scrollView.ResetPosition();
		}
	}

	/// <summary>
	/// ランキング 送信データ.
	/// </summary>
	public class EventRaidRankingRequestData
	{
		public long raid_id;

		public EventRaidRankingRequestData(long raidId)
		{
			raid_id = raidId;
		}
	}

	/// <summary>
	/// ランキング 受信データ.
	/// </summary>
	public class EventRaidRankingResponseData
	{
		public int self_ranking;
		public int self_raid_point;
		public List<EventRaidRankingInfo> ranking_info;
	}

	/// <summary>
	/// ランキングの1人分.
	/// </summary>
	public class EventRaidRankingInfo
	{
		public int ranking_position;
		public string user_name;
		public int raid_point;
	}
}
