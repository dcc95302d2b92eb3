// Stand-in for UnityEngine.AssetBundle loaded from bytes in memory: any non-empty data opens as a bundle.
namespace UnityEngine
{
	public partial class AssetBundle
	{
		public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
		{
			var request = new AssetBundleCreateRequest { isDone = true };
			if (binary != null && binary.Length > 0) request.assetBundle = new AssetBundle { name = "memory" };
			return request;
		}
	}
}
