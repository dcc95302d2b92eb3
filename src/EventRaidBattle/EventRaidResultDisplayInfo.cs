using System.Collections.Generic;
using BattlePlay;

namespace EventRaidBattle
{
	/// <summary>
	/// レイドバトルリザルトの表示情報（result_info）. result 1 is a win.
	/// </summary>
	public class EventRaidResultDisplayInfo
	{
		/// <summary>バトル結果（1：勝利）</summary>
		public int result;

		/// <summary>研究員名</summary>
		public string enemy_name;

		/// <summary>バトル合計ダメージ</summary>
		public int attack_damage;

		/// <summary>ダメージボーナス</summary>
		public int get_damage_point;

		/// <summary>発見ボーナス</summary>
		public int get_invent_point;

		/// <summary>累計ダメージ達成ボーナス</summary>
		public int get_crush_point;

		/// <summary>撃破ボーナス</summary>
		public int get_last_attack_point;

		/// <summary>MVPボーナス</summary>
		public int get_mvp_point;

		/// <summary>特別撃破ポイント</summary>
		public int get_special_crush_point;

		/// <summary>総合獲得ポイント</summary>
		public int total_get_raid_point;

		/// <summary>獲得経験値</summary>
		public int exp;

		/// <summary>報酬一覧</summary>
		public List<GetRewordList> reward_list;

		/// <summary>エリア名</summary>
		public string area_title;

		/// <summary>エリアID（同じエリアでボスを探すとき）</summary>
		public long area_id;
	}

	/// <summary>
	/// ボス戦に参加した協力者（friend_info）.
	/// </summary>
	public class EventRaidFriendInfo
	{
		public string user_name;
		public long card_id;
		public int attack_damage;
	}

	/// <summary>
	/// バトル後に出現したレアボス（encount_enemy_info）.
	/// </summary>
	public class EventRaidRareBossInfo
	{
		public long enemy_user_id;
		public int enemy_type;
		public string enemy_name;
		public long card_id;
		public int level;
	}

	/// <summary>
	/// ドロップ報酬（drop_reward_info）. item_type is item, card, accessory or craft.
	/// </summary>
	public class EventDropRewordInfo
	{
		public string item_type;
		public long card_id;
		public long accessory_id;
		public string thumbnail_image_file_name;
		public string item_name;
		public int item_num;

		/// <summary>宝箱のレア度</summary>
		public int rare;
	}
}
