namespace BattlePlay
{
	/// <summary>
	/// The helper's support attack, shown with the bust-up cut-in; it plays as a face-type skill does.
	/// </summary>
	public class Step_FriendAttack : Step_FaceTypeSkill
	{
		public Step_FriendAttack(SkillList k_skillList, SkillAttackList k_attackList, float k_effectWaitTime)
			: base(k_skillList, k_attackList, k_effectWaitTime, true)
		{
		}
	}
}
