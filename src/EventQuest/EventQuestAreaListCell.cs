/*
 * Displays one area row of the area list. Init wires the transparent button once, so that a tap
 * passes the cell's current areaData to OnSelected. SetAreaData can then be called again and again
 * to refill the labels, rebuild the ornament icons from the area's ornament list, and switch the
 * NEW and CLEAR marks. A reused cell reports whichever area was set on it last.
 */
using System;
using UnityEngine;

namespace EventQuest
{
    /// <summary>
    /// エリアリストで, 各エリアを表示するCell.
    /// AreaListView(EventQuestTopAreaListView.cs)から利用されます.
    /// </summary>
    public class EventQuestAreaListCell : MonoBehaviour
    {
        /// <summary>オーナメント表示のサイズ</summary>
        const int SPRITE_SIZE_WIDTH = 50;
        /// <summary>
        /// Each ornament icon and its obtained mark are sized to this fixed 50 by 50.
        /// </summary>
        const int SPRITE_SIZE_HEIGHT = 50;

        /// <summary>エリア番号表示</summary>
        [SerializeField]
        private UILabel areaNumberLabel;

        /// <summary>エリア名表示</summary>
        [SerializeField]
        private UILabel areaNameLabel;

        /// <summary>エリアクリアに必要なスタミナ量を表示するテキスト</summary>
        [SerializeField]
        private UILabel areaConsumeStaminaLabel;

        /// <summary>新規マーク表示（出現してから挑戦したか挑戦していないか）</summary>
        [SerializeField]
        private GameObject newMark;

        /// <summary>クリアマーク表示</summary>
        [SerializeField]
        private GameObject clearMark;

        /// <summary>この該当マスを選択するボタン（Cell全体に重なる透明ボタン）</summary>
        [SerializeField]
        private UIButton selectButton;

        /// <summary>オーナメントを表示するGrid</summary>
        [SerializeField]
        private UIGrid ornamentGrid;

        /// <summary>オーナメントのPrefab</summary>
        [SerializeField]
        private GameObject ornamentObject;

        /// <summary>このCellの内容データ</summary>
        private EventQuestAreaEntity areaData;

        /// <summary>Cellが選択された時に呼ばれるアクション</summary>
        public Action<EventQuestAreaEntity> OnSelected;

        /// <summary>
        /// Call this once after the cell is created. The handler reads areaData when the button is
        /// tapped, not when Init runs, so it always reports the latest SetAreaData.
        /// </summary>
        public void Init()
        {
            EventDelegate.Set(selectButton.onClick, () =>
            {
                // With no listener set, a tap does nothing.
                if (OnSelected != null)
                {
                    OnSelected(areaData);
                }
            });
        }

        /// <summary>
        /// サーバーから取得したエリア内容をCellに反映する
        /// </summary>
        /// <param name="areaData"></param>
        public void SetAreaData(EventQuestAreaEntity areaData)
        {
            // Kept so the button handler set in Init can pass this area to OnSelected.
            this.areaData = areaData;

            // エリア番号・名前・消費スタミナを設定
            areaNumberLabel.text = areaData.area_number.ToString();
            // area_number is an int here, so it is converted with ToString.
            areaNameLabel.text = areaData.area_name;
            areaConsumeStaminaLabel.text = areaData.consume_stamina.ToString();

            // 表示されていたオーナメント画像を一旦削除
            foreach (var child in ornamentGrid.GetChildList())
            {
                // Unity's Destroy only takes effect at the end of the frame. Detaching the child
                // first drops it from the grid at once, so the Reposition below lays out only the
                // new icons.
                child.parent = null;
                Destroy(child.gameObject);
            }

            // サーバーから取得したオーナメント情報を、表示するオーナメントに設定
            if (areaData.quest_item_info != null)
            {
                // A null list leaves the grid empty after the clear above, and it is not
                // repositioned.
                foreach (var ornament in areaData.quest_item_info)
                {
                    // The settings are applied to the prefab's own controller before each AddChild
                    // clones it. Each copy therefore carries the image, obtained flag and size of
                    // its own ornament.
                    EventQuestOrnamentObjectController ornamentController = ornamentObject.GetComponent<EventQuestOrnamentObjectController>();
                    ornamentController.SetOrnamentImage(ornament.image_file_name);
                    ornamentController.ShowGetIcon(ornament.get_flag);
                    ornamentController.SetSize(SPRITE_SIZE_WIDTH, SPRITE_SIZE_HEIGHT);
                    NGUITools.AddChild(ornamentGrid.gameObject, ornamentObject);
                }
                // Lays the new icons out in grid order.
                ornamentGrid.Reposition();
            }

            // 新規マークが表示されるか？
            newMark.SetActive(areaData.area_status == EventQuestAreaEntity.AreaStatusType.NEW);

            // クリアマークが表示されるか？
            clearMark.SetActive(areaData.area_status == EventQuestAreaEntity.AreaStatusType.CLEAR);
        }
    }
}
