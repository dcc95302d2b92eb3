using System.Collections.Generic;

using LitJson;

using UnityEngine;

namespace DataHolder
{
	/// <summary>
	/// レベルごとのカードパラメータ表。
	/// JSON: { "card_id": { "level": { "hp": .., "pow": .., "tec": .., "spd": .. } } }
	/// </summary>
	public class CardExpParamDataHolder
	{
		private Dictionary<string, Dictionary<string, CardLevelUpParamData>> paramDictionary;
		
		public void InitWithJson(JsonData expParamJson)
		{
			if (expParamJson == null)
			{
				return;
			}
			
			try
			{
				paramDictionary = JsonMapper.ToObject<Dictionary<string, Dictionary<string, CardLevelUpParamData>>>(expParamJson.ToJson());
			}
			catch (System.Exception e)
			{
				Debug.Log("パラメータテーブルのJsonが正しくありません.");
				Debug.LogException(e);
			}
		}
		
		/// <summary>
		/// Null when the card or the level is not in the table.
		/// </summary>
		public CardLevelUpParamData GetParamData(long cardId, int level)
		{
			Dictionary<string, CardLevelUpParamData> levelDictionary;
			if (paramDictionary == null || !paramDictionary.TryGetValue(cardId.ToString(), out levelDictionary))
			{
				return null;
			}
			
			CardLevelUpParamData data;
			if (!levelDictionary.TryGetValue(level.ToString(), out data))
			{
				return null;
			}
			data.card_id = cardId;
			data.level = level;
			return data;
		}
	}
}
