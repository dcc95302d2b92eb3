using System.Collections.Generic;

namespace BattlePlay
{
	/// <summary>
	/// Reply of a battle play API. LitJson maps JSON keys onto these field names, so a field keeps
	/// the name the server sends. battle_info is the battle report that the playback steps are built
	/// from; the rest feeds the result screens.
	/// </summary>
	public class BattlePlayResponseData
	{
		public List<BattleInfo> battle_info;
		public TurmCheck turm_check;
		public PerformEffectsFlagData perform_effects_flag_data;
		public List<FirstClearedRewordInfo> first_cleared_reword_info;
		public List<EventRewordInfo> event_reword_info;
		public LevelUpInfo level_up_info;
		public BattleClassUpInfo battle_class_up_info;
		public ResultDisplayInfo result_display_info;
		public StoryInfo story_info;
		public DataHolder.FriendEntity friend_request_info;
		public List<MemberGrowthData> member_growth_data;
		public DisplayCardInfo display_card_info;
		public string next_transit_scene;
		public string next_webview_url;
		public string return_transit_scene;

		// クリスタルレイドの結果（型はEventRaidBattleのもの）
		public EventRaidBattle.EventRaidResultDisplayInfo result_info;
		public List<EventRaidBattle.EventRaidFriendInfo> friend_info;
		public EventRaidBattle.EventRaidRareBossInfo encount_enemy_info;
		public List<EventRaidBattle.EventDropRewordInfo> drop_reward_info;
	}

	/// <summary>
	/// Outcome of the server's turn check. turm_result false stops a guerrilla or raid battle with
	/// err_string as the message.
	/// </summary>
	public class TurmCheck
	{
		public bool turm_result;
		public string err_string;
	}

	/// <summary>
	/// One battle of the report, made of phases in play order.
	/// </summary>
	public class BattleInfo
	{
		public List<PhaseContent> phase_content;
	}

	/// <summary>
	/// turn_type is one of the BattleAnimationConst keys ("deck_appear", "battle_start", the five
	/// skill keys, "battle" or "result").
	/// </summary>
	public class PhaseContent
	{
		public string turn_type;
		public TurnContent turn_content;
	}

	public class TurnContent
	{
		// deck_appear
		public DeckThumbnailInfo self_deck_thumbnail_info;
		public DeckThumbnailInfo enemy_deck_thumbnail_info;
		public string battle_bg_prefab;
		public string skill_prefab;
		// battle_start
		public DeckInfo self_deck_info;
		public DeckInfo enemy_deck_info;
		public string battle_header_prefab;
		// skills
		public SkillList skill_list;
		// battle
		public int turn_number;
		public bool final_turn_flag;
		public List<DetailInfo> detail_info;
		// result
		public ResultList result_list;
	}

	/// <summary>
	/// The decks shown in the VS step.
	/// </summary>
	public class DeckThumbnailInfo
	{
		public string user_name;
		public string deck_name;
		public int level;
		public List<DeckThumbnail> deck_info;
	}

	public class DeckThumbnail
	{
		/// <summary>0 is the leader, 1 to 4 the members; card_id 0 is an empty slot.</summary>
		public int card_position;
		public int card_id;
		public int type;
	}

	/// <summary>
	/// A deck as the battle starts: its HP and its leader.
	/// </summary>
	public class DeckInfo
	{
		public string deck_name;
		public int leader_card_id;
		public int type;
		public int hp;
		public int max_hp;
	}

	/// <summary>
	/// One action inside a turn; type is one of the BATTLE_MAIN_* keys.
	/// </summary>
	public class DetailInfo
	{
		public string type;
		public SkillList skill_list;
		public SkillMarkDownList skill_mark_down_list;
		public SelfAttackList self_attack_list;
		public EnemyCardAttack enemy_card_attack;
	}

	/// <summary>
	/// A skill being used. side is "self" or "enemy" (the team that uses it). skill_type is "up",
	/// "down" or "attack". attack_list is present when the skill deals damage.
	/// </summary>
	public class SkillList
	{
		public string side;
		public int card_id;
		public int type;
		public string skill_name_header;
		public string skill_name;
		public string skill_detail;
		public string skill_type;
		public List<SkillMark> skill_mark_list;
		public SkillAttackList attack_list;
	}

	/// <summary>
	/// A status mark switched on or off. target is "self" or "enemy"; mark is one of the
	/// SKILL_MARK_TYPE_* keys.
	/// </summary>
	public class SkillMark
	{
		public string target;
		public string mark;
		public bool enable;
	}

	/// <summary>
	/// One hit. target is the team hit ("self" or "enemy"); attack_type is "Weak", "Normal" or
	/// "Regist". The HP values are the hit team's before and after the hit.
	/// </summary>
	public class AttackData
	{
		public string target;
		public int card_id;
		public int damage;
		public bool critical_flag;
		public bool miss_flag;
		public string attack_type;
		public int before_hp;
		public int after_hp;
		public int max_hp;
	}

	public class SkillAttackList : AttackData
	{
	}

	/// <summary>
	/// Own card attacking; it hits the enemy team.
	/// </summary>
	public class SelfAttackList : AttackData
	{
	}

	/// <summary>
	/// Enemy card attacking; it hits the own team.
	/// </summary>
	public class EnemyCardAttack : AttackData
	{
	}

	/// <summary>
	/// Marks cancelled by a skill that was made invalid.
	/// </summary>
	public class SkillMarkDownList
	{
		public string target;
		public int card_id;
		public List<SkillMark> skill_mark_list;
	}

	/// <summary>
	/// End of the battle. result 1 is a win (clear for bosses), 2 a loss.
	/// </summary>
	public class ResultList
	{
		public int result;
		public int self_hp;
		public int self_max_hp;
		public int enemy_hp;
		public int enemy_max_hp;
	}

	public class PerformEffectsFlagData
	{
		public bool get_first_clear_reword_flag;
		public bool get_event_reword_flag;
		public bool up_level_flag;
		public bool up_class_flag;
		public bool member_growth_flag;
		public bool can_be_friend_flag;
		public bool boss_battle_flag;
		public bool rare_boss_flag;
		public bool drop_reward_flag;
	}

	public class FirstClearedRewordInfo
	{
		public string item_type;
		public int card_id;
		public int accessory_id;
		public string item_name;
		public string item_thumbnail_image_file_name;
	}

	public class EventRewordInfo
	{
		public string item_type;
		public int card_id;
		public int accessory_id;
		public string item_name;
		public string item_thumbnail_image_file_name;
	}

	/// <summary>
	/// A reward. item_type is "item", "card", "accessory" or "craft"; collect_id 0 means no owned
	/// card, so no battle_options entry.
	/// </summary>
	public class GetRewordList
	{
		public string item_type;
		public int card_id;
		public int collect_id;
		public int accessory_id;
		public string item_name;
		public string thumbnail_image_file_name;
		public string chara_comment;
		public string reward_title;
	}

	/// <summary>
	/// Player rank values after the battle; each *_rise_number is the gain, so the old value is the
	/// new one minus the rise.
	/// </summary>
	public class LevelUpInfo
	{
		public int before_change_experience;
		public int before_change_next_rank_experience;
		public int level_number;
		public int level_rise_number;
		public int deck_cost_number;
		public int deck_cost_rise_number;
		public int deck_num_number;
		public int deck_num_rise_number;
		public int card_count_max;
		public int card_count_rise_number;
		public int friend_number;
		public int friend_rise_number;
		public List<GetRewordList> reward_list;
	}

	public class BattleClassUpInfo
	{
		public string before_class;
		public string after_class;
		public List<GetRewordList> reward_list;
	}

	/// <summary>
	/// What the result screens show. The class and story point values are those of the girls
	/// battle result.
	/// </summary>
	public class ResultDisplayInfo
	{
		public int result;
		public string battle_name;
		public int get_appli_point;
		public int get_gacha_point;
		public int get_mission_point;
		public int get_experience;
		public List<GetRewordList> get_reward_list;
		// おまかせ選挙バトル
		public string battle_class;
		public string next_class_condition;
		public string next_class_win_count;
		public bool class_max_flag;
		public int get_story_point;
		public int story_point_now;
		public int story_point_to_open;
	}

	public class StoryInfo
	{
		public long chapter_id;
		public long spot_id;
	}

	/// <summary>
	/// One member card after the battle: its values and what they gained.
	/// </summary>
	public class MemberGrowthData
	{
		public int card_id;
		public bool level_up_flag;
		public int level;
		public int max_level;
		public int hp;
		public int hp_add;
		public int pow;
		public int pow_add;
		public int tec;
		public int tec_add;
		public int spd;
		public int spd_add;
		public int exp;
		public int max_exp;
		public int exp_add;
	}

	/// <summary>
	/// The character shown on the girls battle result with her comment.
	/// </summary>
	public class DisplayCardInfo
	{
		public int m_card_item_id;
		public string comment;
	}
}
