// Stand-in for NGUI's scrolling parts, atlases and event triggers; members are added as callers need them.
using System.Collections.Generic;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{

	/// <summary>The view's start is its origin here: the scroll offset goes back to zero.</summary>
	public void ResetPosition()
	{
		transform.localPosition = Vector3.zero;
	}
}

public class UICenterOnChild : MonoBehaviour
{

	public delegate void OnFinished();

	public OnFinished onFinished;

	GameObject mCenteredObject;
	bool finishPending;

	public GameObject centeredObject { get { return mCenteredObject; } }

	public void CenterOn(Transform target)
	{
		mCenteredObject = target != null ? target.gameObject : null;
		finishPending = true;
	}

	void Update()
	{
		if (!finishPending) return;
		finishPending = false;
		if (onFinished != null) onFinished();
	}
}

public class UIScrollBar : UISlider
{
}

public class UIAtlas : MonoBehaviour
{

	public Texture texture { get; set; }

	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		return spriteList.Find(s => s.name == name);
	}
}

public class UIEventTrigger : MonoBehaviour
{

	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick()
	{
		if (!enabled) return;
		EventDelegate.Execute(onClick);
	}
}
