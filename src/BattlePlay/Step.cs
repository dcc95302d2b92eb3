using System.Collections;
using System.Collections.Generic;

namespace BattlePlay
{
	/// <summary>
	/// A playback step: a queue of units played in order. Play runs each unit's effect; Skip ends
	/// the unit being played and every unit not yet played through their actions, so a skipped step
	/// leaves the same state as a finished one.
	/// </summary>
	public class Step
	{
		public Queue<Unit> UnitQue { get; set; }

		private Unit currentUnit;

		public IEnumerator Play()
		{
			while (UnitQue != null && UnitQue.Count > 0)
			{
				currentUnit = UnitQue.Dequeue();
				yield return currentUnit.effect();
				currentUnit = null;
			}
		}

		public void Skip()
		{
			if (currentUnit != null)
			{
				currentUnit.action();
				currentUnit = null;
			}
			while (UnitQue != null && UnitQue.Count > 0)
			{
				UnitQue.Dequeue().action();
			}
		}
	}
}
