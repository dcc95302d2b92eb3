/*
 * Shows the arena floor result after a battle. OpenPopup activates the popup and picks the sprite
 * and title for up, down or stay from arenaRankResult. It puts the new floor and next-floor
 * condition strings into their labels as given, with no template applied, and binds OK to the
 * callback. The popup does not deactivate itself, not even on OK.
 */
using System;
using UnityEngine;

namespace EventArena
{
    /// <summary>
    /// フロア進退ポップアップ: up, stay or down, the new floor and what the next floor needs.
    /// </summary>
    public class ArenaResultFloorChangePopup : MonoBehaviour
    {
        /// <summary>arena_rank_result の値.</summary>
        public const int RANK_RESULT_UP = 1;
        public const int RANK_RESULT_STAY = 2;
        public const int RANK_RESULT_DOWN = 3;

        #region Inspector

        [SerializeField, Header("Images")]
        UISprite rankResultImage;           // 昇格／残留／降格

        [SerializeField, Header("Labels")]
        UILabel titleLabel;
        [SerializeField] UILabel newRankLabel;      // 新しいフロア
        [SerializeField] UILabel conditionLabel;    // 次のフロアへの条件

        [SerializeField, Header("Buttons")]
        UIButton okButton;

        #endregion

        public void OpenPopup(int arenaRankResult, string newArenaRank, string nextArenaRankCondition, Action callback)
        {
            var externalText = SingletonBehaviour<ExternalTextController>.Instance;

            gameObject.SetActive(true);

            // Any value other than up or down counts as staying.
            switch (arenaRankResult)
            {
                case RANK_RESULT_UP:
                    rankResultImage.spriteName = "object_char_arena_floor_up";
                    titleLabel.text = externalText.GetText("arena_result_label_floor_up");
                    break;
                case RANK_RESULT_DOWN:
                    rankResultImage.spriteName = "object_char_arena_floor_down";
                    titleLabel.text = externalText.GetText("arena_result_label_floor_down");
                    break;
                // For example 2 (RANK_RESULT_STAY), 0 or 7 all land here.
                default:
                    rankResultImage.spriteName = "object_char_arena_floor_stay";
                    titleLabel.text = externalText.GetText("arena_result_label_floor_stay");
                    break;
            }

            newRankLabel.text = newArenaRank;
            conditionLabel.text = nextArenaRankCondition;

            // EventDelegate.Set replaces any handler bound by an earlier opening, so reopening
            // runs only the newest callback; a null callback makes OK do nothing.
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
