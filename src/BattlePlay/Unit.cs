using System;
using System.Collections;

namespace BattlePlay
{
	/// <summary>
	/// One part of a playback step. effect plays it over time; action puts it straight into the
	/// state its effect ends in, and is what a skip runs.
	/// </summary>
	public class Unit
	{
		public readonly Action action;
		public readonly Func<IEnumerator> effect;

		public Unit(Action action, Func<IEnumerator> effect)
		{
			this.action = action;
			this.effect = effect;
		}
	}
}
