/*
 * Tracks which friend-list tab is selected across several buttons per tab. All the buttons go into
 * one flat list, with a parallel list of their types, so a tapped button's index gives its type.
 * After a tap is accepted, changeTabFlag blocks further taps until the owner clears it;
 * FriendTopController.SetResponseData does this once the list is drawn, so a double tap sends one
 * request. SetSelectedType can also be called from outside without raising OnSelectTab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Friend
{
	public class FriendTopTabButtonSet : MonoBehaviour {
		
		#region Inspector
		[SerializeField, Header("Container")] private UIWidget listTabContainer;
		[SerializeField] private UIWidget applyingTabContainer;
		[SerializeField] private UIWidget acceptTabContainer;
		
		[SerializeField, Header("Tab Buttons")] private UIButton[] friendListTabButtons;
		[SerializeField] private UIButton[] applyingTabButtons;
		[SerializeField] private UIButton[] acceptTabButtons;
		#endregion Inspector
		
		#region Properties
		/// <summary>
		/// Only SetSelectedType assigns this.
		/// </summary>
		public FriendListType CurrentType { get; private set; }
		#endregion Properties

		#region Events
		/// <summary>
		/// Raised after a tap has already switched CurrentType and the containers.
		/// </summary>
		public Action<FriendListType> OnSelectTab;
		#endregion Events

		#region Private Fields
		/// <summary>
		/// Index-aligned with typeList: buttonList[i] belongs to the tab typeList[i].
		/// </summary>
		private List<UIButton> buttonList;
		private List<FriendListType> typeList;
		//リクエストの二連打によりサーバーアラートが発生する為、フラグを追加しました。
		internal bool changeTabFlag = false;
		#endregion Private Fields

		#region Public Methods
		/// <summary>
		/// Both lists are built from scratch here, so a repeat call does not duplicate entries. It
		/// also clears the tap lock.
		/// </summary>
		public void Initialize(FriendListType initialSelectedType)
		{
			// フレンド一覧タブ～承認タブまでのボタンをリストに格納する
			buttonList = new List<UIButton>();
			typeList = new List<FriendListType>();
			changeTabFlag = false;

			foreach (UIButton button in friendListTabButtons) {
				buttonList.Add(button);
				typeList.Add(FriendListType.FRIEND_LIST);
			}
			foreach (UIButton button in applyingTabButtons) {
				buttonList.Add(button);
				typeList.Add(FriendListType.APPLYING);
			}
			foreach (UIButton button in acceptTabButtons) {
				buttonList.Add(button);
				typeList.Add(FriendListType.APPLIED);
			}
			
			// ボタンイベント登録
			foreach (UIButton button in buttonList) {
				// Every button shares one handler, which tells them apart through
				// UIButton.current.
				EventDelegate.Set(button.onClick, new EventDelegate.Callback(() => {
					OnTapButton();
				}));
			}
			
			SetSelectedType(initialSelectedType);
		}
		
		/// <summary>
		/// Exactly one container is shown for the three known types. Any other type, such as
		/// RECOMMENDED, hides all three.
		/// </summary>
		public void SetSelectedType(FriendListType type)
		{
			CurrentType = type;
			listTabContainer.gameObject.SetActive(type == FriendListType.FRIEND_LIST);
            applyingTabContainer.gameObject.SetActive(type == FriendListType.APPLYING);
            acceptTabContainer.gameObject.SetActive(type == FriendListType.APPLIED);
		}
		#endregion PublixMethods

		#region Private Methods
		/// <summary>
		/// On success the lock stays set, because it is cleared from outside once the response is
		/// drawn. A button missing from buttonList clears the lock again, so tabs are not left
		/// stuck.
		/// </summary>
		private void OnTapButton()
		{
			if (changeTabFlag) {
				return;
			}
			changeTabFlag = true;

			// NGUI sets UIButton.current to the button whose click is being dispatched.
			UIButton button = UIButton.current;
			int index = buttonList.IndexOf(button);
			if (index == -1) {
				changeTabFlag = false;
				return;
			}
			SetSelectedType(typeList[index]);
			if (OnSelectTab != null) {
				OnSelectTab(typeList[index]);
			}
		}
        #endregion
    }
}
