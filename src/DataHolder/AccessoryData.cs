/*
 * Wraps one owned accessory record together with the holder that resolves its master data, and
 * defines the records deserialized for accessory items, character-only and character-up tables,
 * and accessory effects. AccessoryEntity keeps only the owned row. Its Item, CharaOnly and CharaUp
 * properties ask AccessoryDataHolder on every read, so they reflect whatever tables the holder has
 * at that moment. AccessoryEffectEntity turns its target_param string into a CardParamType and
 * works out how much a card stat gains from the effect, using calc_type and rate.
 */
using System.Collections.Generic;

namespace DataHolder {
	/// <summary>
	/// アイテム１つの情報を扱うクラス。
	/// 現状は以下のデータを、結合させて扱う。
	/// ・所持しているアイテム情報 = AccessoryCollectEntity
	/// ・アイテムの詳細情報 = AccessoryItemEntity
	/// 
	/// 新しいデータ構造を追加する場合は、主に以下のようにする。
	/// ・新しい構造へのプロパティ
	/// ・構造をうめるためのロジック
	/// </summary>
	public class AccessoryEntity
	{
		private AccessoryCollectEntity _collect;
		
		private AccessoryDataHolder _dataHolder;
		
		internal AccessoryEntity(AccessoryCollectEntity collect, AccessoryDataHolder dataHolder)
		{
			_collect = collect;
			_dataHolder = dataHolder;
		}
		
		/// <summary>
		/// Identity is the collect_id of the owned row, so two wrappers around different objects
		/// with the same id count as the same; a null target never matches.
		/// </summary>
		public bool IsSameAs(AccessoryEntity target)
		{
			if ( target == null )
			{
				return false;
			}
			
			return ( Collect.collect_id == target.Collect.collect_id );
		}
		
		public AccessoryCollectEntity Collect {
			get {
				return _collect;
			}
		}
		
		public AccessoryItemEntity Item {
			get {
				// Resolved through the holder on each access rather than cached in this wrapper.
				return _dataHolder.GetAccessoryItem(this);
			}
		}
		
		public CharaOnlyAccessoryEntity CharaOnly {
			get {
				return _dataHolder.GetCharaOnlyAccessory(this);
			}
		}
		
		public Dictionary<string, CharaUpAccessoryEntity> CharaUp {
			get {
				return _dataHolder.GetCharaUpAccessory(this);
			}
		}
		
		/// <summary>
		/// Any nonzero is_protect counts as locked, not only 1.
		/// </summary>
		public bool Locked {
			get
			{
				return 0 != _collect.is_protect;
			}
		}
		
	}
	
	public class AccessoryCollectEntity
	{
		public long collect_id;
		public long accessory_id;
		
		public long card_collect_id;
		
		/// <summary>
		/// 装備しているとき1
		/// 装備していないとき0
		/// </summary>
		public int use_flag;
		
		public int slot_num;
		
		/// <summary>
		/// ロックしているとき1
		/// ロックしていないとき0
		/// </summary>
		public int is_protect;
		
		public long sort_number;
	}

	public class AccessoryItemEntity
	{
		public long accessory_id;
		
		public long effect_id;
		
		public string name;

		/// <summary>
		/// rare: int
		/// </summary>
		public int rare;
		
		public string description;
		
		public string option_01;
		
		public string option_02;
		
		public string file_name;
		
		public AccessoryEffectEntity effect;
	}
	
	public class CharaOnlyAccessoryEntity
	{
		public long accessory_id;
		
		public List<long> chara_id;
		
		public string chara_name;
	}
	
	public class CharaUpAccessoryEntity
	{
		public long accessory_id;
		
		public float odds;
		
		public int chara_id;
	}

	public class AccessoryEffectEntity
	{
		public long effect_id;
		
		public string description;
		
		public string target_param;
		
		public string calc_type;
		
		public int rate;
		
		/// <summary>
		/// Matches target_param exactly and case-sensitively; any other string, including null,
		/// yields NONE.
		/// </summary>
		public CardParamType TargetParamType
		{
			get{
				if ( target_param == "HP" )
				{
					return CardParamType.HP;
				}
				else if ( target_param == "POW" )
				{
					return CardParamType.POW;
				}
				else if ( target_param == "TEC" )
				{
					return CardParamType.TEC;
				}
				else if ( target_param == "SPD" )
				{
					return CardParamType.SPD;
				}
				return CardParamType.NONE;
			}
		}
		
		/// <summary>
		/// Reads the card's base stat from its collect row for this effect's target; a NONE target
		/// gives 0.
		/// </summary>
		public int GetTargetParamNum(CardEntity card)
		{
			CardCollectEntity collect = card.Collect;
			switch (TargetParamType)
			{
			case CardParamType.HP:
				return collect.hp;
			case CardParamType.POW:
				return collect.pow;
			case CardParamType.TEC:
				return collect.tec;
			case CardParamType.SPD:
				return collect.spd;
			}
			return 0;
		}
		
		public int GetTargetGainParamNum(CardEntity card)
		{
			int targetParamNum = GetTargetParamNum(card);
			// With "multi", rate is a percentage of the stat where 100 means unchanged: rate 120
			// on a stat of 250 gives FloorToInt(250 * 0.2) = 50.
			if ( calc_type == "multi" )
			{
				return UnityEngine.Mathf.FloorToInt(targetParamNum * ((rate - 100f) / 100f));
			}
			else if ( calc_type == "add" )
			{
				return rate;
			}
			return rate;
		}
		
		public int GetTargetGainParamNum(CardEntity card, CardParamType paramType)
		{
			// Lets callers ask per stat: an effect aimed at another stat contributes 0.
			if ( this.TargetParamType != paramType )
			{
				return 0;
			}
			
			return GetTargetGainParamNum(card);
		}
	}
}
