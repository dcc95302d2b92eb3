/*
 * Names the strings used for battle playback as constants in one static class. The animation-frame
 * region holds animation names. The deck-owner region holds side tags, skill types, status-icon
 * names and attack results. A nested enum follows. Nothing is computed; callers pass these
 * literals where an exact name is expected.
 */
namespace BattleConfig
{
	//// バトルのアニメーション再生で使用するアニメーションキー([値]はUnityのアニメ編集で登録してアニメ名。)
	public static class BattleAnimationConst
	{
		#region animationFrame

		//// アニメーション番号
		public const string BATTLE_VS = "deck_appear";
		public const string BATTLE_START = "battle_start";
		////前衛の作動
		public const string BATTLE_SELF_LEADER_SKILL = "self_leader_skill";
		////後衛の作動
		public const string BATTLE_SELF_DECK_SKILL = "self_deck_skill";
		////援護
		public const string BATTLE_FRIEND_SKILL = "self_friend_skill";
		////相手前衛の作動
		public const string BATTLE_ENEMY_LEADER_SKILL = "enemy_leader_skill";
		////相手後衛の作動
		public const string BATTLE_ENEMY_DECK_SKILL = "enemy_deck_skill";
		/// <summary>
		/// BATTLE_MAIN is the bare "battle" name; the constants after it carry a BATTLE_MAIN_
		/// prefix in their identifiers but not in their values.
		/// </summary>
		public const string BATTLE_MAIN = "battle";
		////援護と行動
		public const string BATTLE_MAIN_FRIEND_ATTACK = "self_friend_attack";
		////物理特効
		public const string BATTLE_MAIN_SELF_VALID_CARD_SKILL = "self_valid_card_skill";
		////自分の行動
		public const string BATTLE_MAIN_SELF_CARD_SKILL = "self_card_skill";
		////相手の行動
		public const string BATTLE_MAIN_ENEMY_CARD_SKILL = "enemy_card_skill";
		////自分の攻撃
		public const string BATTLE_MAIN_SELF_CARD_ATTACK = "self_card_attack";
		////相手の攻撃
		public const string BATTLE_MAIN_ENEMY_CARD_ATTACK = "enemy_card_attack";
		////リザルト
		public const string BATTLE_MAIN_RESULT = "result";


		/// <summary>
		/// Unlike the animation names above, these two hold slash-separated paths; they differ only
		/// in the first segment, BGFront versus BGFrontRoot.
		/// </summary>
		public const string BUTTON_VS_SKIP = "BGFront/Skip";
		public const string BUTTON_SKIP = "BGFrontRoot/Skip";

		#endregion animationFrame

		#region deckOwner

		////誰の行動か
		public const string TARGET_SELF = "self";
		public const string TARGET_ENEMY = "enemy";

		////誰かのmainAction
		public const string SKILL_TYPE_UP = "up";
		public const string SKILL_TYPE_DOWN = "down";
		public const string SKILL_TYPE_ATTACK = "attack";


		//// 行動中のステータスアイコン
		public const string SKILL_MARK_TYPE_POWER_UP = "power_up";
		public const string SKILL_MARK_TYPE_POWER_DOWN = "power_down";
		public const string SKILL_MARK_TYPE_AVOID_UP = "avoid_up";
		public const string SKILL_MARK_TYPE_AVOID_DOWN = "avoid_down";
		public const string SKILL_MARK_TYPE_CRITICAL_UP = "critical_up";
		public const string SKILL_MARK_TYPE_CRITICAL_DOWN = "critical_down";
		public const string SKILL_MARK_TYPE_SKILL_PROBABLITY_UP = "skill_probability_up";
		public const string SKILL_MARK_TYPE_SKILL_PROBABLITY_DOWN = "skill_probability_down";

		//// 行動攻撃
		public const string ATTACK_TYPE_REGIST = "Regist";
		public const string ATTACK_TYPE_WEAK = "Weak";
		public const string ATTACK_TYPE_NORMAL = "Normal";

		#endregion deckOwner

		/// <summary>
		/// Members take implicit values typeVS 0, typePvp 1 and typeBoss 2, and typeVS is the
		/// default of an unset field of this type.
		/// </summary>
		public enum settingType{
			typeVS,
			typePvp,
			typeBoss
		}
	}
}
