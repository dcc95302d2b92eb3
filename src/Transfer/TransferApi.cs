using LitJson;

namespace Transfer
{
	/// <summary>
	/// user_transfer_api: moves the account with a transfer code and password.
	/// </summary>
	public class TransferApiRequest
	{
		public bool exec_flag;
		public string transfer_code;
		public string set_password;
		public int input_type;
		public int transfer_type;
	}

	public class TransferApiResponse
	{
		/// <summary>A TransferStatusType value.</summary>
		public int transfer_status;

		/// <summary>The moved account; null when nothing was moved.</summary>
		public JsonData new_user_data;
	}
}
