using UnityEngine;

namespace MainMenu
{
	/// <summary>
	/// The menu bar at the foot of the screen.
	/// </summary>
	public class MainMenuUnit : MonoBehaviour
	{
		public void SetVisible(bool visible)
		{
			gameObject.SetActive(visible);
		}
	}
}
