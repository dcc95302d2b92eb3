/*
 * Confirms an accessory sale before it runs. SetSellAccessoryList fills the labels with the number
 * to sell, the grow points they yield and the before and after totals, and shows the same
 * accessories in an embedded list. SetCallback binds the execute and cancel buttons to the public
 * OnClickExecuteButton and OnClickCancelButton actions, each invoked only when set.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SupportAccessory
{
/// <summary>
/// アクセサリー売却確認ポップアップ
/// </summary>
public class SellAccessoryCheckPopupController : MonoBehaviour
{
	[SerializeField, Header("Labels")]
	private UILabel sellAccessoryLabel;

	[SerializeField]
	private UILabel gainPointLabel;

	[SerializeField]
	private UILabel changePointLabel;

	[SerializeField, Header("Buttons")]
	private UIButton executeButton;

	[SerializeField]
	private UIButton cancelButton;

	[SerializeField, Header("Components")]
	private AccessorySelectorListController accessorySelector;

	public System.Action OnClickExecuteButton;
	public System.Action OnClickCancelButton;

	/// <summary>
	/// ボタンのコールバックを登録する
	/// </summary>
	public void SetCallback()
	{
		// EventDelegate.Set replaces any earlier handler on the button, so calling SetCallback
		// again does not stack duplicate callbacks.
		EventDelegate.Set(executeButton.onClick, new EventDelegate.Callback(() =>
		{
			if (OnClickExecuteButton != null)
			{
				OnClickExecuteButton();
			}
		}));

		EventDelegate.Set(cancelButton.onClick, new EventDelegate.Callback(() =>
		{
			if (OnClickCancelButton != null)
			{
				OnClickCancelButton();
			}
		}));
	}

	/// <summary>
	/// 売却アクセサリーをセットする
	/// </summary>
	public void SetSellAccessoryList(List<DataHolder.AccessoryEntity> sellAccessoryList)
	{
		var sharedData = SupportAccessoryShareData.Instance;

		var currentPoint = sharedData.currentGrowPoint;
		// gainPoint is summed from the accessories through the rarity-to-grow-point table. With
		// currentPoint 500 and gainPoint 120, the change label reads from 500 to 620.
		var gainPoint = SupportAccessoryUnitUtility.GetSumGrowPoint(sellAccessoryList, sharedData.rarityToGrowPointDictionary);

		gainPointLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardlist_template_grow_pt"), gainPoint);
		changePointLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardlist_template_change_pt"), currentPoint, currentPoint + gainPoint);
		sellAccessoryLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("accessory_template_check_sell"), sellAccessoryList.Count);

		// The embedded list is given the sell accessories with both optional arguments null. Its
		// scroll position is reset after the contents change.
		accessorySelector.SetAccessoryEntities(sellAccessoryList, null, null);
		accessorySelector.ResetScrollPosition();
	}

	/// <summary>
	/// ポップアップを開く
	/// </summary>
	public void OpenPopup()
	{
		this.gameObject.SetActive(true);
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	public void ClosePopup()
	{
		this.gameObject.SetActive(false);
	}
}

}
