/*
 * Holds two static classes of string constants: reward type names, and image names for battle
 * results and boss top titles. Nothing is computed; each is a literal.
 */
using UnityEngine;

namespace BattleConfig
{
	public static class CommonConst
	{

		/// <summary>
		/// All four reward names are lowercase single words.
		/// </summary>
		public const string REWARD_TYPE_ITEM		="item";
		public const string REWARD_TYPE_CARD		="card";
		public const string REWARD_TYPE_ACCESSORY	="accessory";
		public const string REWARD_TYPE_CRAFT		="craft";

	}

	public static class ImageConst
	{
		public const string RESULTIMAGE_CLEAR=  "object_char_result_clear";
		public const string RESULTIMAGE_WIN = "object_char_result_win";
		public const string RESULTIMAGE_LOSE = "object_char_result_lose";
		public const string RESULTIMAGE_LEVELUP_BG = "bg_battle_result_member_lv_up_wr";
		public const string RESULTIMAGE_POWERUP_BG = "bg_battle_result_member_wr";
		public const string STORY_BOSS_TOP_TITLE = "object_char_boss_battle";
		public const string GUERRILLA_BOSS_TOP_TITLE = "object_char_special_battle";

	}
}
