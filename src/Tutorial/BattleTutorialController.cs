using UnityEngine;

namespace Tutorial
{
	/// <summary>
	/// Tutorial popups of the battle scene (steps 31, 41 and 121). Each popup's close moves the
	/// tutorial on: the boss start popup leads to the start guide, the end popups leave the result
	/// screen.
	/// </summary>
	public class BattleTutorialController : MonoBehaviour
	{
		/// <summary>
		/// The button the boss start guide points at; it stays enabled while the guide is shown.
		/// </summary>
		private UIButton guidedButton;

		/// <summary>
		/// Step 31, on the boss lobby: explains the boss battle, then opens the start guide.
		/// </summary>
		public void ShowBossStartTutorialPopup()
		{
			PopupUtility.ShowTutorialPopup(
				ExternalTextController.Instance.GetText("battle_tutorial_boss_start_title"),
				ExternalTextController.Instance.GetText("battle_tutorial_boss_start_message"),
				() =>
				{
					if (StoryBoss.BattleStoryBossUnit.storyBossUnit != null)
					{
						StoryBoss.BattleStoryBossUnit.storyBossUnit.CheckTutorialBossStart();
					}
				});
		}

		/// <summary>
		/// Points the player at the start button.
		/// </summary>
		public void ShowBossStartTutorial(UIButton startButton)
		{
			guidedButton = startButton;
			guidedButton.isEnabled = true;
			PopupUtility.ShowTutorialPopup(
				ExternalTextController.Instance.GetText("battle_tutorial_boss_start_title"),
				ExternalTextController.Instance.GetText("battle_tutorial_boss_start_guide"),
				null);
		}

		/// <summary>
		/// Step 41, after the boss battle: replaces the result sequence and leaves the result
		/// screen when closed.
		/// </summary>
		public void ShowBossEndTutorialPopup()
		{
			PopupUtility.ShowTutorialPopup(
				ExternalTextController.Instance.GetText("battle_tutorial_boss_end_title"),
				ExternalTextController.Instance.GetText("battle_tutorial_boss_end_message"),
				LeaveResult);
		}

		/// <summary>
		/// Step 121, after the training battle: leaves the result screen when closed.
		/// </summary>
		public void ShowTrainingEndTutorialPopup()
		{
			PopupUtility.ShowTutorialPopup(
				ExternalTextController.Instance.GetText("battle_tutorial_training_end_title"),
				ExternalTextController.Instance.GetText("battle_tutorial_training_end_message"),
				LeaveResult);
		}

		private void LeaveResult()
		{
			if (BattleResult.BattleResultUnit.battleResult != null)
			{
				BattleResult.BattleResultUnit.battleResult.GoToBattleTop();
			}
			else if (GirlsBattleResultUnit.girlsBattleResult != null)
			{
				GirlsBattleResultUnit.girlsBattleResult.GoToBattleTop();
			}
		}
	}
}
