/*
 * Drives the raid header: a title image chosen by screen type, a back button and a ranking button.
 * Create builds and parents the prefab at a panel depth. Awake binds both buttons and hides
 * ranking until SetData enables it from is_ranking_display. SetTitle loads the image whose address
 * comes from external text.
 */
using UnityEngine;
using System;
using LitJson;

namespace EventRaidHeader
{
	/// <summary>
	/// ヘッダー共通
	/// </summary>
	public class EventRaidHeaderView : AttachUnitChildBehaviour
	{
		private const string PREFAB_NAME = "EventRaidHeaderView";

		/// <summary>プレハブ</summary>
		private const string PREFAB_PATH = "EventRaidHeaderView";
		
		/// <summary>
		/// タイトルの種類
		/// </summary>
		public enum TitleType
		{
			///<summary>イベントTOP</summary>
			EVENT_TOP,
			///<summary>イベント説明・交換所</summary>
			EVENT_OFFER,
		}
		
		#region Inspectorで設定するオブジェクト
		
		#region タイトル
		[SerializeField, Header("Title")]
		private UITexture titleTexture;
		#endregion
		
		#region ボタン
		
		[Header("Buttons")]
		[SerializeField]
		private UIButton backButton;
		
		[SerializeField]
		private UIButton rankingButton;
		#endregion

		#endregion

		private EventRaidRankingPopup ranking = null;

		public static EventRaidHeaderView Create(GameObject parentObj = null, int panelDepth = 99)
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

			// スクリプトを取得, 値をセットして返す
			var controller = instance.GetComponent<EventRaidHeaderView>();
			return controller;
		}

		/// <summary>
		/// Set by callers to take over the back button; when left null, back returns to the raid
		/// top scene.
		/// </summary>
		public System.Action OnTapBackButton { private get; set; }

		/// <summary>
		/// ただのイベント共通関係
		/// </summary>
		private void Awake ()
		{
			// バックボタンの設定
			EventDelegate.Set (backButton.onClick, () => 
			{
				// 指定したコールバックがあれば、それを優先して処理
				if (null != OnTapBackButton) {
					OnTapBackButton ();
				} else {
					this.ParentUnit.Controller.GotoScene (SceneNameType.EVENT_RAID_TOP, null, true, SceneTransition.FadeAnimationType.FADE_BLACK);
				}
			});
			
			EventDelegate.Set (rankingButton.onClick, () => 
			{
				// The ranking popup is created once under the parent unit's base panel and reused
				// on later taps.
				if (null == this.ranking) {
					this.ranking = EventRaidRankingPopup.Create (this.ParentUnit.BaseUiPanel.gameObject);
				}
				
				this.ranking.OpenRankingPopup ();
			});

			// Ranking stays hidden until SetData reports is_ranking_display.
			this.rankingButton.gameObject.SetActive (false);
		}

		public void SetData (EventRaidHeaderEntity headerData)
		{
			if (null == headerData) {
				return;
			}
			// Called with a null entity, SetData leaves the button's visibility unchanged.
			this.rankingButton.gameObject.SetActive (headerData.is_ranking_display);
		}

		public void SetTitle(TitleType type)
		{
			var titleUrl = "";
			
			switch (type)
			{
			case TitleType.EVENT_OFFER:
				titleUrl = SingletonBehaviour<ExternalTextController>.Instance.GetText("eventraid_header_title_offer_image");
				break;
			case TitleType.EVENT_TOP:
			// Any type other than EVENT_OFFER falls through to the top image.
			default:
				titleUrl = SingletonBehaviour<ExternalTextController>.Instance.GetText("eventraid_header_title_top_image");
				break;
			}
			
			// An empty text result skips loading, so the texture keeps its previous image.
			if (!string.IsNullOrEmpty(titleUrl))
			{
				SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(titleTexture, titleUrl);
			}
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
