using System.Collections.Generic;
using UnityEngine;

namespace Gacha
{
    /// <summary>
    /// ガシャのページ（シリーズ1つ分）
    /// The series' title and banner, and a draw button per play pattern showing its message and,
    /// where set, its shoulder message.
    /// </summary>
    public class GachaTypeManager : MonoBehaviour
    {
        [SerializeField] UILabel titleLabel;
        [SerializeField] UITexture bannerTexture;
        [SerializeField] GameObject playButtonPrefab;

        /// <summary>
        /// データセット: a button draws its pattern through the tab's controller, by the series'
        /// index and the pattern's.
        /// </summary>
        public void SetListData(GachaControllerBase controller, int index, string title, string imagePath, List<PlayPattern> playPatterns)
        {
            titleLabel.text = title;
            SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(bannerTexture, imagePath);
            for (int i = 0; i < playPatterns.Count; i++)
            {
                int patternIndex = i;
                GameObject button = NGUITools.AddChild(gameObject, playButtonPrefab);
                button.transform.Find("messageLabel").GetComponent<UILabel>().text = playPatterns[i].button_message;
                UILabel shoulderLabel = button.transform.Find("shoulderLabel").GetComponent<UILabel>();
                shoulderLabel.text = playPatterns[i].shoulder_message;
                shoulderLabel.gameObject.SetActive(!string.IsNullOrEmpty(shoulderLabel.text));
                EventDelegate.Set(button.GetComponent<UIButton>().onClick, () => controller.OnGachaPlay(index, patternIndex));
            }
        }
    }
}
