/*
 * Lists area groups, one cell per group, under a grid inside a scroll view. Initialize stores the
 * top unit, wires the close button to hide the view, empties the list and then hides the view.
 * SetAreaGroupList rebuilds the cells from a group list, and ResetListPosition scrolls back to the
 * start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EventQuest
{
    /// <summary>
    /// エリアグループ一覧View. エリアリストView(EventQuestTopAreaListView.cs)から利用されます.
    /// One cell per group, showing its name; the close button hides the view.
    /// </summary>
    public class EventQuestAreaGroupListView : AttachUnitChildBehaviour
    {
        /// <summary>グループ一覧のスクロールビュー</summary>
        [SerializeField]
        private UIScrollView scrollView;

        /// <summary>グループ一覧のGrid</summary>
        [SerializeField]
        private UIGrid listGrid;

        /// <summary>グループ1つ分のPrefab（Label_GroupName を持つ）</summary>
        [SerializeField]
        private GameObject cellPrefab;

        /// <summary>閉じるボタン</summary>
        [SerializeField]
        private UIButton closeButton;

        private EventQuestTopUnit topUnit;

        private readonly List<GameObject> cellList = new List<GameObject>();

        public void Initialize(EventQuestTopUnit topUnit)
        {
            this.topUnit = topUnit;

            EventDelegate.Set(closeButton.onClick, () =>
            {
                this.gameObject.SetActive(false);
            });

            SetAreaGroupList(null);
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Replaces the cells with one per group. A null list leaves the view empty.
        /// </summary>
        public void SetAreaGroupList(List<EventQuestAreaGroupEntity> areaGroupList)
        {
            // Detaching first drops the old cells from the grid before Reposition runs, since
            // Destroy only takes effect at the end of the frame.
            foreach (var cell in cellList)
            {
                cell.transform.parent = null;
                Destroy(cell);
            }
            cellList.Clear();

            if (areaGroupList != null)
            {
                foreach (var areaGroup in areaGroupList)
                {
                    // Each cell needs a child called Label_GroupName; without it Find returns null
                    // and the next line throws.
                    var cell = NGUITools.AddChild(listGrid.gameObject, cellPrefab);
                    cell.name = "AreaGroup_" + areaGroup.area_group_type;
                    cell.transform.Find("Label_GroupName").GetComponent<UILabel>().text = areaGroup.area_group_name;
                    cellList.Add(cell);
                }
            }
            // Reposition runs even with no cells, so the grid settles empty.
            listGrid.Reposition();
        }

        public void ResetListPosition()
        {
            scrollView.ResetPosition();
        }
    }
}
