/*
 * Collects battle constants in several static classes and enums within one namespace: API name
 * strings, screen-state enums, string keys for battle kinds and JSON fields, deck slot and
 * attribute numbers, and resource paths for prefabs. Every class holds only const members, so they
 * share no state and need no setup or call order.
 */
using UnityEngine;

namespace BattleConfig
{
	/// <summary>
	/// Each value ends in _api; boss, guerrilla and girls each have a list name and a play name,
	/// while training and raid boss have only a play name.
	/// </summary>
	public static class ApiConst
	{
		public const string API_BATTLE_BOSS_LIST = "battle_boss_list_api";
		public const string API_BATTLE_GUERRILA_BOSS_LIST = "battle_guerrilla_list_api";
		public const string API_BATTLE_TRAINING_PLAY = "battle_training_play_api";
		public const string API_BATTLE_BOSS_PLAY = "battle_boss_play_api";
		public const string API_BATTLE_GUERRILA_BOSS_PLAY = "battle_guerrilla_play_api";
		public const string API_EVENT_RAID_BOSS_PLAY = "raid_boss_play_api";
		public const string API_BATTLE_GIRLS_LIST = "battle_girls_list_api";
		public const string API_BATTLE_GIRLS_PLAY = "battle_girls_play_api";
	}


	//実行中の画面遷移種類
	public enum NowBattleType
	{
		/// <summary>
		/// TOP through EVENT_RAIDBOSS are 0 to 4 here and in BattlePlayType, but from 5 on the two
		/// enums name different states, so a numeric cast between them matches only for those first
		/// five.
		/// </summary>
		TOP,
		BOSS,
		GUERRILLBOSS,
		GIRLS,
		EVENT_RAIDBOSS,
		HISTORY,
		TURTRIAL,
		RESULT,
		GIRLS_RESULT,
		EVENT_RESULT
	}
	/// <summary>
	/// Values run 0 to 9 in declared order; BATTLE_HISTORY is last at 9, whereas HISTORY is 5 in
	/// NowBattleType.
	/// </summary>
	public enum BattlePlayType
	{
		TOP,
		BOSS,
		GUERRILLBOSS,
		GIRLS,
		EVENT_RAIDBOSS,
		BATTLE_PLAY,
		BATTLE_RESULT,
		GIRLS_BATTLE_RESULT,
		EVENT_RESULT,
		BATTLE_HISTORY
	}

	/// <summary>
	/// The first ten values are battle-kind keys; from JSON_KEY_CHAPTER_ID on they are field names
	/// in lower snake case, except battleType.
	/// </summary>
	public static class KeyConst
	{
		public const string BATTLE_TRAINING 	= "Training";
		public const string BATTLE_STORY 		= "StoryBoss";
		public const string BATTLE_GUERRILLA 	= "GuerrillaBoss";
		public const string BATTLE_GIRLS 		= "GirlsBattle";
		public const string BATTLE_RESULT		= "Result";
		public const string BATTLE_GIRLS_RESULT		= "GirlsResult";
		public const string BATTLE_EVENT_RAID	= "EventRaid";
		public const string BATTLE_EVENT_RESULT = "EventResult";
		public const string BATTLE_PLAY			= "BattlePlay";
		public const string EVENT_RAID_TOP		= "EventRaidTop";

		public const string JSON_KEY_CHAPTER_ID = "chapter_id";
		public const string JSON_KEY_SPOT_ID = "spot_id";
		public const string JSON_KEY_BATTLE_TYPE = "type";
		public const string JSON_KEY_BATTLE_PLAY_TYPE = "battleType";
		public const string JSON_KEY_BOSS_STRENGTH_ID = "boss_strength_id";
		public const string JSON_KEY_BOSS_BATTLE_ID = "boss_battle_id";
	}

	public static class DeckConst {
		//ポジションID
		public const int LEADER_POSITION = 0;
		/// <summary>
		/// Position 0 is the leader and 1 to 4 are members, giving five slots numbered 0 to 4.
		/// </summary>
		public const int MEMBER_POSITION_1 = 1;
		public const int MEMBER_POSITION_2 = 2;
		public const int MEMBER_POSITION_3 = 3;
		public const int MEMBER_POSITION_4 = 4;

		//属性によって取得スプライトを変える。
		public const int RUBY 		= 1;
		/// <summary>
		/// Attribute codes run 1 to 3, with nothing at 0.
		/// </summary>
		public const int SAPPHIRE 	= 2;
		public const int EMERALD 	= 3;

		//Front...DeckInfoのページ表示
		public enum DisplayDeckType
		{
			LEADER,
			DECK
		}

		//Short...サポート情報Long...対戦情報
		public enum DeckSizeType
		{
			SHORT,
			LONG
		}
	}

	/// <summary>
	/// Paths are slash-separated with a PhasePrefabs or PartsPrefabs root; the GAME_ group below
	/// sits under PartsPrefabs/Direction.
	/// </summary>
	public static class PrefabConst
	{
		public const string BATTLE_TOP_PATH = "PhasePrefabs/GirlsBattleTopUnit";
		public const string GIRLS_SELECT_PATH = "PhasePrefabs/GirlsBattleSelectUnit";
		public const string TRAINING_MANAGER_PATH = "PhasePrefabs/TrainingManager";
		public const string GIRLS_TOP_PATH = "";
		public const string EVENT_TOP_PATH = "";
		public const string BATTLE_GAME_PATH = "PhasePrefabs/BattleGameUnit";
		public const string BATTLE_RESULT_PATH = "PhasePrefabs/BattleResultUnit";
		public const string GIRLS_BATTLE_RESULT_PATH = "PhasePrefabs/GirlsBattleResultUnit";
		public const string EVENT_RAID_RESULT_PATH = "PhasePrefabs/EventRaidBossResultUnit";
		public const string BATTLE_HISTORY_PATH = "PhasePrefabs/BattleHistoryUnit";
		public const string BATTLE_STORY_BOSS_PATH = "PhasePrefabs/StoryBossTopUnit";
		public const string SPECIAL_BATTLE_PATH = "PartsPrefabs/Special_Battle_Panel";
		public const string TRAINING_TOP_PATH = "PhasePrefabs/TrainingTopUnit";
		public const string BATTLE_SELF_DECK_PATH = "PartsPrefabs/Deck/SelfDeck";
		public const string BATTLE_ANIMATION_PATH = "PhasePrefabs/UnitBattlePrototypeUnit";
		public const string POPUP_STAMINA = "PartsPrefabs/StaminaErrorPopup";
		public const string POPUP_FEVER = "PartsPrefabs/FeverPopup";
		public const string STATUS_BOARD = "PartsPrefabs/Status_Board";

		//// ゲーム画面系のオブジェクト
		public const string GAME_BATTLE = "PartsPrefabs/Direction/UnitBattle";	
		public const string GAME_TEAM_BOSS = "PartsPrefabs/Direction/UnitTeamBoss";
		public const string GAME_TEAM_ENEMY = "PartsPrefabs/Direction/UnitTeamEnemy";
		public const string GAME_TEAM_USER = "PartsPrefabs/Direction/UnitTeamPlayer";
		public const string GAME_VS = "PartsPrefabs/Direction/UnitVS";

		public const string ENEMY_DECK_PATH  = "PartsPrefabs/Deck/EnemyInfo";

		public const string SUPPORT_DECK_PATH  = "PartsPrefabs/Deck/SuppoterInfo";
	}

	/// <summary>
	/// SELF is 0, ENEMY 1 and SUPPORT 2; SELF is the default of an unset field of this type.
	/// </summary>
	public enum userType{
		SELF,
		ENEMY,
		SUPPORT
	}
}
