/*
 * Controls one accessory thumbnail in a selector list. Init loads the image, shows the worn and
 * protected marks and resets the selection. Two flags decide selectability: one fixed per Init,
 * and one the list toggles while the player picks. A tap is passed to OnSelected only when both
 * flags allow it, while long taps are always forwarded. SetSelected and SetSelectable change state
 * and redraw the tint and the selected mark.
 */
using UnityEngine;


using DataHolder;

namespace SupportAccessory{

	/// <summary>
	/// アクセサリー選択画面におけるアクセサリー操作を制御するクラス
	/// </summary>
    public class AccessorySelectorItemController : MonoBehaviour{

        // アクセサリー画像
        [SerializeField][Header("AccessoryImage")] private UITexture accessoryTexture;
        [SerializeField] private LongTapButton button;

        // 選択中・装着中・ロック中マークのオブジェクト
        [SerializeField][Header("Marks")] private GameObject selectedMark;
        [SerializeField] private GameObject equipAccessoryMark;
        [SerializeField] private GameObject protectedAccessoryMark;

        // テクスチャ・文字の色
        private static readonly Color COLOR_NEUTRAL = new Color(1.0f, 1.0f, 1.0f, 1.0f);
        /// <summary>
        /// Selected and unselectable use the same gray tint, so only selectedMark tells the two
        /// apart.
        /// </summary>
        private static readonly Color COLOR_SELECTED = new Color(0.5f, 0.5f, 0.5f, 1.0f);
        private static readonly Color COLOR_UNSELECTABLE = new Color(0.5f, 0.5f, 0.5f, 1.0f);

        // アクセサリーの装着状態を表示する場合はtrueに変更する
        public bool ShowEquipAccessoryFlag {private get; set;}

        // ソートやサーバーに保存されているデータの順番とは無関係な表示インデックス
        internal int serialNumber;

        // 複数選択モードかどうか
        private bool multiSelectMode = false;

        // 選択中かどうか
        private bool isSelected = false;

        // 選択可能かどうか。操作単位とは関係ない。
        private bool isInitialSelectable = false;

        // 選択できるかどうか。ひとつの操作単位の中で変化する。
        // (選択数が上限に達したときに選択できなくするときなど)
        private bool isTemporarySelectable = false;

        // 残りの消費コスト
        private int restCost = 0;

        public event System.Action<AccessorySelectorItemController> OnSelected;
        public event System.Action<AccessorySelectorItemController> OnLongTap;

        // 何のアクセサリーのサムネイルかを表すデータ
        public AccessoryEntity accessoryData {get; private set;}


        private void Start(){
            // タップイベント登録
            button.OnTap += () => {
                // Taps on unselectable thumbnails are dropped here, so the list's selection
                // handler never sees them.
                if(isInitialSelectable == true && isTemporarySelectable == true && OnSelected != null){
                    OnSelected(this);
                }
            };

            // Long taps are forwarded whatever the selectable state.
            button.OnLongTap += () => {
                if(OnLongTap != null){
                    OnLongTap(this);
                }
            };
        }

        /// <summary>
        /// The list calls this both for first display and when it reuses a thumbnail, so every flag
        /// and mark is reset here. serialNumber is the position that the list's custom grid sort
        /// orders by.
        /// </summary>
        public void Init(AccessoryEntity accessoryEntity, bool initialSelectable, int serialNumber){
            accessoryData = accessoryEntity;
            this.serialNumber = serialNumber;
            isSelected = false;
            isInitialSelectable = initialSelectable;
            // The temporary flag starts true; the list's SetSelectableAll turns it off later when
            // the selection limit is reached.
            isTemporarySelectable = true;

            // マークを非表示にして、必要時のみ表示するように
            selectedMark.SetActive(false);
            equipAccessoryMark.SetActive(false);
            protectedAccessoryMark.SetActive(false);

            // アクセサリーが装着状態であれば装着中マーク表示
            if(accessoryEntity.Collect.card_collect_id != 0){
                // A non-zero card_collect_id means a card is wearing the accessory.
                equipAccessoryMark.SetActive(true);
            }

            // アクセサリーが保護状態であれば鍵マーク表示
            if(accessoryEntity.Collect.is_protect != 0){
                protectedAccessoryMark.SetActive(true);
            }

            // 画像を取得して表示する
            SingletonBehaviour<ImageLoader>.Instance.LoadAccessoryImage(ImageLoader.AccessoryImageType.THUMB_SQUARE, accessoryTexture, accessoryEntity.Item.accessory_id, null);

            // Initializeのタイミングで見た目を設定する
            Redraw();
        }

        /// <summary>
        /// 選択中かどうか
        /// </summary>
        public bool IsSelected(){
            return isSelected;
        }

        public void SwapSelected(){
            SetSelected(!isSelected);
        }

        /// <summary>
        /// 選択中かどうか設定する
        /// </summary>
        public void SetSelected(bool selected){
            // Unselectable thumbnails cannot change selection in either direction, and an
            // unchanged value skips the redraw.
            if(!isInitialSelectable || !isTemporarySelectable){
                return;
            }

            if(this.isSelected == selected){
                return;
            }

            this.isSelected = selected;
            Redraw();
        }

        /// <summary>
        /// 選択可能かどうかを設定する。こちらを使う場面では既にその要素が選択されているのは想定していない。
        /// </summary>
        public void SetSelectable(bool selectable){
            // Initially unselectable items stay that way whatever bulk changes the list makes.
            if(!isInitialSelectable){
                return;
            }

            if(this.isTemporarySelectable == selectable){
                return;
            }

            // 想定してないので一応返しておく
            if(isSelected){
                // A selected item keeps its selectable state, which lets the list gray out only
                // the unselected items when the limit is reached.
                return;
            }

            this.isTemporarySelectable = selectable;
            Redraw();
        }

        /// <summary>
        /// 状態に合わせて見た目を変更する
        /// </summary>
        private void Redraw(){
            // 選択状態に応じて選択中マークとテクスチャのブレンディング
            selectedMark.SetActive(isSelected);

            // Selection takes precedence over unselectability when the tint is chosen.
            if(isSelected){
                accessoryTexture.color = COLOR_SELECTED;
            }else if(!isInitialSelectable || !isTemporarySelectable){
                accessoryTexture.color = COLOR_UNSELECTABLE;
            }else{
                accessoryTexture.color = COLOR_NEUTRAL;
            }
        }
    }
}
