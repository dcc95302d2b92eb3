// Stand-in for UnityEngine.WWW's asset bundle download: LoadFromCacheOrDownload fetches the URL (no disk cache is
// kept), and assetBundle opens a body that arrived.
namespace UnityEngine
{
	public partial class WWW
	{
		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			return new WWW(url);
		}

		/// <summary>The bundle of a finished download with a body; null while running, after an error or for an empty body.</summary>
		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || error != null || bytes.Length == 0) return null;
				return new AssetBundle { name = System.IO.Path.GetFileNameWithoutExtension(new System.Uri(url).AbsolutePath) };
			}
		}
	}
}
