using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
	/// <summary>
	/// The battle scene with its list and play replies; JSON is written with ' for ".
	/// </summary>
	public abstract class BattleTest : GameTest, IDisposable
	{
		protected const string Top = "UI Root/BattleManager/parentObject/GirlsBattleTopUnit";
		protected const string Training = Top + "/TR_Panel/TrainingTopUnit";
		protected const string Boss = "UI Root/BattleManager/parentObject/StoryBossTopUnit";
		protected const string Select = "UI Root/BattleManager/parentObject/GirlsBattleSelectUnit";
		protected const string Game = "UI Root/BattleManager/parentObject/BattleGameUnit";
		protected const string Effect = Game + "/effectController";
		protected const string Result = "UI Root/BattleManager/parentObject/BattleResultUnit";
		protected const string GirlsResult = "UI Root/BattleManager/parentObject/GirlsBattleResultUnit";
		protected const string History = "UI Root/BattleManager/parentObject/BattleHistoryUnit";

		protected const string User = "{'tutorial':99,'battle_stamina':10,'battle_stamina_max':10,'level':12}";

		/// <summary>
		/// Unloads the scene as leaving it would (OnDisable, OnDestroy) before the engine is reset,
		/// so no handler of this test's objects stays on the game's static events.
		/// </summary>
		public new void Dispose()
		{
			foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).ToArray())
				UnityEngine.Object.DestroyImmediate(root.gameObject);
			base.Dispose();
		}

		protected static string J(string json) { return json.Replace('\'', '"'); }

		protected void ReplyOk(string api, string data, string user = User)
		{
			Reply(api, Ok(J(data), J(user)));
		}

		/// <summary>A successful reply with a menu section as well.</summary>
		protected void ReplyOk(string api, string data, string user, string menu)
		{
			Reply(api, J("{'result':true,'data':" + data + ",'user':" + user + ",'system':{'pending_flag':false},'popup':null,'menu':" + menu + "}"));
		}

		protected static string Deck(int id, string name, int hp, int leader, string skill = "")
		{
			return "{'deck_name':'" + name + "','deck_id':" + id + ",'total_hp':" + hp + ",'leader_data':{'card_id':" + leader + ",'skill_name':'" + skill
				+ "','skill_detail':''},'deck_data':[{'card_position':0,'card_id':" + leader + ",'type':1}]}";
		}

		protected static string Enemy(int userId, string name, int type = 1, bool unlocked = true)
		{
			return "{'enemy_user_data':{'level':12,'name':'" + name + "','enemy_user_id':" + userId + ",'enemy_type':" + type + ",'reward_effect_rate':'1.5','unlock_flag':"
				+ (unlocked ? "true" : "false") + ",'unlock_condition':'Reach class B'},'enemy_deck_data':{'enemy_deck_name':'" + name + " Team','total_hp':1000,"
				+ "'leader_data':{'card_id':" + (userId + 100) + ",'skill_name':'Blaze','skill_detail':'Fire'},'deck_data':[{'card_position':0,'card_id':" + (userId + 100) + ",'type':1}]}}";
		}

		protected static string Helper(int userId, int deckId, string name, bool friend)
		{
			return "{'help_user_data':{'name':'" + name + "','level':20,'friend_flag':" + (friend ? "true" : "false") + ",'help_user_id':" + userId
				+ "},'help_deck_data':{'help_deck_id':" + deckId + ",'total_hp':900,'leader_data':{'card_id':201,'skill_name':'Guard','skill_detail':'Defence up'}}}";
		}

		/// <summary>The list of the top, training and girls battle screens: decks 11 and 12 (last used 12), two helpers, two enemies.</summary>
		protected static string GirlsList(int cost = 2, string extra = "", string self = "'player_battle_class':'C'")
		{
			return "{'battle_self_data':{'last_choose_deck_no':12,'recovery_count':[],'recovery_crystal_category_id':0," + self + "},'battle_girls_list':{'battle_girls_cost':" + cost + "},"
				+ "'user_card_deck_list':[" + Deck(11, "First Team", 1200, 101, "Bright Start") + "," + Deck(12, "Second Team", 1500, 103) + "],"
				+ "'help_user_list':[" + Helper(501, 61, "Aoi", true) + "," + Helper(502, 62, "Rin", false) + "],"
				+ "'enemy_list':[" + Enemy(701, "Kana") + "," + Enemy(702, "Yuna", 3, false) + "],'story_mission_info':{'story_point_now':3}" + extra + "}";
		}

		protected static string BossList(int cost = 3, string extra = "")
		{
			return "{'battle_self_data':{'last_choose_deck_no':12,'recovery_count':[],'recovery_crystal_category_id':0},'battle_list':{'battle_cost':" + cost + "},"
				+ "'user_card_deck_list':[" + Deck(11, "First Team", 1200, 101) + "," + Deck(12, "Second Team", 1500, 103) + "],"
				+ "'enemy_list':[{'enemy_limit_time':3725,'enemy_deck_data':{'enemy_deck_id':91,'total_hp':5000,'hp':3750,'leader_data':{'card_id':901},"
				+ "'deck_data':[{'card_position':0,'card_id':901,'type':2}]},'enemy_user_data':{'enemy_user_id':801,'boss_banner':'boss/801.png'}}]" + extra + "}";
		}

		/// <summary>A short report: VS, start, a leader skill, one turn with a hit each way, the result.</summary>
		protected static string Report(int result = 1)
		{
			return "'battle_info':[{'phase_content':["
				+ "{'turn_type':'deck_appear','turn_content':{'self_deck_thumbnail_info':{'user_name':'Mio','deck_name':'Second Team','deck_info':[{'card_position':0,'card_id':103}]},"
				+ "'enemy_deck_thumbnail_info':{'user_name':'Kana','deck_name':'Kana Team','deck_info':[{'card_position':0,'card_id':801}]}}},"
				+ "{'turn_type':'battle_start','turn_content':{'self_deck_info':{'deck_name':'Second Team','leader_card_id':103,'hp':1500,'max_hp':1500},"
				+ "'enemy_deck_info':{'deck_name':'Kana Team','leader_card_id':801,'hp':1000,'max_hp':1000}}},"
				+ "{'turn_type':'self_leader_skill','turn_content':{'skill_list':{'side':'self','card_id':103,'skill_name':'Green Wind','skill_type':'up',"
				+ "'skill_mark_list':[{'target':'self','mark':'avoid_up','enable':true}]}}},"
				+ "{'turn_type':'battle','turn_content':{'turn_number':1,'final_turn_flag':true,'detail_info':["
				+ "{'type':'self_card_attack','self_attack_list':{'target':'enemy','damage':400,'attack_type':'Normal','before_hp':1000,'after_hp':600,'max_hp':1000}},"
				+ "{'type':'enemy_card_attack','enemy_card_attack':{'target':'self','damage':300,'attack_type':'Normal','before_hp':1500,'after_hp':1200,'max_hp':1500}}]}},"
				+ "{'turn_type':'result','turn_content':{'result_list':{'result':" + result + ",'self_hp':1200,'self_max_hp':1500,'enemy_hp':600,'enemy_max_hp':1000}}}]}]";
		}

		protected static string Play(string extra = "", int result = 1)
		{
			return "{" + Report(result) + ",'result_display_info':{'result':" + result + ",'battle_name':'Training','get_appli_point':30,'get_gacha_point':10,"
				+ "'get_mission_point':5,'get_experience':120,'get_reward_list':[]}" + extra + "}";
		}

		/// <summary>Experience after the battle: 40 held, 60 still needed.</summary>
		protected const string Menu = "{'player_info':{'player_rank':12,'now_experience':40,'next_rank_experience':60}}";

		/// <summary>Plays a training battle with the given reply and skips to its result.</summary>
		protected void TrainingResult(string play, string menu = Menu)
		{
			ReplyOk("battle_girls_list_api", GirlsList(), User, menu);
			ReplyOk("battle_training_play_api", play, User, menu);
			LoadBattle();
			Click(Training + "/enemyListController/Grid_Enemy/0");
			Click(Training + "/startButton");
			Click(Game + "/BGFrontRoot/Skip");
		}

		/// <summary>Plays a story or guerrilla boss with the given reply and skips to its result.</summary>
		protected void BossResult(string type, string api, string play, string menu = Menu)
		{
			ReplyOk(type == "StoryBoss" ? "battle_boss_list_api" : "battle_guerrilla_list_api", BossList(), User, menu);
			ReplyOk(api, play, User, menu);
			LoadBattle("type=" + type);
			Click(Boss + "/Start_Button");
			Click(Game + "/BGFrontRoot/Skip");
		}

		/// <summary>Clicks the object once it shows.</summary>
		protected static void ClickShown(string path)
		{
			Until(() => Shown(path), path);
			Click(path);
		}

		protected static void Until(Func<bool> done, string what, int frames = 600)
		{
			Assert.True(EngineLoop.RunUntil(done, frames), "never: " + what);
		}

		protected static void LoadBattle(params string[] pairs)
		{
			Dictionary<string, object> sceneParams = pairs.Length == 0 ? null : pairs.Select(p => p.Split('=')).ToDictionary(p => p[0], p => (object)p[1]);
			Host.Scenes.Load("BATTLE", sceneParams);
			Host.Program.Settle();
		}

		/// <summary>A tap as the UI camera sends it: press, release, click.</summary>
		protected static void Tap(string path)
		{
			GameObject target = GameObject.Find(path);
			Assert.True(target != null, "nothing to tap at " + path);
			target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
			target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
			Click(path);
		}

		/// <summary>Runs the given seconds of game time.</summary>
		protected static void Run(float seconds)
		{
			EngineLoop.Step(Mathf.CeilToInt(seconds * 30));
		}

		protected static string Text(string path)
		{
			GameObject label = GameObject.Find(path);
			Assert.True(label != null, "no label at " + path);
			return label.GetComponent<UILabel>().text;
		}

		/// <summary>
		/// The parameters the last scene change handed on: the new scene's, or, when that scene is
		/// not registered in this tree, those still waiting for it.
		/// </summary>
		protected static Dictionary<string, object> NextSceneParams()
		{
			AttachSceneController controller = UnityEngine.Object.FindObjectOfType<AttachSceneController>();
			if (controller != null) return controller.SceneParamSet;
			return (Dictionary<string, object>)typeof(AttachSceneController)
				.GetField("nextSceneParamSet", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
		}

		/// <summary>Whether the object at the path is there and active, without the placeholder making it.</summary>
		protected static bool Shown(string path)
		{
			string[] parts = path.Split('/');
			Transform current = GameObject.Find(parts[0]).transform;
			foreach (string part in parts.Skip(1))
			{
				current = current.Cast<Transform>().FirstOrDefault(t => t.name == part);
				if (current == null) return false;
			}
			return current.gameObject.activeInHierarchy;
		}
	}
}
