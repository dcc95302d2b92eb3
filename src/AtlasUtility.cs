/// <summary>
/// Where an NGUI atlas is shipped: the asset bundle file that holds it.
/// </summary>
public static class AtlasUtility
{
	/// <summary>
	/// The bundle file of the atlas: the file the config maps the name to, else the atlas name
	/// itself ("home_atlas" is in "home_atlas.ggl").
	/// </summary>
	public static string GetAssetBundleFileNameByAtlasName(string atlasName)
	{
		string fileName;
		if (Config.ASSETBUNDLE_NAME_TO_FILE_MAP.TryGetValue(atlasName, out fileName))
		{
			return fileName;
		}
		return atlasName;
	}
}
