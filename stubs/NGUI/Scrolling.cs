// Stand-in for NGUI's scrolling parts, atlases and event triggers; members are added as callers need them.
using System.Collections.Generic;
using UnityEngine;

public partial class UIScrollView : MonoBehaviour
{
}

public partial class UICenterOnChild : MonoBehaviour
{
}

public partial class UIScrollBar : UISlider
{
}

public partial class UIAtlas : MonoBehaviour
{
}

public partial class UIEventTrigger : MonoBehaviour
{
}
