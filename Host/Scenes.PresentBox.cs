// Scene and prefab content of the present box.
using System;
using System.Collections.Generic;
using UnityEngine;
using EvrelioPresentBox;

namespace Host
{
	public static partial class Scenes
	{
		static void AddPresentBox(Dictionary<string, Action> scenes, Dictionary<string, Func<GameObject>> prefabs)
		{
			scenes["PRESENT_BOX"] = BuildPresentBox;
		}

		/// <summary>The present box: its unit with the row prefab and the tab buttons, and the filter popup, hidden until opened.</summary>
		static void BuildPresentBox()
		{
			GameObject root = Root();
			PresentBoxUnit unit = Unit<PresentBoxUnit>(root, "PresentBoxUnit");
			Prefab(unit, "listItemPrefab", "PresentBoxListItem");
			OnClick(unit.transform.Find("ListTabButton"), unit.OnListTabButton);
			OnClick(unit.transform.Find("HistoryTabButton"), unit.OnHistoryTabButton);
			PresentBoxFilterController filter = Get<PresentBoxFilterController>(unit, "filterController");
			OnClick(unit.transform.Find("FilterButton"), () => filter.SetAcitvePopup(true));
			foreach (UIButton button in new[] { filter.filterAll, filter.filterCrystal, filter.filterPass, filter.filterEventItem, filter.filterTicket,
				filter.filterPoint, filter.filterMember, filter.filterAccessories, filter.filterCraft, filter.filterOther })
			{
				button.transform.SetParent(filter.FilterPresent.transform, false);
				OnClick(button, filter.OnFilterButton);
			}
			OnClick(filter.FilterPresent.transform.Find("CloseButton"), filter.OnClosePopup);
			filter.FilterPresent.SetActive(false);
		}
	}
}
