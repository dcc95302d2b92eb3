/*
 * Plain data classes for home-menu state, each with an UpdateData that merges a LitJson object
 * into its current fields. A field changes only when its key is present and the value has the
 * expected JSON type; otherwise the previous value stays. MenuEntity builds every section in its
 * constructor and passes each JSON section to that object's UpdateData. Strings are stored through
 * ToString. For transit_url and image_file_name in EventInfo and SpecialStoryInfo, a JSON null is
 * ignored; in MenuBannerEntity and NewBadgeInfo it clears the field.
 */
using LitJson;
using DataHolder;

namespace DataHolder
{
    public class MenuBannerEntity
    {
        public string image_path;
        public string transit_url;

        public MenuBannerEntity()
        {
            image_path = null;
            transit_url = null;
        }

        /// <summary>
        /// A key present with a JSON null clears the field; an absent key keeps the old value.
        /// </summary>
        public void UpdateData(JsonData json)
        {
            if (APICommon.JsonCheck(json, "image_path"))
            {
                if (json["image_path"] != null)
                {
                    image_path = json["image_path"].ToString();
                }
                else
                {
                    image_path = null;
                }
            }

            if (APICommon.JsonCheck(json, "transit_url"))
            {
                if (json["transit_url"] != null)
                {
                    transit_url = json["transit_url"].ToString();
                }
                else
                {
                    transit_url = null;
                }
            }
        }
    }

    /// <summary>
    /// Every section is created here and updated in place; UpdateData never replaces one.
    /// </summary>
    public class MenuEntity
    {
        public ContinueStoryInfo continue_story_info;
        public ClearMissionInfo clear_mission_info;
        public IconInfo icon_info;
        public NewBadgeInfo new_badge_info;
        public PlayerInfo player_info;
        public EventInfo event_info;
        public SpecialStoryInfo special_story_info;

        public MenuEntity()
        {
            continue_story_info = new ContinueStoryInfo();
            clear_mission_info = new ClearMissionInfo();
            icon_info = new IconInfo();
            new_badge_info = new NewBadgeInfo();
            player_info = new PlayerInfo();
            event_info = new EventInfo();
            special_story_info = new SpecialStoryInfo();
        }

        /// <summary>
        /// Each section is merged only when its key exists. If a section is sent as null, the
        /// sub-object's own key checks all fail, so its fields stay unchanged.
        /// </summary>
        public void UpdateData(JsonData json)
        {
            if (APICommon.JsonCheck(json, "continue_story_info"))
            {
                continue_story_info.UpdateData(json["continue_story_info"]);
            }

            if (APICommon.JsonCheck(json, "clear_mission_info"))
            {
                clear_mission_info.UpdateData(json["clear_mission_info"]);
            }

            if (APICommon.JsonCheck(json, "icon_info"))
            {
                icon_info.UpdateData(json["icon_info"]);
            }

            if (APICommon.JsonCheck(json, "new_badge_info"))
            {
                new_badge_info.UpdateData(json["new_badge_info"]);
            }

            if (APICommon.JsonCheck(json, "player_info"))
            {
                player_info.UpdateData(json["player_info"]);
            }

            if (APICommon.JsonCheck(json, "event_info"))
            {
                event_info.UpdateData(json["event_info"]);
            }

            if (APICommon.JsonCheck(json, "special_story_info"))
            {
                special_story_info.UpdateData(json["special_story_info"]);
            }
        }
    }

    public class ContinueStoryInfo
    {
        public int display_type;
        public int story_id;
        public int route_id;

        public ContinueStoryInfo()
        {
            display_type = 0;
            story_id = 0;
            route_id = 0;
        }

        /// <summary>
        /// An int is taken only when IsInt holds, so a value sent as the string "12" or with a
        /// fractional part leaves the field as it was.
        /// </summary>
        public void UpdateData(JsonData json)
        {
            if (APICommon.JsonCheck(json, "display_type") && json["display_type"].IsInt)
            {
                display_type = (int)json["display_type"];
            }

            if (APICommon.JsonCheck(json, "story_id") && json["story_id"].IsInt)
            {
                story_id = (int)json["story_id"];
            }
            
            if (APICommon.JsonCheck(json, "route_id") && json["route_id"].IsInt)
            {
                route_id = (int)json["route_id"];
            }
        }
    }

    public class ClearMissionInfo
    {
        public int route_id;
        public int spot_id;

        public ClearMissionInfo()
        {
            route_id = 0;
            spot_id = 0;
        }

        /// <summary>
        /// Follows the same int rule; route_id and spot_id stay 0 until they are sent.
        /// </summary>
        public void UpdateData(JsonData json)
        {
            if (APICommon.JsonCheck(json, "route_id") && json["route_id"].IsInt)
            {
                route_id = (int)json["route_id"];
            }

            if (APICommon.JsonCheck(json, "spot_id") && json["spot_id"].IsInt)
            {
                spot_id = (int)json["spot_id"];
            }
        }
    }

    public class IconInfo
    {
        public AchievementInfo achievement_info;
        public int new_news_count;
        public int present_count;
        public bool mate_request_flag;
        
        public IconInfo()
        {
            achievement_info = new AchievementInfo();
            new_news_count = 0;
            present_count = 0;
            mate_request_flag = false;
        }

        /// <summary>
        /// achievement_info is merged recursively. mate_request_flag needs a JSON boolean, so 1 or
        /// "true" is ignored.
        /// </summary>
        public void UpdateData(JsonData json)
        {
            if (APICommon.JsonCheck(json, "achievement_info"))
            {
                achievement_info.UpdateData(json["achievement_info"]);
            }

            if (APICommon.JsonCheck(json, "new_news_count") && json["new_news_count"].IsInt)
            {
                new_news_count = (int)json["new_news_count"];
            }

            if (APICommon.JsonCheck(json, "present_count") && json["present_count"].IsInt)
            {
                present_count = (int)json["present_count"];
            }

            if (APICommon.JsonCheck(json, "mate_request_flag") && json["mate_request_flag"].IsBoolean)
            {
                mate_request_flag = (bool)json["mate_request_flag"];
            }
        }
    }

    public class AchievementInfo
    {
        public int display_flag;
        public int finish_achievement_count;
        
        public AchievementInfo()
        {
            display_flag = 0;
            finish_achievement_count = 0;
        }

        /// <summary>
        /// Same int rule; the badge setter in APICommonDataHolder also writes
        /// finish_achievement_count.
        /// </summary>
        public void UpdateData(JsonData json)
        {
            if (APICommon.JsonCheck(json, "display_flag") && json["display_flag"].IsInt)
            {
                display_flag = (int)json["display_flag"];
            }

            if (APICommon.JsonCheck(json, "finish_achievement_count") && json["finish_achievement_count"].IsInt)
            {
                finish_achievement_count = (int)json["finish_achievement_count"];
            }
        }
    }

    public class NewBadgeInfo
    {
        public bool battle;
        public bool gacha;
        public bool member;
        public bool shop;

        public string battle_value;
        public string gacha_value;
        public string member_value;
        public string shop_value;

        public NewBadgeInfo()
        {
            battle = false;
            gacha = false;
            member = false;
            shop = false;
            battle_value = null;
            gacha_value = null;
            member_value = null;
            shop_value = null;
        }

        /// <summary>
        /// The four flags need JSON booleans. In the *_value strings a present null clears the
        /// field, and any other value goes through ToString, so the number 3 is stored as "3".
        /// </summary>
        public void UpdateData(JsonData json)
        {
            if (APICommon.JsonCheck(json, "battle") && json["battle"].IsBoolean)
            {
                battle = (bool)json["battle"];
            }

            if (APICommon.JsonCheck(json, "gacha") && json["gacha"].IsBoolean)
            {
                gacha = (bool)json["gacha"];
            }

            if (APICommon.JsonCheck(json, "member") && json["member"].IsBoolean)
            {
                member = (bool)json["member"];
            }
            if (APICommon.JsonCheck(json, "shop") && json["shop"].IsBoolean)
            {
                shop = (bool)json["shop"];
            }
            if (APICommon.JsonCheck(json, "battle_value"))
            {
                if (json["battle_value"] != null)
                {
                    battle_value = json["battle_value"].ToString();
                }
                else
                {
                    battle_value = null;
                }
            }

            if (APICommon.JsonCheck(json, "gacha_value"))
            {
                if (json["gacha_value"] != null)
                {
                    gacha_value = json["gacha_value"].ToString();
                }
                else
                {
                    gacha_value = null;
                }
            }

            if (APICommon.JsonCheck(json, "member_value"))
            {
                if (json["member_value"] != null)
                {
                    member_value = json["member_value"].ToString();
                }
                else
                {
                    member_value = null;
                }
            }
            if (APICommon.JsonCheck(json, "shop_value"))
            {
                if (json["shop_value"] != null)
                {
                    shop_value = json["shop_value"].ToString();
                }
                else
                {
                    shop_value = null;
                }
            }
        }
    }

    public class PlayerInfo
    {
        public int player_rank;
        public int next_rank_experience;
        public int now_experience;

        public PlayerInfo()
        {
            player_rank = 0;
            next_rank_experience = 0;
            now_experience = 0;
        }

        /// <summary>
        /// Same int rule; each value is stored as sent, with no check against the others.
        /// </summary>
        public void UpdateData(JsonData json)
        {
            if (APICommon.JsonCheck(json, "player_rank") && json["player_rank"].IsInt)
            {
                player_rank = (int)json["player_rank"];
            }

            if (APICommon.JsonCheck(json, "next_rank_experience") && json["next_rank_experience"].IsInt)
            {
                next_rank_experience = (int)json["next_rank_experience"];
            }

            if (APICommon.JsonCheck(json, "now_experience") && json["now_experience"].IsInt)
            {
                now_experience = (int)json["now_experience"];
            }
        }
    }

    public class EventInfo
    {
        public bool is_open_event_flag;
        public string transit_url;
        public string image_file_name;
        public bool display_badge_flag;

        public EventInfo()
        {
            is_open_event_flag = false;
            transit_url = null;
            image_file_name = null;
            display_badge_flag = false;
        }

        /// <summary>
        /// Here a present JSON null leaves transit_url and image_file_name unchanged; only a
        /// non-null value overwrites them.
        /// </summary>
        public void UpdateData(JsonData json)
        {
            if (APICommon.JsonCheck(json, "is_open_event_flag") && json["is_open_event_flag"].IsBoolean)
            {
                is_open_event_flag = (bool)json["is_open_event_flag"];
            }

            if (APICommon.JsonCheck(json, "transit_url") && json["transit_url"] != null)
            {
                transit_url = json["transit_url"].ToString();
            }

            if (APICommon.JsonCheck(json, "image_file_name") && json["image_file_name"] != null)
            {
                image_file_name = json["image_file_name"].ToString();
            }

            if (APICommon.JsonCheck(json, "display_badge_flag") && json["display_badge_flag"].IsBoolean)
            {
                display_badge_flag = (bool)json["display_badge_flag"];
            }
        }
    }

    public class SpecialStoryInfo
    {
        public bool display_flag;
        public string transit_url;

        public SpecialStoryInfo()
        {
            display_flag = false;
            transit_url = null;
        }

        /// <summary>
        /// display_flag needs a JSON boolean, and transit_url, as in EventInfo, is overwritten only
        /// by a non-null value.
        /// </summary>
        public void UpdateData(JsonData json)
        {
            if (APICommon.JsonCheck(json, "display_flag") && json["display_flag"].IsBoolean)
            {
                display_flag = (bool)json["display_flag"];
            }

            if (APICommon.JsonCheck(json, "transit_url") && json["transit_url"] != null)
            {
                transit_url = json["transit_url"].ToString();
            }
        }
    }
}
