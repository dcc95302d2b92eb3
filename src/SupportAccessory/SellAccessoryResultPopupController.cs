/*
 * Shows the outcome of a sale: SetData fills in the sold count, the gained grow points and the
 * before and after totals, and the close button hides the popup.
 */
using UnityEngine;

namespace SupportAccessory
{
/// <summary>
/// 売却完了ポップアップ
/// </summary>
public class SellAccessoryResultPopupController : MonoBehaviour
{
	[SerializeField, Header("Labels")]
	private UILabel sellAccessoryLabel;

	[SerializeField]
	private UILabel gainPointLabel;

	[SerializeField]
	private UILabel changePointLabel;

	[SerializeField, Header("Buttons")]
	private UIButton closeButton;

	void Start()
	{
		// EventDelegate.Add appends rather than replaces. Start runs once per component, so a
		// single close handler is attached.
		EventDelegate.Add(this.closeButton.onClick, new EventDelegate.Callback(() =>
		{
			this.ClosePopup();
		}));
	}

	/// <summary>
	/// ポップアップのデータをセットする
	/// </summary>
	public void SetData(int sellAccessoryNum, int gainPoint, int currentPoint)
	{
		gainPointLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardlist_template_grow_pt"), gainPoint);
		// The before value is derived from the post-sale total: with currentPoint 620 and
		// gainPoint 120, the label reads from 500 to 620.
		changePointLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("cardlist_template_change_pt"), currentPoint - gainPoint, currentPoint);
		sellAccessoryLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("accessory_template_result_sell"), sellAccessoryNum);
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
