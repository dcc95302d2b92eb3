using System.Collections.Generic;
using BattlePointRecovery;

namespace EventRaidHeader
{
	/// <summary>
	/// イベントヘッダーの情報たち
	/// #Assets/AssetBundles/Download/StandardAsset/Prefabs/eventlimited/EventRaidTopObject.prefab
	/// で
	/// #Assets/AssetBundles/Download/StandardAsset/Prefabs/eventlimited/EventRaidHeaderView.prefab
	/// </summary>
	public class EventRaidHeaderEntity
	{
		/// <summary>
		/// The values are explicit. Changing a number changes which state that value means.
		/// </summary>
		public enum OpenStatusType
		{
			NONE = 0,  //初期（バトルとかはできますが・・・）
			OPEN = 1,  //レイド進行中
			CLOSED_PARTIAL = 2, //AP回復ボタン表示なしでログインのみ
			CLOSED_ALL = 3, //AP回復ボタン表示・エリア情報表示なしでログインのみ
		}
		/// <summary>
		/// (現在開催中の）エリア名
		/// </summary>
		public string area_name;
		
		/// <summary>
		/// (次に受け取れる）エリア報酬情報
		/// </summary>
		public string next_area_reward;
		
		/// <summary>
		/// 報酬受け取りボタンのnewタグuser_infoからのユーザー情報からくる専用の情報。
		/// JSONには含んでは行けません
		/// </summary>
		public bool? reward_new_badge_flag;
		
		/// <summary>
		/// 累計スコア
		/// </summary>
		public int total_raid_point;

		/// <summary>
		/// マイルーム経由のイベント累計スコア
		/// </summary>
		public int total_mate_raid_point;
		
		/// <summary>
		/// 累計ポイント
		/// </summary>
		public int raid_point;
		
		/// <summary>
		/// 回復アイテム
		/// </summary>
		public int bp_recovery_drink;
		
		/// <summary>
		/// ランキング
		/// </summary>
		public int ranking;
		
		/// <summary>
		/// ランキングを表示するかどうか
		/// </summary>
		public bool is_ranking_display;
		
		/// <summary>
		/// (次に受け取れる）ポイント報酬情報
		/// </summary>
		public EventRaidNextRewardEntity next_raid_point_reward;
		
		/// <summary>
		/// 早期報酬情報
		/// </summary>
		public EventRaidEarlyClearRewardEntity early_clear_reward;
		
		/// <summary>
		/// 背景画像
		/// </summary>
		public string bg_image_file_name;

		#region ポップアップ表示に必要
		/// <summary>
		/// 仕様書からRecoveryItemListクラスへ移行
		/// </summary>
		public List<RecoveryItemList> recovery_count;
		
		/// <summary>
		/// 仕様書からcrystal_categoryクラスへ移行
		/// </summary>
		public int recovery_crystal_category_id;
		
		/// <summary>
		/// selfDeckIdの移行届け先（ポップアップ画面ではレスポンスで受け取っている）
		/// </summary>
		public int self_deck_id;
		#endregion
		
		/// <summary>
		/// 呼び名
		/// </summary>
		public string point_name;

		/// <summary>
		/// 開催状態
		/// </summary>
		public OpenStatusType raid_open_status;
	}

	/// <summary>
	/// A null instance means no next point reward, and the header label is then cleared.
	/// </summary>
	public class EventRaidNextRewardEntity
	{
		/// <summary>
		/// 次のポイント報酬
		/// </summary>
		public int necessary_raid_point;
		
		/// <summary>
		/// 報酬名
		/// </summary>
		public string reward_name;
	}
	
	/// <summary>
	/// Shown only when display_flag is true and the caller passes showEarlyReward.
	/// early_clear_limit_time is passed to the countdown as remaining seconds.
	/// </summary>
	public class EventRaidEarlyClearRewardEntity
	{
		/// <summary>
		/// 表示の有無
		/// </summary>
		public bool display_flag;
		
		/// <summary>
		/// 早期報酬の制限時間
		/// </summary>
		public int early_clear_limit_time;
		
		/// <summary>
		/// 早期報酬獲得の必要ポイント
		/// </summary>
		public int necessary_raid_point;
	}
}
