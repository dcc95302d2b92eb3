/*
 * Shows one reusable thumbnail cell of the collection list. SetCardData stores the entity, loads
 * its image at once or after a delay, and fills the ID label from a text template. A button tap,
 * wired in Start, passes the cell itself through OnSelected, so the listener reads whatever
 * cardData the cell holds at tap time.
 */
using UnityEngine;
using System;

namespace CardCollection
{
    public class CardCollectionListItem : MonoBehaviour
    {
        #region serializable fields

        /// <summary>
        /// カードのサムネイル
        /// </summary>
        [SerializeField]
        UITexture cardTexture;

        /// <summary>
        /// カードタップ用のボタン
        /// </summary>
        [SerializeField]
        UIButton button;

        /// <summary>
        /// カードIDを表示するラベル
        /// </summary>
        [SerializeField]
        UILabel infoLabel;

        #endregion serializable fields

        #region callback

        /// <summary>
        /// カードがタップされた時のコールバック
        /// </summary>
        internal System.Action<CardCollectionListItem> OnSelected;

        #endregion callback

        /// <summary>
        /// 表示するカードのデータ
        /// </summary>
        /// <value>The card data.</value>
        public CollectionCardEntity cardData { get; private set; }

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start ()
        {
            // EventDelegate.Set replaces any earlier onClick handlers, so the button keeps exactly
            // one.
            EventDelegate.Set (button.onClick, 
                delegate() {
                    if (null != OnSelected) {
                        OnSelected.Invoke (this);
                    }
                }
            );
        }

        /// <summary>
        /// カードデータを保存し、再読み込みする
        /// </summary>
        /// <param name="cardData">Card data.</param>
        /// <param name="loadImageDelay">Load image delay.</param>
        public void SetCardData (CollectionCardEntity cardData, float loadImageDelay = 0)
        {
            this.cardData = cardData;

            // A reused cell may still have a delayed load pending from its previous data.
            // Cancelling it first leaves only the load scheduled for the new data.
            CancelInvoke ("LoadCardImage");

            // A zero delay loads at once and a positive delay schedules the load. A negative delay
            // starts no load at all.
            if (0 == loadImageDelay) {
                LoadCardImage ();
            } else if (0 < loadImageDelay) {
                Invoke ("LoadCardImage", loadImageDelay);
            }

            infoLabel.text = string.Format (ExternalTextController.Instance.GetText ("collection_template_thumb_card_id"), cardData.card_id);
        }

        /// <summary>
        /// 画像の読み込みを行う
        /// </summary>
        void LoadCardImage ()
        {
            // サムネールをロード
            if (cardData != null && 0 != cardData.card_id && cardData.is_get) {
                // The real thumbnail is loaded only for an obtained card with a nonzero card_id.
                // Any other case, including null data, shows the placeholder image whose path
                // comes from external text.
                ImageLoader.Instance.LoadCardImage (ImageLoader.CardImageType.THUMB_SQUARE, 
                    cardTexture, cardData.card_id, null);
            } else {
                ImageLoader.Instance.LoadGeneralImage (cardTexture, ExternalTextController.Instance.GetText ("collection_path_empty_thumb_image"), 
                    null, ImageLoader.SaveDirectoryType.PERSISTENT);
            }
        }
    }
}
