/*
 * Tests the download side of asset bundles: AssetManager's keyed cache, AssetBundleLoader's
 * one-fetch reuse, and InstatiateController's swapping of sprite atlases for bundle copies. Each
 * test counts the requests that reach the test server to show that a file already saved under
 * DataPath is read from disk rather than fetched again. Tests that use the AssetManager singleton
 * empty its cache first.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests.Downloads
{
	public class AssetBundleTests : DownloadsTest
	{
		const string BundleUrl = "https://assets.example/src/download/android/Asset/story.ggl";

		[Fact]
		public void AssetManagerDownloadsOrReadsABundleCachesItByKeyAndUnloadsIt()
		{
			Serve("src/download/android/Asset/story.ggl", "BUNDLE");
			// The manager is a shared singleton, so bundles left by another test are unloaded
			// first.
			AssetManager.I.UnloadAssetBundleAll();
			string local = Path.Combine(DataPath, "Asset", "story.ggl");
			// The key is built from the URL and version 1; the failure test uses version 2, so the
			// two keys differ.
			string key = AssetManager.CreateKey(BundleUrl, 1);

			Run(AssetManager.I.LoadAssetBundleFromLocal(local, BundleUrl, 1, key, "story"));
			Assert.True(AssetManager.I.IsDone(key));
			Assert.Equal("BUNDLE", File.ReadAllText(local));
			AssetBundle bundle = AssetManager.I.GetAssetBundle(key);
			Assert.Same(bundle, AssetManager.I.FindAssetBundle("story"));

			// A second load with the key already cached returns the same bundle object.
			Run(AssetManager.I.LoadAssetBundleFromLocal(local, BundleUrl, 1, key, "story"));
			Assert.Same(bundle, AssetManager.I.GetAssetBundle(key));
			AssetManager.I.UnloadAssetBundle(key);
			Assert.False(AssetManager.I.IsDone(key));
			// Unloading destroys the bundle, so Unity's overloaded == reports it as null.
			Assert.True(bundle == null);

			Run(AssetManager.I.LoadAssetBundleFromLocal(local, BundleUrl, 1, key, "story"));
			Assert.True(AssetManager.I.IsDone(key));
			// The third load reads the saved file, so the server still counts a single fetch.
			Assert.Equal(1, Fetched("/src/download/android/Asset/story.ggl"));
			AssetManager.I.UnloadAssetBundleAll();
		}

		[Fact]
		public void AFailedDownloadStoresNothingAndFreesTheKeyForAnotherTry()
		{
			AssetManager.I.UnloadAssetBundleAll();
			string local = Path.Combine(DataPath, "Asset", "story.ggl");
			string key = AssetManager.CreateKey(BundleUrl, 2);

			// Nothing is served at this path yet, so the download fails: no key is marked done and
			// no file is written.
			Run(AssetManager.I.LoadAssetBundleFromLocal(local, BundleUrl, 2, key));
			Assert.False(AssetManager.I.IsDone(key));
			Assert.False(File.Exists(local));

			// Once the file is served, the same key loads, so the failed attempt left nothing
			// blocking it.
			Serve("src/download/android/Asset/story.ggl", "BUNDLE");
			Run(AssetManager.I.LoadAssetBundleFromLocal(local, BundleUrl, 2, key));
			Assert.True(AssetManager.I.IsDone(key));
			AssetManager.I.UnloadAssetBundleAll();
		}

		[Fact]
		public void AssetBundleLoaderDownloadsOnceAndHandsOutItsPrefab()
		{
			Serve("src/download/android/Asset/gacha_effect.ggl", "BUNDLE");
			AssetBundleLoader loader = new GameObject("loader").AddComponent<AssetBundleLoader>();

			Run(loader.LoadAssetBundle("gacha_effect"));
			Assert.Equal("gacha_effect", loader.LoadPrefab("gacha_effect").name);
			Assert.True(File.Exists(Path.Combine(DataPath, "Asset", "gacha_effect.ggl")));

			loader.Unload();
			Assert.Null(loader.LoadPrefab("gacha_effect"));
			Run(loader.LoadAssetBundle("gacha_effect"));
			Assert.NotNull(loader.LoadPrefab("gacha_effect"));
			// The reload after Unload comes from the saved file; only one fetch reaches the
			// server.
			Assert.Equal(1, Fetched("/src/download/android/Asset/gacha_effect.ggl"));
		}

		[Fact]
		public void InstantiatedSpritesGetTheirAtlasFromItsBundleOnceAndKeepIgnoredOrMissingOnes()
		{
			Serve("src/download/android/Asset/gacha_atlas.ggl", "BUNDLE");
			GameObject prefab = new GameObject("Panel");
			UISprite gacha = Sprite(prefab, "Banner", "gacha_atlas");
			UISprite popup = Sprite(prefab, "Frame", "common_popup_atlas");
			UISprite home = Sprite(prefab, "Icon", "home_atlas");
			InstatiateController controller = SingletonBehaviour<InstatiateController>.Instance;

			GameObject first = controller.Instantiate(prefab);
			// Only gacha_atlas is served, yet both loads are expected to finish; home_atlas must
			// finish without its bundle.
			WaitFor(() => controller.IsLoadFinished("gacha_atlas") && controller.IsLoadFinished("home_atlas"), "the atlases did not load");
			Host.Program.Settle();
			GameObject second = controller.Instantiate(prefab);
			Host.Program.Settle();

			UIAtlas loaded = first.transform.Find("Banner").GetComponent<UISprite>().atlas;
			// A gacha_atlas sprite gets the bundle's atlas in place of its own, and the second
			// instance shares that same atlas.
			Assert.NotSame(gacha.atlas, loaded);
			Assert.Equal("gacha_atlas", loaded.name);
			Assert.Same(loaded, second.transform.Find("Banner").GetComponent<UISprite>().atlas);
			// Popup and home sprites keep their original atlases; home_atlas is never fetched, and
			// gacha_atlas is fetched once.
			Assert.Same(popup.atlas, first.transform.Find("Frame").GetComponent<UISprite>().atlas);
			Assert.Same(home.atlas, first.transform.Find("Icon").GetComponent<UISprite>().atlas);
			Assert.Equal(1, Fetched("/src/download/android/Asset/gacha_atlas.ggl"));
			Assert.Equal(0, Fetched("/src/download/android/Asset/home_atlas.ggl"));
		}

		static UISprite Sprite(GameObject parent, string name, string atlas)
		{
			GameObject child = new GameObject(name);
			child.transform.SetParent(parent.transform);
			UISprite sprite = child.AddComponent<UISprite>();
			// Each sprite gets a fresh atlas object whose name is the atlas name the controller
			// matches on.
			sprite.atlas = new GameObject(atlas).AddComponent<UIAtlas>();
			return sprite;
		}
	}
}
