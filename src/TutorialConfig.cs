/// <summary>
/// Tutorial steps and stories.
/// </summary>
public static class TutorialConfig
{
	/// <summary>The story played after the name is registered at tutorial step 21.</summary>
	public const int NAME_REGISTERED_STORY_ID = 2;
}
