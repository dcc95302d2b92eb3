// Scene and prefab content of the shop.
using System;
using System.Collections.Generic;
using Shop;
using UnityEngine;

namespace Host
{
	public static partial class Scenes
	{
		static void AddShop(Dictionary<string, Action> scenes, Dictionary<string, Func<GameObject>> prefabs)
		{
			scenes["SHOP"] = BuildShop;
		}

		/// <summary>
		/// The shop top: the unit with its crystal label, the BP bar, a button for the purchase popup (named after its mode) and one
		/// for each exchange kind (named after its UseExchangeType), and the two popup prefabs.
		/// </summary>
		static void BuildShop()
		{
			GameObject root = Root();
			ShopUnit unit = Unit<ShopUnit>(root, "ShopUnit");
			unit.gameObject.ChildPlaceholder("bpBar").AddComponent<ShopBpBarController>();
			OnClick(unit.transform.Find("PurchasePopup"), unit.OpenPurchasePopup);
			foreach (UseExchangeCoinItemPopupController.UseExchangeType type in Enum.GetValues(typeof(UseExchangeCoinItemPopupController.UseExchangeType)))
				OnClick(unit.transform.Find(type.ToString()), () => unit.OpenUseExchangeCoinItemPopup((int)type));

			Prefab(unit, "purchasePopupPrefab", "PurchasePopup");
			PurchasePopupController purchase = Get<GameObject>(unit, "purchasePopupPrefab").AddComponent<PurchasePopupController>();
			Prefab(purchase, "itemObjectPrefab", "PurchaseItem");
			Get<GameObject>(purchase, "itemObjectPrefab").AddComponent<PurchaseItemController>();
			OnClick(purchase.transform.Find("crystal"), purchase.OnChangeTab);
			OnClick(purchase.transform.Find("storypass"), purchase.OnChangeTab);
			OnClick(purchase.transform.Find("close"), purchase.OnClose);
			Get<UILabel>(purchase, "nothingMessage").text = "No packs right now.";

			Prefab(unit, "useExchangeCoinItemPopupPrefab", "UseExchangeCoinItemPopup");
			UseExchangeCoinItemPopupController exchange = Get<GameObject>(unit, "useExchangeCoinItemPopupPrefab").AddComponent<UseExchangeCoinItemPopupController>();
			Prefab(exchange, "itemObjectPrefab", "UseExchangeCoinItem");
			Get<GameObject>(exchange, "itemObjectPrefab").AddComponent<UseExchangeCoinItemController>();
			OnClick(exchange.transform.Find("close"), exchange.OnClose);
			Nest(exchange, "listObject", "scrollView", "grid", "scrollBar");
			Get<UILabel>(exchange, "listNothingMessage").text = "No offers right now.";
			Nest(exchange, "listPanel", "listNothingMessage", "listObject", "listTitle", "itemTitle", "itemLabel");
			Nest(exchange, "exchangePanel", "exchangePanelCtrl");
			Nest(exchange, "resultPanel", "resultPanelCtrl");
		}
	}
}
