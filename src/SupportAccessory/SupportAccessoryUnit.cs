/*
 * Loads the support accessory screen's data before it opens. PreRequest adds a card top request,
 * and its response fills the shared SupportAccessoryShareData singleton. Only after that is the
 * sell panel started, with the filter already held in the shared data.
 */
using UnityEngine;
using DataHolder;

namespace SupportAccessory
{
/// <summary>
/// サポートアクセサリー画面のユニット。カードトップで所持アクセサリーとカードを読み込み、売却パネルを始める
/// </summary>
public class SupportAccessoryUnit : AttachUnitBehaviour
{
	[SerializeField]
	private SellAccessoryPanelController sellAccessoryPanelController;

	public override void OnExclusion()
	{
		base.OnExclusion();
		this.OffExclusion();
	}

	public override void PreRequest(ApiRequest request)
	{
		var requestData = new CardPowerUp.CardPowerUpRequestData(CardTopAPISceneType.SUPPORT_ACCESSORY);
		this.AddPreRequest(request, "card_top_accessory_api", requestData, (response) =>
		{
			var responseData = this.TryGetJsonToObject<SupportAccessoryTopResponseData>(response.data);
			// A response that does not parse leaves the shared data from any earlier load
			// untouched and never initializes the sell panel.
			if (responseData == null)
			{
				return;
			}

			var sharedData = SupportAccessoryShareData.Instance;
			sharedData.accessoryDataHolder = new AccessoryDataHolder();
			sharedData.accessoryDataHolder.InitWithJson(responseData.accessory_list);
			sharedData.cardDataHolder = new CardDataHolder();
			sharedData.cardDataHolder.InitWithJson(responseData.card_list);
			// Both holders must be built before this call, which passes the accessory holder to
			// the card holder.
			sharedData.cardDataHolder.SetAccessoryData(sharedData.accessoryDataHolder);
			sharedData.accessoryCount = responseData.accessory_count;
			sharedData.accessoryMaxCount = responseData.accessory_count_max;
			// The points owned come from the common user data, as after a sale.
			sharedData.currentGrowPoint = SingletonBehaviour<GlobalData>.Instance.apiCommon.GetUserData().appli_point;
			sharedData.rarityToGrowPointDictionary = responseData.drop_appli_point;

			this.sellAccessoryPanelController.Init(sharedData.accessoryFilterType);
		});
	}
}

}
