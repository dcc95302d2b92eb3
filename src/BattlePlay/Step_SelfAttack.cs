using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BattlePlay
{
	/// <summary>
	/// An own card attacks the enemy team.
	/// </summary>
	public class Step_SelfAttack : Step
	{
		private SelfAttackList selfAttackList;

		public Step_SelfAttack(SelfAttackList k_selfAttackList)
		{
			this.selfAttackList = k_selfAttackList;
			base.UnitQue = new Queue<Unit>();
			// Same shape as Step_EnemyAttack: the attack plays and then holds for 2 seconds.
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
			BattleGameEffectController.effectController.SelfAttack(this.selfAttackList);
			yield return new WaitForSeconds(2f);
		}

		private void action_0()
		{
			BattleGameEffectController.effectController.SelfAttackSkip(this.selfAttackList);
		}
	}
}
