/*
 * Plain data classes for the home screen response: carousel and single banners, login bonus item
 * names and image paths, the displayed card with its comments, the menu balloon type and a mission
 * flag.
 */
using System.Collections.Generic;

namespace Home {
    public class HomeApiResponse {
        public List<DataHolder.MenuBannerEntity> crousel_banner_info = new List<DataHolder.MenuBannerEntity>();
        public LoginBonusData login_bonus;
        public DataHolder.MenuBannerEntity banner_info;
        public DisplayCardInfoData display_card_info;
        /// <summary>
        /// Read by HomeTutorialController.CheckHomeGuidePattern; values 1 to 3 choose a guide
        /// balloon.
        /// </summary>
        public int menu_ballon_type;
        public bool is_story_point_mission_clear;
    }

    /// <summary>
    /// Login bonus data.
    /// </summary>
    public class LoginBonusData {
        public bool is_login_bonus;
        public string item_name;
        public string item_image_path;
        public string next_item_name;
        public string next_item_image_path;
    }

    public class DisplayCardInfoData
    {
        public long card_id;
        public int type;
        /// <summary>
        /// Read by CharaTalkController.GetDisplayCardData, which skips it when null.
        /// </summary>
        public List<CommentInfoData> comment_info = new List<CommentInfoData>();
    }

    public class CommentInfoData
    {
        public string comment;
        public int ballon_type;
    }
}
