/*
 * Holds a player's card data parsed from JSON as string-keyed dictionaries and builds CardEntity
 * wrappers that resolve their master data back through this holder. InitWithJson fills the
 * owned-card, item, profile, evolution, skill and leader skill tables, then merges the limit-over
 * base and material cards into the owned set. Deck, accessory and craft data arrive separately and
 * are re-indexed by the owning card's collect id. The internal getters serve CardEntity: they turn
 * ids from the owned row or the item row into string keys and return null or empty lists when a
 * table was never loaded. Experience figures come from three helper holders that stay null until
 * their setters run, and most exp getters fall back to 0, 1 or null in that case.
 */
using System.Collections.Generic;

using LitJson;

using UnityEngine;

namespace DataHolder {
	/// <summary>
	/// カード情報を扱うクラス。
	/// 現状は以下のデータを、結合させて扱う。
	/// ・所持しているカード情報 = CardCollectEntity
	/// ・カードの基本情報 = CardItemEntity
	/// ・カードの詳細情報 = CardProfileEntity
	/// ・カードの進化情報 = CardEvolveEntity
	/// ・カードのスキル情報 = CardSkillEntity
	/// ・カードのリーダースキル情報 = CardLeaderSkillEntity
	/// 
	/// 新しいデータ構造を追加する場合は、主に以下のようにする。
	/// ・新しい構造へのプロパティ
	/// ・構造をうめるためのロジック
	/// </summary>
	public class CardDataHolder
	{
		/// <summary>
		/// 所持しているカード情報のDictionary
		/// Key: collectId
		/// </summary>
		private Dictionary<string, CardCollectEntity> collectDictionary;
		
		/// <summary>
		/// カードの基本情報のDictionary
		/// Key: cardId(ulong)
		/// </summary>
		private Dictionary<string, CardItemEntity> itemDictionary;
		
		/// <summary>
		/// カードの詳細情報のDictionary
		/// Key: characterId(ulong)
		/// </summary>
		private Dictionary<string, CardProfileEntity> profileDictionary;

		/// <summary>
		/// カードの進化情報のDictionary
		/// Key: evolutionId(ulong)
		/// </summary>
		private Dictionary<string, CardEvolveEntity> evolveDictionary;
		
		/// <summary>
		/// カードのスキル情報のDictionary
		/// Key: skillId(ulong)
		/// </summary>
		private Dictionary<string, CardSkillEntity> skillDictionary;
		
		/// <summary>
		/// カードのリーダースキル情報のDictionary
		/// Key: skillId(ulong)
		/// </summary>
		private Dictionary<string, CardLeaderSkillEntity> leaderSkillDictionary;
		
		/// <summary>
		/// 限界突破するカードのDictionary
		/// （輪廻転蒼所持カードのうち最もレベルが高いカードを指す）
		/// Key: castId(ulong)
		/// </summary>
		private Dictionary<string, CardCollectEntity> limitOverBaseCollectDictionary;

		/// <summary>
		/// 限界突破の素材になるカードののDictionary
		/// （輪廻転蒼所持カードのうち最もレベルが高いカード以外を指す）
		/// Key: castId(ulong)
		/// </summary>
		private Dictionary<string, CardCollectEntity> limitOverMaterialCollectDictionary;

		/// <summary>
		/// Null until SetExpParamJsonData runs; GetExpParamData returns null while it is unset.
		/// </summary>
		private CardExpParamDataHolder expParamDataHolder;
		
		/// <summary>
		/// Null until SetExpRequireJsonData runs; supplies the per-rarity exp thresholds used by
		/// the level and ratio getters.
		/// </summary>
		private CardExpRequireDataHolder expRequireDataHolder;
		
		/// <summary>
		/// Replaced by a fresh holder on each SetExpAcquireJsonData call; GetAquireExp returns 0
		/// while it is null.
		/// </summary>
		private CardExpAcquireDataHolder expAquireDataHolder;
		
		public CardDataHolder()
		{
		}
		
		//--
		// Json data setter method

		/// <summary>
		/// カードのJsonを読み込む
		/// </summary>
		/// <param name='cardListJson'>
		/// カード情報のJson
		/// </param>
		public void InitWithJson(JsonData cardListJson)
		{
			// A null JSON leaves every table as it was.
			if (cardListJson == null)
			{
				return;
			}
			
			try
			{
				JsonData cardDataListJson;
				// Each section replaces only its own table, and only when its key is present with
				// a non-null value, so a partial JSON keeps earlier tables. Each section is
				// re-serialized with ToJson and mapped into a typed dictionary.
				if ( cardListJson.TryGetValue("collect", out cardDataListJson) && cardDataListJson != null)
				{
					collectDictionary = JsonMapper.ToObject<Dictionary<string, CardCollectEntity>>(cardDataListJson.ToJson());
				}
				
				if ( cardListJson.TryGetValue("items", out cardDataListJson) && cardDataListJson != null)
				{
					itemDictionary = JsonMapper.ToObject<Dictionary<string, CardItemEntity>>(cardDataListJson.ToJson());
				}
				
				if ( cardListJson.TryGetValue("profiles", out cardDataListJson) && cardDataListJson != null)
				{
					profileDictionary = JsonMapper.ToObject<Dictionary<string, CardProfileEntity>>(cardDataListJson.ToJson());
				}
				
				if ( cardListJson.TryGetValue("evolve", out cardDataListJson) && cardDataListJson != null)
				{
					evolveDictionary = JsonMapper.ToObject<Dictionary<string, CardEvolveEntity>>(cardDataListJson.ToJson());
				}
				
				if ( cardListJson.TryGetValue("skills", out cardDataListJson) && cardDataListJson != null)
				{
					skillDictionary = JsonMapper.ToObject<Dictionary<string, CardSkillEntity>>(cardDataListJson.ToJson());
				}
				
				if ( cardListJson.TryGetValue("l_skills", out cardDataListJson) && cardDataListJson != null)
				{
					leaderSkillDictionary = JsonMapper.ToObject<Dictionary<string, CardLeaderSkillEntity>>(cardDataListJson.ToJson());
				}
				
				// 所持カード情報に上書きして、所持していると見做す
				if ( cardListJson.TryGetValue("target_collect", out cardDataListJson) && cardDataListJson != null)
				{
					// Runs after "collect" has been parsed: entries whose collect id key matches
					// overwrite the owned entries, and new keys are added. The second ToObject
					// call gives the merged dictionary its own entity objects, separate from those
					// kept in limitOverBaseCollectDictionary.
					limitOverBaseCollectDictionary = JsonMapper.ToObject<Dictionary<string, CardCollectEntity>>(cardDataListJson.ToJson());
					
					if ( collectDictionary != null )
					{
						Dictionary<string,CardCollectEntity> tmpCollectDict = JsonMapper.ToObject<Dictionary<string, CardCollectEntity>>(cardDataListJson.ToJson());
						foreach ( KeyValuePair<string, CardCollectEntity> kvp in tmpCollectDict )
						{
							collectDictionary[kvp.Key] = kvp.Value;
						}
					}
					else
					{
						collectDictionary = JsonMapper.ToObject<Dictionary<string, CardCollectEntity>>(cardDataListJson.ToJson());
					}
				}

				// 所持カード情報に上書きして、所持していると見做す
				if ( cardListJson.TryGetValue("material_collect", out cardDataListJson) && cardDataListJson != null)
				{
					// Same overlay as the base cards, applied after it, so a material entry wins
					// over a base or owned entry with the same key.
					limitOverMaterialCollectDictionary = JsonMapper.ToObject<Dictionary<string, CardCollectEntity>>(cardDataListJson.ToJson());
					
					if ( collectDictionary != null )
					{
						Dictionary<string,CardCollectEntity> tmpCollectDict = JsonMapper.ToObject<Dictionary<string, CardCollectEntity>>(cardDataListJson.ToJson());
						foreach ( KeyValuePair<string, CardCollectEntity> kvp in tmpCollectDict )
						{
							collectDictionary[kvp.Key] = kvp.Value;
						}
					}
					else
					{
						collectDictionary = JsonMapper.ToObject<Dictionary<string, CardCollectEntity>>(cardDataListJson.ToJson());
					}
				}
			}
			catch (System.Exception e)
			{
				// Any exception stops parsing at that point and is only logged; tables assigned
				// before the failure stay set.
				Debug.Log("ユーザーカードのJsonが正しくありません.");
				Debug.LogException(e);
			}
		}
		
		/// <summary>
		/// Maps a card's collect id to the deck_num of every deck that lists it; null until deck
		/// data is set.
		/// </summary>
		private Dictionary<long, List<int>> deckIndexDictionary = null;
		public void SetDeckListJson(JsonData deckListJson)
		{
			if ( deckListJson == null )
			{
				return;
			}
			
			// Builds a temporary DeckDataHolder only to parse the JSON, then indexes its decks.
			DeckDataHolder deckDataHolder = new DeckDataHolder();
			deckDataHolder.InitWithJson(deckListJson);
			SetDeckData(deckDataHolder);
		}
		
		public void SetDeckData(DeckDataHolder deckDataHolder)
		{
			List<DeckEntity> deckList = deckDataHolder.GetDeckList();
			// Rebuilt from scratch on each call, so earlier deck data is dropped. Decks 1 and 3
			// both listing card 500 give 500 -> [1, 3]; a card listed twice in one deck gets that
			// deck number twice.
			deckIndexDictionary = new Dictionary<long, List<int>>();
			
			foreach ( DeckEntity deckEntity in deckList )
			{
				foreach (long deckCard in deckEntity.deck_card_list)
				{
					// A 0 entry holds no card and is not indexed.
					if ( deckCard == 0 )
					{
						continue;
					}

					if ( deckIndexDictionary.ContainsKey(deckCard) )
					{
						deckIndexDictionary[deckCard].Add(deckEntity.deck_num);
					}
					else
					{
						List<int> deckNumList = new List<int>();
						deckNumList.Add(deckEntity.deck_num);
						deckIndexDictionary.Add(deckCard, deckNumList);
					}
				}
			}
		}
		
		public void SetAccessoryListJson(JsonData accessoryListJson)
		{
			if ( accessoryListJson == null )
			{
				return;
			}
			
			AccessoryDataHolder accessoryDataHolder = new AccessoryDataHolder();
			accessoryDataHolder.InitWithJson(accessoryListJson);
			SetAccessoryData(accessoryDataHolder);
		}
		
		/// <summary>
		/// Maps card_collect_id to the accessories equipped on that card; null until accessory data
		/// is set.
		/// </summary>
		private Dictionary<long, List<AccessoryEntity>> accessoryDictionary = null;
		public void SetAccessoryData(AccessoryDataHolder accessoryDataHolder)
		{
			List<AccessoryEntity> accessoryList = accessoryDataHolder.GetAccessoryList();
			// Rebuilt on each call; accessories whose card_collect_id is 0 are not on any card and
			// are left out.
			accessoryDictionary = new Dictionary<long, List<AccessoryEntity>>();
			
			foreach ( AccessoryEntity accessoryEntity in accessoryList )
			{
				long cardCollectId = accessoryEntity.Collect.card_collect_id; 
				if ( cardCollectId == 0 )
				{
					continue;
				}

				if ( accessoryDictionary.ContainsKey(cardCollectId) )
				{
					accessoryDictionary[cardCollectId].Add(accessoryEntity);
				}
				else
				{
					List<AccessoryEntity> accessoryCollectIdList = new List<AccessoryEntity>();
					accessoryCollectIdList.Add(accessoryEntity);
					accessoryDictionary.Add(cardCollectId, accessoryCollectIdList);
				}
			}
		}

		public void SetCraftListJson(JsonData craftListJson)
		{
			if ( craftListJson == null )
			{
				return;
			}
			
			CraftDataHolder craftDataHolder = new CraftDataHolder();
			craftDataHolder.InitWithJson(craftListJson);
			SetCraftData(craftDataHolder);
		}
		
		/// <summary>
		/// Same indexing as accessories, keyed by each craft's Equip.card_collect_id.
		/// </summary>
		private Dictionary<long, List<CraftEntity>> craftDictionary = null;
		public void SetCraftData(CraftDataHolder craftDataHolder)
		{
			List<CraftEntity> craftList = craftDataHolder.GetCraftList();
			craftDictionary = new Dictionary<long, List<CraftEntity>>();
			
			foreach ( CraftEntity craftEntity in craftList )
			{
				long cardCollectId = craftEntity.Equip.card_collect_id; 
				if ( cardCollectId == 0 )
				{
					continue;
				}

				if ( craftDictionary.ContainsKey(cardCollectId) )
				{
					craftDictionary[cardCollectId].Add(craftEntity);
				}
				else
				{
					List<CraftEntity> craftCollectIdList = new List<CraftEntity>();
					craftCollectIdList.Add(craftEntity);
					craftDictionary.Add(cardCollectId, craftCollectIdList);
				}
			}
		}

		public void SetExpParamJsonData(JsonData expParamJson)
		{
			if ( expParamJson == null )
			{
				return;
			}
			
			expParamDataHolder = new CardExpParamDataHolder();
			expParamDataHolder.InitWithJson(expParamJson);
		}
		
		public void SetExpRequireJsonData(JsonData expRequireJson)
		{
			if ( expRequireJson == null )
			{
				return;
			}
			
			expRequireDataHolder = new CardExpRequireDataHolder();
			expRequireDataHolder.InitWithJson(expRequireJson);
		}
		
		public void SetExpAcquireJsonData(JsonData expAquireJson, bool overwrite = true)
		{
			if ( expAquireJson == null )
			{
				return;
			}
			
			expAquireDataHolder = new CardExpAcquireDataHolder();
			// overwrite is passed straight to SetJson; a new holder is still created on every
			// call.
			expAquireDataHolder.SetJson(expAquireJson, overwrite);
		}
		
		//--
		// Entity getter method
		internal CardItemEntity GetCardItem(CardEntity card)
		{
			// Item rows are keyed by card_id written as a decimal string, so the JSON keys must
			// match that text exactly.
			string cardIdStr = card.Collect.card_id.ToString();
			if (itemDictionary != null && itemDictionary.ContainsKey(cardIdStr))
			{
				return itemDictionary[cardIdStr];
			}
			return null;
		}
		
		internal CardProfileEntity GetCardProfile(CardEntity card)
		{
			// The profile key comes from the card's item row (chara_id), not from the owned row.
			string characterIdStr = card.Item.chara_id.ToString();
			if (profileDictionary != null && profileDictionary.ContainsKey(characterIdStr))
			{
				return profileDictionary[characterIdStr];
			}
			return null;
		}
		
		internal CardSkillEntity GetCardSkill(CardEntity card)
		{
			string skillIdStr = card.Item.skill_id.ToString();
			if (skillDictionary != null && skillDictionary.ContainsKey(skillIdStr))
			{
				return skillDictionary[skillIdStr];
			}
			return null;
		}
		
		/// <summary>
		/// Same lookup as GetCardSkill, for callers that have an item row but no owned card.
		/// </summary>
		internal CardSkillEntity GetCardSkillByItemData(CardItemEntity item)
		{
			string skillIdStr = item.skill_id.ToString();
			if (skillDictionary != null && skillDictionary.ContainsKey(skillIdStr))
			{
				return skillDictionary[skillIdStr];
			}
			return null;
		}


		internal CardLeaderSkillEntity GetLeaderCardSkill(CardEntity card)
		{
			string lSkillIdStr = card.Item.l_skill_id.ToString();
			if (leaderSkillDictionary != null && leaderSkillDictionary.ContainsKey(lSkillIdStr))
			{
				return leaderSkillDictionary[lSkillIdStr];
			}
			return null;
		}
		
		internal CardEvolveEntity GetEvolve(CardEntity card)
		{
			string evolutionIdStr = card.Item.evolution_id.ToString();
			if (evolveDictionary != null && evolveDictionary.ContainsKey(evolutionIdStr))
			{
				return evolveDictionary[evolutionIdStr];
			}
			return null;
		}
		
		/// <summary>
		/// Returns a new list padded with null up to the item's max_accessory, so each slot has an
		/// element: max 3 with one equipped gives [accessory, null, null]. If more accessories are
		/// equipped than max_accessory, all are kept. With no accessory data at all the list is
		/// empty and not padded.
		/// </summary>
		internal List<AccessoryEntity> GetEquipedAccessoryList(CardEntity card)
		{
			if (accessoryDictionary == null)
			{
				return new List<AccessoryEntity>();
			}

			List<AccessoryEntity> accessoryEntityList = new List<AccessoryEntity>();
			long cardCollectId = card.Collect.collect_id;
			if (accessoryDictionary.ContainsKey(cardCollectId))
			{
				accessoryEntityList.AddRange(accessoryDictionary[cardCollectId]);
			}

			int maxAccessory = card.Item.max_accessory;
			for (int i = accessoryEntityList.Count; i < maxAccessory; i++)
			{
				accessoryEntityList.Add(null);
			}
			
			return accessoryEntityList;
		}
		
		internal bool IsEquipedAccessory(CardEntity card)
		{
			if (accessoryDictionary == null)
			{
				return false;
			}
			
			// A card with no accessory slots counts as unequipped without consulting the index.
			if (card.Item.max_accessory == 0)
			{
				return false;
			}
			
			List<AccessoryEntity> accessoryEntityList = GetEquipedAccessoryList(card);
			if (accessoryEntityList == null)
			{
				return false;
			}

			// The list is null-padded, so only a non-null element means something is equipped.
			foreach (AccessoryEntity entity in accessoryEntityList)
			{
				if (entity != null)
				{
					return true;
				}
			}
			
			return false;
		}

		internal List<CraftEntity> GetEquipedCraftList(CardEntity card)
		{
			if (craftDictionary == null)
			{
				return new List<CraftEntity>();
			}

			List<CraftEntity> craftEntityList = new List<CraftEntity>();
			long cardCollectId = card.Collect.collect_id;
			if (craftDictionary.ContainsKey(cardCollectId))
			{
				craftEntityList.AddRange(craftDictionary[cardCollectId]);
			}

			// マスタにはmax_craftが0だが、実際は装備可能物が存在するキャラがいるので例外的にマジックナンバーで解決
			int maxCraft = 1;
			// With maxCraft 1 an unequipped card gets [null]; equipped crafts are all kept.
			for (int i = craftEntityList.Count; i < maxCraft; i++)
			{
				craftEntityList.Add(null);
			}
			
			return craftEntityList;
		}

		internal bool IsEquipedCraft(CardEntity card)
		{
			if (craftDictionary == null)
			{
				return false;
			}
			
			if (card.Item.max_craft == 0)
			{
				return false;
			}
			
			// Cards whose item option_01 is "1" or "2" are reported as unequipped regardless of
			// the index.
			if ( card.Item.option_01 == "1" || card.Item.option_01 == "2" )
			{
				return false;
			}
			
			List<CraftEntity> craftEntityList = GetEquipedCraftList(card);
			if (craftEntityList == null)
			{
				return false;
			}

			foreach (CraftEntity entity in craftEntityList)
			{
				if (entity != null)
				{
					return true;
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Returns the indexed list itself, not a copy, so changes made by the caller alter the
		/// index. Returns null when deck data is unset or the card is in no deck.
		/// </summary>
		internal List<int> GetDeckNumList(CardEntity card)
		{
			long cardCollectId = card.Collect.collect_id;
			if ( deckIndexDictionary != null && deckIndexDictionary.ContainsKey(cardCollectId))
			{
				return deckIndexDictionary[cardCollectId];
			}
			
			return null;
		}
		
		internal string GetRarelityString(int rarelityNumber)
		{
			// The text is a comma-separated list indexed by 1-based rarity: rarity 3 returns
			// element [2]. An empty first element, or a number below 1 or past the end, gives an
			// empty string.
			string rarelityArrayString = SingletonBehaviour<ExternalTextController>.Instance.GetText("common_templete_rare_array");
			string[] rarelityArray = rarelityArrayString.Split(new char[]{','});
			if ( rarelityArray == null || rarelityArray[0] == string.Empty)
			{
				return string.Empty;
			}
			
			if ( rarelityNumber < 1 || rarelityArray.Length < rarelityNumber)
			{
				return string.Empty;
			}
			
			return rarelityArray[rarelityNumber - 1];
		}
		
		internal string GetGrowthTypeString(int growthTypeNumber)
		{
			// Same 1-based lookup as GetRarelityString, over the growth type list.
			string growthArrayString = SingletonBehaviour<ExternalTextController>.Instance.GetText("common_templete_growth_type_array");
			string[] growthArray = growthArrayString.Split(new char[]{','});
			if ( growthArray == null || growthArray[0] == string.Empty)
			{
				return string.Empty;
			}
			
			if ( growthTypeNumber < 1 || growthArray.Length < growthTypeNumber)
			{
				return string.Empty;
			}
			
			return growthArray[growthTypeNumber - 1];
		}
		
		internal int GetAquireExp(CardEntity targetCardData, CardEntity baseCardData)
		{
			if (expAquireDataHolder == null)
			{
				return 0;
			}
			
			return expAquireDataHolder.GetAquireExp(targetCardData, baseCardData);
		}

		internal CardLevelUpParamData GetExpParamData(long cardId, int level)
		{
			if (expParamDataHolder == null)
			{
				return null;
			}
			CardLevelUpParamData data = expParamDataHolder.GetParamData(cardId, level);
			return data;
		}

		internal int GetExpToLevelUp(CardEntity card)
		{
			if (expRequireDataHolder == null)
			{
				return 0;
			}
			
			CardCollectEntity collect = card.Collect;
			CardItemEntity item = card.Item;
			// A card already at total_current_level needs no more exp.
			if ( collect.level == collect.total_current_level )
			{
				return 0;
			}
			
			// GetExp acts as the exp total needed to reach a level at this rarity, so the
			// shortfall is that threshold minus current exp: a threshold of 150 for level 6 with
			// exp 120 gives 30.
			int nextLevelExp = expRequireDataHolder.GetExp(item.rare, collect.level + 1);

			return nextLevelExp - card.Collect.exp;
		}
		
		internal int GetExpToAnyLevelUp(CardEntity card, int level)
		{
			if (expRequireDataHolder == null)
			{
				return 0;
			}
			
			CardCollectEntity collect = card.Collect;
			CardItemEntity item = card.Item;
			if ( collect.level == collect.total_current_level )
			{
				return 0;
			}
			
			// Unlike GetExpToLevelUp, this returns the threshold for the given level itself,
			// without subtracting current exp.
			int nextLevelExp = expRequireDataHolder.GetExp(item.rare, level);

			return nextLevelExp;
		}

		internal float GetExpRatioToLevelUp(CardEntity card)
		{
			CardCollectEntity collect = card.Collect;
			CardItemEntity item = card.Item;
			// The cap check comes first, so a capped card shows a full bar even when no
			// requirement data is loaded.
			if ( collect.level == collect.total_current_level )
			{
				return 1f;
			}
			
			if (expRequireDataHolder == null)
			{
				return 0f;
			}

			// A fresh level 1 card with no exp shows an empty bar without a table lookup.
			if (collect.level == 1 && collect.exp == 0)
			{
				return 0f;
			}

			int currentLevelExp = expRequireDataHolder.GetExp(item.rare, collect.level);
			int nextLevelExp = expRequireDataHolder.GetExp(item.rare, collect.level + 1);

			// Progress within the current level: thresholds of 100 for level 5 and 150 for level 6
			// with exp 120 give (120 - 100) / (150 - 100) = 0.4.
			return 1f * (collect.exp - currentLevelExp) / (nextLevelExp - currentLevelExp);
		}
		
		internal float GetExpRatioToAnyLevelUp(CardEntity card, int addExp)
		{
			if (expRequireDataHolder == null)
			{
				return 0f;
			}
			
			CardCollectEntity collect = card.Collect;
			CardItemEntity item = card.Item;
			if ( collect.level == collect.total_current_level )
			{
				return 1f;
			}
			
			// Projects the level after adding addExp, then measures progress within that projected
			// level.
			int addexpLevel = card.GetLevelWithAddExp(addExp);

			// Without limit-over the ceiling is the item's max_level; after limit-over it is
			// total_current_level. Reaching the ceiling shows a full bar.
			if (collect.limit_over_count == 0)
			{
				if ( addexpLevel >= item.max_level )
				{
					return 1f;
				}
			}
			else
			{
				if ( addexpLevel >= collect.total_current_level )
				{
					return 1f;
				}
			}

			int currentLevelExp = expRequireDataHolder.GetExp(item.rare, addexpLevel);
			int nowExp = collect.exp + addExp;

			int nextLevelExp = 0;
			if (addexpLevel != collect.total_current_level)
			{
				nextLevelExp = expRequireDataHolder.GetExp(item.rare, addexpLevel + 1);
			}

			// A next threshold of 0, whether it was skipped at the cap or returned by the table,
			// is treated as a full bar.
			if (nextLevelExp == 0)
			{
				return 1f;
			}

			// Example: exp 120 plus addExp 60 landing in level 6, with thresholds 150 and 210,
			// gives (180 - 150) / (210 - 150) = 0.5.
			return 1f * (nowExp - currentLevelExp) / (nextLevelExp - currentLevelExp);
		}

		internal int GetLevelWithAddExp(CardEntity card, int addExp)
		{
			int newExp = card.Collect.exp + addExp;
			// The requirement table maps rarity and total exp back to a level.
			int level = expRequireDataHolder.GetLevel(card.Item.rare, newExp);
			return level;
		}

		public List<CardEntity> GetCardList()
		{
			List<CardEntity> entityList = new List<CardEntity>();
			
			if (collectDictionary == null)
			{
				return entityList;
			}
			
			// Creates new CardEntity wrappers on each call; the order follows the dictionary's
			// enumeration.
			foreach (CardCollectEntity collect in collectDictionary.Values)
			{
				entityList.Add(new CardEntity(collect, this));
			}
			
			return entityList;
		}
		
		public Dictionary<long, CardEntity> GetCardDictionary()
		{
			Dictionary<long, CardEntity> cardDictionary = new Dictionary<long, CardEntity>();
			
			if ( collectDictionary == null )
			{
				return cardDictionary;
			}
			
			foreach ( KeyValuePair<string, CardCollectEntity> kvp in collectDictionary )
			{
				// Keys are parsed as Int64, so each collect key must be decimal text or Parse
				// throws.
				cardDictionary.Add(System.Int64.Parse(kvp.Key), new CardEntity(kvp.Value, this));
			}
			
			return cardDictionary;
		}
		
		public CardEntity GetCardByCollectId(long collectId)
		{
			if (collectDictionary == null)
			{
				return null;
			}
			
			string collectIdStr = collectId.ToString();
			if (collectDictionary.ContainsKey(collectIdStr))
			{
				return new CardEntity(collectDictionary[collectIdStr], this);
			}
			return null;
		}

		public List<CardEntity> GetCardListByCollectIdList(List<long> collectIdList)
		{
			List<CardEntity> cardList = new List<CardEntity>();
			if (collectIdList == null) 
			{
				return cardList;
			}
			for (int i = 0; i < collectIdList.Count; i++) 
			{
				// Unknown ids add null, so the result lines up index by index with collectIdList.
				cardList.Add(GetCardByCollectId(collectIdList[i]));
			}
			return cardList;
		}
		
		public List<CardEntity> GetLimitOverBaseCard()
		{
			List<CardEntity> entityList = new List<CardEntity>();
			
			if (limitOverBaseCollectDictionary == null)
			{
				return entityList;
			}
			
			foreach (KeyValuePair<string, CardCollectEntity> kvp in limitOverBaseCollectDictionary)
			{
				// Looks up by collect_id through collectDictionary, so the card wraps the merged
				// owned entry rather than the row stored here; a collect_id with no matching key
				// yields null.
				entityList.Add(GetCardByCollectId(kvp.Value.collect_id));
			}
			
			return entityList;
		}
		
		public List<CardEntity> GetLimitOverMaterialCard()
		{
			List<CardEntity> entityList = new List<CardEntity>();
			
			if (limitOverMaterialCollectDictionary == null)
			{
				return entityList;
			}
			
			foreach (KeyValuePair<string, CardCollectEntity> kvp in limitOverMaterialCollectDictionary)
			{
				entityList.Add(GetCardByCollectId(kvp.Value.collect_id));
			}
			
			return entityList;
		}

		public CardItemEntity GetItemByCardId(long cardId)
		{
			if (itemDictionary == null)
			{
				return null;
			}

			string cardIdStr = cardId.ToString();
			if (itemDictionary.ContainsKey(cardIdStr))
			{
				return itemDictionary[cardIdStr];
			}
			return null;
		}

		public List<CardItemEntity> GetItemListByCardIdList(List<long> cardIdList)
		{
			List<CardItemEntity> itemList = new List<CardItemEntity>();
			for (int i = 0; i < cardIdList.Count; i++) 
			{
				// Unknown card ids add null, which keeps positions aligned with cardIdList.
				itemList.Add(GetItemByCardId(cardIdList[i]));
			}
			return itemList;
		}

		/// <summary>
		/// 外部から取得した、またはdataHolderにセットしたentityから取得した CardEntity の Collect.collect_id を元に、コレクションを一括削除する。
		/// 削除後はPrefs.UserDataStoreにセットするなど、呼び出し元で CardDataHolder を保存する必要がある。
		/// </summary>
		/// <param name="cardList"></param>
		public void RemoveCards( List<CardEntity> cardList )
		{
			foreach ( CardEntity entity in cardList )
			{
				// Ids that are not present are simply not removed.
				collectDictionary.Remove(entity.Collect.collect_id.ToString());
			}
		}
		
		/// <summary>
		/// 外部から取得した、またはdataHolderにセットしたentityから collect.collect_id を元に、データホルダー上の存在するはずのエンティティを更新する
		/// </summary>
		/// <returns>正しく更新された場合に true</returns>
		/// <param name="card">Card.</param>
		public bool UpdateCardByEntity( CardEntity card )
		{
			if (collectDictionary == null)
			{
				return false;
			}
			
			string collectIdStr = card.Collect.collect_id.ToString();
			// Only replaces an existing entry; a card whose collect id is not already held is not
			// added, and false is returned.
			if (collectDictionary.ContainsKey(collectIdStr))
			{
				collectDictionary[collectIdStr] = card.Collect;
				return true;
			}
			return false;
		}
	}
}
