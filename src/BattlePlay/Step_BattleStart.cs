/*
 * Builds a one-unit playback step that places both teams for the battle. Played, the unit calls
 * the effect controller's BattleStart and then holds for 1.5 seconds. Skipped, it makes the same
 * call with no wait, so both paths leave the same scene.
 */
using System.Collections;
using System.Collections.Generic;
using BattleConfig;
using UnityEngine;

namespace BattlePlay
{
	/// <summary>
	/// Both teams take their places with their HP gauges full.
	/// </summary>
	public class Step_BattleStart : Step
	{
		private BattleAnimationConst.settingType battleType;
		private DeckInfo selfDeck;
		private DeckInfo enemyDeck;
		private string battleBgPrefab;
		private string battleHeaderPrefab;

		public Step_BattleStart(BattleAnimationConst.settingType k_battleType, DeckInfo k_selfDeck, DeckInfo k_enemyDeck, string k_battleBgPrefab, string k_battleHeaderPrefab)
		{
			this.battleType = k_battleType;
			this.selfDeck = k_selfDeck;
			this.enemyDeck = k_enemyDeck;
			this.battleBgPrefab = k_battleBgPrefab;
			this.battleHeaderPrefab = k_battleHeaderPrefab;
			// The constructor arguments are kept in fields because the unit's delegates read them
			// later, when the step is played or skipped.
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
			BattleGameEffectController.effectController.BattleStart(this.battleType, this.selfDeck, this.enemyDeck, this.battleBgPrefab, this.battleHeaderPrefab);
			yield return new WaitForSeconds(1.5f);
		}

		private void action_0()
		{
			BattleGameEffectController.effectController.BattleStart(this.battleType, this.selfDeck, this.enemyDeck, this.battleBgPrefab, this.battleHeaderPrefab);
		}
	}
}
