/*
 * Holds the parts of the common API response: user, system, popups, banners and menu. User, system
 * and popups are parsed by re-serializing the LitJson tree and mapping it with JsonMapper,
 * replacing the stored object. If mapping fails, the method logs, installs a fresh default and
 * returns false. The menu is instead merged in place through MenuEntity.UpdateData, and the badge
 * setters write straight into its nested objects.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace DataHolder
{
    public class APICommonDataHolder
    {
        private UserEntity user;
        private SystemEntity system;
        /// <summary>
        /// These three stay null until InitPopupWithJson or InitMenuBannerWithHomeData runs, while
        /// user, system and menu start as default objects. So GetPopupData, GetMenuBannerData and
        /// GetMenuSingleBannerData can return null early.
        /// </summary>
        private List<PopupEntity> popup;
        private List<MenuBannerEntity> banner;
        private MenuBannerEntity singleBanner;
        private MenuEntity menu;

        public APICommonDataHolder()
        {
            this.user = new UserEntity();
            this.system = new SystemEntity();
            this.popup = null;
            this.banner = null;
            this.singleBanner = null;
            this.menu = new MenuEntity();
        }

        /// <summary>
        /// The getters return the stored instances themselves, so any change a caller makes is seen
        /// here too.
        /// </summary>
        public UserEntity GetUserData()
        {
            return this.user;
        }

        public SystemEntity GetSystemData()
        {
            return this.system;
        }

        public List<PopupEntity> GetPopupData()
        {
            return this.popup;
        }

        public List<MenuBannerEntity> GetMenuBannerData()
        {
            return this.banner;
        }

        public MenuBannerEntity GetMenuSingleBannerData()
        {
            return this.singleBanner;
        }

        public MenuEntity GetMenuData()
        {
            return this.menu;
        }

        /// <summary>
        /// These setters write into the current menu's nested objects. A later InitMenuWithJson
        /// overwrites them when its JSON carries those keys, and a failed one discards them.
        /// </summary>
        public void SetPresentBadgeData(int count)
        {
            this.menu.icon_info.present_count = count;
        }

        public void SetAchievementBadgeData(int count)
        {
            this.menu.icon_info.achievement_info.finish_achievement_count = count;
        }

        public void SetInfoBadgeData(int count)
        {
            this.menu.icon_info.new_news_count = count;
        }

        public void SetGachaNewBadgeData(bool set)
        {
            this.menu.new_badge_info.gacha = set;
        }

        public void SetBattleNewBadgeData(bool set)
        {
            this.menu.new_badge_info.battle = set;
        }

        public void SetMemberNewBadgeData(bool set)
        {
            this.menu.new_badge_info.member = set;
        }

        public void SetShopNewBadgeData(bool set)
        {
            this.menu.new_badge_info.shop = set;
        }

        /// <summary>
        /// Null input returns false and keeps the current user; otherwise the tree is turned back
        /// into text for the string overload.
        /// </summary>
        public bool InitUserWithJson(JsonData json)
        {
            if (json == null)
            {
                return false;
            }
            return this.InitUserWithJson(json.ToJson());
        }

        /// <summary>
        /// A mapping failure resets the user to an empty UserEntity rather than keeping the
        /// previous one.
        /// </summary>
        public bool InitUserWithJson(string jsonStr)
        {
            try
            {
                this.user = JsonMapper.ToObject<UserEntity>(jsonStr);
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Log("ユーザーデータのJsonが正しくありません.");
                Debug.LogException(ex);
                this.user = new UserEntity();
                return false;
            }
        }

        public bool InitSystemWithJson(JsonData json)
        {
            if (json == null)
            {
                return false;
            }
            return this.InitSystemWithJson(json.ToJson());
        }

        public bool InitSystemWithJson(string jsonStr)
        {
            try
            {
                this.system = JsonMapper.ToObject<SystemEntity>(jsonStr);
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Log("システムデータのJsonが正しくありません.");
                Debug.LogException(ex);
                this.system = new SystemEntity();
                return false;
            }
        }

        /// <summary>
        /// Unlike user and system, null input here replaces the popups with an empty list.
        /// </summary>
        public bool InitPopupWithJson(JsonData json)
        {
            if (json == null)
            {
                this.popup = new List<PopupEntity>();
                return false;
            }
            return this.InitPopupWithJson(json.ToJson());
        }

        public bool InitPopupWithJson(string jsonStr)
        {
            try
            {
                this.popup = JsonMapper.ToObject<List<PopupEntity>>(jsonStr);
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Log("ポップアップデータのJsonが正しくありません.");
                Debug.LogException(ex);
                this.popup = new List<PopupEntity>();
                return false;
            }
        }

        /// <summary>
        /// ホーム画面のバナーデータを設定
        /// 単体のバナーはそのまま保持し、
        /// リストはnullでも空でもなければそのまま代入する
        /// </summary>
        /// <param name="homeBannerList"></param>
        /// <param name="singleBannerData"></param>
        /// <returns></returns>
        public bool InitMenuBannerWithHomeData(List<MenuBannerEntity> homeBannerList, MenuBannerEntity singleBannerData)
        {
            // The single banner is stored as given, even when null, before the list is checked.
            this.singleBanner = singleBannerData;

            // A null or empty list becomes a new empty list and returns false; a non-empty list is
            // kept by reference.
            if (homeBannerList == null || homeBannerList.Count == 0)
            {
                this.banner = new List<MenuBannerEntity>();
                return false;
            }
            this.banner = homeBannerList;
            return true;
        }

        /// <summary>
        /// Merges into the existing menu. Null json fails every key check, so nothing changes and
        /// the method returns true. On an exception the whole menu, badge values included, is
        /// replaced with a fresh default.
        /// </summary>
        public bool InitMenuWithJson(JsonData json)
        {
            try
            {
                Debug.Log("InitMenuWithJson");
                this.menu.UpdateData(json);
                return true;
            }
            catch (System.Exception ex)
            {
                Debug.Log("メニューデータのJsonが正しくありません.");
                Debug.LogException(ex);
                this.menu = new MenuEntity();
                return false;
            }
        }
    }
}
