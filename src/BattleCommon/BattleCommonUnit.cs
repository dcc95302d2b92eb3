/*
 * Scene component that registers itself in a static field on Awake and clears it on destroy. It
 * manages one status board, kept in a static field so that the board outlives any single unit, and
 * creates fever popups.
 */
using UnityEngine;
using GirlsBattle;
using DataHolder;

namespace BattleCommon
{
	public class BattleCommonUnit : MonoBehaviour
	{
		internal static BattleCommonUnit battleCommonUnit;

		[SerializeField]
		[Header("Object")]
		UILabel timeLabel;
		/// <summary>
		/// Static, so the board made by one unit is reused by later units until the field is
		/// cleared elsewhere.
		/// </summary>
		internal static GameObject StatusBoard;

		[SerializeField]
		[Header("Controller")]
		BattleBpBarController battleBpBarController;

		void Awake()
		{
			battleCommonUnit = this;
		}

		public void SetStatusBoard(GameObject parentObject, Vector3 position)
		{
			// The board is created only once, so later calls ignore the new parent and position.
			if (StatusBoard == null)
			{
				StatusBoard = SingletonBehaviour<InstatiateController>.Instance.Instantiate(Resources.Load("PartsPrefabs/Status_Board"));
				// The parent is set first so that the scale and position below are local to
				// parentObject.
				StatusBoard.transform.parent = parentObject.transform;
				StatusBoard.transform.localScale = Vector3.one;
				StatusBoard.transform.localPosition = position;
			}
		}
		public void ActiveStatusBoard()
		{
			if (StatusBoard == null) return;

			if (!StatusBoard.activeSelf)
			{
				StatusBoard.SetActive(true);
			}
		}

		public void InActiveStatusBoard()
		{
			if (StatusBoard == null) return;

			if (StatusBoard.activeSelf)
			{
				StatusBoard.SetActive(false);
			}
		}

		public void OnDestriyStatusBoard()
		{
			if (StatusBoard == null) return;

			// Removal goes through the status board controller's static instance, and this method
			// leaves the StatusBoard field as it is.
			BattleStatusBoardController.battleStatusBoardController.OnDestroy();
		}

		public void CreateFeverPopup(GameObject parentObject)
		{
			if (parentObject == null) return;

			// No reference is kept, so each call adds a further popup under parentObject.
			GameObject feverPopupObject = SingletonBehaviour<InstatiateController>.Instance.Instantiate(Resources.Load("PartsPrefabs/FeverPopup"));
			feverPopupObject.transform.parent = parentObject.transform;
			feverPopupObject.transform.localScale = Vector3.one;
			feverPopupObject.transform.localPosition = Vector3.zero;
		}

		void OnDestroy()
		{
			battleCommonUnit = null;
		}
	}
}
