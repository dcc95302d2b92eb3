using System;
using System.Collections.Generic;
using UnityEngine;

namespace EventQuest
{
	/// <summary>
	/// The quest map: one icon per spot at its grid position, a line between each spot and the
	/// next, and the player's marker on the current spot. The marker walks one spot at a time.
	/// </summary>
	public class QuestMapManager : MonoBehaviour
	{
		/// <summary>Distance between two grid positions on the map.</summary>
		private const float SPOT_DISTANCE_X = 120f;
		private const float SPOT_DISTANCE_Y = 120f;

		/// <summary>Time the marker takes from one spot to the next.</summary>
		private const float MOVE_TIME = 0.3f;

		[Header("Root")]
		[SerializeField]
		private Transform spotRoot;
		[SerializeField]
		private Transform lineRoot;

		[Header("Prefab")]
		[SerializeField]
		private GameObject spotIconPrefab;
		[SerializeField]
		private GameObject linePrefab;

		[Header("Player")]
		[SerializeField]
		private Transform playerIcon;
		[SerializeField]
		private UITexture playerCardTexture;

		[Header("Animation")]
		[SerializeField]
		private QuestMapCautionAnimation cautionAnimation;
		[SerializeField]
		private QuestMapGetItemAnimation getItemAnimation;

		private readonly List<QuestMapSpotEntity> spotList = new List<QuestMapSpotEntity>();
		private readonly List<QuestMapIcon> iconList = new List<QuestMapIcon>();
		private readonly List<QuestMapLine> lineList = new List<QuestMapLine>();

		private int currentSpotIndex;
		private bool isMoving;

		public void Initialize()
		{
			ClearMap();
			currentSpotIndex = 0;
			isMoving = false;
		}

		/// <summary>
		/// Builds the map. currentSpotNumber is the index in spotList of the spot the player stands
		/// on; that spot and the ones before it count as passed, so their items are not shown.
		/// </summary>
		public void CreateNewMap(List<QuestMapSpotEntity> spotList, int currentSpotNumber, int displayCardId, bool isBonusArea)
		{
			ClearMap();
			isMoving = false;

			if (spotList != null)
			{
				this.spotList.AddRange(spotList);
			}
			currentSpotIndex = Mathf.Clamp(currentSpotNumber, 0, Mathf.Max(0, this.spotList.Count - 1));

			for (int i = 0; i < this.spotList.Count; i++)
			{
				QuestMapSpotEntity spot = this.spotList[i];
				GameObject iconObject = NGUITools.AddChild(spotRoot.gameObject, spotIconPrefab);
				iconObject.name = "Spot_" + i;
				iconObject.transform.localPosition = new Vector3(spot.pos_x * SPOT_DISTANCE_X, spot.pos_y * SPOT_DISTANCE_Y, 0f);

				QuestMapIcon icon = iconObject.GetComponent<QuestMapIcon>();
				icon.SetMapData(spot, i <= currentSpotIndex, isBonusArea);
				iconList.Add(icon);

				// Each spot is joined to the one before it.
				if (i > 0)
				{
					GameObject lineObject = NGUITools.AddChild(lineRoot.gameObject, linePrefab);
					lineObject.name = "Line_" + i;
					QuestMapLine line = lineObject.GetComponent<QuestMapLine>();
					line.Connect(iconList[i - 1].transform, icon.transform);
					lineList.Add(line);
				}
			}

			if (iconList.Count > 0)
			{
				playerIcon.localPosition = iconList[currentSpotIndex].transform.localPosition;
			}

			if (displayCardId != 0)
			{
				ImageLoader.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, playerCardTexture, displayCardId);
			}
		}

		/// <summary>
		/// Walks the marker to the next spot and calls back with that spot once its item or caution
		/// animation has played. With no next spot, or while a walk is running, it calls back with
		/// null at once.
		/// </summary>
		public void MoveToNextSpot(Action<QuestMapSpotEntity> onArrived)
		{
			int nextIndex = currentSpotIndex + 1;
			if (isMoving || nextIndex >= spotList.Count)
			{
				if (onArrived != null) { onArrived(null); }
				return;
			}

			isMoving = true;
			TweenPosition.Begin(playerIcon.gameObject, MOVE_TIME, iconList[nextIndex].transform.localPosition).SetOnFinished(() =>
			{
				OnArrived(nextIndex, onArrived);
			});
		}

		private void OnArrived(int index, Action<QuestMapSpotEntity> onArrived)
		{
			currentSpotIndex = index;
			isMoving = false;

			QuestMapSpotEntity spot = spotList[index];
			QuestMapIcon icon = iconList[index];
			Action callback = () =>
			{
				if (onArrived != null) { onArrived(spot); }
			};

			// The item of a spot is taken on arrival: its icon goes and the got-item effect plays
			// there. A boss spot plays the caution mark instead.
			icon.SetItemData(spot, true);
			if (spot.item_info != null)
			{
				getItemAnimation.transform.localPosition = icon.transform.localPosition;
				getItemAnimation.StartAnimation(callback);
			}
			else if (spot.spot_type == QuestMapSpotEntity.SpotType.BOSS)
			{
				cautionAnimation.transform.localPosition = icon.transform.localPosition;
				cautionAnimation.StartAnimation(callback);
			}
			else
			{
				callback();
			}
		}

		private void ClearMap()
		{
			// Detached first, so the new icons never share the roots with icons still waiting for
			// their Destroy at the end of the frame.
			foreach (var icon in iconList)
			{
				icon.transform.parent = null;
				Destroy(icon.gameObject);
			}
			foreach (var line in lineList)
			{
				line.transform.parent = null;
				Destroy(line.gameObject);
			}
			iconList.Clear();
			lineList.Clear();
			spotList.Clear();
		}
	}
}
