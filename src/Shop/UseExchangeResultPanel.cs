using System;
using UnityEngine;

namespace Shop
{
    /// <summary>
    /// The result panel of a crystal exchange: the status and crystals before and after. Its close
    /// button runs the caller's end callback.
    /// </summary>
    public class UseExchangeResultPanel : MonoBehaviour
    {
        /// <summary>
        /// Filled by the caller; the panel shows each field as it stands, with the counts as plain
        /// integers.
        /// </summary>
        public class ExchangeResult
        {
            public string resultTitle;
            public string resultMessage;
            public string resultStatusName;
            public int resultStatusBefore;
            public int resultStatusAfter;
            public int resultCrystalBefore;
            public int resultCrystalAfter;
        }

        [SerializeField, Header("Label")]
        private UILabel titleLabel;
        [SerializeField]
        private UILabel messageLabel;
        [SerializeField]
        private UILabel statusNameLabel;
        [SerializeField]
        private UILabel statusBeforeLabel;
        [SerializeField]
        private UILabel statusAfterLabel;
        [SerializeField]
        private UILabel crystalBeforeLabel;
        [SerializeField]
        private UILabel crystalAfterLabel;

        [SerializeField, Header("Button")]
        private UIButton closeButton;

        /// <summary>
        /// result must not be null. onEnd may be null, and then closing runs nothing else.
        /// </summary>
        public void SetResult(ExchangeResult result, Action onEnd)
        {
            titleLabel.text = result.resultTitle;
            messageLabel.text = result.resultMessage;
            statusNameLabel.text = result.resultStatusName;
            statusBeforeLabel.text = result.resultStatusBefore.ToString();
            statusAfterLabel.text = result.resultStatusAfter.ToString();
            crystalBeforeLabel.text = result.resultCrystalBefore.ToString();
            crystalAfterLabel.text = result.resultCrystalAfter.ToString();

            // Set replaces any earlier handler on the button, so showing the panel again runs only
            // the latest onEnd.
            EventDelegate.Set(closeButton.onClick, () =>
            {
                if (onEnd != null)
                {
                    onEnd();
                }
            });
        }
    }
}
