/***********************************************************************************************************************
	HistoryPhaseType
***********************************************************************************************************************/
public enum HistoryPhaseType
{
	/// <summary>
	/// API is 0 and the rest count up in declared order to REPLAY at 4, so API is the default
	/// value.
	/// </summary>
	API,
	TOP,
	RESULT,
	SKILL,
	REPLAY
}
