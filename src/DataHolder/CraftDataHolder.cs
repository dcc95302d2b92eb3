using System.Collections.Generic;

using LitJson;

using UnityEngine;

namespace DataHolder
{
	/// <summary>
	/// クラフトの所持情報を扱うクラス。
	/// JSON sections: "collects" (material crafts by collect_id), "equips" (equipment crafts by
	/// collect_id) and "items" (craft master by craft_id). Each dictionary stays null until its
	/// section appears, and the getters treat null as empty.
	/// </summary>
	public class CraftDataHolder
	{
		private Dictionary<string, CraftCollectEntity> collectDictionary;
		private Dictionary<string, CraftEquipEntity> equipDictionary;
		private Dictionary<string, CraftItemEntity> itemDictionary;
		
		public CraftDataHolder()
		{
		}
		
		public void InitWithJson(JsonData craftListJson)
		{
			if (craftListJson == null)
			{
				return;
			}
			
			try
			{
				JsonData json;
				if (craftListJson.TryGetValue("collects", out json) && json != null)
				{
					collectDictionary = JsonMapper.ToObject<Dictionary<string, CraftCollectEntity>>(json.ToJson());
				}
				
				if (craftListJson.TryGetValue("equips", out json) && json != null)
				{
					equipDictionary = JsonMapper.ToObject<Dictionary<string, CraftEquipEntity>>(json.ToJson());
				}
				
				if (craftListJson.TryGetValue("items", out json) && json != null)
				{
					itemDictionary = JsonMapper.ToObject<Dictionary<string, CraftItemEntity>>(json.ToJson());
				}
			}
			catch (System.Exception e)
			{
				Debug.Log("クラフトのJsonが正しくありません.");
				Debug.LogException(e);
			}
		}
		
		internal CraftItemEntity GetCraftItem(CraftEntity craft)
		{
			string craftId = craft.CraftId.ToString();
			if (itemDictionary != null && itemDictionary.ContainsKey(craftId))
			{
				return itemDictionary[craftId];
			}
			return null;
		}
		
		/// <summary>
		/// 装備品として所持しているクラフトのリスト。Every entry has an Equip.
		/// </summary>
		public List<CraftEntity> GetCraftList()
		{
			List<CraftEntity> list = new List<CraftEntity>();
			if (equipDictionary == null)
			{
				return list;
			}
			
			foreach (CraftEquipEntity equip in equipDictionary.Values)
			{
				list.Add(new CraftEntity(null, equip, this));
			}
			return list;
		}
		
		/// <summary>
		/// 所持している素材クラフトのリスト。Every entry has a Collect.
		/// </summary>
		public List<CraftEntity> GetCollectMaterialCraftList()
		{
			List<CraftEntity> list = new List<CraftEntity>();
			if (collectDictionary == null)
			{
				return list;
			}
			
			foreach (CraftCollectEntity collect in collectDictionary.Values)
			{
				list.Add(new CraftEntity(collect, null, this));
			}
			return list;
		}
	}
}
