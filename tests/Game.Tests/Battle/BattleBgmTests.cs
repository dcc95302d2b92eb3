/*
 * Checks which clip the BGMPlayer audio source holds as a battle moves through its phases. A story
 * boss gets its own track for the top, the play and the result. A sound table written to disk with
 * only a Top default shows the fallback from a phase default to the home track.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests.Battle
{
	public class BattleBgmTests : BattleTest
	{
		static string Bgm()
		{
			AudioSource source = Object.FindObjectsOfType<AudioSource>().FirstOrDefault(a => a.name == "BGMPlayer");
			// Returns null when no BGMPlayer exists or it holds no clip, so a silent phase fails
			// the Equal check instead of throwing.
			return source == null || source.clip == null ? null : source.clip.name;
		}

		[Fact]
		public void EachPhaseOfAStoryBossPlaysItsTrackFromTheSoundTable()
		{
			ReplyOk("battle_boss_list_api", BossList());
			ReplyOk("battle_boss_play_api", Play());
			LoadBattle("type=StoryBoss");
			Assert.Equal("bgm_battle_boss_top.mp3", Bgm());

			Click(Boss + "/Start_Button");
			Assert.Equal("bgm_battle_boss.mp3", Bgm());

			Click(Game + "/BGFrontRoot/Skip");
			Assert.Equal("bgm_battle_result.mp3", Bgm());
		}

		[Fact]
		public void AMissingEntryFallsBackToThePhaseDefaultThenToTheHomeTrack()
		{
			Directory.CreateDirectory(Path.Combine(DataPath, "Text"));
			// The table has only BATTLE.Top.Default, so the top plays that default and the history
			// phase, with no entry at all, is expected to play bgm_home.
			File.WriteAllText(Path.Combine(DataPath, "Text", "bgm_text"), "{\"BATTLE\":{\"Top\":{\"Default\":\"bgm_top_default\"}}}");
			ReplyOk("battle_girls_list_api", GirlsList());
			ReplyOk("battle_training_history_list_api", "null");
			LoadBattle();
			Assert.Equal("bgm_top_default.mp3", Bgm());

			Click(Top + "/historyButton");
			Assert.Equal("bgm_home.mp3", Bgm());
		}
	}
}
