/*
 * Announces a fever that starts with this result: OpenPopup shows the fever's background image,
 * period and bonus rate from commonData.fever_info, binds OK to the callback and plays the
 * fever-start sound.
 */
using System;
using UnityEngine;
using Sound;

namespace EventArena
{
    /// <summary>
    /// フィーバー開始ポップアップ: the fever background, its period and its bonus rate.
    /// </summary>
    public class ArenaResultStartFeverPopup : MonoBehaviour
    {
        #region Inspector

        [SerializeField, Header("Images")]
        UITexture feverTexture;

        [SerializeField, Header("Labels")]
        UILabel periodLabel;
        [SerializeField] UILabel bonusRateLabel;

        [SerializeField, Header("Buttons")]
        UIButton okButton;

        #endregion

        public void OpenPopup(EventArenaCommonEntity commonData, Action callback)
        {
            var externalText = SingletonBehaviour<ExternalTextController>.Instance;

            gameObject.SetActive(true);

            // commonData is dereferenced without a check, so it must not be null; only a missing
            // fever_info is handled, by blanking both labels.
            ArenaFeverInfo feverInfo = commonData.fever_info;
            if (feverInfo != null)
            {
                // With no background file name the texture keeps whatever it showed before.
                if (!string.IsNullOrEmpty(feverInfo.background_image_file_name))
                {
                    SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(feverTexture, feverInfo.background_image_file_name);
                }
                periodLabel.text = feverInfo.fever_period;
                // The rate is passed to the template as sent, with no conversion.
                bonusRateLabel.text = string.Format(externalText.GetText("arena_result_template_fever_rate"), feverInfo.fever_bonus_rate);
            }
            else
            {
                periodLabel.text = string.Empty;
                bonusRateLabel.text = string.Empty;
            }

            // Rebinding drops any handler from an earlier opening.
            EventDelegate.Set(okButton.onClick, () =>
            {
                if (callback != null)
                {
                    callback();
                }
            });

            SceneSoundManager.instance.SetSE("SE_arena_fever_start");
        }
    }
}
