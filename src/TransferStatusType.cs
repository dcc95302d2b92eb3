/// <summary>
/// transfer_status of user_transfer_api.
/// </summary>
public enum TransferStatusType
{
	SUCCESS = 1,
	CONFIRM = 2,
	FAIL = 3,
}
