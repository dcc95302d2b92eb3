/*
 * Checks the scene sound manager: the BGM each scene starts, how a bgm_text table under Data/Text
 * overrides the bundled one, how master volumes scale playback and survive a new manager, and the
 * sound and input block of a button tap. Bgm reads the BGMPlayer's source; Listener reads the
 * AudioSource beside the AudioListener, whose last one-shot clip and volume show which effect
 * played and how loud.
 */
using System.IO;
using Sound;
using UnityEngine;
using Xunit;

namespace Game.Tests.Downloads
{
	public class SoundTests : DownloadsTest
	{
		static AudioSource Bgm { get { return GameObject.Find("SceneSoundManager/BGMPlayer").GetComponent<AudioSource>(); } }

		static AudioSource Listener { get { return Object.FindObjectOfType<AudioListener>().GetComponent<AudioSource>(); } }

		void GoToName()
		{
			// The NAME scene needs this reply to load.
			Reply("user_name_regist_api", Ok("{\"last_name\":\"Sato\",\"first_name\":\"Yui\"}"));
			Load("NAME");
		}

		void TextOverlay(string bgmJson)
		{
			// The table must be written before the scene loads, since the manager reads it then.
			Directory.CreateDirectory(Path.Combine(DataPath, "Text"));
			File.WriteAllText(Path.Combine(DataPath, "Text", "bgm_text"), bgmJson);
		}

		[Fact]
		public void EachSceneStartsItsOwnBgm()
		{
			LoadQuietScene();
			Assert.Equal("bgm_download.mp3", Bgm.clip.name);
			Assert.True(Bgm.isPlaying);

			GoToName();

			Assert.Equal("bgm_title.mp3", Bgm.clip.name);
			Assert.True(Bgm.isPlaying);
		}

		[Fact]
		public void DownloadedTablesOverlayTheBundledOnesWhereSameKeepsAndNoneSilences()
		{
			// INIT_DL gets another clip, and "same" for NAME keeps the clip already playing.
			TextOverlay("{\"INIT_DL\":\"bgm_event_download\",\"NAME\":\"same\"}");
			LoadQuietScene();
			Assert.Equal("bgm_event_download.mp3", Bgm.clip.name);
			GoToName();
			Assert.Equal("bgm_event_download.mp3", Bgm.clip.name);
			Assert.True(Bgm.isPlaying);

			Restart();
			// "none" for NAME stops the BGM; INIT_DL is absent from this table, so the bundled
			// clip plays there.
			TextOverlay("{\"NAME\":\"none\"}");
			LoadQuietScene();
			Assert.Equal("bgm_download.mp3", Bgm.clip.name);
			GoToName();
			Assert.False(Bgm.isPlaying);
		}

		[Fact]
		public void MasterVolumesScaleTheSoundAndPersist()
		{
			LoadQuietScene();
			SceneSoundManager sound = SceneSoundManager.instance;

			sound.bgmMasterVolume = 0.5f;
			sound.SetBGMVolume(0.8f);
			// Volume is master times level: 0.5 × 0.8 = 0.4.
			Assert.Equal(0.4f, Bgm.volume, 3);
			sound.seMasterVolume = 0.25f;
			sound.SetSE("SE_battle_reward");
			Host.Program.Settle();
			Assert.Equal("se_battle_reward.mp3", Listener.lastOneShot.name);
			// The effect plays at its master volume, 0.25.
			Assert.Equal(0.25f, Listener.lastOneShotVolume, 3);

			Object.DestroyImmediate(sound.gameObject);
			// A new manager reads back both masters, so they are kept outside the destroyed
			// object.
			SceneSoundManager again = new GameObject("SceneSoundManager").AddComponent<SceneSoundManager>();
			Assert.Equal(0.5f, again.bgmMasterVolume);
			Assert.Equal(0.25f, again.seMasterVolume);
		}

		[Fact]
		public void AButtonTapPlaysItsSoundAndBlocksInputBriefly()
		{
			const string tips = "[{\"title\":\"Tip\",\"message\":\"One\"},{\"title\":\"Tip\",\"message\":\"Two\"}]";
			DlcList(tips, Dlc("a.txt", Md5("alpha")));
			LoadDownloadScene();
			SceneSoundManager.instance.seMasterVolume = 0.5f;
			UICamera camera = GameObject.Find("UI Root/Camera").GetComponent<UICamera>();
			int mask = camera.eventReceiverMask;

			// The tap plays its effect at the SE master volume, sets the camera's event mask to 0
			// at once and shows the second tip; ten frames later the mask is back.
			Tap("smallTipsButton");
			Assert.Equal("app_se_02", Listener.lastOneShot.name);
			Assert.Equal(0.5f, Listener.lastOneShotVolume, 3);
			Assert.Equal(0, (int)camera.eventReceiverMask);
			Assert.Equal("Two", Label("smallTipsLabel"));

			EngineLoop.Step(10);
			Assert.Equal(mask, (int)camera.eventReceiverMask);
		}
	}
}
