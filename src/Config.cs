using System.Collections.Generic;

/// <summary>
/// Values the app and the server agree on.
/// </summary>
public static class Config
{
	/// <summary>
	/// Asset names whose bundle file has another name; any other name is its own file name.
	/// </summary>
	public static readonly Dictionary<string, string> ASSETBUNDLE_NAME_TO_FILE_MAP = new Dictionary<string, string>();

	/// <summary>
	/// error.error_status codes that SceneController handles by name; any other code is a
	/// connection error.
	/// </summary>
	public enum ERROR_CODE
	{
		/// <summary>No answer, or no code: a connection error, offered for retry.</summary>
		CONNECTION_ERROR = 0,
		NO_USER_ERROR = 1001,
		NO_DLAP_UID_ERROR = 1002,
		STOP_ACCOUNT_ID = 1003,
		TRANSFER_USER_ERROR = 1004,
		ALL_MAINTENANCE_MODE = 2001,
		PARTIAL_MAINTENANCE_MODE = 2002,
		FORCE_UPDATE_VERSION = 3001,
		EXISTS_UPDATE_VERSION = 3002,
		PARTIAL_FORCE_UPDATE_VERSION = 3003,
		NO_TRANSITION_ERROR = 4001,
		CRITICAL_ERROR = 4002,
		NO_RETRY_ERROR = 4003,
		INCONSISTENT_DATA_ERROR = 4004,
		WPOST_ERROR = 4005,
		OVER_DAY = 4006,
		INCONSISTENT_DATA_ERROR_ACCESSORY = 5001,
		INCONSISTENT_DATA_ERROR_ACCESSORY_EDIT = 5002,
		POST_DATA_ERROR_ACCESSORY_EDIT = 5003,
		DB_QUERY_FAILED_ACCESSORY_EDIT = 5004,
	}
}
