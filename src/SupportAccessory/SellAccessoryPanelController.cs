/*
 * Drives the accessory sell panel: it lists owned accessories, enables the confirm step once at
 * least one is selected, opens the check popup and, on execute, sends the sell request. Start
 * subscribes to the list, detail and check popups, routing sort changes, long taps, selection
 * changes and lock changes back to this panel. A successful response updates the shared accessory
 * count, holder and grow points. It then rebuilds the list through Init with the stored filter and
 * swaps the check popup for the result popup. SupportAccessoryShareData is the shared state read
 * and written throughout.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Craft;

namespace SupportAccessory
{

public class SellAccessoryPanelController : AttachUnitChildBehaviour
{
	[SerializeField, Header("Button")]
	private UIButton confirmButton;

	[SerializeField]
	private UIButton unselectAllButton;

	[SerializeField, Header("Controller")]
	private AccessorySelectorListController accessoryListController;

	[SerializeField]
	private AccessoryDetailPopupController accessoryDetailController;

	[SerializeField]
	private SellAccessoryCheckPopupController accessoryCheckPopupController;

	[SerializeField]
	private SellAccessoryResultPopupController accessoryResultPopupController;

	[SerializeField, Header("所持アクセサリー数ラベル")]
	private UILabel haveAccessoryCount;

	private DataHolder.AccessoryEntity choiceAccessoryData;
	public event Action<DataHolder.AccessoryEntity> OnLongTapAccessory;

	private int currentAccessoryDiffParam;

	void Start()
	{
		// A sort or filter change is saved to the shared data, with the filter copied into a new
		// list so the stored value is a separate instance from the event argument. Every selection
		// is then cleared.
		this.accessoryListController.OnChangeSortType += (sortType, filterType) =>
		{
			SupportAccessoryShareData.Instance.accessorySortType = sortType;
			SupportAccessoryShareData.Instance.accessoryFilterType = new List<FilterAccessoryType>(filterType);
			this.UnselectAllSellAccessory();
		};

		this.accessoryListController.OnLongTapAccessory += (accessoryData) =>
		{
			this.accessoryDetailController.gameObject.SetActive(true);
			this.accessoryDetailController.Init(accessoryData);
		};

		EventDelegate.Set(this.unselectAllButton.onClick, new EventDelegate.Callback(() =>
		{
			this.UnselectAllSellAccessory();
		}));

		this.accessoryListController.OnChangeSelection += (selectedAccessoryList) =>
		{
			this.ApplyAccessorySelection(selectedAccessoryList);
		};

		this.accessoryDetailController.OnChangeAccessoryLock += (accessoryData) =>
		{
			this.OnAccessoryLockChanged(accessoryData);
		};

		this.accessoryCheckPopupController.OnClickExecuteButton += () =>
		{
			this.RequestSellAPI();
		};
		this.accessoryCheckPopupController.OnClickCancelButton += () =>
		{
			this.accessoryCheckPopupController.ClosePopup();
		};
	}

	void OnEnable()
	{
		// Unity calls OnEnable each time the panel becomes active, so the stored filter is cleared
		// on every activation; a later Init with that value passes a null filter.
		SupportAccessoryShareData.Instance.accessoryFilterType = null;
	}

	public void Init(List<FilterAccessoryType> filterType = null)
	{
		// isAccesorySelectable returns true on both paths, so every accessory from the holder can
		// be selected.
		this.accessoryListController.SetAccessoryEntities(SupportAccessoryShareData.Instance.accessoryDataHolder.GetAccessoryList(), isAccesorySelectable, filterType);

		// The confirm button starts disabled on each Init. It is enabled again only by
		// ApplyAccessorySelection, when a selection change reports at least one accessory.
		this.confirmButton.isEnabled = false;

		this.haveAccessoryCount.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("accessory_template_have_count"), SupportAccessoryShareData.Instance.accessoryCount, SupportAccessoryShareData.Instance.accessoryMaxCount);
	}

	/// <summary>
	/// リストの選択状態に応じて決定ボタンの有効・無効を切り替える
	/// </summary>
	private void ApplyAccessorySelection(List<DataHolder.AccessoryEntity> selectedAccessoryList)
	{
		var currentAttachmentCount = selectedAccessoryList.Count;

		this.confirmButton.isEnabled = currentAttachmentCount > 0;
	}

	/// <summary>
	/// リストに表示するアクセサリーは全て選択可能とする
	/// </summary>
	private bool isAccesorySelectable(DataHolder.AccessoryEntity data)
	{
		if (SupportAccessoryShareData.Instance.accessoryData == null)
		{
			return true;
		}
		return true;
	}

	/// <summary>
	/// 売却するアクセサーリーリスト（選択中）を返す
	/// </summary>
	public List<DataHolder.AccessoryEntity> GetSelectedSellAccessoryList()
	{
		return this.accessoryListController.GetSelectedAccessoryDataList();
	}

	public void UnselectAllSellAccessory()
	{
		this.accessoryListController.UnselectAll();
	}

	public void OnFixButton()
	{
		// The popup is activated before its labels and list are filled, and SetCallback rebinds
		// its buttons on every open.
		this.accessoryCheckPopupController.OpenPopup();
		this.accessoryCheckPopupController.SetSellAccessoryList(this.GetSelectedSellAccessoryList());
		this.accessoryCheckPopupController.SetCallback();
	}

	private void RequestSellAPI()
	{
		var sharedData = SupportAccessoryShareData.Instance;
		// The selection is read once here and reused in the callback for removal and for the
		// result count. It therefore reflects what was selected when the request was sent.
		var selectedAccessoryList = this.GetSelectedSellAccessoryList();
		var param = new SupportAccessoryListSellRequestData(selectedAccessoryList);

		DoRequest(SupportAccessoryListSellRequestData.API_NAME, param, (response) =>
		{
			var responseEntity = TryGetJsonToObject<SupportAccessoryListSellResponseData>(response.data);
			// If the response does not parse, nothing is changed and the check popup stays open.
			if (responseEntity != null)
			{
				sharedData.accessoryCount = responseEntity.accessory_count;
				sharedData.accessoryDataHolder.RemoveAccessories(selectedAccessoryList);

				var userData = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.GetUserData();
				// The grow point total is read back from the common user data after the request
				// rather than added up locally.
				sharedData.currentGrowPoint = userData.appli_point;

				// Init rebuilds the list from the holder after the sold accessories are removed,
				// and it disables the confirm button again.
				this.Init(SupportAccessoryShareData.Instance.accessoryFilterType);

				this.accessoryCheckPopupController.ClosePopup();
				this.accessoryResultPopupController.OpenPopup();
				this.accessoryResultPopupController.SetData(selectedAccessoryList.Count, responseEntity.acquire_appli_point, sharedData.currentGrowPoint);
			}
		});
	}

	private void OnAccessoryLockChanged(DataHolder.AccessoryEntity accessoryData)
	{
		SupportAccessoryShareData.Instance.accessoryDataHolder.UpdateAccessoryByEntity(accessoryData);
		// Rebuilding through Init also disables the confirm button until a new selection change
		// arrives.
		this.Init(SupportAccessoryShareData.Instance.accessoryFilterType);
	}

	public void ActivatePanel(bool isActive)
	{
		this.gameObject.SetActive(isActive);
	}
}

}
