// Stand-in for NGUI's UICenterOnChild: CenterOn makes a child the centred one and raises onFinished on the next frame, as the spring would once it stops.
using UnityEngine;

public partial class UICenterOnChild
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
