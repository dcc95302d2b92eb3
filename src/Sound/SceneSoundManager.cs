/*
 * Keeps one persistent audio controller alive across scene loads, with separate SoundPlayer
 * instances for BGM and for SE. Each play request multiplies a master volume, cached from
 * PlayerPrefs, by the per-call volume and starts the player's coroutine on this component. After
 * each request, the players' GameObjects are parented under this object so they outlive the scene.
 * On start and on resume, SE clips are unloaded and the scene's BGM is chosen through AudioConfig,
 * except in a listed set of scenes that keep whatever is already playing.
 */
using UnityEngine;

namespace Sound
{
	public class SceneSoundManager : MonoBehaviour
	{
		public const string PREFSKEYS_BGM_MASTER_VOLUME = "bgm_master_volume";
		public const string PREFSKEYS_SE_MASTER_VOLUME = "se_master_volume";

		public static SceneSoundManager instance;

		public const string GAMEOBJECT_SE = "SEPlayer";
		public const string GAMEOBJECT_BGM = "BGMPlayer";

		internal SoundPlayer BgmPlayer;
		internal SoundPlayer SePlayer;

		// 再生中のBGM名称
		private string PlayBGMName;
		// 再生中のSE名称
		private string PlaySEName;

		// 現在再生中のBGMのボリューム
		private float playingBgmVolume = 0.0f;
		// BGMの音量マスター
		private float? _bgmMasterVolume = null;
		// SEの音量マスター
		private float? _seMasterVolume = null;

		/// <summary>
		/// The first read stores a default of 1 in PlayerPrefs if no value exists, then caches it.
		/// The setter applies the master times the current track volume, so 0.5 × 0.8 gives 0.4.
		/// </summary>
		public float bgmMasterVolume
		{
			get
			{
				if (!this._bgmMasterVolume.HasValue)
				{
					if (!PlayerPrefs.HasKey(PREFSKEYS_BGM_MASTER_VOLUME))
					{
						PlayerPrefs.SetFloat(PREFSKEYS_BGM_MASTER_VOLUME, 1);
					}
					this._bgmMasterVolume = PlayerPrefs.GetFloat(PREFSKEYS_BGM_MASTER_VOLUME);
				}
				return this._bgmMasterVolume.Value;
			}
			set
			{
				PlayerPrefs.SetFloat(PREFSKEYS_BGM_MASTER_VOLUME, value);
				this._bgmMasterVolume = value;
				if (null != BgmPlayer)
				{
					BgmPlayer.SetBGMVolume(value * playingBgmVolume);
				}
			}
		}

		/// <summary>
		/// Uses the same caching as the BGM master. The setter does not touch a player, so a new
		/// value takes effect at the next SetSE.
		/// </summary>
		public float seMasterVolume
		{
			get
			{
				if (!this._seMasterVolume.HasValue)
				{
					if (!PlayerPrefs.HasKey(PREFSKEYS_SE_MASTER_VOLUME))
					{
						PlayerPrefs.SetFloat(PREFSKEYS_SE_MASTER_VOLUME, 1);
					}
					this._seMasterVolume = PlayerPrefs.GetFloat(PREFSKEYS_SE_MASTER_VOLUME);
				}
				return this._seMasterVolume.Value;
			}
			set
			{
				PlayerPrefs.SetFloat(PREFSKEYS_SE_MASTER_VOLUME, value);
				this._seMasterVolume = value;
			}
		}

		private void Awake()
		{
			instance = this;
			DontDestroyOnLoad(gameObject);

			// Both players must exist before OnLevelWasLoaded runs, because it returns early when
			// BgmPlayer is null. A new SoundPlayer has IsLoaded true, so the scene BGM starts
			// here.
			InitBgmSoundPlayer();
			InitSeSoundPlayer();

			// SEとBGMの再生開始 //
			OnLevelWasLoaded();

			setAudioListener();
		}

		private void InitBgmSoundPlayer()
		{
			// GetInstance returns a new object on each call, so the BGM and SE players keep
			// separate clip caches.
			BgmPlayer = SoundPlayer.GetInstance();
		}

		private void InitSeSoundPlayer()
		{
			SePlayer = SoundPlayer.GetInstance();
		}

		//楽曲再生
		public bool SetBGM(string aBGMName, float volume = 1.0f)
		{
			string old = (PlayBGMName);
			PlayBGMName = aBGMName;

			if (null == BgmPlayer)
			{
				InitBgmSoundPlayer();
			}

			// Repeating the last requested name leaves playback and volume unchanged.
			// StartCoroutine runs PlayBGM up to its first yield at once, so the BGMPlayer object
			// usually exists before dontDestroyPlayers runs.
			if (PlayBGMName != old)
			{
				playingBgmVolume = volume;
				BgmPlayer.SetBGMVolume(bgmMasterVolume * volume);
				StartCoroutine(BgmPlayer.PlayBGM(PlayBGMName));
			}

			dontDestroyPlayers();
			return true;
		}

		public bool SetBGM(SceneNameType sceneType, float volume = 1.0f)
		{
			string soundName = AudioConfig.GetBgmName(sceneType);
			// "same" from AudioConfig means keep the current track, so the method returns false
			// and changes nothing.
			if ("same".Equals(soundName))
			{
				return false;
			}

			// 前回のSound名称を一時退避
			string backup = PlayBGMName;
			PlayBGMName = soundName;

			if (null == BgmPlayer)
			{
				InitBgmSoundPlayer();
			}

			if (PlayBGMName != backup)
			{
				playingBgmVolume = volume;
				BgmPlayer.SetBGMVolume(bgmMasterVolume * volume);

				StartCoroutine(BgmPlayer.PlayBGM(PlayBGMName));
			}

			dontDestroyPlayers();
			return true;
		}

		public bool SetSE(string jsonKey, float volume = 1.0f)
		{
			// Unlike BGM, every call plays the sound, even when the name repeats.
			PlaySEName = AudioConfig.GetSeNameWithJsonKey(jsonKey);

			if (null == SePlayer)
			{
				InitSeSoundPlayer();
			}

			setAudioListener();
			SePlayer.SetSEVolume(seMasterVolume * volume);
			StartCoroutine(SePlayer.PlaySE(PlaySEName));

			dontDestroyPlayers();
			return true;
		}

		/// <summary>
		/// Stores the track volume so later master changes scale it; with master 1 and volume 0.3
		/// the source gets 0.3.
		/// </summary>
		public void SetBGMVolume(float volume)
		{
			playingBgmVolume = volume;
			if (BgmPlayer != null)
			{
				BgmPlayer.SetBGMVolume(bgmMasterVolume * volume);
			}
		}

		public void StopBGM()
		{
			if (BgmPlayer != null)
			{
				BgmPlayer.Stop();
			}
		}

		/// <summary>
		/// Called from Awake and again when the app resumes from pause. Returns early while the BGM
		/// player is missing or not loaded.
		/// </summary>
		private void OnLevelWasLoaded()
		{
			if (SePlayer != null)
			{
				if (SePlayer.IsLoaded)
				{
					SePlayer.UnloadSoundClips();
				}
			}

			if (BgmPlayer == null)
			{
				return;
			}

			if (!BgmPlayer.IsLoaded)
			{
				return;
			}

			setAudioListener();

			// シーン遷移毎に書く一端はこっち
			string levelName = Application.loadedLevelName;
			SceneNameType sceneType = SceneNameUtility.GetSceneTypeByName(levelName);

			// STORY_ENGINE scenes destroy this object after 0.3 seconds, which also removes the
			// player objects parented under it.
			if (sceneType == SceneNameType.STORY_ENGINE)
			{
				// 紙芝居ビューア用の再生処理
				Destroy(gameObject, 0.3f);
				return;
			}
			else if (
				sceneType == SceneNameType.FREE_MEMORY ||
				sceneType == SceneNameType.STORY_FINISH ||
				sceneType == SceneNameType.HOME ||
				sceneType == SceneNameType.BATTLE ||
				sceneType == SceneNameType.EVENT_RAID_TOP
				)
			{
				// 設定しない
			}
			else
			{
				// All other scenes get their configured BGM at full track volume.
				SetBGM(sceneType, 1.0f);
			}

			dontDestroyPlayers();

			Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// A player object is reparented only when no child of that name exists yet, and its volume
		/// is then reset to the master value alone.
		/// </summary>
		private void dontDestroyPlayers()
		{
			GameObject bgmPlayer = BgmPlayer.GetBGMPlayer();
			if (bgmPlayer)
			{
				Transform bgm = gameObject.transform.FindChild(GAMEOBJECT_BGM);
				if (!bgm)
				{
					bgmPlayer.transform.parent = gameObject.transform;
					BgmPlayer.SetBGMVolume(bgmMasterVolume);
				}
			}

			GameObject sePlayer = SePlayer.GetSEPlayer();
			if (sePlayer)
			{
				Transform se = gameObject.transform.FindChild(GAMEOBJECT_SE);
				if (!se)
				{
					sePlayer.transform.parent = gameObject.transform;
					SePlayer.SetSEVolume(seMasterVolume);
				}
			}
		}

		private void setAudioListener()
		{
			// Adds an AudioListener to the object named "Camera" if it has none; nothing happens
			// when no such object exists.
			GameObject cameraObj = GameObject.Find("Camera");
			if (cameraObj)
			{
				AudioListener audioListener = cameraObj.GetComponent<AudioListener>();
				if (!audioListener)
				{
					cameraObj.AddComponent<AudioListener>();
				}
			}
		}

		private void OnApplicationPause(bool status)
		{
			if (status)
			{
				// ポーズ開始
			}
			else
			{
				// ポーズ解除
				// 強引によんであげる
				OnLevelWasLoaded();
			}
		}
	}
}
