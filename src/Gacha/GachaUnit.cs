using System.Collections.Generic;

namespace Gacha
{
    /// <summary>
    /// The gacha scene's unit. It holds what the carousel controllers and the result rows share.
    /// </summary>
    public class GachaUnit : AttachUnitBehaviour
    {
        public static GachaUnit gachaUnit;

        /// <summary>
        /// The tab on show; the ticket tab counts the ticket series.
        /// </summary>
        public GachaCategory currentTab;

        /// <summary>
        /// The carousel dots, shared by every tab's controller. The list only grows.
        /// </summary>
        public List<UISprite> carouselList = new List<UISprite>();

        public GachaResultViewController gachaResultViewController;

        protected override void Awake()
        {
            base.Awake();
            gachaUnit = this;
        }
    }
}
