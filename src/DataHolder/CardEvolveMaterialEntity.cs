namespace DataHolder
{
	/// <summary>
	/// One material of a card evolution: the material card and how many are used.
	/// </summary>
	public class CardEvolveMaterialEntity
	{
		public long material_id;
		public int amount;
	}
}
