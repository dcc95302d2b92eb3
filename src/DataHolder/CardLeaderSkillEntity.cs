/*
 * A card's leader skill, as returned by CardEntity.LeaderSkill.
 */
namespace DataHolder
{
	/// <summary>
	/// カードのリーダースキル情報。
	/// </summary>
	public class CardLeaderSkillEntity
	{
		public long skill_id;
		public string name;
		public string description;
	}
}
