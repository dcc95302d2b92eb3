/*
 * Shows member growth as a grid with one row for each entry that has a card. DisplayData rebuilds
 * the rows and starts PlayAnimation, which plays each row's sound and animation in order and then
 * calls the completion callback. SkipAnimation stops that coroutine, rebuilds the rows in their
 * final state and calls the callback at once. isPlaySe records whether a row sound has played, so
 * a skip adds the power-up sound only when no row has sounded yet.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BattlePlay;
using UnityEngine;

public class BattleMemberPowerupPopupController : MonoBehaviour
{
	public BattleMemberPowerupPopupController memberPowerupPopup;
	public BattleMemberPowerupInfoController memberPowerupInfo;
	public List<MemberGrowthData> memberGrowthData;
	
	[SerializeField]
	[Header ("Grid")]
	private UIGrid grid;

	[SerializeField]
	[Header ("Gameobject")]
	private GameObject prefab;
	private bool isPlaySe;

    public void OnStart (List<MemberGrowthData> data, Action displayCallback)
	{
		memberPowerupPopup = this;
		// With null data nothing is built and the callback is never called.
		if (data != null) {
			DisplayData (data, displayCallback);
		}
	}

    private void DisplayData (List<MemberGrowthData> data, Action callback = null)
	{
		memberGrowthData = null;
		if (data == null) {
			memberGrowthData = new List<MemberGrowthData> ();
		} else {
			memberGrowthData = data;
		}

		// Old rows are removed and destroyed immediately, so a rebuild replaces the list rather
		// than adding to it.
		List<Transform> preList = grid.GetChildList ();
		foreach (Transform child in preList) {
			grid.RemoveChild (child);
			DestroyImmediate (child.gameObject);
		}
		
		for (int i = 0; i < memberGrowthData.Count; i++) {

			// Entries that are null or have card_id 0 get no row; with entries [A, card 0, C] the
			// rows are named "0" and "2".
			if (memberGrowthData [i] != null && memberGrowthData [i].card_id != 0) {
				GameObject obj = SingletonBehaviour<InstatiateController>.Instance.Instantiate (prefab);
				obj.transform.GetComponent<BattleMemberPowerupInfoController> ().OnStart (memberGrowthData [i]);
				obj.name = i.ToString ();
				grid.AddChild (obj.transform);
				// Scale is reset after AddChild reparents the row.
				obj.transform.localScale = Vector3.one;
			}
		}

		grid.Reposition ();
		preList = grid.GetChildList ();
		StartCoroutine (PlayAnimation (preList, callback));
	}

	private IEnumerator PlayAnimation (List<Transform> preList, Action callback)
	{
		isPlaySe = false;
		// Half a second passes before the first row animates.
		yield return new WaitForSeconds (0.5f);

		if (preList != null) {
			// Rows exist only for entries with a card, so each row finds its entry by its name,
			// which is the entry's index.
			for (int i = 0; i < preList.Count; i++) {
				if (memberGrowthData [int.Parse (preList [i].name)].level_up_flag) {
					Sound.SceneSoundManager.instance.SetSE ("SE_battle_member_levelup", 1.0f);
					isPlaySe = true;
				} else {
					Sound.SceneSoundManager.instance.SetSE ("SE_battle_member_powerup", 1.0f);
					isPlaySe = true;
				}
				// Each row's animation runs to completion before the 0.1-second gap and the next
				// row.
				yield return StartCoroutine (preList [i].transform.GetComponent<BattleMemberPowerupInfoController> ().DiplayAnimation (memberGrowthData [int.Parse (preList [i].name)]));
				yield return new WaitForSeconds (0.1f);
			}
		}

		if (callback != null) {
			callback ();
		}
	}

	public void SkipAnimation (List<MemberGrowthData> data, Action callback = null)
	{
		StopAllCoroutines ();
		memberGrowthData = null;
		if (data == null) {
			memberGrowthData = new List<MemberGrowthData> ();
		} else {
			memberGrowthData = data;
		}
		
		List<Transform> preList = grid.GetChildList ();
		foreach (Transform child in preList) {
			grid.RemoveChild (child);
			DestroyImmediate (child.gameObject);
		}

		for (int i = 0; i < memberGrowthData.Count; i++) {
			
			if (memberGrowthData [i] != null && memberGrowthData [i].card_id != 0) {
				GameObject obj = SingletonBehaviour<InstatiateController>.Instance.Instantiate (prefab);
				obj.transform.GetComponent<BattleMemberPowerupInfoController> ().SetSkipMemberStatusData (memberGrowthData [i]);
				obj.name = i.ToString ();
				grid.AddChild (obj.transform);
				obj.transform.localScale = Vector3.one;
			}
		}

        // Plays the power-up sound once when the skipped animation had not yet sounded for any
        // row.
        if(!isPlaySe)
        {
            Sound.SceneSoundManager.instance.SetSE("SE_battle_member_powerup", 1.0f);
            isPlaySe = true;
        }

		grid.Reposition ();
		if (callback != null) {
			callback ();
		}
	}
}
