/*
 * Friend list view: SetFriendEntities fills the rows in list order, binding each to its friend and
 * the given buttons, and forwards any row's button tap through its own OnTapButton. The empty
 * label shows for a null or empty list, with the text of the given list type. Scrolling back to
 * the top is left to ResetScrollPosition, so a refresh keeps the scroll position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Friend
{
	/// <summary>
	/// A scrolling list of FriendListItem rows. Rows are reused and only grow in number; the rows
	/// beyond the current list are hidden. An empty list shows the message of its list type.
	/// </summary>
	public class FriendListView : MonoBehaviour
	{
		#region Inspector
		[SerializeField, Header("Scroll")] private UIScrollView scrollView;
		[SerializeField] private UIGrid grid;
		[SerializeField, Header("Prefab")] private GameObject itemPrefab;
		[SerializeField, Header("Labels")] private UILabel emptyLabel;
		#endregion Inspector

		public event Action<DataHolder.FriendEntity, FriendListItem.ButtonType> OnTapButton;

		private FriendListType listType;
		private List<FriendListItem> itemList = new List<FriendListItem>();

		#region Public Methods
		public void Initialize(FriendListType listType)
		{
			this.listType = listType;
			emptyLabel.gameObject.SetActive(false);
		}

		public void SetFriendEntities(List<DataHolder.FriendEntity> friendList, FriendListItem.ButtonType[] buttonTypes, FriendListType listType, bool evnentFriendFlag, long raidId)
		{
			this.listType = listType;
			int count = (friendList != null) ? friendList.Count : 0;

			// Only missing rows are made: with 5 rows and 8 friends, rows 5 to 7 are added; a
			// later list of 2 adds none and hides rows 2 to 7.
			for (int i = itemList.Count; i < count; i++) {
				FriendListItem item = NGUITools.AddChild(grid.gameObject, itemPrefab).GetComponent<FriendListItem>();
				// Subscribed once when the row is made, so reused rows never gain a second
				// forwarder.
				item.OnTapButton += (DataHolder.FriendEntity friendData, FriendListItem.ButtonType buttonType) => {
					if (OnTapButton != null) {
						OnTapButton(friendData, buttonType);
					}
				};
				itemList.Add(item);
			}
			for (int i = 0; i < itemList.Count; i++) {
				itemList[i].gameObject.SetActive(i < count);
				if (i < count) {
					itemList[i].SetData(friendList[i], buttonTypes, evnentFriendFlag);
				}
			}

			emptyLabel.gameObject.SetActive(count == 0);
			emptyLabel.text = GetEmptyText(listType);
			grid.Reposition();
		}

		public void ResetScrollPosition()
		{
			scrollView.ResetPosition();
		}
		#endregion Public Methods

		#region Private Methods
		/// <summary>
		/// Uses the listType argument, not the field, though the two match after SetFriendEntities.
		/// </summary>
		private string GetEmptyText(FriendListType listType)
		{
			var extText = SingletonBehaviour<ExternalTextController>.Instance;
			switch (listType) {
				case FriendListType.FRIEND_LIST:
					return extText.GetText("friend_label_empty_friend_list");
				case FriendListType.RECOMMENDED:
				case FriendListType.FOR_FRIEND:
					return extText.GetText("friend_label_empty_search_list");
				case FriendListType.APPLYING:
					return extText.GetText("friend_label_empty_applying_list");
				case FriendListType.APPLIED:
					return extText.GetText("friend_label_empty_applied_list");
				// List types without a case get an empty text.
				default:
					return string.Empty;
			}
		}
		#endregion Private Methods
	}
}
