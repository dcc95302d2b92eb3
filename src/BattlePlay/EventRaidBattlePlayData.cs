using System.Collections.Generic;

namespace BattlePlay
{
	/// <summary>
	/// result_info of a crystal raid battle reply. Points of zero or less are shown with the zero
	/// text by the result screen.
	/// </summary>
	public class EventRaidResultDisplayInfo
	{
		public int result;
		public string enemy_name;
		public int attack_damage;
		public int get_damage_point;
		public int get_invent_point;
		public int get_crush_point;
		public int get_last_attack_point;
		public int get_mvp_point;
		public int get_special_crush_point;
		public int total_get_raid_point;
		public int exp;
		public long area_id;
		public string area_title;
		public List<GetRewordList> reward_list;
	}

	/// <summary>
	/// friend_info of a crystal raid battle reply: one helping player.
	/// </summary>
	public class EventRaidFriendInfo
	{
	}

	/// <summary>
	/// encount_enemy_info of a crystal raid battle reply: the rare boss met.
	/// </summary>
	public class EventRaidRareBossInfo
	{
	}

	/// <summary>
	/// drop_reward_info of a crystal raid battle reply: one treasure box reward.
	/// </summary>
	public class EventDropRewordInfo
	{
	}
}
