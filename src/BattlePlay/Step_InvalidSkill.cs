/*
 * Wraps one call to the effect controller's InvalidSkill in a single-unit step. Playing it makes
 * the call and waits one second; skipping it makes the same call with no wait.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BattlePlay
{
	/// <summary>
	/// A skill made invalid: the marks it had given are taken down.
	/// </summary>
	public class Step_InvalidSkill : Step
	{
		/// <summary>
		/// The delegates read this list only when the step is played or skipped.
		/// </summary>
		private SkillMarkDownList skillMarkDownList;

		public Step_InvalidSkill(SkillMarkDownList k_skillMarkDownList)
		{
			this.skillMarkDownList = k_skillMarkDownList;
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
			BattleGameEffectController.effectController.InvalidSkill(this.skillMarkDownList);
			yield return new WaitForSeconds(1f);
		}

		private void action_0()
		{
			BattleGameEffectController.effectController.InvalidSkill(this.skillMarkDownList);
		}
	}
}
