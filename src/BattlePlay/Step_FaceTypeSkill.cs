using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BattlePlay
{
	/// <summary>
	/// A leader or deck skill shown with the face cut-in. The cut-in plays for effectWaitTime, then its
	/// marks and its hit are applied.
	/// </summary>
	public class Step_FaceTypeSkill : Step
	{
		private SkillList skillList;
		private SkillAttackList attackList;
		private float effectWaitTime;
		private bool bustUp;

		public Step_FaceTypeSkill(SkillList k_skillList, SkillAttackList k_attackList, float k_effectWaitTime)
			: this(k_skillList, k_attackList, k_effectWaitTime, false)
		{
		}

		/// <summary>bustUp shows the skill with the bust-up cut-in instead of the face.</summary>
		protected Step_FaceTypeSkill(SkillList k_skillList, SkillAttackList k_attackList, float k_effectWaitTime, bool bustUp)
		{
			this.bustUp = bustUp;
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
			BattleGameEffectController.effectController.PlaySkill(this.skillList, this.attackList, this.bustUp);
			yield return new WaitForSeconds(this.effectWaitTime);
			BattleGameEffectController.effectController.SkillEnd();
		}

		private void action_0()
		{
			BattleGameEffectController.effectController.SkillSkip(this.skillList, this.attackList);
		}
	}
}
