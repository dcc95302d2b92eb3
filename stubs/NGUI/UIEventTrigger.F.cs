// Stand-in for NGUI UIEventTrigger's click: a tap on the trigger's object runs its onClick delegates.
using System.Collections.Generic;

public partial class UIEventTrigger
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	/// <summary>What the UI camera does when the player taps the trigger.</summary>
	void OnClick()
	{
		if (!enabled) return;
		EventDelegate.Execute(onClick);
	}
}
