/*
 * Keeps a grid of boss cells in step with a boss list: each SetBossDataList destroys the previous
 * cells and adds new ones, at least one, since a null or empty list adds a single empty-state
 * cell. Every cell forwards its tap through OnSelectedBoss, and the tap state set by SetTapEnabled
 * is stored so that cells built later get it too.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EventRaidTop
{
    /// <summary>
    /// 救助中研究員リスト: one boss cell per boss being rescued, or a single empty cell when there
    /// is none. A tap on a cell is passed on through OnSelectedBoss.
    /// </summary>
    public class EventRaidTopRescuingCellList : MonoBehaviour
    {
        [SerializeField]
        private UIGrid cellGrid;

        [SerializeField]
        private GameObject cellPrefab; // EventRaidTopMyBossCell を持つPrefab

        /// <summary>タップ時: ボス情報, ボスがいるか, 残り秒数</summary>
        public Action<EventRaidBossInfoEntity, bool, float> OnSelectedBoss;

        private readonly List<EventRaidTopMyBossCell> cellList = new List<EventRaidTopMyBossCell>();
        /// <summary>
        /// Applied to each cell as AddCell creates it, so a rebuild keeps the last SetTapEnabled
        /// value.
        /// </summary>
        private bool tapEnabled = true;

        public void Initialize()
        {
            this.tapEnabled = true;
            this.SetBossDataList(null);
        }

        public void SetBossDataList(List<EventRaidBossInfoEntity> bossDataList)
        {
            foreach (var cell in this.cellList)
            {
                cell.transform.parent = null;
                Destroy(cell.gameObject);
            }
            this.cellList.Clear();

            if (bossDataList == null || bossDataList.Count == 0)
            {
                // When taps are enabled the empty cell still reports a tap, with a null boss and
                // existBossFlag false.
                this.AddCell(null, 0);
            }
            else
            {
                for (int i = 0; i < bossDataList.Count; i++)
                {
                    this.AddCell(bossDataList[i], i);
                }
            }
            this.cellGrid.Reposition();
        }

        private void AddCell(EventRaidBossInfoEntity bossData, int index)
        {
            var cellObject = NGUITools.AddChild(this.cellGrid.gameObject, this.cellPrefab);
            cellObject.name = "RescuingBoss_" + index;
            var cell = cellObject.GetComponent<EventRaidTopMyBossCell>();
            cell.Initialize();
            // The handler reads OnSelectedBoss at tap time, so a listener set after the cells were
            // built still receives taps.
            cell.OnSelected = (boss, existBossFlag, restSeconds) =>
            {
                if (this.OnSelectedBoss != null)
                {
                    this.OnSelectedBoss(boss, existBossFlag, restSeconds);
                }
            };
            cell.SetData(bossData);
            cell.SetTapEnabled(this.tapEnabled);
            this.cellList.Add(cell);
        }

        public void SetTapEnabled(bool isEnabled)
        {
            this.tapEnabled = isEnabled;
            foreach (var cell in this.cellList)
            {
                cell.SetTapEnabled(isEnabled);
            }
        }
    }
}
