using System.Collections.Generic;
using UnityEngine;

namespace Tutorial
{
	/// <summary>
	/// A "tap here" balloon attached to a tutorial's target object. Every attached balloon is kept
	/// until it is detached, so a new tutorial step can clear the old ones with DetachAll.
	/// </summary>
	public class TutorialBalloon : MonoBehaviour
	{
		private const string PREFAB_PATH = "TutorialBalloon";

		/// <summary>
		/// The side the balloon points from; it picks the balloon's sprite.
		/// </summary>
		public enum BallonType
		{
			TAP_LEFT,
			TAP_RIGHT,
			TAP_UP,
			TAP_DOWN,
		}

		private static readonly List<TutorialBalloon> attachedList = new List<TutorialBalloon>();

		[SerializeField]
		private UISprite balloonSprite;

		/// <summary>Covers the screen around the target, so only the target takes taps.</summary>
		[SerializeField]
		private GameObject tapMask;

		/// <summary>
		/// Creates a balloon as a child of target at the local offset, turned by angle degrees.
		/// showMask blocks the taps that miss the target while the balloon is attached.
		/// </summary>
		public static TutorialBalloon Attach(GameObject target, Vector3 offset, float angle, BallonType type, bool showMask = false)
		{
			GameObject balloonObject = NGUITools.AddChild(target, (GameObject)Resources.Load(PREFAB_PATH));
			balloonObject.transform.localPosition = offset;
			balloonObject.transform.localEulerAngles = new Vector3(0f, 0f, angle);
			TutorialBalloon balloon = balloonObject.GetComponent<TutorialBalloon>();
			if (balloon == null)
			{
				balloon = balloonObject.AddComponent<TutorialBalloon>();
			}
			if (balloon.balloonSprite != null)
			{
				balloon.balloonSprite.spriteName = "object_tutorial_balloon_" + type.ToString().ToLower();
			}
			if (balloon.tapMask != null)
			{
				balloon.tapMask.SetActive(showMask);
			}
			attachedList.Add(balloon);
			return balloon;
		}

		/// <summary>
		/// Destroys every attached balloon.
		/// </summary>
		public static void DetachAll()
		{
			foreach (TutorialBalloon balloon in attachedList.ToArray())
			{
				balloon.Detach();
			}
			attachedList.Clear();
		}

		public void Detach()
		{
			attachedList.Remove(this);
			if (this)
			{
				Destroy(gameObject);
			}
		}
	}
}
