/*
 * A single-unit step that shows the turn banner through the effect controller's TurnStart, given
 * the turn number and whether this is the final turn. Playing it waits one second after the call;
 * skipping it makes the call alone.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace BattlePlay
{
	/// <summary>
	/// The turn banner that opens each turn.
	/// </summary>
	public class Step_TurnStart : Step
	{
		private int turnNumber;
		private bool finalTurnFlag;

		public Step_TurnStart(int k_turnNumber, bool k_finalTurnFlag)
		{
			this.turnNumber = k_turnNumber;
			this.finalTurnFlag = k_finalTurnFlag;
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
			BattleGameEffectController.effectController.TurnStart(this.turnNumber, this.finalTurnFlag);
			yield return new WaitForSeconds(1f);
		}

		private void action_0()
		{
			BattleGameEffectController.effectController.TurnStart(this.turnNumber, this.finalTurnFlag);
		}
	}
}
