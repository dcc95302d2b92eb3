using System.Collections.Generic;

using LitJson;

using UnityEngine;

namespace DataHolder
{
	/// <summary>
	/// デッキ一覧を扱うクラス。
	/// The deck JSON is either an array of decks or an object keyed by deck number.
	/// </summary>
	public class DeckDataHolder
	{
		private List<DeckEntity> deckList = new List<DeckEntity>();
		
		public DeckDataHolder()
		{
		}
		
		/// <summary>
		/// A null argument keeps the current list.
		/// </summary>
		public void InitWithJson(JsonData deckListJson)
		{
			if (deckListJson == null)
			{
				return;
			}
			
			try
			{
				List<DeckEntity> list;
				if (deckListJson.IsArray)
				{
					list = JsonMapper.ToObject<List<DeckEntity>>(deckListJson.ToJson());
				}
				else
				{
					list = new List<DeckEntity>(JsonMapper.ToObject<Dictionary<string, DeckEntity>>(deckListJson.ToJson()).Values);
				}
				// デッキ番号順
				list.Sort((a, b) => a.deck_num - b.deck_num);
				deckList = list;
			}
			catch (System.Exception e)
			{
				Debug.Log("デッキのJsonが正しくありません.");
				Debug.LogException(e);
			}
		}
		
		/// <summary>
		/// Decks in deck_num order. Returns the stored list itself.
		/// </summary>
		public List<DeckEntity> GetDeckList()
		{
			return deckList;
		}
	}
}
