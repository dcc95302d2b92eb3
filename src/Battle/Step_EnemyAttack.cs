/*
 * Turns one enemy card attack into a playback step holding a single Unit: action_0 calls
 * EnemyAttackSkip and effect_0 calls EnemyAttack, both with the attack data stored at
 * construction.
 */
using System.Collections;
using System.Collections.Generic;
using Battle;
using BattleConfig;
using BattlePlay;
using UnityEngine;

namespace Battle
{
	public class Step_EnemyAttack : Step
	{
		private EnemyCardAttack enemyCardAttack;

		public Step_EnemyAttack(EnemyCardAttack k_enemyCardAttack)
		{
			this.enemyCardAttack = k_enemyCardAttack;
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
			BattleGameEffectController.effectController.EnemyAttack(this.enemyCardAttack);
			// The step's length comes from this fixed two-second wait, not from the attack
			// animation finishing.
			yield return new WaitForSeconds(2f);
			yield break;
		}

		private void action_0()
		{
			BattleGameEffectController.effectController.EnemyAttackSkip(this.enemyCardAttack);
		}
	}
}
