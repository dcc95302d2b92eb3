/*
 * Turns a result list into a playback step holding a single Unit: effect_0 calls BattleEnd with a
 * completion callback and waits for it, while action_0 calls BattleEnd with no callback.
 */
using System.Collections;
using System.Collections.Generic;
using Battle;
using BattleConfig;
using BattlePlay;
using UnityEngine;

namespace Battle
{
	public class Step_Result : Step
	{
        private ResultList resultList;

		public Step_Result(ResultList k_resultList)
		{
            this.resultList = k_resultList;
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
            bool isAnimationEnd = false;
            BattleGameEffectController.effectController.BattleEnd(this.resultList, () => {
                isAnimationEnd = true;
            });
            // Polls once per frame until BattleEnd invokes the callback; if the callback is never
            // invoked, this coroutine never finishes.
            while (isAnimationEnd == false) {
                yield return null;
            }
            yield return null;
		}

		private void action_0()
		{
            BattleGameEffectController.effectController.BattleEnd(this.resultList, null);
		}

	}
}
