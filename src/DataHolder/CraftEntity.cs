namespace DataHolder
{
	/// <summary>
	/// クラフト１つの情報を扱うクラス。
	/// ・所持している素材クラフト = CraftCollectEntity (Collect)
	/// ・装備品として所持しているクラフト = CraftEquipEntity (Equip)
	/// ・クラフトの詳細情報 = CraftItemEntity (Item)
	/// A material craft has no Equip and an equipment craft has no Collect.
	/// </summary>
	public class CraftEntity
	{
		private CraftCollectEntity _collect;
		
		private CraftEquipEntity _equip;
		
		private CraftDataHolder _dataHolder;
		
		internal CraftEntity(CraftCollectEntity collect, CraftEquipEntity equip, CraftDataHolder dataHolder)
		{
			_collect = collect;
			_equip = equip;
			_dataHolder = dataHolder;
		}
		
		/// <summary>
		/// Equipment crafts match by the equip collect_id and material crafts by the collect
		/// collect_id. A null target is never the same.
		/// </summary>
		public bool IsSameAs(CraftEntity target)
		{
			if ( target == null )
			{
				return false;
			}
			
			if ( Equip != null && target.Equip != null )
			{
				return ( Equip.collect_id == target.Equip.collect_id );
			}
			
			if ( Collect != null && target.Collect != null )
			{
				return ( Collect.collect_id == target.Collect.collect_id );
			}
			
			return false;
		}
		
		public CraftCollectEntity Collect {
			get {
				return _collect;
			}
		}
		
		public CraftEquipEntity Equip {
			get {
				return _equip;
			}
		}
		
		public long CraftId {
			get {
				return ( _equip != null ) ? _equip.craft_id : _collect.craft_id;
			}
		}
		
		/// <summary>
		/// Looked up through the holder on every read.
		/// </summary>
		public CraftItemEntity Item {
			get {
				return _dataHolder.GetCraftItem(this);
			}
		}
	}
	
	public class CraftCollectEntity
	{
		public long collect_id;
		public long craft_id;
		
		/// <summary>
		/// 所持数
		/// </summary>
		public int count;
		
		public bool turn_off_flag;
		
		public long sort_number;
	}
	
	public class CraftEquipEntity
	{
		public long collect_id;
		public long craft_id;
		
		/// <summary>
		/// 装備しているカードの collect_id。0 のとき未装備。
		/// </summary>
		public long card_collect_id;
		
		public long sort_number;
	}
	
	public class CraftItemEntity
	{
		public long craft_id;
		
		public string name;
		
		public int rare;
		
		public string description;
		
		public string file_name;
		
		/// <summary>
		/// 装備品のとき1、素材のとき0
		/// </summary>
		public int is_equipment;
		
		public bool turn_off_flag;
		
		public AccessoryEffectEntity effect;
	}
}
