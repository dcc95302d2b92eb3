/*
 * Checks the singleton image loader: each kind of image is asked for at its own server path, saved
 * under the data or cache folder, and found again in memory or on disk without another request.
 * Show makes a fresh UITexture, passes it and a callback to one load call, steps frames until the
 * callback fires and asserts it reported true. Restart drops the engine but keeps files, so a load
 * after it can only be answered from disk or the server. The pre-download tests fill the loader's
 * queue, start it and wait for its single callback.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests.Downloads
{
	public class ImageLoaderTests : DownloadsTest
	{
		static ImageLoader Loader { get { return SingletonBehaviour<ImageLoader>.Instance; } }

		/// <summary>Starts a load on a new texture and waits for its callback.</summary>
		static UITexture Show(System.Action<UITexture, System.Action<bool>> load)
		{
			UITexture texture = new GameObject("texture").AddComponent<UITexture>();
			bool? result = null;
			load(texture, ok => result = ok);
			WaitFor(() => result.HasValue, "the image load did not call back");
			Assert.True(result.Value);
			return texture;
		}

		[Fact]
		public void ACardImageComesFromTheServerThenFromMemoryThenFromTheSavedFile()
		{
			const string url = "/public_api/card_item_image/12_thumb_square.png";

			UITexture first = Show((t, done) => Loader.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, t, 12, done));
			Assert.Equal(1, Fetched(url));
			Assert.Equal(1, first.mainTexture.width);
			Assert.True(File.Exists(Path.Combine(DataPath, "card_item_image", "12_thumb_square.png")));

			// The id is a string this time; getting the very same texture object shows the int 12
			// and the string "12" hit one memory entry.
			UITexture again = Show((t, done) => Loader.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, t, "12", done));
			Assert.Same(first.mainTexture, again.mainTexture);

			Restart();
			// Memory is gone after Restart, so the fetch count staying at 1 means the saved file
			// was read.
			Show((t, done) => Loader.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, t, 12, done));
			Assert.Equal(1, Fetched(url));
		}

		[Fact]
		public void EachKindAsksForItsOwnFileAndFindsItAgainWhereItSavedIt()
		{
			Show((t, done) => Loader.LoadAccessoryImage(ImageLoader.AccessoryImageType.THUMB_SQUARE, t, 5, done));
			Show((t, done) => Loader.LoadCraftImage(t, "/ring.png", done));
			Show((t, done) => Loader.LoadDictionaryCardImage(ImageLoader.DictionaryCardImageType.THUMB_SQUARE, t, 7, done));
			// Dictionary card id 7 becomes "007" in the path; CHARACTER is fetched from Card/chara
			// but saved under Card/long.
			Show((t, done) => Loader.LoadDictionaryCardImage(ImageLoader.DictionaryCardImageType.CHARACTER, t, "7", done));
			// With CACHE the file goes under CachePath, which the base class exports through
			// GAME_CACHE_PATH.
			Show((t, done) => Loader.LoadGeneralImage(t, "/banner/spring.png", done, ImageLoader.SaveDirectoryType.CACHE));

			Assert.Equal(1, Fetched("/public_api/accessory_item_image/5_accessory.png"));
			Assert.Equal(1, Fetched("/src/download/android/craft_item_image/ring.png"));
			Assert.Equal(1, Fetched("/src/download/android/Card/thumb/007.png"));
			Assert.Equal(1, Fetched("/src/download/android/Card/chara/007.png"));
			Assert.Equal(1, Fetched("/src/download/android/banner/spring.png"));
			Assert.True(File.Exists(Path.Combine(DataPath, "Card", "long", "007.png")));
			Assert.True(File.Exists(Path.Combine(CachePath, "banner", "spring.png")));

			// The count taken before Restart must not grow: every reload below has to find its
			// saved file.
			int requests = Server.Received.Count;
			Restart();
			Show((t, done) => Loader.LoadAccessoryImage(ImageLoader.AccessoryImageType.THUMB_SQUARE, t, 5, done));
			Show((t, done) => Loader.LoadCraftImage(t, "/ring.png", done));
			Show((t, done) => Loader.LoadDictionaryCardImage(ImageLoader.DictionaryCardImageType.CHARACTER, t, 7, done));
			Show((t, done) => Loader.LoadGeneralImage(t, "/banner/spring.png", done, ImageLoader.SaveDirectoryType.CACHE));
			Assert.Equal(requests, Server.Received.Count);
		}

		[Fact]
		public void PreDownloadFetchesTheQueueAndReportsSuccess()
		{
			// THUMB_TALL cards are saved with the "_thumb_rect" suffix, as the check on
			// 2_thumb_rect.png shows.
			Loader.AddPreDownloadCardList(ImageLoader.CardImageType.THUMB_TALL, new List<string> { "1", "2" });
			Loader.AddPreDownloadGeneralImage("/banner/spring.png");
			Assert.True(Loader.IsPreDownloadRequired());

			bool? result = null;
			Loader.StartPreDownload(ok => result = ok);
			WaitFor(() => result.HasValue, "the pre-download did not call back");

			Assert.True(result.Value);
			Assert.True(File.Exists(Path.Combine(DataPath, "card_item_image", "2_thumb_rect.png")));
			Assert.True(File.Exists(Path.Combine(DataPath, "banner", "spring.png")));
			// A run where every entry succeeds empties the queue.
			Assert.False(Loader.IsPreDownloadRequired());
		}

		[Fact]
		public void PreDownloadStopsWithFalseAtTheFirstFailureAndKeepsTheQueue()
		{
			Loader.AddPreDownloadGeneralImage("/banner/a.png");
			// This entry is not served, so the run stops here: a.png is saved, c.png is never
			// asked for, and the queue is kept.
			Loader.AddPreDownloadGeneralImage("/banner/missing.webp");
			Loader.AddPreDownloadGeneralImage("/banner/c.png");

			bool? result = null;
			Loader.StartPreDownload(ok => result = ok);
			WaitFor(() => result.HasValue, "the pre-download did not call back");

			Assert.False(result.Value);
			Assert.True(File.Exists(Path.Combine(DataPath, "banner", "a.png")));
			Assert.Equal(0, Fetched("/src/download/android/banner/c.png"));
			Assert.True(Loader.IsPreDownloadRequired());
		}
	}
}
