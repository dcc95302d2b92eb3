/*
 * Shows one craft thumbnail with its image, owned-count label and selected or equipped marks, and
 * passes taps and long taps to its owner through events. Init loads an entity and resets state.
 * After that, SetSelected and SetSelectable change the state, and both end in Redraw, which works
 * out the mark and the tint from the flags. Two flags gate selection: isInitialSelectable, fixed
 * when Init runs, and isTemporarySelectable, which an owner can toggle to enforce a selection
 * limit. A tap raises OnSelected only when both flags are true, while a long tap is forwarded
 * whatever the flags say.
 */
namespace Craft
{
    public class CraftSelectorItemController : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// クラフト画像
        /// </summary>
        [UnityEngine.Header("CraftImage")]
        [UnityEngine.SerializeField]
        UITexture craftTexture;

        /// <summary>
        /// Buttonマスコン
        /// </summary>
        [UnityEngine.SerializeField]
        LongTapButton button;

        /// <summary>
        /// 選択中マーク
        /// </summary>
        [UnityEngine.Header("Marks")]
        [UnityEngine.SerializeField]
        UnityEngine.GameObject selectedMark;

        /// <summary>
        /// セット中マーク
        /// </summary>
        [UnityEngine.SerializeField]
        UnityEngine.GameObject equipCraftMark;

        /// <summary>
        /// 所持枚数ラベル
        /// </summary>
        [UnityEngine.Header("Labels")]
        [UnityEngine.SerializeField]
        UILabel labelHaveNumber;

        /// <summary>
        /// 選択されたときに実行するコールバック
        /// </summary>
        public event System.Action<CraftSelectorItemController> OnSelected;

        /// <summary>
        /// Raised on a long tap whenever it has a subscriber, whatever the selectable flags say.
        /// </summary>
        public event System.Action<CraftSelectorItemController> OnLongTap;

        /// <summary>
        /// 表示されているクラフトの情報
        /// </summary>
        public DataHolder.CraftEntity craftData { get; private set; }

        /// <summary>
        /// セット中フラグ
        /// </summary>
        public bool ShowEquipCraftFlag { private get; set; }

        /// <summary>
        /// 複数選択可能かどうか
        /// </summary>
        private bool multiSelectMode;

        /// <summary>
        /// 選択されているかどうか
        /// </summary>
        private bool isSelected;

        /// <summary>
        /// 初期表示選択可否
        /// </summary>
        private bool isInitialSelectable;

        //一時的な選択可否
        private bool isTemporarySelectable;

        private int restCost;

        /// <summary>
        /// クラフトの表示カラー
        /// </summary>
        static readonly UnityEngine.Color COLOR_NEUTRAL = new UnityEngine.Color(1, 1, 1, 1);
        static readonly UnityEngine.Color COLOR_SELECTED = new UnityEngine.Color(0.5f,0.5f,0.5f,1);

        /// <summary>
        /// Position of this item in the sorted list, set by Init and used to restore the grid
        /// order.
        /// </summary>
        internal int serialNumber;


        /// <summary>
        /// Same color value as COLOR_SELECTED, so a selected item and an unselectable one share the
        /// dimmed tint and only selectedMark tells them apart.
        /// </summary>
        static readonly UnityEngine.Color COLOR_UNSELECTABLE = new UnityEngine.Color(0.5f, 0.5f, 0.5f, 1);

        void Start()
        {
            // This handler only forwards the tap. Toggling the selection is left to the
            // subscriber.
            this.button.OnTap += () =>
            {
                if (this.isInitialSelectable && this.isTemporarySelectable && this.OnSelected != null)
                {
                    this.OnSelected(this);
                }
            };
            this.button.OnLongTap += () =>
            {
                if (this.OnLongTap != null)
                {
                    this.OnLongTap(this);
                }
            };
        }

        /// <summary>
        /// 初期化メソッド
        /// </summary>
        /// <param name="craftEntity">新しく表示するクラフトのデータ</param>
        public void Init(DataHolder.CraftEntity craftEntity, bool initialSelectable, int serialNumber)
        {
            //クラフトデータを更新
            this.craftData = craftEntity;

            //元の順に並べ戻す用の連番をセット
            this.serialNumber = serialNumber;

            // 初期化
            this.isSelected = false;
            // initialSelectable is stored here, then may be overridden below for equipped crafts.
            this.isInitialSelectable = initialSelectable;
            // Clears any temporary lock left from an earlier entity, since the same item can be
            // initialized again with another entity.
            this.isTemporarySelectable = true;
            this.selectedMark.SetActive(false);
            this.equipCraftMark.SetActive(false);

            // An item set on a card starts with the initial flag false. It stays unselectable
            // whatever initialSelectable says.
            if (craftEntity.Equip != null && craftEntity.Equip.card_collect_id != 0)
            {
                this.equipCraftMark.SetActive(true);
                this.isInitialSelectable = false;
            }

            //新表示クラフトのテクスチャを指定
            SingletonBehaviour<ImageLoader>.Instance.LoadCraftImage(this.craftTexture, craftEntity.Item.file_name, null, ImageLoader.SaveDirectoryType.PERSISTENT);

            //クラフトの所持枚数表示
            if (craftEntity.Collect != null && craftEntity.Collect.count != 0 && craftEntity.Item.is_equipment == 0)
            {
                // Example: a count of 3 shows "×3". The label is hidden for items whose
                // is_equipment is not 0 and for a missing or zero count.
                this.labelHaveNumber.gameObject.SetActive(true);
                this.labelHaveNumber.text = "×" + craftEntity.Collect.count;
            }
            else
            {
                this.labelHaveNumber.gameObject.SetActive(false);
            }

            // Applies the reset flags to the mark and tint in one place.
            this.Redraw();
        }

        public bool IsSelected()
        {
            return this.isSelected;
        }

        public void SwapSelected()
        {
            this.SetSelected(!this.isSelected);
        }

        public void SetSelected(bool selected)
        {
            // Ignored while either flag blocks selection, so an unselectable item cannot become
            // selected.
            if (!this.isInitialSelectable || !this.isTemporarySelectable)
            {
                return;
            }

            // Skips the redraw when the state would not change.
            if (this.isSelected == selected)
            {
                return;
            }
            this.isSelected = selected;

            this.Redraw();
        }

        public void SetSelectable(bool selectable)
        {
            // Items locked by Init stay locked, because the temporary flag cannot unlock them.
            if (!this.isInitialSelectable)
            {
                return;
            }
            if (this.isTemporarySelectable == selectable)
            {
                return;
            }
            // A selected item is never greyed out by a selection limit, so it can still be tapped
            // to deselect it.
            if (this.isSelected)
            {
                return;
            }
            this.isTemporarySelectable = selectable;
            this.Redraw();
        }

        void Redraw()
        {
            // Selected takes priority over unselectable when choosing the tint.
            this.selectedMark.SetActive(this.isSelected);
            if (this.isSelected)
            {
                this.craftTexture.color = COLOR_SELECTED;
            }
            else if (!this.isInitialSelectable || !this.isTemporarySelectable)
            {
                this.craftTexture.color = COLOR_UNSELECTABLE;
            }
            else
            {
                this.craftTexture.color = COLOR_NEUTRAL;
            }
        }
    }
}
