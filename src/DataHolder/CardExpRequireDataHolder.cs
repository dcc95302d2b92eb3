using System.Collections.Generic;

using LitJson;

using UnityEngine;

namespace DataHolder
{
	/// <summary>
	/// レベルに必要な累積経験値の表。レア度ごとに持つ。
	/// JSON: { "rare": { "level": exp } }, for example { "1": { "1": 0, "2": 100, "3": 250 } }.
	/// </summary>
	public class CardExpRequireDataHolder
	{
		private Dictionary<string, Dictionary<string, int>> requireDictionary;
		
		public void InitWithJson(JsonData expRequireJson)
		{
			if (expRequireJson == null)
			{
				return;
			}
			
			try
			{
				requireDictionary = JsonMapper.ToObject<Dictionary<string, Dictionary<string, int>>>(expRequireJson.ToJson());
			}
			catch (System.Exception e)
			{
				Debug.Log("必要経験値テーブルのJsonが正しくありません.");
				Debug.LogException(e);
			}
		}
		
		/// <summary>
		/// Cumulative exp needed to reach level. A rarity or level not in the table gives 0.
		/// </summary>
		public int GetExp(int rare, int level)
		{
			Dictionary<string, int> levelDictionary;
			if (requireDictionary == null || !requireDictionary.TryGetValue(rare.ToString(), out levelDictionary))
			{
				return 0;
			}
			
			int exp;
			if (!levelDictionary.TryGetValue(level.ToString(), out exp))
			{
				return 0;
			}
			return exp;
		}
		
		/// <summary>
		/// The highest level whose cumulative exp is reached by exp. At least 1. With the table
		/// above, 260 exp gives level 3 and 249 gives level 2.
		/// </summary>
		public int GetLevel(int rare, int exp)
		{
			int level = 1;
			Dictionary<string, int> levelDictionary;
			if (requireDictionary == null || !requireDictionary.TryGetValue(rare.ToString(), out levelDictionary))
			{
				return level;
			}
			
			foreach (KeyValuePair<string, int> kvp in levelDictionary)
			{
				int tableLevel = int.Parse(kvp.Key);
				if (kvp.Value <= exp && level < tableLevel)
				{
					level = tableLevel;
				}
			}
			return level;
		}
	}
}
