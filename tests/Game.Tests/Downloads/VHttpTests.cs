/*
 * Checks the VHttp request object: ExecAPI posts headers and parameters and keeps the status code
 * and body, and ExecDownload writes the body to a path and reports failures through code. Both are
 * coroutines, driven to their end by Run.
 */
using System.IO;
using Xunit;

namespace Game.Tests.Downloads
{
	public class VHttpTests : DownloadsTest
	{
		[Fact]
		public void ExecApiPostsHeadersAndParamsAndReturnsStatusAndBody()
		{
			Reply("vhttp_test_api", "{\"answer\":42}");
			var http = new VHttp("https://api.game.example/vhttp_test_api.php");
			http.SetHeader("X-Session", "s-1");
			http.SetParam("user", "4711");
			http.SetParam("name", "Mio Kato");

			Run(http.ExecAPI());

			GameServer.ReceivedRequest sent = Assert.Single(Sent("vhttp_test_api"));
			Assert.Equal("s-1", sent.Headers["X-Session"]);
			Assert.Equal("4711", Field(sent, "user"));
			Assert.Equal("Mio Kato", Field(sent, "name"));
			Assert.True(http.isDone);
			Assert.Equal(200, http.code);
			Assert.Equal("{\"answer\":42}", http.text);
		}

		[Fact]
		public void ExecDownloadSavesTheBodyAndReportsSaveAndHttpErrors()
		{
			Serve("files/notice.txt", "hello");
			string saved = Path.Combine(DataPath, "dl", "notice.txt");
			var ok = new VHttp("https://img.game.example/files/notice.txt");
			Run(ok.ExecDownload(saved));
			Assert.Equal(200, ok.code);
			Assert.Equal("hello", File.ReadAllText(saved));

			// A plain file named blocker cannot serve as a folder, so saving beneath it fails with
			// VHTTP_CODE_SAVE_IO_ERROR.
			File.WriteAllText(Path.Combine(DataPath, "blocker"), "");
			var unwritable = new VHttp("https://img.game.example/files/notice.txt");
			Run(unwritable.ExecDownload(Path.Combine(DataPath, "blocker", "notice.txt")));
			Assert.Equal(VHttp.VHTTP_CODE_SAVE_IO_ERROR, unwritable.code);

			var missing = new VHttp("https://img.game.example/files/gone.txt");
			Run(missing.ExecDownload(Path.Combine(DataPath, "dl", "gone.txt")));
			// An unserved URL reports 404 and leaves no file behind.
			Assert.Equal(404, missing.code);
			Assert.False(File.Exists(Path.Combine(DataPath, "dl", "gone.txt")));
		}
	}
}
