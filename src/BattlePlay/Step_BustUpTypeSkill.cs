using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BattlePlay
{
	/// <summary>
	/// A card skill shown with the bust-up cut-in. The cut-in plays for effectWaitTime, then its
	/// marks and its hit are applied.
	/// </summary>
	public class Step_BustUpTypeSkill : Step
	{
		private SkillList skillList;
		private SkillAttackList attackList;
		private float effectWaitTime;

		public Step_BustUpTypeSkill(SkillList k_skillList, SkillAttackList k_attackList, float k_effectWaitTime)
		{
			this.skillList = k_skillList;
			this.attackList = k_attackList;
			this.effectWaitTime = k_effectWaitTime;
			base.UnitQue = new Queue<Unit>();
			this.UnitQue.Enqueue(new Unit(delegate
			{
				this.action_0();
			}, delegate
			{
				return this.effect_0();
			}));
		}

		private IEnumerator effect_0()
		{
			BattleGameEffectController.effectController.PlaySkill(this.skillList, this.attackList, true);
			yield return new WaitForSeconds(this.effectWaitTime);
			BattleGameEffectController.effectController.SkillEnd();
		}

		private void action_0()
		{
			BattleGameEffectController.effectController.SkillSkip(this.skillList, this.attackList);
		}
	}
}
