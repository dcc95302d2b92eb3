/*
 * Fills one card slot of a battle result: loads the card image by ID, shows the skill count badge
 * unless its text reads ×0, toggles the critical mark, and dims the image when that side lost.
 * Init stores the image type the loader uses, so it should be called before SetCardData.
 */
using UnityEngine;

namespace EventArena
{
    public class ResultDeckCardView : AttachUnitChildBehaviour
    {
        #region Inspector

        [SerializeField, Header("Images")]
        UITexture cardImage; // アセットIDを用いて画像を取得する.
        [SerializeField] UISprite skillContainer; // カード発光回数コンテナ.
        [SerializeField] UILabel skillContainerLabel; // カード発光回数.

        [SerializeField] UISprite skillIcon; // アイコン.

        [SerializeField] UISprite criticalImage; // 爆発.

        #endregion

        /// <summary>
        /// Used for all three colour channels, with alpha kept at 1.
        /// </summary>
        const float darkGray = 0.4f; //!< グレーアウトさせる時の暗さ

        long selfCardID;
        ImageLoader.CardImageType imageType;
        /// <summary>
        /// A skill text equal to this, or null, hides the count badge.
        /// </summary>
        const string SKILL_UNDISPLAY = "×0";
        CardDetail.CardDetailUnit cardDetailUnit;

        bool initialized;

        /// <summary>
        /// 初期化.
        /// </summary>
        /// <param name="imageType">Image type.</param>
        public void Init(ImageLoader.CardImageType imageType)
        {
            // Assigned before the initialized check, so a later Init call still changes the image
            // type.
            this.imageType = imageType;
            if (initialized)
            {
                return;
            }

            initialized = true;

        }

        /// <summary>
        /// カード情報を設定.
        /// </summary>
        /// <param name="selfCardID">Card ID.</param>
        /// <param name="cardDarkFlag">Dark flag.</param>
        /// <param name="selfSkillCount">Skill count.</param>
        /// <param name="selfCriticalFlag">Critical flag.</param>
        public void SetCardData( long selfCardID, bool cardDarkFlag, string selfSkillCount, bool selfCriticalFlag )
        {
            this.selfCardID = selfCardID;

            // The old texture is cleared first, so a previous card's image does not stay on this
            // slot.
            cardImage.mainTexture = null;

            // 入力された方だけをセットする
            if (selfCardID != 0)
            {
                SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(this.imageType, cardImage, selfCardID, null);
            }
            else
            {
                // An ID of 0 means no card here, so the image object is hidden.
                cardImage.gameObject.SetActive( false );
            }

            // 入力された方だけをセットする
            if (selfSkillCount != null && selfSkillCount != SKILL_UNDISPLAY )
            {
                // For example "×3" shows the badge with that text, while "×0" or null hides it.
                skillContainer.gameObject.SetActive( true );
                skillContainerLabel.text = string.Format( selfSkillCount );
            }
            else
            {
                skillContainer.gameObject.SetActive( false );
            }


            // 爆発
            if( selfCriticalFlag )
            {
                criticalImage.gameObject.SetActive( true );
            }
            else
            {
                criticalImage.gameObject.SetActive( false );

            }

            if (cardDarkFlag)
            {
                // Dims the card to 40 percent of each colour channel while keeping it fully
                // opaque.
                cardImage.color = new Color(darkGray, darkGray, darkGray, 1.0f);
            }
        }



    }
}
