/*
 * Base for power-up scene tests. It builds a fake top reply as JSON text, registers it for the
 * mode's top API, loads the POWER_UP scene and lets it settle. It also gives helpers that find,
 * tap and long-tap card tiles in the page's lists, wait for the power-up effect, and read form
 * values of sent requests. Card builds the owned-card members, Top wraps them with the master
 * tables, and Start or Choose opens the scene. Page, Tiles and the tap helpers look up live scene
 * objects, so they only work after Start has run.
 */
using System.Collections.Generic;
using System.Linq;
using CardPowerUp;
using UnityEngine;
using Xunit;

namespace Game.Tests.PowerUp
{
	/// <summary>
	/// The power-up scene on a top reply of a few cards. Card 101 (Aoi, rare 3, Lv.10 of 40, in deck 1) is the
	/// base; 102 and 103 (rare 1) and 104 (rare 2) are free materials; 105 is full and in deck 1.
	/// Exp table: level L needs (L-1)^2*10 exp; a rare 1 material gives 500, rare 2 1500.
	/// </summary>
	public abstract class PowerUpTest : GameTest
	{
		/// <summary>
		/// Top API for experience mode, and the fallback for any mode TopApi does not know.
		/// </summary>
		protected const string EXPERIENCE_TOP = "card_top_experience_api";

		/// <summary>
		/// Card master entries spliced into the "items" object. The three dolls differ only in
		/// option_01 ("1", "4", "2"), and 1001 is the only card whose evolution_id (1) matches an
		/// entry in SKILLS' evolve table.
		/// </summary>
		protected const string ITEMS = """
			"1001":{"card_id":1001,"chara_id":1,"name":"Aoi","description":"Bright.","rare":3,"cost":8,"type":1,"max_level":40,"max_skill_level":5,"max_limit_over_level":50,"max_accessory":2,"max_craft":1,"evolution_id":1,"skill_id":11,"l_skill_id":21,"option_01":"0","option_02":"0"},
			"1002":{"card_id":1002,"chara_id":1,"name":"Aoi+","description":"Evolved.","rare":4,"cost":10,"type":1,"max_level":60,"max_skill_level":5,"max_limit_over_level":70,"max_accessory":2,"max_craft":1,"evolution_id":0,"skill_id":11,"l_skill_id":0,"option_01":"0","option_02":"0"},
			"2001":{"card_id":2001,"chara_id":2,"name":"Mika","description":"Quiet.","rare":1,"cost":3,"type":2,"max_level":20,"max_skill_level":1,"max_limit_over_level":0,"max_accessory":0,"max_craft":0,"evolution_id":0,"skill_id":0,"l_skill_id":0,"option_01":"0","option_02":"0"},
			"2002":{"card_id":2002,"chara_id":3,"name":"Rin","description":"Fast.","rare":2,"cost":4,"type":1,"max_level":30,"max_skill_level":3,"max_limit_over_level":0,"max_accessory":1,"max_craft":0,"evolution_id":0,"skill_id":12,"l_skill_id":0,"option_01":"0","option_02":"0"},
			"3001":{"card_id":3001,"chara_id":4,"name":"Sora","description":"Strong.","rare":4,"cost":9,"type":3,"max_level":50,"max_skill_level":5,"max_limit_over_level":50,"max_accessory":2,"max_craft":1,"evolution_id":0,"skill_id":13,"l_skill_id":0,"option_01":"0","option_02":"0"},
			"4001":{"card_id":4001,"chara_id":9,"name":"Exp Doll","description":"Exp.","rare":1,"cost":1,"type":1,"max_level":1,"max_skill_level":0,"max_limit_over_level":0,"max_accessory":0,"max_craft":0,"evolution_id":0,"skill_id":0,"l_skill_id":0,"option_01":"1","option_02":"0"},
			"5001":{"card_id":5001,"chara_id":9,"name":"Limit Doll","description":"Limit.","rare":1,"cost":1,"type":1,"max_level":1,"max_skill_level":0,"max_limit_over_level":0,"max_accessory":0,"max_craft":0,"evolution_id":0,"skill_id":0,"l_skill_id":0,"option_01":"4","option_02":"0"},
			"6001":{"card_id":6001,"chara_id":9,"name":"Evo Doll","description":"Evolve.","rare":1,"cost":1,"type":1,"max_level":1,"max_skill_level":0,"max_limit_over_level":0,"max_accessory":0,"max_craft":0,"evolution_id":0,"skill_id":0,"l_skill_id":0,"option_01":"2","option_02":"0"}
			""";

		/// <summary>
		/// Three members without braces, joined after items with a leading comma in Top. Evolve 1
		/// turns 1001 into 1002 for two cards of 2001, and the owned cards 102 and 103 are exactly
		/// those two.
		/// </summary>
		protected const string SKILLS = """
			"skills":{"11":{"skill_id":11,"name":"Blue Flash","description":"Hits hard.","max_level":5},"12":{"skill_id":12,"name":"Quick Step","description":"Moves first.","max_level":3},"13":{"skill_id":13,"name":"Sky Cut","description":"Hits all.","max_level":5}},
			"l_skills":{"21":{"skill_id":21,"name":"Leader Blue","description":"Blue members +10%."}},
			"evolve":{"1":{"evolution_id":1,"after_card_id":1002,"material_list":[{"material_id":2001,"amount":2}]}}
			""";

		/// <summary>One owned card; extra is more JSON members that replace the defaults (e.g. "\"is_protect\":1").</summary>
		protected static string Card(long collectId, long cardId, int level, int exp, int total, int sort, string extra = null)
		{
			// Fixed stats and counters for every card; the arguments fill only id, level, exp,
			// total level and sort.
			var fields = new Dictionary<string, string>
			{
				{ "collect_id", collectId.ToString() }, { "card_id", cardId.ToString() }, { "level", level.ToString() },
				{ "exp", exp.ToString() }, { "hp", "300" }, { "pow", "50" }, { "tec", "40" }, { "spd", "30" },
				{ "skill_level", "1" }, { "total_current_level", total.ToString() }, { "limit_over_count", "0" },
				{ "up_limit_over_count", "0" }, { "limit_over_image_type", "0" }, { "use_appli_point", "0" },
				{ "is_protect", "0" }, { "sort_number", sort.ToString() },
			};
			if (extra != null)
			{
				// Extra is split on ',' and then ':', so each value must be flat JSON with neither
				// character inside it.
				foreach (string pair in extra.Split(','))
				{
					string[] kv = pair.Split(':');
					// Only the key loses its quotes; the value is kept as raw JSON, so a string
					// value needs its own quotes in extra.
					fields[kv[0].Trim('"')] = kv[1];
				}
			}
			// Returns a member, not an object: Card(102, 2001, 1, 0, 20, 4) gives
			// "\"102\":{\"collect_id\":102,...}", so callers must join results inside braces.
			return "\"" + collectId + "\":{" + string.Join(",", fields.Select(f => "\"" + f.Key + "\":" + f.Value)) + "}";
		}

		/// <summary>
		/// Card 105 has exp 24010 = (50-1)^2*10, the table's need for level 50, its max. Sort
		/// numbers run 5 down to 1 from 101 to 105.
		/// </summary>
		protected static readonly string[] Cards =
		{
			Card(101, 1001, 10, 900, 40, 5),
			Card(102, 2001, 1, 0, 20, 4),
			Card(103, 2001, 1, 0, 20, 3),
			Card(104, 2002, 1, 0, 30, 2),
			Card(105, 3001, 50, 24010, 50, 1, "\"skill_level\":5"),
		};

		/// <summary>The top reply: the cards, their decks, one accessory (HP +20) and one craft (POW +5) on card 101.</summary>
		protected static string Top(IEnumerable<string> cards, string decks = "[{\"deck_num\":1,\"deck_name\":\"Deck 1\",\"deck_card_list\":[101,105,0]}]",
			int appliPoint = 1000, string extraCardList = "", string arena = "[]")
		{
			// Same curve for rares 1 to 4 and levels 1 to 70. For example, level 10 needs 81*10 =
			// 810, so card 101's 900 exp plus one rare 1 material (500) makes 1400, which is
			// between level 12 (1210) and level 13 (1440).
			string require = "{" + string.Join(",", Enumerable.Range(1, 4).Select(rare =>
				"\"" + rare + "\":{" + string.Join(",", Enumerable.Range(1, 70).Select(l => "\"" + l + "\":" + (l - 1) * (l - 1) * 10)) + "}")) + "}";
			// Every level costs 100 appli points, so the default 1000 covers ten steps.
			string points = "{" + string.Join(",", Enumerable.Range(1, 70).Select(l => "\"" + l + "\":{\"use_appli_point\":100}")) + "}";
			// extraCardList lands inside card_list after SKILLS, so a non-empty value must begin
			// with a comma. The stat table holds only card 1001 at level 10.
			string data = "{\"card_list\":{\"collect\":{" + string.Join(",", cards) + "},\"items\":{" + ITEMS + "}," + SKILLS + extraCardList + "},"
				+ "\"deck_list\":" + decks + ","
				+ "\"accessory_list\":{\"collects\":{\"501\":{\"collect_id\":501,\"accessory_id\":51,\"card_collect_id\":101,\"slot_num\":1}},"
				+ "\"items\":{\"51\":{\"accessory_id\":51,\"name\":\"Ribbon\",\"rare\":2,\"effect\":{\"effect_id\":61,\"target_param\":\"HP\",\"calc_type\":\"add\",\"rate\":20}}}},"
				+ "\"craft_list\":{\"equips\":{\"601\":{\"collect_id\":601,\"craft_id\":71,\"card_collect_id\":101}},"
				+ "\"items\":{\"71\":{\"craft_id\":71,\"name\":\"Charm\",\"rare\":1,\"is_equipment\":1,\"effect\":{\"effect_id\":62,\"target_param\":\"POW\",\"calc_type\":\"add\",\"rate\":5}}}},"
				+ "\"exp_param_table\":{\"1001\":{\"10\":{\"hp\":300,\"pow\":50,\"tec\":40,\"spd\":30}}},"
				+ "\"exp_require_table\":" + require + ","
				+ "\"exp_acquire_table\":{\"1\":500,\"2\":1500,\"3\":5000,\"4\":10000},"
				+ "\"arena_deck_info\":" + arena + ","
				+ "\"exp_appli_point\":" + points + ","
				+ "\"evolve_appli_point\":{\"3\":{\"use_appli_point\":300}},"
				+ "\"skill_lv_up_rate\":{\"2\":10.0,\"3\":50.0},"
				+ "\"card_count_max\":100,\"deck_cost_max\":60}";
			// The second object is the user part of the reply, carrying tutorial 99 and the appli
			// point balance.
			return Ok(data, "{\"tutorial\":99,\"appli_point\":" + appliPoint + "}");
		}

		/// <summary>The top API each mode starts with; any other mode is experience.</summary>
		protected static string TopApi(string mode)
		{
			// Only "Evolution" and "LimitOver" pick other APIs; null and anything else fall to
			// experience.
			return mode == "Evolution" ? "card_top_evolution_api" : mode == "LimitOver" ? "card_limit_over_list_api" : EXPERIENCE_TOP;
		}

		protected void Start(string mode, string top = null)
		{
			// The reply is registered before the scene loads so that the page's first request
			// finds it; without top, all five Cards are used.
			Reply(TopApi(mode), top ?? Top(Cards));
			// A null mode passes no parameters at all, not a dictionary with a null entry.
			Host.Scenes.Load("POWER_UP", mode == null ? null : new Dictionary<string, object> { { "mode", mode } });
			Host.Program.Settle();
		}

		/// <summary>Starts in the mode and taps the base card in the list.</summary>
		protected void Choose(string mode, long baseId, string top = null)
		{
			Start(mode, top);
			// The base is chosen from the page's base card list, so baseId must be shown there.
			TapCard(Page.baseCardListPanelController, baseId);
		}

		/// <summary>Plays the power-up effect to its end and taps on, then waits until the page has reloaded.</summary>
		protected static void FinishEffect()
		{
			// The tap target exists only once the effect shows its result. Waiting for Effect_Root
			// to vanish makes sure the reload runs in Settle and not afterwards.
			Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Effect_Root/_tapScreen_GoNext") != null, 3000), "the effect did not end");
			Tap(GameObject.Find("Effect_Root/_tapScreen_GoNext"));
			Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Effect_Root") == null, 300), "the effect stayed");
			Host.Program.Settle();
		}

		/// <summary>Runs the effect until it shows its result and waits for the tap.</summary>
		protected static GameObject EffectShown()
		{
			// Unlike FinishEffect this does not tap, so the effect stays open for the caller to
			// inspect.
			Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Effect_Root/_tapScreen_GoNext") != null, 3000), "the effect did not end");
			return GameObject.Find("Effect_Root");
		}

		/// <summary>
		/// Looked up anew on each access, so it follows scene reloads and gives null before Start.
		/// </summary>
		protected static CardPowerUpPageUnit Page { get { return Object.FindObjectOfType<CardPowerUpPageUnit>(); } }

		protected static CardPowerUpShareData Share { get { return CardPowerUpShareData.Instance; } }

		/// <summary>The active tiles of the list under the given object, in grid order.</summary>
		protected static List<CardSelectorItemController> Tiles(Component under)
		{
			// Only tiles sitting directly under a UIGrid count. Sorting by -y*10000 + x puts rows
			// from top to bottom, then left to right: y=0, x=200 gives 200, and y=-150, x=0 gives
			// 1500000, which comes after.
			return under.GetComponentsInChildren<CardSelectorItemController>().Where(t => t.transform.parent.GetComponent<UIGrid>() != null)
				.OrderBy(t => -t.transform.localPosition.y * 10000 + t.transform.localPosition.x).ToList();
		}

		protected static CardSelectorItemController Tile(Component under, long collectId)
		{
			// Single throws when the card is missing or shown twice in that list.
			return Tiles(under).Single(t => t.cardData.Collect.collect_id == collectId);
		}

		/// <summary>A tap as the UI camera gives it: press, release, click.</summary>
		protected static void Tap(GameObject target)
		{
			// Messages go in the order the UI camera sends them, ending in the click.
			target.SendMessage("OnPress", true);
			target.SendMessage("OnPress", false);
			target.SendMessage("OnClick");
			Host.Program.Settle();
		}

		protected static void TapCard(Component list, long collectId)
		{
			Tap(Tile(list, collectId).GetComponentInChildren<LongTapButton>().gameObject);
		}

		/// <summary>A press held past the long-tap time (half a second of real time), then let go.</summary>
		protected static void LongTapCard(Component list, long collectId)
		{
			GameObject button = Tile(list, collectId).GetComponentInChildren<LongTapButton>().gameObject;
			button.SendMessage("OnPress", true);
			// A real 600 ms sleep passes the half-second threshold, and Step runs one frame so the
			// button sees the elapsed time before release.
			System.Threading.Thread.Sleep(600);
			EngineLoop.Step();
			button.SendMessage("OnPress", false);
			Host.Program.Settle();
		}

		protected static bool Greyed(CardSelectorItemController tile)
		{
			// A tile counts as greyed when its texture's red channel is below full.
			return tile.transform.Find("cardTexture").GetComponent<UITexture>().color.r < 1f;
		}

		protected static List<long> Ids(Component list)
		{
			return Tiles(list).Select(t => t.cardData.Collect.collect_id).ToList();
		}

		protected static string Text(Component owner, string child)
		{
			return owner.transform.Find(child).GetComponent<UILabel>().text;
		}

		protected static List<string> Values(GameServer.ReceivedRequest request, string key)
		{
			List<string> values;
			// A key absent from the form gives an empty list rather than null, so callers can
			// count or compare it directly.
			return request.Form.TryGetValue(key, out values) ? values : new List<string>();
		}
	}
}
