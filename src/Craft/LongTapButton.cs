using System;

    /// <summary>
    /// Raises OnLongTap once a press has been held for longTapInterval seconds, and OnTap on the
    /// button's click unless that press raised OnLongTap.
    /// </summary>
    [UnityEngine.RequireComponent(typeof(UIButton))]
    public class LongTapButton : UnityEngine.MonoBehaviour
    {
        private float longTapInterval = 0.5f;

        private float nextTime = 0.0f;
        private bool pressed = false;
        private bool doneLongTapAction = false;
        private bool initialized = false;

        public event Action OnTap;
        public event Action OnLongTap;

        void Update() {
            // Uses real time, so the delay holds even when Time.timeScale is 0. doneLongTapAction
            // limits it to one long tap per press.
            if (this.pressed && !this.doneLongTapAction && this.nextTime < UnityEngine.Time.realtimeSinceStartup) {
                this.doneLongTapAction = true;
                this.DispatchLongTap();
            }
        }

        void OnPress(bool pressed)
        {
            // The click handler is added on the first press, not at startup, and only once.
            if (!this.initialized) {
                this.initialized = true;
                EventDelegate.Add(this.GetComponent<UIButton>().onClick, () =>
                {
                    if (!this.doneLongTapAction) {
                        this.DispatchTap();
                    }
                });
            }
            this.pressed = pressed;
            if (pressed) {
                this.doneLongTapAction = false;
                // A press at 10.0 s fires the long tap on the first frame after 10.5 s.
                this.nextTime = UnityEngine.Time.realtimeSinceStartup + this.longTapInterval;
            }
        }

        private void DispatchTap()
        {
            if (this.OnTap != null)
            {
                this.OnTap();
            }
        }

        private void DispatchLongTap()
        {
            if (this.OnLongTap != null)
            {
                this.OnLongTap();
            }
        }

        /// <summary>
        /// Drops every tap and long-tap handler, so a reused button opens nothing of its earlier
        /// owner.
        /// </summary>
        public void RemoveAllLongTapEvent()
        {
            this.OnTap = null;
            this.OnLongTap = null;
        }
	}
