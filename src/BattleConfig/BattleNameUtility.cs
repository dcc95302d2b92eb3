/*
 * Keeps a per-battle table that maps each BattlePlayType to three strings taken from external
 * text: a scene key, a battle-type key and an enemy-type suffix. SetBattlePlayName rebuilds the
 * table from the current battle type and enemy type. The three Get...Name lookups then read one
 * column of the matching row. The four static lists are parallel, so a row sits at the same index
 * in each, and the lists exist only after SetBattlePlayName has run.
 */
using System.Collections.Generic;

namespace BattleConfig
{
    /// <summary>
    /// バトルネーム管理汎用クラス
    /// </summary>
	public static class BattleNameUtility
	{
		/// <summary>
		/// Row keys of the table; IndexOf on this list selects the row in the other three lists.
		/// </summary>
		private static List<BattlePlayType> battlePlayType;

		private static List<string> sceneNames;

		private static List<string> typeNames;

		private static List<string> typeSubNames;

		public static void SetBattlePlayName (NowBattleType nowBattleType, int enemyType)
		{
			// All four lists are replaced on every call, so rows from the previous battle never
			// remain.
			battlePlayType = new List<BattlePlayType> ();
			sceneNames = new List<string> ();
			typeNames = new List<string> ();
			typeSubNames = new List<string> ();

			// battletype only feeds the rows from BATTLE_PLAY onward; the TOP, GIRLS, BOSS and
			// GUERRILLBOSS rows use fixed type keys whatever the current battle is.
			var battletype = GetNowPlayBattleName (nowBattleType);
			// Every row gets this same suffix.
			var battlesubType = GetNowPlayBattleSubName (enemyType);
            //通常ステージ・イベントステージ共通（TOP画面）
			AddScene (BattlePlayType.TOP,
				SingletonBehaviour<ExternalTextController>.Instance.GetText ("battle_bgm_key_name_top"),
				SingletonBehaviour<ExternalTextController>.Instance.GetText ("battle_bgm_key_name_training"),
				battlesubType);

            //通常ステージ・イベントステージ共通（おまかせ選挙バトル待機画面）
			AddScene (BattlePlayType.GIRLS,
				SingletonBehaviour<ExternalTextController>.Instance.GetText ("battle_bgm_key_name_top"),
				SingletonBehaviour<ExternalTextController>.Instance.GetText ("battle_bgm_key_name_training"),
				battlesubType);

            //通常ステージイベントステージ（本選バトル待機画面）
			AddScene (BattlePlayType.BOSS,
				SingletonBehaviour<ExternalTextController>.Instance.GetText ("battle_bgm_key_name_top"),
				SingletonBehaviour<ExternalTextController>.Instance.GetText ("battle_bgm_key_name_storyboss_normal"),
				battlesubType);
            //通常ステージイベントステージ（ゲリラ戦）
            AddScene (BattlePlayType.GUERRILLBOSS,
                SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_bgm_key_name_top"),
                SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_bgm_key_name_guerrillaboss"),
                battlesubType);

            //通常ステージ・イベントステージ共通（バトル中）
			AddScene (BattlePlayType.BATTLE_PLAY,
				SingletonBehaviour<ExternalTextController>.Instance.GetText ("battle_bgm_key_name_play"),
				battletype,
				battlesubType);

            //通常ステージ・イベントステージ共通（リザルト画面）
            AddScene (BattlePlayType.BATTLE_RESULT,
				SingletonBehaviour<ExternalTextController>.Instance.GetText ("battle_bgm_key_name_result"),
				battletype,
				battlesubType);

            //新規追加ステージ（バトル中）
            AddScene(BattlePlayType.EVENT_RAIDBOSS,
                SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_bgm_key_name_play"),
                battletype,
                battlesubType);

            //新規追加ステージ（リザルト画面）
            AddScene(BattlePlayType.EVENT_RESULT,
                SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_bgm_key_name_event_result"),
                battletype,
                battlesubType);

            //通常ステージ・イベントステージ共通（バトル履歴）
			AddScene (BattlePlayType.BATTLE_HISTORY,
				SingletonBehaviour<ExternalTextController>.Instance.GetText ("battle_bgm_key_name_history"),
				battletype,
				battlesubType);

            //通常ステージ・イベントステージ共通（おまかせ選挙バトルリザルト）
			AddScene (BattlePlayType.GIRLS_BATTLE_RESULT,
				SingletonBehaviour<ExternalTextController>.Instance.GetText ("battle_bgm_key_name_girls_result"),
				battletype,
				battlesubType);
		}

		/// <summary>
		/// Appends one row. The four Add calls must stay together to keep the lists aligned, and a
		/// type added twice is shadowed because lookups use the first match.
		/// </summary>
		public static void AddScene (BattlePlayType type, string name, string battleType, string battleSubType)
		{
			battlePlayType.Add (type);
			sceneNames.Add (name);
			typeNames.Add (battleType);
			typeSubNames.Add (battleSubType);
		}

		/// <summary>
		/// Maps the running battle type to its type key. BOSS, GUERRILLBOSS and EVENT_RAIDBOSS each
		/// have their own key, both GIRLS types share one, and any other type yields an empty
		/// string.
		/// </summary>
		public static string GetNowPlayBattleName (NowBattleType nowBattleType)
		{
			NowBattleType battle = nowBattleType;
			string battleName = string.Empty;
			switch (battle) {
			case NowBattleType.BOSS:
				battleName = SingletonBehaviour<ExternalTextController>.Instance.GetText ("battle_bgm_key_name_storyboss_normal");
				break;
			case NowBattleType.GUERRILLBOSS:
				battleName = SingletonBehaviour<ExternalTextController>.Instance.GetText ("battle_bgm_key_name_guerrillaboss");
				break;
            case NowBattleType.EVENT_RAIDBOSS:
                battleName = SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_bgm_key_name_raidboss");
				break;
			case NowBattleType.GIRLS:
			case NowBattleType.GIRLS_RESULT:
				battleName = SingletonBehaviour<ExternalTextController>.Instance.GetText ("battle_bgm_key_name_girls");
				break;
			default:
				break;
			}

			return battleName;
		}

		public static string GetNowPlayBattleSubName (int enemyType)
		{
			// For example, enemy type 3 gives "/enemy_type3".
			return string.Format ("/enemy_type{0}", enemyType);
		}


		public static string GetBattleSceneName (BattlePlayType battleType)
		{
			// Returns the scene key of the row for this type, or an empty string when the type has
			// no row.
			int index = battlePlayType.IndexOf (battleType);
			if (index != -1) {
				return sceneNames [index];
			}
			return string.Empty;
		}

		public static string GetBattleTypeName (BattlePlayType battleType)
		{
			// Same lookup as GetBattleSceneName, reading the battle-type column.
			int index = battlePlayType.IndexOf (battleType);
			if (index != -1) {
				return typeNames [index];
			}
			return string.Empty;
		}

		public static string GetBattleSubTypeName (BattlePlayType battleType)
		{
			// Same lookup, reading the enemy-suffix column.
			int index = battlePlayType.IndexOf (battleType);
			if (index != -1) {
				return typeSubNames [index];
			}
			return string.Empty;
		}
	}
}
