// Stand-in for NGUI's UIEventTrigger click: a click runs the onClick delegates.
using System.Collections.Generic;

public partial class UIEventTrigger
{
	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (!enabled) return;
		EventDelegate.Execute(onClick);
	}
}
