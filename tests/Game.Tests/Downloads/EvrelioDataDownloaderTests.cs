/*
 * Checks the data downloader component: downloading into a local path, failing on an error-shaped
 * body or an unserved URL, and its static delete helpers. Download adds the component to a new
 * object, starts it and steps frames until isDone, so every call returns a finished downloader to
 * inspect.
 */
using System.IO;
using UnityEngine;
using Xunit;

namespace Game.Tests.Downloads
{
	public class EvrelioDataDownloaderTests : DownloadsTest
	{
		const string Url = "https://img.game.example/data/master.txt";

		string Local { get { return Path.Combine(DataPath, "Data", "master.txt"); } }

		static EvrelioDataDownloader Download(string path, string url)
		{
			EvrelioDataDownloader downloader = new GameObject("DataDownloader").AddComponent<EvrelioDataDownloader>();
			downloader.StartDownload(path, url);
			WaitFor(downloader.isDone, "the data download did not end");
			return downloader;
		}

		[Fact]
		public void ANewFileIsCreatedAndAnExistingOneIsSwappedInThroughItsTmpFile()
		{
			Serve("data/master.txt", "version 1");
			Assert.False(Download(Local, Url).isError());
			Assert.Equal("version 1", File.ReadAllText(Local));

			Serve("data/master.txt", "version 2");
			Assert.False(Download(Local, Url).isError());
			Assert.Equal("version 2", File.ReadAllText(Local));
			// After replacing an existing file, no file named with the ".tmp" suffix may be left
			// beside it.
			Assert.False(File.Exists(Local + ".tmp"));
		}

		[Fact]
		public void AResultOneBodyOrAMissingFileFailsAndKeepsTheOldData()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(Local));
			File.WriteAllText(Local, "old");
			// A body with result 1 counts as a refusal and reports DOWNLOAD_ERROR; the old file
			// must stay.
			Serve("data/master.txt", "{\"result\":1,\"message\":\"no such file\"}");

			EvrelioDataDownloader refused = Download(Local, Url);
			Assert.True(refused.isError());
			Assert.Equal((int)EvrelioDataDownloader.ErrorStatusType.DOWNLOAD_ERROR, refused.isErrorStatus());
			// A URL that is not served fails the same way and also leaves the old file as it was.
			Assert.True(Download(Local, "https://img.game.example/data/gone.txt").isError());
			Assert.Equal("old", File.ReadAllText(Local));

			// A body with result 0 is not a refusal and is saved as the data itself.
			Serve("data/master.txt", "{\"result\":0}");
			Assert.False(Download(Local, Url).isError());
			Assert.Equal("{\"result\":0}", File.ReadAllText(Local));
		}

		[Fact]
		public void LocalDataIsDeletedByFileByFolderOrAltogether()
		{
			string folder = Path.Combine(DataPath, "Text");
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "a.txt"), "a");
			File.WriteAllText(Path.Combine(DataPath, "b.txt"), "b");

			// DeletePathData returns 1 for an existing file or folder and 0 once the path is
			// already gone.
			Assert.Equal(1, EvrelioDataDownloader.DeletePathData(Path.Combine(DataPath, "b.txt")));
			Assert.Equal(1, EvrelioDataDownloader.DeletePathData(folder));
			Assert.Equal(0, EvrelioDataDownloader.DeletePathData(folder));
			Assert.False(Directory.Exists(folder));

			File.WriteAllText(Path.Combine(DataPath, "c.txt"), "c");
			// DeleteAllLocalData removes the whole DataPath folder, not only its contents.
			EvrelioDataDownloader.DeleteAllLocalData();
			Assert.False(Directory.Exists(DataPath));
		}
	}
}
