/*
 * Defines string keys as compile-time constants inside one nested static class, so each use is
 * inlined as its literal when callers compile. The class holds no state and no methods; it only
 * gives names to fixed values, and none of them depend on each other.
 */
using UnityEngine;

/**
 * @brief Constantsクラス.
 */
public static class AppConst
{
	/// <summary>
	/// Each value is the key itself, so renaming a constant is harmless, but changing its string
	/// makes lookups miss anything stored under the old key.
	/// </summary>
	public static class PlayerPrefsKeyType
	{
		public const string FIRST_START = "fisrt";

		public const string DLAP_UID = "dlap_uid";

		public const string AGREE_POLICY = "agree_policy";

		/// device_unique_id.
		public const string DEVICE_UNIQUE_ID = "device_unique_id";

		public const string LAST_FILE_UPDATE_DATE = "last_update_date";

		public const string LOCAL_DATA_DELETE_DATETIME = "local_data_delete_datetime";

		public const string SORT_FRIEND = "SortFriend";

		public const string SORT_FRIEND_APPLYING = "SortApplying";

		public const string SORT_FRIEND_APPLIED = "SortApplied";

		public const string SORT_CARD = "SortCard";

		public const string SORT_ACCESSORY = "SortAccessory";

		public const string SORT_CRAFT = "SortCraft";

		public const string PUSH_RECOVERY_BP = "bp_recovery_push";

		public const string BATTLE_SKIP = "battle_skip";

		public const string USE_SDK = "_sdk_use";

		public const string	TIMEOUT = "to";

		public const string TRANSFER_CODE = "transfer_code";

		public const string DEVICE_TOKEN = "device_token";

		public const string HASH = "hash_key";
		public const string QUICK_CONTACT = "Quick_Contact";
		public const string QUICK_PLAY = "Quick_Play";
		public const string QUICK_PAUSE = "Quick_Pause";
		public const string QUICK_MESSAGE = "Quick_Message";
		public const string TRANSFER_TYPE = "Transfer_type";
		public const string GOOGLE_SAVE = "Save_Count";
		public const string CUSTOM_ICON_ID = "Custom_Icon_ID";
	}
}
