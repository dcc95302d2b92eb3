// Stand-in for NGUI's UIPanel clipping offset: the offset is kept.
using UnityEngine;

public partial class UIPanel
{
	public Vector2 clipOffset { get; set; }
}
