using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace CardSelector
{
	/// <summary>
	/// Popup that holds one sort choice and reports it only when the confirm button is tapped.
	/// </summary>
	public class CardSelectorSortPopupController : MonoBehaviour
	{
		private const string BUTTON_IMAGE_SORT_UNSELECTED = "button_refine_sliced";
		private const string BUTTON_IMAGE_SORT_SELECTED = "button_select_sliced";

		[SerializeField]
		[Header("ソート順選択ボタン")]
		private UIButton latestGetButton; // 最近GET
		[SerializeField]
		private UIButton rarityHighButton; // レア度
		[SerializeField]
		private UIButton rarityLowButton; // レア度†
		[SerializeField]
		private UIButton costHighButton; // コスト
		[SerializeField]
		private UIButton costLowButton; // コスト†
		[SerializeField]
		private UIButton levelHighButton; // レベル
		[SerializeField]
		private UIButton hpHighButton; // HP
		[SerializeField]
		private UIButton powHighButton; // 攻力
		[SerializeField]
		private UIButton tecHighButton; // 技力
		[SerializeField]
		private UIButton spdHighButton; // 砲力

		[SerializeField]
		[Header("決定ボタン")]
		private UIButton fixButton; // 決定

		/// <summary>
		/// Receives the sort type chosen when the confirm button is tapped.
		/// </summary>
		public Action<SortType> OnSortCard;

		/// <summary>
		/// buttonList and sortTypeList are parallel lists: one index gives a button and its sort
		/// type.
		/// </summary>
		private List<UIButton> buttonList;
		private List<SortType> sortTypeList;
		private SortType currentSortType;

		public void Initialize(SortType initialSortType)
		{
			currentSortType = initialSortType;
			buttonList = new List<UIButton>();
			sortTypeList = new List<SortType>();

			AddButtonAndSortType(latestGetButton, SortType.LATEST_GET);
			AddButtonAndSortType(rarityHighButton, SortType.RARITY_HIGH);
			AddButtonAndSortType(rarityLowButton, SortType.RARITY_LOW);
			AddButtonAndSortType(costHighButton, SortType.COST_HIGH);
			AddButtonAndSortType(costLowButton, SortType.COST_LOW);
			AddButtonAndSortType(levelHighButton, SortType.LEVEL_HIGH);
			AddButtonAndSortType(hpHighButton, SortType.HP_HIGH);
			AddButtonAndSortType(powHighButton, SortType.POW_HIGH);
			AddButtonAndSortType(tecHighButton, SortType.TEC_HIGH);
			AddButtonAndSortType(spdHighButton, SortType.SPD_HIGH);

			foreach (var button in buttonList)
			{
				// All sort buttons share one handler, which finds the tapped button through
				// UIButton.current.
				EventDelegate.Set(button.onClick, () => { OnTapSortButton(); });
			}

			EventDelegate.Set(fixButton.onClick, () =>
			{
				if (OnSortCard != null)
				{
					OnSortCard(currentSortType);
				}
			});

			// The popup starts hidden and is shown by OpenPopup.
			this.gameObject.SetActive(false);
		}

		private void AddButtonAndSortType(UIButton button, SortType sortType)
		{
			buttonList.Add(button);
			sortTypeList.Add(sortType);
		}

		/// <summary>
		/// 外部からソート順の指定が必要なので用意
		/// </summary>
		public void SetSortType(SortType sortType)
		{
			currentSortType = sortType;

			int selectIndex = sortTypeList.IndexOf(sortType);
			for (int i = 0; i < buttonList.Count; ++i)
			{
				buttonList[i].normalSprite = (i == selectIndex) ? BUTTON_IMAGE_SORT_SELECTED : BUTTON_IMAGE_SORT_UNSELECTED;
			}
		}

		private void OnTapSortButton()
		{
			SetSortType(sortTypeList[buttonList.IndexOf(UIButton.current)]);
		}

		public void OpenPopup()
		{
			this.gameObject.SetActive(true);
			StartCoroutine(OpenPopupCoroutine());
		}

		/// <summary>
		/// The highlight for currentSortType is applied again one frame after the popup becomes
		/// active.
		/// </summary>
		private IEnumerator OpenPopupCoroutine()
		{
			yield return null;
			SetSortType(currentSortType);
		}

		public void ClosePopup()
		{
			this.gameObject.SetActive(false);
		}
	}
}
