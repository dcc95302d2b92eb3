/*
 * Controls one ornament icon and its obtained mark. The list cell sets the sprite name, toggles
 * the mark and resizes both sprites to the same size before the object is cloned into the grid.
 */
using UnityEngine;

namespace EventQuest
{
    /// <summary>
    /// オーナメント1個分のオブジェクトを制御するController.
    /// AreaListViewのCellから利用されます.
    /// </summary>
    public class EventQuestOrnamentObjectController : MonoBehaviour
    {
        /// <summary>オーナメントを表示するスプライトコンポーネント</summary>
        [SerializeField]
        private UISprite Ornament;

        /// <summary>オーナメント取得済みアイコン表示スプライトコンポーネント</summary>
        [SerializeField]
        private UISprite getIcon;

        /// <summary>
        /// オーナメントのスプライトをセットする
        /// </summary>
        /// <param name="image_file_name"></param>
        public void SetOrnamentImage(string image_file_name)
        {
            // Uses the file name from the server as the sprite name inside the sprite's atlas.
            Ornament.spriteName = image_file_name;
        }

        /// <summary>
        /// オーナメント取得済みアイコン表示のON/OFF
        /// </summary>
        /// <param name="getFlag"></param>
        public void ShowGetIcon(bool getFlag)
        {
            // The mark object is active only for ornaments already obtained.
            getIcon.gameObject.SetActive(getFlag);
        }

        /// <summary>
        /// オーナメントのサイズを調整する
        /// </summary>
        /// <param name="width"></param>
        /// <param name="height"></param>
        public void SetSize(int width, int height)
        {
            // Both sprites get the same size, so the mark lies exactly over the ornament.
            Ornament.width = width;
            Ornament.height = height;
            getIcon.width = width;
            getIcon.height = height;
        }
    }
}
