/*
 * Shows one arena reward. Each of the four Show methods calls Open to set the shared texts, the OK
 * binding and the reward sound, then loads the image with the loader for its kind (general image,
 * card, accessory or craft). Open clears the texture first, so the previous reward's image does
 * not show while the new one loads. The title template comes from GetTitleKey and takes
 * rewardValue; only a limited bonus shows the remaining-number label.
 */
using System;
using UnityEngine;
using Sound;

namespace EventArena
{
    /// <summary>
    /// 報酬獲得ポップアップ. The title follows the reward type (floor up, trophy, continuous
    /// victory, early bonus, limited bonus); the image follows the item type. OK runs the callback.
    /// </summary>
    public class ArenaResultRewardPopup : MonoBehaviour
    {
        #region Inspector

        [SerializeField, Header("Labels")]
        UILabel titleLabel;                 // 報酬の種類
        [SerializeField] UILabel itemNameLabel;     // アイテム名
        [SerializeField] UILabel limitedLabel;      // 限定報酬の残り人数

        [SerializeField, Header("Images")]
        UITexture itemTexture;              // 報酬画像

        [SerializeField, Header("Buttons")]
        UIButton okButton;

        #endregion

        public void ShowGetItemEffect(int rewardType, string rewardValue, string thumbnailImageFileName, string itemName, int limitedRewardNumber, Action callback)
        {
            // Open runs before the load, so its clearing of mainTexture cannot wipe the image just
            // requested.
            Open(rewardType, rewardValue, itemName, limitedRewardNumber, callback);
            SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(itemTexture, thumbnailImageFileName);
        }

        public void ShowGetCardEffect(int rewardType, string rewardValue, long cardID, string itemName, int limitedRewardNumber, Action callback)
        {
            Open(rewardType, rewardValue, itemName, limitedRewardNumber, callback);
            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, itemTexture, cardID);
        }

        public void ShowGetAccessoryEffect(int rewardType, string rewardValue, long accessoryID, string itemName, int limitedRewardNumber, Action callback)
        {
            Open(rewardType, rewardValue, itemName, limitedRewardNumber, callback);
            SingletonBehaviour<ImageLoader>.Instance.LoadAccessoryImage(ImageLoader.AccessoryImageType.THUMB_SQUARE, itemTexture, accessoryID);
        }

        public void ShowGetCraftEffect(int rewardType, string rewardValue, string thumbnailImageFileName, string itemName, int limitedRewardNumber, Action callback)
        {
            Open(rewardType, rewardValue, itemName, limitedRewardNumber, callback);
            SingletonBehaviour<ImageLoader>.Instance.LoadCraftImage(itemTexture, thumbnailImageFileName);
        }

        void Open(int rewardType, string rewardValue, string itemName, int limitedRewardNumber, Action callback)
        {
            var externalText = SingletonBehaviour<ExternalTextController>.Instance;

            gameObject.SetActive(true);
            itemTexture.mainTexture = null;
            titleLabel.text = string.Format(externalText.GetText(GetTitleKey(rewardType)), rewardValue);
            itemNameLabel.text = itemName;

            // For example, a LIMITED_BONUS reward with limitedRewardNumber 3 shows the label
            // filled from its template with 3; any other type hides the label and leaves its old
            // text.
            bool isLimited = rewardType == (int)EventArenaResultUnit.RewardType.LIMITED_BONUS;
            limitedLabel.gameObject.SetActive(isLimited);
            if (isLimited)
            {
                limitedLabel.text = string.Format(externalText.GetText("arena_result_template_limited_reward_number"), limitedRewardNumber);
            }

            // Rebinding replaces the handler of an earlier reward, so a popup reused for a chain
            // of rewards runs only the latest callback.
            EventDelegate.Set(okButton.onClick, () =>
            {
                if (callback != null)
                {
                    callback();
                }
            });

            // The reward sound plays once per opening, for every kind of reward.
            SceneSoundManager.instance.SetSE("SE_battle_reward");
        }

        static string GetTitleKey(int rewardType)
        {
            // The int is cast to the enum, so a value with no matching member reaches default
            // rather than failing.
            switch ((EventArenaResultUnit.RewardType)rewardType)
            {
                case EventArenaResultUnit.RewardType.FLOOR_UP:
                    return "arena_result_template_reward_floor_up";
                case EventArenaResultUnit.RewardType.TROPHY:
                    return "arena_result_template_reward_trophy";
                case EventArenaResultUnit.RewardType.CONTINUOUS_VICTORY:
                    return "arena_result_template_reward_continuous_victory";
                case EventArenaResultUnit.RewardType.EARLY_BONUS:
                    return "arena_result_template_reward_early_bonus";
                case EventArenaResultUnit.RewardType.LIMITED_BONUS:
                    return "arena_result_template_reward_limited_bonus";
                // Any reward type outside the five known ones falls back to this general key.
                default:
                    return "arena_result_label_reward";
            }
        }
    }
}
