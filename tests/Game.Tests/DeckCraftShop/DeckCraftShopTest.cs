using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.DeckCraftShop
{
	/// <summary>
	/// Shared setup of the deck, craft, accessory, shop and recovery tests: taps as the UI camera
	/// sends them, and lists in the order a grid lays them out.
	/// </summary>
	public abstract class DeckCraftShopTest : GameTest
	{
		/// <summary>Cards 101 (Aoi, two crafts set), 102 (Rin) and 103 (Mei), with the exp table.</summary>
		protected const string CardList = """
			{"collect":{
			 "101":{"collect_id":101,"card_id":1,"level":10,"exp":900,"hp":1000,"pow":200,"tec":150,"spd":120,"skill_level":2,"total_current_level":20,"sort_number":3},
			 "102":{"collect_id":102,"card_id":2,"level":5,"exp":400,"hp":800,"pow":160,"tec":180,"spd":140,"skill_level":1,"total_current_level":20,"sort_number":2},
			 "103":{"collect_id":103,"card_id":3,"level":1,"exp":0,"hp":600,"pow":90,"tec":90,"spd":300,"skill_level":1,"total_current_level":20,"sort_number":1}},
			"items":{
			 "1":{"card_id":1,"chara_id":1,"name":"Aoi","rare":3,"cost":5,"max_level":20,"max_craft":1,"skill_id":1,"option_01":"0"},
			 "2":{"card_id":2,"chara_id":2,"name":"Rin","rare":3,"cost":4,"max_level":20,"max_craft":1,"skill_id":0,"option_01":"0"},
			 "3":{"card_id":3,"chara_id":3,"name":"Mei","rare":2,"cost":3,"max_level":20,"max_craft":1,"skill_id":0,"option_01":"0"}},
			"skills":{"1":{"skill_id":1,"name":"Flash","max_level":5}}}
			""";

		/// <summary>Materials 501 (rare 1, HP), 502 (rare 2, SPD) and 503 (rare 1, POW); equipment 601 and 603 set on card 101, 602 and 604 free.</summary>
		protected const string CraftList = """
			{"collects":{
			 "501":{"collect_id":501,"craft_id":11,"count":3,"sort_number":1},
			 "502":{"collect_id":502,"craft_id":12,"count":1,"sort_number":2},
			 "503":{"collect_id":503,"craft_id":13,"count":2,"sort_number":3}},
			"equips":{
			 "601":{"collect_id":601,"craft_id":21,"card_collect_id":101,"sort_number":5},
			 "602":{"collect_id":602,"craft_id":22,"card_collect_id":0,"sort_number":6},
			 "603":{"collect_id":603,"craft_id":23,"card_collect_id":101,"sort_number":7},
			 "604":{"collect_id":604,"craft_id":24,"card_collect_id":0,"sort_number":8}},
			"items":{
			 "11":{"craft_id":11,"name":"Iron ore","rare":1,"is_equipment":0,"file_name":"c11","effect":{"description":"Sturdy","target_param":"HP","calc_type":"add","rate":0}},
			 "12":{"craft_id":12,"name":"Silk thread","rare":2,"is_equipment":0,"file_name":"c12","effect":{"description":"Light","target_param":"SPD","calc_type":"add","rate":0}},
			 "13":{"craft_id":13,"name":"Gold dust","rare":1,"is_equipment":0,"file_name":"c13","effect":{"description":"Bright","target_param":"POW","calc_type":"add","rate":0}},
			 "21":{"craft_id":21,"name":"Power band","rare":2,"is_equipment":1,"file_name":"c21","effect":{"description":"POW +20","target_param":"POW","calc_type":"add","rate":20}},
			 "22":{"craft_id":22,"name":"Swift shoes","rare":3,"is_equipment":1,"file_name":"c22","effect":{"description":"SPD +10%","target_param":"SPD","calc_type":"multi","rate":110}},
			 "23":{"craft_id":23,"name":"Guard charm","rare":1,"is_equipment":1,"file_name":"c23","effect":{"description":"HP +50","target_param":"HP","calc_type":"add","rate":50}},
			 "24":{"craft_id":24,"name":"Iron helm","rare":1,"is_equipment":1,"file_name":"c24","effect":{"description":"HP +30","target_param":"HP","calc_type":"add","rate":30}}}}
			""";

		protected const string Recipes = """
			{"1":{"recipe_id":1,"craft_id":21,"name":"Power band","rare":2,"file_name":"c21","description":"Iron ore x2","sort_number":1},
			 "2":{"recipe_id":2,"craft_id":22,"name":"Swift shoes","rare":3,"file_name":"c22","description":"Silk thread x3","sort_number":3},
			 "3":{"recipe_id":3,"craft_id":23,"name":"Guard charm","rare":1,"file_name":"c23","description":"Iron ore x1","sort_number":2}}
			""";

		/// <summary>The lists of the craft scene's replies; more adds members (",\"key\":value").</summary>
		protected static string CraftLists(string craftList = CraftList, string recipes = Recipes, string more = "")
		{
			return "{\"card_list\":" + CardList + ",\"deck_list\":[{\"deck_num\":1,\"deck_name\":\"Main\",\"deck_card_list\":[101,102,0]}],"
				+ "\"exp_require_table\":{\"3\":{\"1\":0,\"5\":400,\"6\":500,\"10\":900,\"11\":1000}},\"craft_list\":" + craftList
				+ ",\"recipe_list\":" + recipes + more + "}";
		}

		/// <summary>
		/// Runs frames until the screen stays still with no request on the network, however long
		/// the server stand-in takes to answer.
		/// </summary>
		protected static void Settle()
		{
			Host.Program.Settle();
			var clock = System.Diagnostics.Stopwatch.StartNew();
			while (EngineLoop.Busy && clock.Elapsed.TotalSeconds < 10)
			{
				System.Threading.Thread.Sleep(5);
				Host.Program.Settle();
			}
		}

		protected static new void Click(string path)
		{
			Assert.True(Host.Program.Click(path), "nothing to click at " + path);
			Settle();
		}

		/// <summary>Loads a scene with its parameters, as a move from another scene hands them.</summary>
		protected static void Load(string scene, params (string key, object value)[] sceneParams)
		{
			Host.Scenes.Load(scene, sceneParams.ToDictionary(p => p.key, p => p.value));
			Settle();
		}

		/// <summary>A tap on a button: press, release and click, as the UI camera sends them.</summary>
		protected static void Tap(Component button)
		{
			button.gameObject.SendMessage("OnPress", true);
			button.gameObject.SendMessage("OnPress", false);
			button.gameObject.SendMessage("OnClick");
			Settle();
		}

		/// <summary>A tap on one of several buttons of the same name (rows of a list).</summary>
		protected static void Tap(Component view, string button)
		{
			Tap(view.transform.Find(button));
		}

		/// <summary>A click on one of several buttons of the same name.</summary>
		protected static void Click(Component view, string button)
		{
			view.transform.Find(button).gameObject.SendMessage("OnClick");
			Settle();
		}

		protected static T Find<T>() where T : Component
		{
			return UnityEngine.Object.FindObjectOfType<T>();
		}

		protected static string Text(Component view, string label)
		{
			return view.transform.Find(label).GetComponent<UILabel>().text;
		}

		protected static bool Shown(Component view, string child)
		{
			return view.transform.Find(child).gameObject.activeInHierarchy;
		}

		/// <summary>The active items under the grid, top row first, left to right.</summary>
		protected static List<T> Rows<T>(Component grid) where T : Component
		{
			return grid.GetComponentsInChildren<T>()
				.OrderByDescending(item => item.transform.position.y).ThenBy(item => item.transform.position.x).ToList();
		}
	}
}
