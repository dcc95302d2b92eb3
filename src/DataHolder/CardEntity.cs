using System.Collections.Generic;

namespace DataHolder {
	/// <summary>
	/// カード１枚の情報を扱うクラス。
	/// 所持しているカード情報(CardCollectEntity)を持ち、
	/// それ以外の情報は CardDataHolder から引く。
	/// Item, Profile, Skill and the equipment lists are looked up through the holder on every
	/// read and are not cached.
	/// </summary>
	public class CardEntity
	{
		private CardCollectEntity _collect;
		
		private CardDataHolder _dataHolder;
		
		internal CardEntity(CardCollectEntity collect, CardDataHolder dataHolder)
		{
			_collect = collect;
			_dataHolder = dataHolder;
		}
		
		/// <summary>
		/// Two entities are the same card when their collect_id matches, even if they are
		/// different objects. A null target is never the same.
		/// </summary>
		public bool IsSameAs(CardEntity target)
		{
			if ( target == null )
			{
				return false;
			}
			
			return ( Collect.collect_id == target.Collect.collect_id );
		}
		
		public CardCollectEntity Collect {
			get {
				return _collect;
			}
		}
		
		public CardItemEntity Item {
			get {
				return _dataHolder.GetCardItem(this);
			}
		}
		
		public CardProfileEntity Profile {
			get {
				return _dataHolder.GetCardProfile(this);
			}
		}
		
		public CardSkillEntity Skill {
			get {
				return _dataHolder.GetCardSkill(this);
			}
		}
		
		public CardLeaderSkillEntity LeaderSkill {
			get {
				return _dataHolder.GetLeaderCardSkill(this);
			}
		}
		
		public CardEvolveEntity Evolve {
			get {
				return _dataHolder.GetEvolve(this);
			}
		}
		
		/// <summary>
		/// One entry per accessory slot, null for an empty slot.
		/// </summary>
		public List<AccessoryEntity> AccessoryList {
			get {
				return _dataHolder.GetEquipedAccessoryList(this);
			}
		}
		
		/// <summary>
		/// One entry per craft slot, null for an empty slot.
		/// </summary>
		public List<CraftEntity> CraftList {
			get {
				return _dataHolder.GetEquipedCraftList(this);
			}
		}
		
		public bool IsAccessory {
			get {
				return _dataHolder.IsEquipedAccessory(this);
			}
		}
		
		public bool IsCraft {
			get {
				return _dataHolder.IsEquipedCraft(this);
			}
		}
		
		/// <summary>
		/// Numbers of the decks holding this card, or null when it is in no deck.
		/// </summary>
		public List<int> DeckNumList {
			get {
				return _dataHolder.GetDeckNumList(this);
			}
		}
		
		public bool Locked {
			get
			{
				// Any nonzero is_protect counts as locked, not only 1.
				return 0 != _collect.is_protect;
			}
		}
		
		/// <summary>
		/// イベント特攻倍率。0 と 1 は特攻なし。
		/// </summary>
		public float EventMultiply { get; set; }
		
		/// <summary>
		/// 特攻表示用の文字列。設定されていれば EventMultiply より優先して表示される。
		/// </summary>
		public string EventMultiplyString { get; set; }
		
		//--
		// 装備アクセサリによる上昇値
		public int HpBuff {
			get {
				return GetAccessoryBuff(CardParamType.HP);
			}
		}
		
		public int PowBuff {
			get {
				return GetAccessoryBuff(CardParamType.POW);
			}
		}
		
		public int TecBuff {
			get {
				return GetAccessoryBuff(CardParamType.TEC);
			}
		}
		
		public int SpdBuff {
			get {
				return GetAccessoryBuff(CardParamType.SPD);
			}
		}
		
		//--
		// 装備クラフトによる上昇値
		public int HpBuffByCraft {
			get {
				return GetCraftBuff(CardParamType.HP);
			}
		}
		
		public int PowBuffByCraft {
			get {
				return GetCraftBuff(CardParamType.POW);
			}
		}
		
		public int TecBuffByCraft {
			get {
				return GetCraftBuff(CardParamType.TEC);
			}
		}
		
		public int SpdBuffByCraft {
			get {
				return GetCraftBuff(CardParamType.SPD);
			}
		}
		
		/// <summary>
		/// Sum of the gains of every equipped accessory for one stat. Empty slots add nothing.
		/// </summary>
		private int GetAccessoryBuff(CardParamType paramType)
		{
			int buff = 0;
			foreach (AccessoryEntity accessory in AccessoryList)
			{
				if (accessory == null || accessory.Item == null || accessory.Item.effect == null)
				{
					continue;
				}
				buff += accessory.Item.effect.GetTargetGainParamNum(this, paramType);
			}
			return buff;
		}
		
		private int GetCraftBuff(CardParamType paramType)
		{
			int buff = 0;
			foreach (CraftEntity craft in CraftList)
			{
				if (craft == null || craft.Item == null || craft.Item.effect == null)
				{
					continue;
				}
				buff += craft.Item.effect.GetTargetGainParamNum(this, paramType);
			}
			return buff;
		}
		
		//--
		// 経験値
		
		/// <summary>
		/// Progress inside the current level, 0 to 1.
		/// </summary>
		public float ExpRatioToLevelUp {
			get {
				return _dataHolder.GetExpRatioToLevelUp(this);
			}
		}
		
		/// <summary>
		/// Exp this card gives when used as a material for baseCard.
		/// </summary>
		public int GetAquireExp(CardEntity baseCard)
		{
			return _dataHolder.GetAquireExp(this, baseCard);
		}
		
		public float GetExpRatioToAnyLevelUp(int addExp)
		{
			return _dataHolder.GetExpRatioToAnyLevelUp(this, addExp);
		}
		
		public int GetLevelWithAddExp(int addExp)
		{
			return _dataHolder.GetLevelWithAddExp(this, addExp);
		}
	}
}
