/*
 * Announces that full battles are unlocked: OpenPopup activates the popup, formats the message
 * template with the arena name, and binds OK to the callback, which runs only when it is non-null.
 */
using System;
using UnityEngine;

namespace EventArena
{
    /// <summary>
    /// フルバトル解禁ポップアップ.
    /// </summary>
    public class ArenaResultReleaseFullBattlePopup : MonoBehaviour
    {
        #region Inspector

        [SerializeField, Header("Labels")]
        UILabel messageLabel;

        [SerializeField, Header("Buttons")]
        UIButton okButton;

        #endregion

        public void OpenPopup(EventArenaCommonEntity commonData, Action callback)
        {
            gameObject.SetActive(true);

            // A null commonData still opens the popup, with an empty string in place of the arena
            // name.
            messageLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("arena_result_template_release_full_battle"),
                                              commonData != null ? commonData.arena_name : string.Empty);

            EventDelegate.Set(okButton.onClick, () =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }
    }
}
