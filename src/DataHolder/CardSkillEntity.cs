/*
 * A card's skill; MaxSkillLevel gives callers read-only access to max_level.
 */
namespace DataHolder
{
	/// <summary>
	/// カードのスキル情報。
	/// </summary>
	public class CardSkillEntity
	{
		public long skill_id;
		public string name;
		public string description;
		public int max_level;
		
		public int MaxSkillLevel {
			get {
				return max_level;
			}
		}
	}
}
