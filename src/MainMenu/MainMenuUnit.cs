using UnityEngine;

namespace MainMenu
{
	/// <summary>
	/// The menu bar at the foot of the screen, with the banner carousel and the menu buttons the
	/// tutorials point at.
	/// </summary>
	public class MainMenuUnit : MonoBehaviour
	{
		public static MainMenuUnit mainMenuUnit;

		public BannerController bannerController;

		/// <summary>The member sub-menu (deck, power-up, craft, collection).</summary>
		[SerializeField]
		private GameObject memberMenuFrame;

		[Header("Tutorial Targets")]
		[SerializeField]
		private GameObject gachaButton;
		[SerializeField]
		private GameObject memberButton;
		[SerializeField]
		private GameObject storyButton;
		[SerializeField]
		private GameObject missionButton;

		private void Awake()
		{
			mainMenuUnit = this;
		}

		public void SetVisible(bool visible)
		{
			gameObject.SetActive(visible);
		}

		/// <summary>Opens the link of the carousel banner on show.</summary>
		public void OnBannerButton()
		{
			bannerController.OnTap(null, null);
		}

		public void OnSingleBannerButton()
		{
			bannerController.OnTapSingleBanner(null, null);
		}

		/// <summary>
		/// Back from a member page: the menu bar shows again with its member sub-menu open.
		/// </summary>
		public void DirectMemberMenuFlameIn()
		{
			SetVisible(true);
			memberMenuFrame.SetActive(true);
		}

		public void ShowGachaTutorial()
		{
			ShowTutorialBalloon(gachaButton);
		}

		public void ShowMemberTutorial()
		{
			ShowTutorialBalloon(memberButton);
		}

		public void ShowStoryTutorial()
		{
			ShowTutorialBalloon(storyButton);
		}

		public void ShowMissionTutorial()
		{
			ShowTutorialBalloon(missionButton);
		}

		/// <summary>One balloon at a time, above the menu button it points at.</summary>
		private void ShowTutorialBalloon(GameObject target)
		{
			Tutorial.TutorialBalloon.DetachAll();
			Tutorial.TutorialBalloon.Attach(target, new Vector3(0f, 80f, 0f), 0f, Tutorial.TutorialBalloon.BallonType.TAP_DOWN);
		}
	}
}
