/*
 * A single-unit step for the deck face-off. The effect controller's DeckAppear shows both decks'
 * thumbnails over the given background and prefab, and DeckAppearEnd closes the face-off. The
 * played path and the skip path make the same two calls in the same order.
 */
using System.Collections;
using System.Collections.Generic;
using BattleConfig;
using UnityEngine;

namespace BattlePlay
{
	/// <summary>
	/// Both decks appear face to face before the battle.
	/// </summary>
	public class Step_Vs : Step
	{
		private BattleAnimationConst.settingType battleType;
		private DeckThumbnailInfo selfDeck;
		private DeckThumbnailInfo enemyDeck;
		private string battleBgPrefab;
		private string skillPrefab;

		public Step_Vs(BattleAnimationConst.settingType k_battleType, DeckThumbnailInfo k_selfDeck, DeckThumbnailInfo k_enemyDeck, string k_battleBgPrefab, string k_skillPrefab)
		{
			this.battleType = k_battleType;
			this.selfDeck = k_selfDeck;
			this.enemyDeck = k_enemyDeck;
			this.battleBgPrefab = k_battleBgPrefab;
			this.skillPrefab = k_skillPrefab;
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
			BattleGameEffectController.effectController.DeckAppear(this.battleType, this.selfDeck, this.enemyDeck, this.battleBgPrefab, this.skillPrefab);
			// The two-second hold between the calls is the only thing the played path has that the
			// skip path lacks.
			yield return new WaitForSeconds(2f);
			BattleGameEffectController.effectController.DeckAppearEnd();
		}

		private void action_0()
		{
			// A skip runs both calls back to back with no wait, so the scene ends in the same
			// state as after effect_0.
			BattleGameEffectController.effectController.DeckAppear(this.battleType, this.selfDeck, this.enemyDeck, this.battleBgPrefab, this.skillPrefab);
			BattleGameEffectController.effectController.DeckAppearEnd();
		}
	}
}
