/*
 * Shows or hides the new badges for the shop, battle, gacha and member menu entries. Init reads
 * the four flags from the menu data in GlobalData and applies them. Each Inactive method hides one
 * badge and records false through apiCommon. The flags are read only during Init, so a later
 * change to the menu data shows only after Init runs again.
 */
using DataHolder;
using UnityEngine;


public class NewBadgeController : MonoBehaviour
{
	[Header("Badge")]
	[SerializeField] private GameObject shopBadge;
	[SerializeField] private GameObject battleBadge;
	[SerializeField] private GameObject gachaBadge;
	[SerializeField] private GameObject memberBadge;

	private bool shopBadgeFlag;
	private bool battleBadgeFlag;
	private bool gachaBadgeFlag;
	private bool memberBadgeFlag;

	public void Init()
	{
		//--- Get Badge Data ---//
		GetBadgeData();

		//--- Update Badge ---//
		UpdateShopBadge();
		UpdateBattleBadge();
		UpdateGachaBadge();
		UpdateMemberBadge();
	}


	//+++++++++++++++++++++++++++++++++++++++++++++++++
	// Badge Data
	//+++++++++++++++++++++++++++++++++++++++++++++++++
	private void GetBadgeData()
	{
		// Copies the flags once, so calling the Update methods later reapplies these copies and
		// not the current menu data.
		MenuEntity menu = SingletonBehaviour<GlobalData>.Instance.apiCommon.GetMenuData();
		shopBadgeFlag = menu.new_badge_info.shop;
		battleBadgeFlag = menu.new_badge_info.battle;
		gachaBadgeFlag = menu.new_badge_info.gacha;
		memberBadgeFlag = menu.new_badge_info.member;
	}

	private void UpdateShopBadge()
	{
		shopBadge.SetActive(shopBadgeFlag);
	}

	private void UpdateBattleBadge()
	{
		battleBadge.SetActive(battleBadgeFlag);
	}

	private void UpdateGachaBadge()
	{
		gachaBadge.SetActive(gachaBadgeFlag);
	}

	private void UpdateMemberBadge()
	{
		memberBadge.SetActive(memberBadgeFlag);
	}

	public void InactiveShopBadge()
	{
		// An already hidden badge returns early, so repeated calls do not write false to apiCommon
		// again.
		if (!shopBadge.activeSelf) return;
		shopBadge.SetActive(false);

		SingletonBehaviour<GlobalData>.Instance.apiCommon.SetShopNewBadgeData(false);
	}

	public void InactiveBattleBadge()
	{
		// Same rule as the shop badge: an already hidden badge writes nothing.
		if (!battleBadge.activeSelf) return;
		battleBadge.SetActive(false);

		SingletonBehaviour<GlobalData>.Instance.apiCommon.SetBattleNewBadgeData(false);
	}

	public void InactiveGachaBadge()
	{
		// Same rule as the shop badge: an already hidden badge writes nothing.
		if (!gachaBadge.activeSelf) return;
		gachaBadge.SetActive(false);

		SingletonBehaviour<GlobalData>.Instance.apiCommon.SetGachaNewBadgeData(false);
	}

	public void InactiveMemberBadge()
	{
		// Same rule as the shop badge: an already hidden badge writes nothing.
		if (!memberBadge.activeSelf) return;
		memberBadge.SetActive(false);

		SingletonBehaviour<GlobalData>.Instance.apiCommon.SetMemberNewBadgeData(false);
	}
}
