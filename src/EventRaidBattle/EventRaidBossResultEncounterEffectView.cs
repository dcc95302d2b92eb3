/*
 * Shows the rare boss's name, level and card art and plays the appearance sound. After five
 * seconds or at the first tap, it moves to the raid top scene on the encounter view with the
 * boss's enemy user id. PlayEffect clears the finished flag and Finish sets it again, so a tap and
 * the timer together still change scene only once.
 */
using System.Collections;
using System.Collections.Generic;
using Battle;
using Sound;
using UnityEngine;

namespace EventRaidBattle
{
	/// <summary>
	/// レアボス出現演出（バトルリザルト後）: the rare boss appears, then the raid top opens on
	/// that boss's encounter. A tap skips the wait.
	/// </summary>
	public class EventRaidBossResultEncounterEffectView : MonoBehaviour
	{
		/// <summary>演出の長さ</summary>
		private const float EFFECT_TIME = 5.0f;

		[SerializeField]
		private UILabel bossNameLabel;

		[SerializeField]
		private UILabel bossLevelLabel;

		[SerializeField]
		private UITexture bossTexture;

		[SerializeField]
		private UIEventTrigger skipTrigger;

		private EventRaidRareBossInfo rareBossInfo;
		/// <summary>
		/// Starts true, so Finish does nothing until PlayEffect has run.
		/// </summary>
		private bool finished = true;

		public void PlayEffect( EventRaidRareBossInfo rareBossInfo )
		{
			// A null info becomes an empty one, so the labels and the scene arguments read default
			// fields instead of throwing.
			this.rareBossInfo = rareBossInfo ?? new EventRaidRareBossInfo();
			finished = false;

			bossNameLabel.text = this.rareBossInfo.enemy_name;
			bossLevelLabel.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText( "eventraid_top_template_boss_level" ), this.rareBossInfo.level );
			// A card id of 0 loads no image.
			if( this.rareBossInfo.card_id != 0 ) {
				SingletonBehaviour<ImageLoader>.Instance.LoadCardImage( ImageLoader.CardImageType.CHARA_FULL, bossTexture, this.rareBossInfo.card_id );
			}

			EventDelegate.Set( skipTrigger.onClick, new EventDelegate.Callback( Finish ) );
			SceneSoundManager.instance.SetSE( "SE_raid_boss_appear", 1.0f );

			// Stops a timer left from an earlier PlayEffect so it cannot end this run early.
			StopAllCoroutines();
			StartCoroutine( EffectCoroutine() );
		}

		private IEnumerator EffectCoroutine()
		{
			yield return new WaitForSeconds( EFFECT_TIME );
			Finish();
		}

		/// <summary>
		/// Runs once per effect: the raid top opens on the boss's encounter.
		/// </summary>
		private void Finish()
		{
			if( finished ) {
				return;
			}
			finished = true;
			StopAllCoroutines();

			Dictionary<string, object> args = new Dictionary<string, object>{
				{ "view", "encounter" },
				{ "enemyUserId", rareBossInfo.enemy_user_id },
				{ "raid_id", BattleManagerUnit.battleManager.raidId },
			};
			BattleManagerUnit.battleManager.Controller.GotoScene( SceneNameType.EVENT_RAID_TOP, args, true, SceneTransition.FadeAnimationType.FADE_BLACK );
		}
	}
}
