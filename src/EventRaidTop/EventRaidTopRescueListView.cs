/*
 * Rescue request list screen: SetRescueDataList throws away the previous cells and builds one
 * EventRaidTopMyBossCell per request under the grid, then repositions the grid and resets the
 * scroll. Taps and the back button both go back to EventRaidTopUnit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace EventRaidTop
{
    /// <summary>
    /// 救助依頼一覧: one boss cell per rescue request. While a rescue battle can be played, a tap
    /// on a cell opens the battle confirm popup with a detail button; otherwise the cells are
    /// disabled. With no request, the empty label shows.
    /// </summary>
    public class EventRaidTopRescueListView : AttachUnitChildBehaviour
    {
        [SerializeField, HeaderAttribute("List")]
        private UIScrollView scrollView;

        [SerializeField]
        private UIGrid listGrid;

        [SerializeField]
        private GameObject cellPrefab; // EventRaidTopMyBossCell を持つPrefab

        [SerializeField]
        private GameObject noRescueObject; // 救助依頼なし

        [SerializeField, HeaderAttribute("Buttons")]
        private UIButton backButton;

        private EventRaidTopUnit topUnit;
        private readonly List<EventRaidTopMyBossCell> cellList = new List<EventRaidTopMyBossCell>();

        public void Initialize(EventRaidTopUnit topUnit)
        {
            this.topUnit = topUnit;

            // EventDelegate.Set replaces the button's handlers, so calling Initialize again does
            // not stack them.
            EventDelegate.Set(this.backButton.onClick, () =>
            {
                this.topUnit.ShowTopView();
            });
        }

        public void SetRescueDataList(List<EventRaidBossInfoEntity> helpEnemyList, bool isPlayBattle)
        {
            foreach (var cell in this.cellList)
            {
                // Destroy only takes effect at the end of the frame, so the cell is unparented
                // first to keep it out of the Reposition below.
                cell.transform.parent = null;
                Destroy(cell.gameObject);
            }
            this.cellList.Clear();

            // A null list counts as empty: no cells are made and the no-rescue object shows.
            int count = helpEnemyList != null ? helpEnemyList.Count : 0;
            for (int i = 0; i < count; i++)
            {
                var cellObject = NGUITools.AddChild(this.listGrid.gameObject, this.cellPrefab);
                cellObject.name = "RescueBoss_" + i;
                var cell = cellObject.GetComponent<EventRaidTopMyBossCell>();
                cell.Initialize();
                cell.SetData(helpEnemyList[i]);
                cell.SetTapEnabled(isPlayBattle);
                cell.OnSelected = (bossData, existBossFlag, restSeconds) =>
                {
                    // A null entry in the list yields an empty-state cell whose tap reports false
                    // and is ignored here.
                    if (existBossFlag)
                    {
                        this.topUnit.ShowBattleConfirmPopupWithBossData(bossData, restSeconds, true);
                    }
                };
                this.cellList.Add(cell);
            }

            this.noRescueObject.SetActive(count == 0);
            this.listGrid.Reposition();
            // Reset after Reposition so the scroll bounds match the new cells.
            this.scrollView.ResetPosition();
        }
    }
}
