/*
 * Runs the friend top screen. Initialize sets up either the event or the normal layout, then binds
 * every button so that a tap is passed out through this class's own events. Tab changes and
 * list-item taps from the child components are re-raised in the same way. SetResponseData then
 * draws one server response into the friend count label, two badges, the tab set and the list
 * view. Initialize has to run first, because it initializes the tab set and the list view that
 * SetResponseData fills. A tab change goes through a handler that toggles the deny-all button and
 * moves the badges before it raises OnSelectTab.
 */
using System;
using UnityEngine;

namespace Friend
{
	public class FriendTopController : MonoBehaviour
	{
		#region Inspecter
		[Header("Labels")]
		[SerializeField] private UILabel friendNumLabel;
		[SerializeField] private UILabel editProfileButtonLabel;
		
		[Header("Badges")]
		[SerializeField] private GameObject applyNumBadge;
		[SerializeField] private UILabel applyNumBadgeLabel;
		[SerializeField] private GameObject acceptNumBadge;
		[SerializeField] private UILabel acceptNumBadgeLabel;
		
		[Header("Buttons")]
		[SerializeField] private UIButton changeStanceButton;
		[SerializeField] private UIButton myRecordButton;
		[SerializeField] private UIButton searchFriendButton;
		[SerializeField] private UIButton searchRecommendedButton;
		[SerializeField] private UIButton searchIDButton;
		[SerializeField] private UIButton editProfileButton;
		[SerializeField] private UIButton denyAllButton;
		
		[Header("Tab Component")]
		[SerializeField] private FriendTopTabButtonSet tabButtonSet;
		[SerializeField] private FriendListView friendListView;
        [SerializeField] private UIButton showSortPopupButton;

        [SerializeField, Header("ETC")] private GameObject searchButtons;

        #endregion Inspecter

        #region Events
        public event Action OnTapChangeStanceButton;
		public event Action OnTapMyRecordButton;
		public event Action OnTapSearchFriendButton;
		public event Action OnTapSearchRecommendedButton;
		public event Action OnTapSearchIDButton;
		public event Action OnTapEditProfileButton;
		public event Action OnTapDenyAllButton;
		public event Action<FriendListType> OnSelectTab;
		public event Action<DataHolder.FriendEntity, FriendListItem.ButtonType> OnTapFriendListButton;
        #endregion Events

        private bool evnentFriendFlag;
        /// <summary>
        /// Kept from Initialize and passed on to the list view in every SetResponseData call.
        /// </summary>
        private long raidId;
        /// <summary>
        /// Guards the += subscriptions to the tab set and the list view, so a second Initialize
        /// call does not add a second handler and fire each tab change twice.
        /// </summary>
        private bool listenersAdded;
        #region Public Methods
        /// <summary>
        /// In event mode the record, friend-search and stance buttons are shown, and the search
        /// group, ID button and edit button move to fixed local positions. In normal mode those
        /// three buttons are hidden and the positions are left as they are.
        /// </summary>
        public void Initialize(FriendListType initialSelectedListType, bool evnentFriendFlag, long raidId)
        {
            this.evnentFriendFlag = evnentFriendFlag;
            this.raidId = raidId;
            FriendUnitShardData data = FriendUnitShardData.Instance;

            if (evnentFriendFlag) {
                myRecordButton.gameObject.SetActive(true);
                searchFriendButton.gameObject.SetActive(true);
                changeStanceButton.gameObject.SetActive(true);
                searchButtons.transform.localPosition = new Vector3(-64f, 376f, 0f);
                searchIDButton.transform.localPosition = new Vector3(102f, -47f, 0f);
                editProfileButton.transform.localPosition = new Vector3(102f, 24f, 0f);
                editProfileButtonLabel.text = string.Format( SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_button_edit_event_profile"));
            }
            else
            {
                myRecordButton.gameObject.SetActive(false);
                searchFriendButton.gameObject.SetActive(false);
                changeStanceButton.gameObject.SetActive(false);
                editProfileButtonLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_button_edit_profile"));

            }

            // EventDelegate.Set replaces the button's whole onClick list, so repeated Initialize
            // calls still leave one handler per button. Each lambda null-checks its event, so a
            // tap with no subscriber does nothing.
            EventDelegate.Set(changeStanceButton.onClick, new EventDelegate.Callback(() => {
                if (OnTapChangeStanceButton != null)
                {
                    OnTapChangeStanceButton();
                }
            }));
			EventDelegate.Set(myRecordButton.onClick, new EventDelegate.Callback(() => {
				if (OnTapMyRecordButton != null) {
					OnTapMyRecordButton();
				}
			}));
			EventDelegate.Set(searchFriendButton.onClick, new EventDelegate.Callback(() => {
				if (OnTapSearchFriendButton != null) {
					OnTapSearchFriendButton();
				}
			}));
			EventDelegate.Set(searchRecommendedButton.onClick, new EventDelegate.Callback(() => {
				if (OnTapSearchRecommendedButton != null) {
					OnTapSearchRecommendedButton();
				}
			}));
			EventDelegate.Set(searchIDButton.onClick, new EventDelegate.Callback(() => {
				if (OnTapSearchIDButton != null) {
					OnTapSearchIDButton();
				}
			}));
			EventDelegate.Set(editProfileButton.onClick, new EventDelegate.Callback(() => {
				if (OnTapEditProfileButton != null) {
					OnTapEditProfileButton();
				}
			}));
			EventDelegate.Set(denyAllButton.onClick, new EventDelegate.Callback(() => {
				if (OnTapDenyAllButton != null) {
					OnTapDenyAllButton();
				}
			}));
			// Deny-all only makes sense on the list of received requests. The tab handler below
			// re-evaluates this on every later tab change.
			denyAllButton.gameObject.SetActive(initialSelectedListType == FriendListType.APPLIED);

			tabButtonSet.Initialize(initialSelectedListType);
			// FriendUnit reacts to the re-raised OnSelectTab by requesting that list. The local
			// layout is updated here first, so it changes at once rather than when the response
			// arrives.
			if (!listenersAdded) {
			tabButtonSet.OnSelectTab += (FriendListType listType) => {
				denyAllButton.gameObject.SetActive(listType == FriendListType.APPLIED);
                AdjustBadgePosition(listType);
                if (OnSelectTab != null) {
					OnSelectTab(listType);
				}
			};
			}

			friendListView.Initialize(initialSelectedListType);
			if (!listenersAdded) {
			friendListView.OnTapButton += (DataHolder.FriendEntity friendData, FriendListItem.ButtonType buttonType) => {
				if (OnTapFriendListButton != null) {
					OnTapFriendListButton(friendData, buttonType);
				}
			};
			listenersAdded = true;
			}

            // Places the badges for the starting tab. From then on, the tab handler keeps them in
            // step.
            AdjustBadgePosition(initialSelectedListType);
          
        }

        /// <summary>
        /// Applies fixed local positions per tab. For example, APPLIED moves the sort button from x
        /// 3 to 131 and the apply badge from x 100 to 46, and lifts the accept badge to y 262. Any
        /// other type, such as RECOMMENDED, matches no case and leaves everything where it was.
        /// </summary>
        private void AdjustBadgePosition(FriendListType listType)
        {
            switch (listType)
            {
                case FriendListType.FRIEND_LIST:
                    showSortPopupButton.transform.localPosition = new Vector3(3f, 154f, 0f);
                    applyNumBadge.transform.localPosition = new Vector3(100f, 257f, 0f);
                    acceptNumBadge.transform.localPosition = new Vector3(281f, 257f, 0f);
                    break;
                case FriendListType.APPLYING:
                    showSortPopupButton.transform.localPosition = new Vector3(3f, 154f, 0f);
                    applyNumBadge.transform.localPosition = new Vector3(100f, 262f, 0f);
                    acceptNumBadge.transform.localPosition = new Vector3(281f, 257f, 0f);
                    break;
                case FriendListType.APPLIED:
                    showSortPopupButton.transform.localPosition = new Vector3(131f, 154f, 0f);
                    applyNumBadge.transform.localPosition = new Vector3(46f, 257f, 0f);
                    acceptNumBadge.transform.localPosition = new Vector3(281f, 262f, 0f);
                    break;
            }

        }

		/// <summary>
		/// Event mode hides the friend count. Normal mode fills the template with mate_count and
		/// mate_count_max. The list gets the item buttons for its type: REMOVE for friends (none in
		/// event mode), APPLY for recommended, CANCEL_APPLY for sent requests, and ACCEPT plus DENY
		/// for received ones. Any other type leaves buttonTypes null.
		/// </summary>
		public void SetResponseData(FriendTopResponseData data, FriendListType listType, bool evnentFriendFlag)
		{
            if (!evnentFriendFlag) {
				friendNumLabel.gameObject.SetActive(true);
				friendNumLabel.text = string.Format(
						SingletonBehaviour<ExternalTextController>.Instance.GetText("friend_template_friend_num"),
						data.mate_count,
						data.mate_count_max
					);
			} else {
				friendNumLabel.gameObject.SetActive(false);
			}

			UpdateBadge(data.mate_request_count, applyNumBadge, applyNumBadgeLabel);
			UpdateBadge(data.mate_wait_count, acceptNumBadge, acceptNumBadgeLabel);

			// SetSelectedType only switches the tab containers and raises no OnSelectTab, so
			// showing a response never triggers another request.
			tabButtonSet.SetSelectedType(listType);

			FriendListItem.ButtonType[] buttonTypes = null;
			switch (listType) {
				case FriendListType.FRIEND_LIST:
                    if (evnentFriendFlag)
                    {
                        buttonTypes = new FriendListItem.ButtonType[] { };
                    }
                    else
                    {

                        buttonTypes = new FriendListItem.ButtonType[] { FriendListItem.ButtonType.REMOVE };
					}
					break;

				case FriendListType.RECOMMENDED:
					buttonTypes = new FriendListItem.ButtonType[] { FriendListItem.ButtonType.APPLY };
					break;

				case FriendListType.APPLYING:
					buttonTypes = new FriendListItem.ButtonType[] { FriendListItem.ButtonType.CANCEL_APPLY };
					break;

				case FriendListType.APPLIED:
					buttonTypes = new FriendListItem.ButtonType[] { FriendListItem.ButtonType.ACCEPT, FriendListItem.ButtonType.DENY };
					break;
			}
			if (listType == FriendListType.APPLIED) {
				// A null mate_list counts as empty and disables the button. On other tabs
				// isEnabled is left alone, since the button is hidden there.
				denyAllButton.isEnabled = data.mate_list != null && data.mate_list.Count > 0;
			}
			friendListView.SetFriendEntities(data.mate_list, buttonTypes, listType, evnentFriendFlag, raidId);

			friendListView.ResetScrollPosition();
			// Reopens tab taps. The tab set locks them from an accepted tap until a response has
			// been drawn here.
			tabButtonSet.changeTabFlag = false;
        }
        #endregion Public Methods
		
		#region Private Methods
		/// <summary>
		/// A count of zero or below hides the badge. The label is only written while the badge is
		/// shown, so a hidden badge keeps its old text. For example, 3 shows the badge with "3".
		/// </summary>
		private void UpdateBadge(int num, GameObject container, UILabel label)
		{
			container.SetActive(num > 0);
			if (num > 0) {
				label.text = num.ToString();
			}
		}
		#endregion Private Methods
	}
}
