/*
 * Plays the arena treasure reveal as a coroutine. OpenPopup resets the banner, new mark, image,
 * name and OK button to hidden or empty, binds OK, and starts PlayAnimation. That shows the box
 * for the win reward's rarity for half a second, swaps it for the after-retry rarity when a retry
 * succeeded, then hides the box and shows the reward image and name with the reward sound. OK only
 * appears at the end, so the callback cannot run before the reveal finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DataHolder;
using Sound;

namespace EventArena
{
    /// <summary>
    /// 結果宝箱獲得ポップアップ. The box of the win reward appears; after a successful retry it
    /// turns into the box of the higher rarity; then it opens on the reward (item, card, accessory
    /// or craft) and the OK button appears.
    /// </summary>
    public class ArenaResultTresurePopup : MonoBehaviour
    {
        /// <summary>
        /// Seconds each box stage stays on screen; a successful retry adds one more stage, so the
        /// reveal takes 0.5 s or 1.0 s before the reward shows.
        /// </summary>
        private const float BOX_WAIT_TIME = 0.5f;

        #region Inspector

        [SerializeField, Header("Images")]
        UISprite treasureBoxImage;          // 宝箱
        [SerializeField] UITexture itemTexture;     // 報酬画像
        [SerializeField] GameObject retrySuccessBanner; // リトライ成功
        [SerializeField] GameObject newMark;        // 新規カード

        [SerializeField, Header("Labels")]
        UILabel itemNameLabel;

        [SerializeField, Header("Buttons")]
        UIButton okButton;

        #endregion

        public void OpenPopup(Dictionary<string, BattleOptions> battleOptions, CardDataHolder cardDataHolder, WinRewardInfo winRewardInfo, bool rewardRetryFlag, RewardRetryData rewardRetryData, Action callback)
        {
            gameObject.SetActive(true);

            retrySuccessBanner.SetActive(false);
            newMark.SetActive(false);
            itemTexture.gameObject.SetActive(false);
            itemNameLabel.text = string.Empty;
            okButton.gameObject.SetActive(false);

            EventDelegate.Set(okButton.onClick, () =>
            {
                if (callback != null)
                {
                    callback();
                }
            });

            StartCoroutine(PlayAnimation(battleOptions, cardDataHolder, winRewardInfo, rewardRetryFlag, rewardRetryData));
        }

        IEnumerator PlayAnimation(Dictionary<string, BattleOptions> battleOptions, CardDataHolder cardDataHolder, WinRewardInfo winRewardInfo, bool rewardRetryFlag, RewardRetryData rewardRetryData)
        {
            var externalText = SingletonBehaviour<ExternalTextController>.Instance;

            treasureBoxImage.gameObject.SetActive(true);
            // The sprite name is a text template filled with the rarity, so each rarity picks its
            // own box sprite.
            treasureBoxImage.spriteName = string.Format(externalText.GetText("arena_result_treasure_box_image"), winRewardInfo.rare);
            SceneSoundManager.instance.SetSE("SE_quest_treasure_box");
            yield return new WaitForSeconds(BOX_WAIT_TIME);

            // リトライ成功なら宝箱のレア度が上がる
            if (rewardRetryFlag && rewardRetryData != null)
            {
                // Both the flag and the data are needed; a set flag with null data skips the
                // upgrade and goes straight to opening the box.
                retrySuccessBanner.SetActive(true);
                treasureBoxImage.spriteName = string.Format(externalText.GetText("arena_result_treasure_box_image"), rewardRetryData.after_rare);
                yield return new WaitForSeconds(BOX_WAIT_TIME);
            }

            // 宝箱を開ける
            treasureBoxImage.gameObject.SetActive(false);
            itemTexture.gameObject.SetActive(true);
            string itemName = winRewardInfo.item_name;
            // An item type outside these four shows the image object with no new image loaded, and
            // the reward's own name.
            switch (winRewardInfo.item_type)
            {
                case EventArenaResultUnit.ItemType.REWARD_TYPE_ITEM:
                    SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(itemTexture, winRewardInfo.thumbnail_image_file_name);
                    break;
                case EventArenaResultUnit.ItemType.REWARD_TYPE_CARD:
                    SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, itemTexture, winRewardInfo.card_id);
                    // The card list of the reply names the card when the reward has no name.
                    if (string.IsNullOrEmpty(itemName) && cardDataHolder != null)
                    {
                        // The lookup is by collect_id while the image uses card_id; when the card
                        // is not found the name stays empty.
                        CardEntity cardData = cardDataHolder.GetCardByCollectId(winRewardInfo.collect_id);
                        if (cardData != null)
                        {
                            itemName = cardData.Item.name;
                        }
                    }
                    BattleOptions option;
                    // The new mark shows only when battleOptions has an entry keyed by the
                    // collect_id as a decimal string with is_new_mark set; a null dictionary or a
                    // missing key hides it.
                    newMark.SetActive(battleOptions != null && battleOptions.TryGetValue(winRewardInfo.collect_id.ToString(), out option) && option.is_new_mark);
                    break;
                case EventArenaResultUnit.ItemType.REWARD_TYPE_ACCESSORY:
                    SingletonBehaviour<ImageLoader>.Instance.LoadAccessoryImage(ImageLoader.AccessoryImageType.THUMB_SQUARE, itemTexture, winRewardInfo.accessory_id);
                    break;
                case EventArenaResultUnit.ItemType.REWARD_TYPE_CRAFT:
                    SingletonBehaviour<ImageLoader>.Instance.LoadCraftImage(itemTexture, winRewardInfo.thumbnail_image_file_name);
                    break;
            }
            // For rewards other than cards the name is item_name as sent.
            itemNameLabel.text = itemName;
            SceneSoundManager.instance.SetSE("SE_battle_reward");

            okButton.gameObject.SetActive(true);
        }
    }
}
