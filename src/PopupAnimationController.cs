/*
 * Flips a child named Popup in or out around the Y axis: ShowPopUpAnimation records a start time
 * and direction, and Update interpolates its local rotation between 90 and 0 degrees over 0.3
 * seconds. When an opening ends the component removes itself; when a closing ends it also
 * deactivates its GameObject, so each instance serves one animation.
 */
using UnityEngine;

public class PopupAnimationController : MonoBehaviour
{
	private enum EState
	{
		None,
		Open,
		Close
	}
	private EState eState;

	Vector3 fromRot = new Vector3 ( 0, 90, 0 );
	Vector3 toRot   = new Vector3 ( 0, 0, 0 );
	float rotTime   = 0.3f;
	/// <summary>
	/// float.MinValue marks that no animation is running.
	/// </summary>
	float rotTimer = float.MinValue;

	private bool unscaledTime;
	public bool UnscaledTime
	{
		get
		{
			return unscaledTime;
		}
		set
		{
			unscaledTime = value;
		}
	}

	public float CurrentTime
	{
		get
		{
			// Unscaled time keeps the animation moving while Time.timeScale is zero.
			return this.unscaledTime ? Time.unscaledTime : Time.time;
		}
	}

	GameObject popupObject;

	void Update ()
	{
		if ( rotTimer != float.MinValue && eState != EState.None )
		{
			Vector3 FROM = fromRot;
			Vector3 TO = toRot;
			if ( eState == EState.Close )
			{
				FROM = toRot;
				TO = fromRot;
			}

			// Example: 0.15 seconds after the start t is 0.5, giving a Y angle of 45 while
			// opening.
			float t = Mathf.Clamp01( (CurrentTime - rotTimer) / rotTime );
			Vector3 o = Vector3.Lerp( FROM, TO, t );
			popupObject.transform.localEulerAngles = o;

			if ( t >= 1 )
			{
				rotTimer = float.MinValue;
				if(eState == EState.Close){
					gameObject.SetActive( false );
					Destroy( this );
				}else{
					eState = EState.None;
					Destroy(this);
				}
			}
		}
	}

	public void ShowPopUpAnimation(bool isShow)
	{
		// Without a Popup child the visibility is set at once and the component removed.
		if(!transform.FindChild("Popup"))
		{
			Debug.Log("Popupが見当たりません");
			gameObject.SetActive(isShow);
			Destroy(this);
			return;
		}


		// Calls made while an animation is running are ignored.
		if (eState != EState.None)
		{
			return;
		}

		popupObject = transform.FindChild ("Popup").gameObject;
		rotTimer = CurrentTime;

		if (isShow)
		{
			popupObject.transform.localEulerAngles = fromRot;
			gameObject.SetActive(true);
			eState = EState.Open;
		}
		else
		{
			popupObject.transform.localEulerAngles = toRot;
			eState = EState.Close;
		}
	}



}
