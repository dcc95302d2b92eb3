/*
 * Download enums with explicit values: groups jump by hundreds, All is 0, and NotGroup is 0x7fff,
 * which is 32767, the largest 16-bit signed value.
 */
namespace Download
{
	public enum DownloadType
	{
		AssetBundle = 1,
		Image = 2,
		Script = 3,
		Sound = 4,
		AtlasImage = 5,
	}

	public enum DownloadGroup
	{
		All = 0,
		BootGroup = 1,
		BootPrologue = 2,
		BootDiagnose = 3,
		RouteGroup = 100,
		GachaGroup = 200,
		LoginBonusGroup = 300,
		NotGroup = 0x7fff,
	}

	public enum DownloadStatusType{
		None = 0,
		Progress,
		Complete,
		Retry,
		SaveError,
	}
}
