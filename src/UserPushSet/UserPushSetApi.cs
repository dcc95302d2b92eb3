namespace UserPushSet
{
	/// <summary>
	/// user_push_set_api: turns the stamina-recovery push "on" or "off" on the server.
	/// </summary>
	public class UserPushSetApiRequest
	{
		public string bp_recovery_push;
	}

	public class UserPushSetApiResponse
	{
		public bool result;
	}
}
