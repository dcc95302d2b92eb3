namespace BattlePlay
{
	/// <summary>
	/// A card skill shown with the bust-up cut-in; it plays as a face-type skill does.
	/// </summary>
	public class Step_BustUpTypeSkill : Step_FaceTypeSkill
	{
		public Step_BustUpTypeSkill(SkillList k_skillList, SkillAttackList k_attackList, float k_effectWaitTime)
			: base(k_skillList, k_attackList, k_effectWaitTime, true)
		{
		}
	}
}
