// Scene content of the gacha.
using System;
using System.Collections.Generic;
using UnityEngine;
using Gacha;

namespace Host
{
	public static partial class Scenes
	{
		static void AddGacha(Dictionary<string, Action> scenes, Dictionary<string, Func<GameObject>> prefabs)
		{
			scenes["GACHA"] = BuildGacha;
		}

		/// <summary>
		/// The gacha: the unit with a view and a button per tab on its top panel, the tabs' one grid of dots, the confirm
		/// popup (hidden), the result view on its result panel, the card detail and the effect manager.
		/// </summary>
		static void BuildGacha()
		{
			GameObject root = Root();
			Unit<Gacha.Effect.GachaEffectManager>(root, "GachaEffectManager");
			DetailUnit(root);
			GachaUnit unit = Unit<GachaUnit>(root, "GachaUnit");
			UIGrid dots = unit.topPanel.ChildPlaceholder("carouselGrid").GetComponent<UIGrid>();
			// In GachaCategory order: Normal, Ticket, Premium.
			unit.gachaControllers = new GachaControllerBase[]
			{
				GachaTab<NormalGachaController>(unit, "normalGacha", dots), GachaTab<TicketGachaController>(unit, "ticketGacha", dots), GachaTab<PremiumGachaController>(unit, "premiumGacha", dots),
			};
			foreach (GachaCategory tab in Enum.GetValues(typeof(GachaCategory)))
				OnClick(unit.topPanel.ChildPlaceholder(tab + "TabButton").transform, () => unit.ShowTab(tab));

			OnPanel(unit.popupController, "popup");
			Get<GameObject>(unit.popupController, "popup").SetActive(false);
			Get<UILabel>(unit.popupController, "extraItemLabel").text = "A bonus item comes with this draw.";

			GachaResultViewController result = unit.gachaResultViewController;
			result.transform.SetParent(unit.resultPanel.transform, false);
			Prefab(result, "resultRowPrefab", "GachaResultRow");
			GachaResultController row = Get<GameObject>(result, "resultRowPrefab").AddComponent<GachaResultController>();
			OnClick(row, row.OnGachaCardDetail);
			OnClick(result.gameObject.ChildPlaceholder("playAgainButton").transform, result.OnGachaPlayAgain);
		}

		/// <summary>
		/// A tab's view: its dot template (kept hidden) for the tabs' one grid of dots, the panel with the page prefab of
		/// a series (a title, a banner and a draw button prefab), and the nothing message with its label.
		/// </summary>
		static T GachaTab<T>(GachaUnit unit, string name, UIGrid dots) where T : GachaControllerBase
		{
			T tab = unit.topPanel.ChildPlaceholder(name).AddComponent<T>();
			tab.transform.Find("carouselPrefab").gameObject.SetActive(false);
			UnityEngine.Object.DestroyImmediate(tab.transform.Find("carouselGrid").gameObject);
			Set(tab, "carouselGrid", dots);
			Prefab(tab, "showObjectPrefab", "GachaPage");
			Prefab(Get<GameObject>(tab, "showObjectPrefab").AddComponent<GachaTypeManager>(), "playButtonPrefab", "PlayButton");
			tab.transform.Find("gachaTypeNothingMessage").gameObject.ChildPlaceholder("nothingLabel").AddComponent<UILabel>().text = "No offers right now.";
			return tab;
		}
	}
}
