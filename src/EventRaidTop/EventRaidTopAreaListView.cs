using System.Collections.Generic;
using UnityEngine;

namespace EventRaidTop
{
    /// <summary>
    /// エリア一覧: one cell per area with its name and detail; a tap on an open area searches it
    /// for a boss (the encounter effect follows). The back button returns to the top.
    /// </summary>
    public class EventRaidTopAreaListView : AttachUnitChildBehaviour
    {
        [SerializeField, HeaderAttribute("List")]
        private UIScrollView scrollView;

        [SerializeField]
        private UIGrid listGrid;

        [SerializeField]
        private GameObject cellPrefab; // Label_AreaName, Label_AreaDetail, Sprite_Lock を持つボタン

        [SerializeField, HeaderAttribute("Buttons")]
        private UIButton backButton;

        private EventRaidTopUnit topUnit;
        private readonly List<GameObject> cellList = new List<GameObject>();

        public void Initialize(EventRaidTopUnit topUnit)
        {
            this.topUnit = topUnit;

            EventDelegate.Set(this.backButton.onClick, () =>
            {
                this.topUnit.ShowTopView();
            });
        }

        /// <summary>
        /// Replaces the cells; a null list leaves the list empty.
        /// </summary>
        public void SetAreaDataList(List<EventRaidAreaEntity> areaDataList)
        {
            foreach (var cell in this.cellList)
            {
                cell.transform.parent = null;
                Destroy(cell);
            }
            this.cellList.Clear();

            if (areaDataList != null)
            {
                foreach (var areaData in areaDataList)
                {
                    var cell = NGUITools.AddChild(this.listGrid.gameObject, this.cellPrefab);
                    cell.name = "Area_" + areaData.area_id;
                    cell.transform.Find("Label_AreaName").GetComponent<UILabel>().text = areaData.area_name;
                    cell.transform.Find("Label_AreaDetail").GetComponent<UILabel>().text = areaData.area_detail;
                    cell.transform.Find("Sprite_Lock").gameObject.SetActive(!areaData.open_flag);

                    // A closed area cannot be searched.
                    var button = cell.GetComponent<UIButton>();
                    button.isEnabled = areaData.open_flag;
                    long areaId = areaData.area_id;
                    EventDelegate.Set(button.onClick, () =>
                    {
                        this.topUnit.ShowEncounterEffectView(areaId);
                    });
                    this.cellList.Add(cell);
                }
            }

            this.listGrid.Reposition();
            this.scrollView.ResetPosition();
        }
    }
}
