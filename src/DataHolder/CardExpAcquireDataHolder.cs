using System.Collections.Generic;

using LitJson;

using UnityEngine;

namespace DataHolder
{
	/// <summary>
	/// 素材にしたときに得られる経験値の表。素材カードのレア度ごとに持つ。
	/// JSON: { "rare": exp }, for example { "1": 100, "2": 300 }.
	/// </summary>
	public class CardExpAcquireDataHolder
	{
		private Dictionary<string, int> acquireDictionary = new Dictionary<string, int>();
		
		/// <summary>
		/// With overwrite, entries of the JSON replace those already held; without it, only
		/// rarities not yet held are added.
		/// </summary>
		public void SetJson(JsonData expAcquireJson, bool overwrite)
		{
			if (expAcquireJson == null)
			{
				return;
			}
			
			try
			{
				Dictionary<string, int> table = JsonMapper.ToObject<Dictionary<string, int>>(expAcquireJson.ToJson());
				foreach (KeyValuePair<string, int> kvp in table)
				{
					if (overwrite || !acquireDictionary.ContainsKey(kvp.Key))
					{
						acquireDictionary[kvp.Key] = kvp.Value;
					}
				}
			}
			catch (System.Exception e)
			{
				Debug.Log("取得経験値テーブルのJsonが正しくありません.");
				Debug.LogException(e);
			}
		}
		
		/// <summary>
		/// Exp that targetCard gives to baseCard as a material. A rarity not in the table gives 0.
		/// </summary>
		public int GetAquireExp(CardEntity targetCard, CardEntity baseCard)
		{
			CardItemEntity item = targetCard.Item;
			if (item == null)
			{
				return 0;
			}
			
			int exp;
			if (!acquireDictionary.TryGetValue(item.rare.ToString(), out exp))
			{
				return 0;
			}
			return exp;
		}
	}
}
