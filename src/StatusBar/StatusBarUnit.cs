using UnityEngine;

namespace StatusBar
{
	/// <summary>
	/// The status bar at the top of the screen.
	/// </summary>
	public class StatusBarUnit : MonoBehaviour
	{
		public void SetVisible(bool visible)
		{
			gameObject.SetActive(visible);
		}
	}
}
