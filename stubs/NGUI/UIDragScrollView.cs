// Stand-in for NGUI types the card deck, craft, accessory and shop screens use: the drag relay from a row to its scroll view.
using UnityEngine;

/// <summary>Hands drags on its widget to the scroll view it names.</summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}
