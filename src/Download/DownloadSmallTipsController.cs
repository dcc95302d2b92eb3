/*
 * Shows a panel of text tips, each a title and a message, and lets the player step through them.
 * SetLoadingMessage copies the tips into tipsList, shows the first, hooks the button to advance
 * and opens the panel. ShowNextTips and ShowPrevTips move tipsIndex with wrap-around, and
 * RepaintTips writes the current tip to the labels.
 */
using UnityEngine;

namespace Download
{
	public class DownloadSmallTipsController : MonoBehaviour
	{
		[SerializeField] private UILabel smallTipsTitle;
		[SerializeField] private UILabel smallTipsLabel;
		[SerializeField] private UIButton smallTipsButton;
		[SerializeField] private GameObject smallTipsObject;
		private int tipsIndex = 0 ;

		/// <summary>
		/// Tips are only appended, never cleared, so each SetLoadingMessage call adds to what
		/// earlier calls stored.
		/// </summary>
		private System.Collections.Generic.List<DlTipsData> tipsList = new System.Collections.Generic.List<DlTipsData>();

		public void SetLoadingMessage(System.Collections.Generic.List<DlTipsData> tips)
		{
			// With an empty list the labels keep their old text, but the panel is still shown.
			for(int i=0;i<tips.Count; i++){
				tipsList.Add (tips[i]);
				if(i==0){
					smallTipsTitle.text = tipsList[i].title;
					smallTipsLabel.text = tipsList[i].message;	
				}
			}
			EventDelegate.Add(smallTipsButton.onClick, new EventDelegate.Callback(this.OnSmallLoadingPanel));
			smallTipsObject.SetActive (true);
		}

		public void OnSmallLoadingPanel()
		{			
			ShowNextTips ();
		}

		public void ShowNextTips ()
		{
			if( tipsList == null || tipsList.Count == 0) {
				return;
			}

			// With three tips the index goes 0, 1, 2 and then back to 0.
			tipsIndex++;
			if (tipsIndex >= tipsList.Count) {
				tipsIndex = 0;
			}

			RepaintTips ();
		}

		public void ShowPrevTips ()
		{
			if( tipsList == null || tipsList.Count == 0) {
				return;
			}

			// Going back from 0 wraps to Count - 1, so with three tips it lands on 2.
			tipsIndex--;
			if (tipsIndex < 0) {
				tipsIndex = tipsList.Count - 1;
			}

			RepaintTips ();
		}

		private void RepaintTips ()
		{
			if( tipsList == null || tipsList.Count == 0) {
				return;
			}

			// If the index somehow lies past the end, it falls back to the first tip and resets
			// the index to 0.
			if (tipsIndex < tipsList.Count) {
				smallTipsTitle.text = tipsList[tipsIndex].title;
				smallTipsLabel.text = tipsList[tipsIndex].message;
			} else {
				tipsIndex = 0;
				smallTipsTitle.text = tipsList[tipsIndex].title;
				smallTipsLabel.text = tipsList[tipsIndex].message;
			}
		}
	}
}
