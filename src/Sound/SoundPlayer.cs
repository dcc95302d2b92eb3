/*
 * Manages the audio clips of one player. A dictionary maps each resource name to an AudioClipInfo,
 * and each clip is loaded on first use: from the persistent data folder's Audio directory through
 * WWW as MPEG, or otherwise from Resources under Audio/BGM/ or Audio/SE/. PlayBGM and PlaySE are
 * coroutines the caller must drive with StartCoroutine, and each creates its GameObject and
 * AudioSource lazily. After a BGM switch or Stop, every cached clip except the current BGM's is
 * released, while the dictionary entries stay for reloading.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Sound
{
	public class SoundPlayer
	{
		/// <summary>
		/// 音源管理情報格納クラス
		/// </summary>
		public class AudioClipInfo
		{
			/// <summary>
			/// リソース名
			/// </summary>
			public string ResourceName;

			/// <summary>
			/// AudioClipオブジェクト
			/// </summary>
			public AudioClip clip;

			/// <summary>
			/// 使用用途(SE,BGM)の分類
			/// </summary>
			public SoundPlayer.UseType type;

			/// <summary>
			/// Chooses how the clip is released: Resources.UnloadAsset for clips from Resources,
			/// DestroyImmediate for clips built from a file.
			/// </summary>
			public bool isResourcesClip;

			public AudioClipInfo(string aResourceName, SoundPlayer.UseType aTtype, AudioClip aClip)
			{
				this.ResourceName = aResourceName;
				this.type = aTtype;
				this.clip = aClip;
			}
		}

		/// <summary>
		/// 音源用途区分
		/// </summary>
		public enum UseType : int
		{
			/// <summary>
			/// SEの用途
			/// </summary>
			SE = 1,
			/// <summary>
			/// BGMの用途
			/// </summary>
			BGM = 2
		}

		// 先ずはAudioSourceのオブジェクト名も固定にしてしまい、それで管理
		public const string GAMEOBJECT_SE = "SEPlayer";
		public const string GAMEOBJECT_BGM = "BGMPlayer";
		public const string GAMEOBJECT_READER_FORMAT = "LocalFileReader({0})";

		// SE用ゲームオブジェクト格納場所
		private GameObject SePlayerObject;

		// BGM用ゲームオブジェクト格納場所
		private GameObject BgmPlayerObject;

		// SEに対して操作を行うAudioSourceのコンポーネントを格納
		AudioSource SeSource;

		// BGMの操作を行うAudioSourceコンポーネントを格納
		AudioSource BgmSource;

		// SEの音量
		float SeVolume;

		// BGMの音量
		float BgmVolume;

		/// <summary>
		/// The one entry whose clip UnloadSoundClips keeps; set to null by Stop.
		/// </summary>
		private AudioClipInfo BgmPlaying;

		public bool IsLoaded = true;

		// キー＋オーディオクリップのディクショナリ
		private Dictionary<string, SoundPlayer.AudioClipInfo> AudioClips = new Dictionary<string, SoundPlayer.AudioClipInfo>();

		/// <summary>
		/// Both volumes start at 0, so nothing is audible until SetBGMVolume or SetSEVolume is
		/// called.
		/// </summary>
		public SoundPlayer()
		{
			// 各音量を初期化
			SeVolume = 0.0f;
			BgmVolume = 0.0f;
		}

		// インスタンスの取得は以下で行う
		public static SoundPlayer GetInstance()
		{
			return new SoundPlayer();
		}

		/// <summary>
		/// An existing key is never replaced, so the first type recorded for a name stays. Types
		/// other than SE and BGM are not stored.
		/// </summary>
		public void AddAudioClipInfo(string aResourceName, UseType aTtype, AudioClip aClip) {
			// 既存のキーが存在しない場合のみ追加
			if (AudioClips.ContainsKey(aResourceName) == false)
			{
				switch(aTtype)
				{
					case UseType.SE:
						// AudioClipInfoにリソース名，オーディオクリップを渡してディクショナリに格納
						AudioClips[aResourceName] = new AudioClipInfo(aResourceName, aTtype, aClip);
						break;
					case UseType.BGM:
						// AudioClipInfoにリソース名，オーディオクリップを渡してディクショナリに格納
						AudioClips[aResourceName] = new AudioClipInfo(aResourceName, aTtype, aClip);
						break;
					default:
						break;
				}
			}
		}

		// BGM再生
		// BGM指定以外は止める、無音なら破棄するロジック
		public IEnumerator PlayBGM(string sound)
		{
			// 停止命令
			if (string.IsNullOrEmpty(sound))
			{
				Stop();
				yield break;
			}

			// 指定のサウンドが無かったら追加しておく
			if (AudioClips.ContainsKey(sound) == false)
			{
				// An unknown name gets an entry with no clip, so the lookup below always finds
				// one.
				this.AddAudioClipInfo(sound, UseType.BGM, null);
			}
			AudioClipInfo info = AudioClips[sound];
			// 再生中の物と同じなら無視
			if (this.BgmPlaying == info)
			{
				// This name is already the current BGM, whose clip the last unload kept, so
				// playback is not restarted.
				yield break;
			}
			// BGMのサウンドが無かったら作っておく
			if (null == BgmPlayerObject)
			{
				BgmPlayerObject = new GameObject(GAMEOBJECT_BGM);
				BgmSource = BgmPlayerObject.AddComponent<AudioSource>();
				BgmSource.loop = true;
			}

			if (info.clip == null)
			{
				// コルーチンで読み込む
				IEnumerator iter = LoadAudioClip(info, UseType.BGM);
				// Stepping the loader by hand passes its yields on, such as the WWW request, so
				// this coroutine waits until the load finishes.
				while (iter.MoveNext())
				{
					yield return iter.Current;
				}
			}

			// BGMとして鳴らす場合は破棄を考慮しないので
			// 再生中にあれば、直前のを止めて
			// 再生中でなく、直前のがあれば直前のを止めて
			if (BgmSource.isPlaying == true)
			{
				// Both branches assign the new clip and play it if present. After a failed load
				// the source gets a null clip and stays silent, yet the entry is still recorded as
				// current below.
				BgmSource.Stop();
				BgmSource.clip = info.clip;
				if (BgmSource.clip != null)
				{
					InitBGMVolume();
					BgmSource.Play();
				}
			}
			else
			{
				BgmSource.clip = info.clip;
				if (BgmSource.clip != null)
				{
					InitBGMVolume();
					BgmSource.Play();
				}
			}

			// BGM再生
			this.BgmPlaying = info;

			info = null;

			// 再生に使わなかった物や終了したBGMを破棄
			this.UnloadSoundClips();
		}

		public void UnloadSoundClips()
		{
			// Only the clip fields change, not the dictionary, so releasing clips while
			// enumerating it is allowed. SE clips are released here too.
			foreach (KeyValuePair<string, AudioClipInfo> pair in AudioClips)
			{
				if (pair.Value != null)
				{
					if (pair.Value != this.BgmPlaying)
					{
						// 再生が終わってるBGMを破棄
						if (null != pair.Value.clip)
						{
							if (pair.Value.isResourcesClip)
							{
								Resources.UnloadAsset(pair.Value.clip);
							}
							else
							{
								UnityEngine.Object.DestroyImmediate(pair.Value.clip);
							}
						}
						pair.Value.clip = null;
					}
				}
			}
		}

		// SE再生
		public IEnumerator PlaySE(string sound)
		{
			if (string.IsNullOrEmpty(sound))
			{
				yield break;
			}

			// 指定のサウンドが無かったら追加しておく
			if (AudioClips.ContainsKey(sound) == false)
			{
				this.AddAudioClipInfo(sound, UseType.SE, null);
			}
			AudioClipInfo info = AudioClips[sound];
			// SE用Gameobjectを生成してSourceとして格納、
			// GameObject生成時はAudioSourceと一緒に生成
			if (null == SePlayerObject)
			{
				SePlayerObject = new GameObject(GAMEOBJECT_SE);
				SeSource = SePlayerObject.AddComponent<AudioSource>();
			}

			// SEの音量を設定
			InitSEVolume();

			if (info.clip == null)
			{
				// コルーチンで読み込む
				IEnumerator iter = LoadAudioClip(info, UseType.SE);
				while (iter.MoveNext())
				{
					yield return iter.Current;
				}
			}

			// SEを鳴らす
			if (info.clip != null)
			{
				// The clip plays through NGUITools.PlaySound at SeVolume and pitch 1, not through
				// SeSource.
				NGUITools.PlaySound(info.clip, SeVolume, 1.0f);
			}
		}

		private IEnumerator LoadAudioClip(AudioClipInfo clipInfo, UseType type)
		{
			// Example: ResourceName "bgm01.mp3" first checks the persistent path's
			// Audio/bgm01.mp3. If that file is missing and the type is BGM, Resources.Load reads
			// "Audio/BGM/bgm01", since Resources paths take no extension.
			string fileDarabasePath = string.Format("{0}/Audio/{1}", PlatformPlugin.GetPersistentDataPath(), clipInfo.ResourceName);
			// 永続データ領域にある場合はそこから読む
			if (File.Exists(fileDarabasePath))
			{
				WWW www = new WWW("file:" + fileDarabasePath);
				yield return www;
				// Read as a streamed 2D MPEG clip, whatever the file's extension.
				clipInfo.clip = www.GetAudioClip(false, true, AudioType.MPEG);
				clipInfo.isResourcesClip = false;
				clipInfo.clip.name = clipInfo.ResourceName;
			}
			// 永続データ領域に無い場合はResourceから読んで見る
			else
			{
				try
				{
					// ResourceNameが「xxxx.mp3」みたいな物が来るとResources.Loadで取れない（拡張子あると取れない）
					// → .mp3で区切る

					// レースパスは固定なのでSEかBGM化で上げるパスを変更
					// 力技解決法(とりあえずひたすらベタHardcode)
					string resourcesParentPath = null;
					if (type == UseType.BGM)
					{
						resourcesParentPath = "Audio/BGM/";
					}
					else
					{
						resourcesParentPath = "Audio/SE/";
					}

					// .mp3で区切る
					string nameWithoutExtension = clipInfo.ResourceName.Split(new string[] { ".mp3" }, System.StringSplitOptions.None)[0];
					AudioClip loadedClip = Resources.Load<AudioClip>(resourcesParentPath + nameWithoutExtension);
					// A null result leaves the clip null, which PlayBGM and PlaySE treat as
					// nothing to play.
					if (null != loadedClip)
					{
						clipInfo.clip = loadedClip;
						clipInfo.isResourcesClip = true;
						clipInfo.clip.name = clipInfo.ResourceName;
					}
				}
				catch
				{
					// Any exception in the Resources fallback is caught and leaves the clip empty.
					clipInfo.clip = null;
				}
			}
		}

		// SEとBGMの停止用関数
		public bool Stop() {
			// Playerまだ作られたことがなければリターンで
			if (null == BgmPlayerObject)
			{
				// Only the BGM object is checked, so before any BGM has played this returns false
				// without stopping the SE source.
				return false;
			}

			try
			{
				// 対象のObjが死んでるかもしれないのでtry-catchで保護
				if (SeSource != null)
				{
					SeSource.Stop();
				}
				if (BgmSource != null)
				{
					BgmSource.Stop();
				}
				// Clearing the current BGM first lets the unload below release its clip as well.
				this.BgmPlaying = null;
				this.UnloadSoundClips();
				return true;
			}
			catch
			{
				return false;
			}
		}

		// Keyを所持しているかどうかの確認
		public bool ContainsKey(string aKey)
		{
			return AudioClips.ContainsKey(aKey);
		}

		public GameObject GetBGMPlayer() {
			return BgmPlayerObject;
		}

		public GameObject GetSEPlayer() {
			return SePlayerObject;
		}

		// BGMの音量変更
		public bool SetBGMVolume(float aVolume) {
			// The value is stored even without a source and is applied by InitBGMVolume before the
			// next play. The return value says whether it was applied now.
			BgmVolume = aVolume;
			bool soundSourceExists = false;
			if (BgmSource)
			{
				BgmSource.volume = BgmVolume;
				soundSourceExists = true;
			}
			return soundSourceExists;
		}

		// SEの音量変更
		public bool SetSEVolume(float aVolume) {
			// Same rule as for BGM: the value is always stored, but applied now only if the source
			// exists.
			SeVolume = aVolume;
			bool soundSourceExists = false;
			if (SeSource)
			{
				SeSource.volume = SeVolume;
				soundSourceExists = true;
			}
			return soundSourceExists;
		}

		// 現在のBGMの音量をBGM再生前に設定する関数
		private void InitBGMVolume() {
			if (BgmSource)
			{
				BgmSource.volume = BgmVolume;
			}
		}

		// 現在のSEの音量をSE再生前に設定する関数
		private void InitSEVolume() {
			if (SeSource)
			{
				SeSource.volume = SeVolume;
			}
		}
	}
}
