/*
 * Base for gauge views: a subclass calls SetProgressBar with a current and maximum value, and the
 * serialized sprite's fill is set to their ratio, capped at 1.
 */
using UnityEngine;

namespace EventQuest
{
    /// <summary>
    /// ゲージ表示の基底クラス
    /// </summary>
    public class BarBaseController : MonoBehaviour
    {
        /// <summary>ゲージを表示するスプライト</summary>
        [Header("BarObject")]
        [SerializeField]
        protected UISprite barSprite;

        /// <summary>
        /// 現在値と最大値からゲージの量を設定する（最大値を超える分は切り捨て）
        /// </summary>
        /// <param name="current"></param>
        /// <param name="max"></param>
        protected void SetProgressBar(int current, int max)
        {
            // A max of zero or less leaves the fill unchanged, which also avoids dividing by zero.
            if (max > 0)
            {
                float rate = (float)current / max;
                // The cast to float keeps the fraction. For example, 30 of 20 gives 1.5, which is
                // capped to a full bar of 1.
                barSprite.fillAmount = Mathf.Min(rate, 1f);
            }
        }
    }
}
