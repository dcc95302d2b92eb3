using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gacha.Effect
{
    /// <summary>
    /// Plays the draw in the effect scene: each card in turn, then tells the root the effect is
    /// over. The skip button ends it at once; a tutorial draw has no skip.
    /// </summary>
    public class EffectController : MonoBehaviour
    {
        [SerializeField, Header("Card")]
        UITexture cardTexture;
        [SerializeField]
        UILabel nameLabel;
        [SerializeField]
        UISprite raritySprite;
        [SerializeField]
        GameObject newIcon;

        [SerializeField, Header("Button")]
        UIButton skipButton;

        /// <summary>
        /// Seconds each card stays on show.
        /// </summary>
        [SerializeField]
        float cardShowTime = 1.5f;

        private static EffectController _Instance;

        List<GachaEffectManager.S_GACHA_CARD_DATA> cardDataList;
        bool isSkipped;

        /// <summary>
        /// Falls back to a scene search when Awake has not run yet or the stored instance was
        /// destroyed.
        /// </summary>
        public static EffectController Singleton()
        {
            if (_Instance == null)
            {
                _Instance = FindObjectOfType<EffectController>();
            }
            return _Instance;
        }

        void Awake()
        {
            _Instance = this;
        }

        public void OnStart(List<GachaEffectManager.S_GACHA_CARD_DATA> dataList, bool isOnTutorial)
        {
            cardDataList = dataList;
            isSkipped = false;
            skipButton.gameObject.SetActive(!isOnTutorial);
            EventDelegate.Set(skipButton.onClick, () => {
                isSkipped = true;
            });
            StartCoroutine(PlayEffect());
        }

        IEnumerator PlayEffect()
        {
            for (int i = 0; i < cardDataList.Count && !isSkipped; i++)
            {
                ShowCard(cardDataList[i]);
                float elapsedTime = 0f;
                while (elapsedTime < cardShowTime && !isSkipped)
                {
                    elapsedTime += Time.deltaTime;
                    yield return null;
                }
            }
            // The root's handler destroys the effect scene, this object with it.
            GachaRootController.Singleton().ReceieveEffectComplete();
        }

        void ShowCard(GachaEffectManager.S_GACHA_CARD_DATA data)
        {
            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.CARD_LARGE, cardTexture, data.cardData.Item.card_id, null);
            nameLabel.text = data.cardData.Item.name;
            raritySprite.spriteName = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("gacha_template_effect_rarity"), data.cardData.Item.rare);
            newIcon.SetActive(data.options.is_new_mark);
        }
    }
}
