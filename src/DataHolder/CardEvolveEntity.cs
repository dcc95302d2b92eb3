using System.Collections.Generic;

namespace DataHolder
{
	/// <summary>
	/// カードの進化情報：進化後のカードと必要な素材。
	/// </summary>
	public class CardEvolveEntity
	{
		public long evolution_id;
		
		/// <summary>
		/// 進化後のカードID
		/// </summary>
		public long after_card_id;
		
		public List<CardEvolveMaterialEntity> material_list;
	}
}
