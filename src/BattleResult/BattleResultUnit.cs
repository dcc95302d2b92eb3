/*
 * Runs the battle result screen as a chain of steps, started when the battle manager raises its
 * result-start event. It waits for the battle atlas, then copies the server response into fields,
 * using empty defaults for any missing parts. It then either shows first-clear and event bonus
 * popups one by one or goes straight to the main sequence. That sequence is a queue in
 * funcResultList of paired effects, each an animated coroutine plus an instant version that Skip
 * uses; each step ends through playEffectAnimation, which drops the finished head and starts the
 * next. One full-screen tap panel is reused throughout with its handler rebound per stage, and
 * once the queue empties it leads to an optional friend request and then the scene change in
 * GoToBattleTop.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using Battle;
using BattlePlay;

namespace BattleResult
{
    /// <summary>
    /// The static battleResult field exposes the one enabled instance. Every coroutine here runs on
    /// this behaviour, so each StopAllCoroutines call also cancels pending waits, bar fills and
    /// DelayCall actions started by other steps.
    /// </summary>
    public class BattleResultUnit : AttachUnitChildBehaviour
    {
        /// <summary>
        /// Set in OnEnable and cleared in OnDisable, so it is non-null only while this component is
        /// enabled.
        /// </summary>
        internal static BattleResultUnit battleResult;

        /// <summary>
        /// Looked up in the scene each time CheckApplyFriend opens a friend request.
        /// </summary>
        private FriendPopup.FriendPopupUnit friendPopupUnit;

        /// <summary>
        /// Filled by the first FindObjectOfType in ShowCardDetail and reused after that.
        /// </summary>
        private CardDetail.CardDetailUnit cardDetailUnit;

        [SerializeField, Header("Reult")]
        private GameObject parent_result;

        /// <summary>
        /// Holds the win/lose/clear banner; SetImage hides the whole panel for a lost boss battle.
        /// </summary>
        [Header("Panel_Result")]
        [SerializeField]
        private GameObject Panel_Result;
        [SerializeField]
        private UISprite Sprite_Result;
        [SerializeField]
        private ParticleSystem resultShine;

        /// <summary>
        /// The four labels below start with default text in SetLabel and get their final text in
        /// DisplayResult or DisplayResult_after.
        /// </summary>
        [Header("Panel_Main")]
        [SerializeField]
        private UILabel label_battle_name;
        [SerializeField]
        private UILabel label_appli_point;
        [SerializeField]
        private UILabel label_offer_point;
        [SerializeField]
        private UILabel label_mission_point;
        [SerializeField]
        private GameObject parent_exp;
        [SerializeField]
        private UILabel label_exp;
        [SerializeField]
        private UIProgressBar bar_exp;

        [Header("Reward")]
        [SerializeField]
        private GameObject panel_reward;
        [SerializeField]
        private GameObject Reward_item_prefab;

        /// <summary>
        /// Sprite_Bar is rotated by iTween in DisplayLevelUpAnimation and hidden when the level-up
        /// popup appears; OnDestroy stops that tween.
        /// </summary>
        [Header("LevelUP")]
        [SerializeField]
        private GameObject Panel_Levelup;
        [SerializeField]
        private GameObject Sprite_Bar;

        /// <summary>
        /// Each stat has a base label, which shows the old value when it rose, and a Rise label,
        /// which shows the new value or stays empty.
        /// </summary>
        [SerializeField, Header("LevelUpPopup")]
        private GameObject LevelUpPopup;
        [SerializeField]
        private UILabel Label_Level;
        [SerializeField]
        private UILabel Label_Level_Rise;
        [SerializeField]
        private UILabel Label_DeckCost;
        [SerializeField]
        private UILabel Label_DeckCost_Rise;
        [SerializeField]
        private UILabel Label_DeckNumber;
        [SerializeField]
        private UILabel Label_DeckNumber_Rise;
        [SerializeField]
        private UILabel Label_CardCost;
        [SerializeField]
        private UILabel Label_CardCost_Rise;
        [SerializeField]
        private UILabel Label_Friend;
        [SerializeField]
        private UILabel Label_Friend_Rise;
        [SerializeField]
        private UILabel Label_Info;

        [SerializeField, Header("ClassUpPopup")]
        private GameObject ClassUpPopup;
        [SerializeField]
        private UILabel Label_Class;

        /// <summary>
        /// Power-up step UI. skipMember is the popup's own skip trigger, separate from the general
        /// Skip button, which is hidden during this step.
        /// </summary>
        [SerializeField, Header("Panel_MemberPowerupPopup")]
        private GameObject memberPowerupPopup;
        [SerializeField]
        private BattleMemberPowerupPopupController memberPowerupPopupController;
        [SerializeField]
        private UIEventTrigger skipMember;
        /// <summary>
        /// Becomes true once the power-up controller reports that its animation finished, so
        /// DisplayPowerupPopup_after need not ask for a skip.
        /// </summary>
        private bool isMemberNoSkip;

        /// <summary>
        /// A full-screen tap catcher shared by every stage; each stage rebinds TouchScreen.onClick
        /// through EventDelegate.Set, replacing the handler the previous stage left.
        /// </summary>
        [Header("Mask")]
        [SerializeField]
        private GameObject Panel_TouchScreen;
        [SerializeField]
        private UIEventTrigger TouchScreen;

        /// <summary>
        /// Visible during the main sequence; Button_Skip jumps the current step to its end state.
        /// Reward loops and the power-up step hide it.
        /// </summary>
        [Header("Skip")]
        [SerializeField]
        private GameObject Panel_Skip;
        [SerializeField]
        private UIEventTrigger Skip;

        /// <summary>
        /// The particle effect shown behind the level-up, class-up and card popups, and hidden
        /// again when they close.
        /// </summary>
        [Header("Particle")]
        [SerializeField]
        private GameObject Particle;
        [SerializeField]
        private ParticleSystem effectShine;

        [SerializeField, Header("BackGround")]
        private UITexture textureBackGround;

        /// <summary>
        /// The panel most recently instantiated by SetReward; it is only meaningful inside that
        /// loop.
        /// </summary>
        private GameObject Reward_item;
        /// <summary>
        /// Number of rewards when SetReward built the icons; later removals from get_reward_list do
        /// not change it.
        /// </summary>
        private int item_count;
        /// <summary>
        /// Experience span of the rank held before the battle, made of experience already in it
        /// plus what was still needed. It is the denominator for the bar's starting ratio.
        /// </summary>
        private int total_before_exp;
        private int exp_bar_count;
        /// <summary>
        /// Player experience after the battle, read from menuEntity in GetData; the bar's end point
        /// is derived from it.
        /// </summary>
        private int currentExp;
        private int nextRankExp;
        /// <summary>
        /// currentExp plus nextRankExp, i.e. the size of the current rank. Used as the bar's
        /// denominator after a level-up.
        /// </summary>
        private int totalRankExp;
        private int overExp;
        /// <summary>
        /// Set true by CheckRewardAnimation when no reward icons remain, which makes
        /// DisplayReward_after only schedule the next step instead of revealing icons.
        /// </summary>
        private bool RewardPlayFlag;
        /// <summary>
        /// Cached in OnStartCoroutine from the user's tutorial step; CheckApplyFriend uses it to
        /// pick the last tap's target.
        /// </summary>
        private bool isTutorial;
        private int step;
        /// <summary>
        /// Becomes true once the drop sound has played in DisplayReward_after; from then on
        /// checkPlaySe stays silent for drops.
        /// </summary>
        private bool isRewardDropPlaySe;
        /// <summary>
        /// Becomes true after DisplayResult's fourth label or in DisplayResult_after, so the reward
        /// sound is not replayed when Skip runs the instant version.
        /// </summary>
        private bool isRewardPlaySe;

        /// <summary>
        /// These initial objects are replaced in GetData by the response data or by fresh empty
        /// ones, so later code can read them without null checks.
        /// </summary>
        private PerformEffectsFlagData performEffectsFlagData = new PerformEffectsFlagData();

        private List<FirstClearedRewordInfo> first_cleared_reword_info = new List<FirstClearedRewordInfo>();
        private List<EventRewordInfo> event_reword_info = new List<EventRewordInfo>();

        private LevelUpInfo levelUpInfo = new LevelUpInfo();
        private BattleClassUpInfo classUpInfo = new BattleClassUpInfo();
        private ResultDisplayInfo result_display_info = new ResultDisplayInfo();

        /// <summary>
        /// Reward icon objects in the same order as get_reward_list. NextCheckLoop removes index 0
        /// from both, which keeps an index valid in both lists.
        /// </summary>
        private List<GameObject> RewardItemList = new List<GameObject>();
        private List<GetRewordList> get_reward_list = new List<GetRewordList>();

        private StoryInfo storyInfo = new StoryInfo();
        private DataHolder.FriendEntity friend_request_info = new DataHolder.FriendEntity();

        /// <summary>
        /// Handed to memberPowerupPopupController for both the animated and the skipped power-up
        /// display.
        /// </summary>
        public List<MemberGrowthData> member_growth_data = new List<MemberGrowthData>();
        /// <summary>
        /// Queue of remaining result steps. Index 0 is the step that is running, and it is removed
        /// only when that step finishes.
        /// </summary>
        private List<S_BATTLE_RESULT_EFFECT> funcResultList;

        /// <summary>
        /// Pairs a step's animated coroutine with its instant counterpart; Button_Skip calls
        /// func_ef_after on the head entry to end that step at once.
        /// </summary>
        private struct S_BATTLE_RESULT_EFFECT
        {
            public EffectFunction func_ef;
            public EffectAfterFunction func_ef_after;

            public S_BATTLE_RESULT_EFFECT (EffectFunction k_func, EffectAfterFunction k_func_after)
            {
                this.func_ef = k_func;
                this.func_ef_after = k_func_after;
            }
        }

        /// <summary>
        /// Instant form of a step. It must leave the screen in the step's final state and continue
        /// the chain itself, either directly or through a tap handler.
        /// </summary>
        private delegate void EffectAfterFunction();

        /// <summary>
        /// Animated form of a step, started by EffectResultPlay as a nested coroutine.
        /// </summary>
        private delegate System.Collections.IEnumerator EffectFunction();

        /// <summary>
        /// Tells ShowCardDetail where to continue once the card view closes: UP returns to the
        /// level/class-up reward loop, DROP to the dropped-reward loop.
        /// </summary>
        private enum RewardType
        {
            UP, DROP
        }

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable keeps a disabled instance from reacting
        /// to a later result-start event.
        /// </summary>
        private void OnEnable()
        {
            battleResult = this;
            Battle.BattleManagerUnit.OnBattleResultStart += this.OnStart;
        }

        private void OnDisable()
        {
            battleResult = null;
            Battle.BattleManagerUnit.OnBattleResultStart -= this.OnStart;
        }

        /// <summary>
        /// Called by BattleManagerUnit.OnBattleResultStart; all setup runs in the coroutine because
        /// it has to wait for asset loading.
        /// </summary>
        public void OnStart()
        {
            StartCoroutine(this.OnStartCoroutine());
        }

        /// <summary>
        /// Stops any iTween still rotating Sprite_Bar so it does not keep a tween on a destroyed
        /// object.
        /// </summary>
        public void OnDestroy()
        {
            if (this.Sprite_Bar)
            {
                iTween.Stop(this.Sprite_Bar);
            }
        }

        /// <summary>
        /// Parks the screen at x = 2000, off to the side, until the atlas its sprites use has
        /// loaded, then moves it back into place.
        /// </summary>
        private System.Collections.IEnumerator OnStartCoroutine()
        {
            this.transform.localPosition = new Vector3(2000f, 0f, 0f);

            var instatiateController = SingletonBehaviour<InstatiateController>.Instance;
            while (!instatiateController.IsLoadFinished("battle_atlas"))
                yield return null;

            // Data must be read before SetImage and SetLabel, because both of them read
            // result_display_info and levelUpInfo.
            this.transform.localPosition = Vector3.zero;

            this.GetData();
            this.SetImage();
            this.SetLabel();

            // The tap and skip panels stay hidden until a step or popup enables them with the
            // right handler.
            this.Panel_TouchScreen.SetActive(false);
            this.Panel_Skip.SetActive(false);

            this.step = BattleManagerUnit.battleManager.userEntity.tutorial;
            this.isTutorial = BattleManagerUnit.battleManager.CheckTutorial(this.step);

            // At tutorial step 41 the boss-end tutorial popup is shown, and the bonus and result
            // sequence below is not started here.
            if (this.isTutorial && this.step == 41)
            {
                BattleManagerUnit.battleManager.battleTutorialController.ShowBossEndTutorialPopup();
            }
            else
            {
                CheckBonus();
            }
        }

        /// <summary>
        /// The background is loaded only while its texture is empty, so showing the screen again
        /// does not reload it. A result of 1 counts as a win or clear; any other value counts as a
        /// loss.
        /// </summary>
        private void SetImage()
        {
            if (this.textureBackGround.mainTexture == null)
            {
                string text = SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_template_background_file_path");
                SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(this.textureBackGround, text, null, ImageLoader.SaveDirectoryType.PERSISTENT);
            }

            if (this.Sprite_Result == null)
            {
                return;
            }

            // Boss battles show only a clear banner; on a loss the sprite is blanked and the whole
            // result panel is hidden. Other battle types show a win or lose sprite, and a loss
            // also stops the shine particles.
            if (BattleManagerUnit.battleManager.nowBattleType == BattleConfig.NowBattleType.BOSS || BattleManagerUnit.battleManager.nowBattleType == BattleConfig.NowBattleType.GUERRILLBOSS)
            {
                if (result_display_info.result == 1)
                {
                    this.Sprite_Result.spriteName = "object_char_result_clear";
                }
                else
                {
                    this.Sprite_Result.spriteName = string.Empty;
                    this.Panel_Result.SetActive(false);
                }
            }
            else
            {
                if (result_display_info.result == 1)
                {
                    this.Sprite_Result.spriteName = "object_char_result_win";
                }
                else
                {
                    this.Sprite_Result.spriteName = "object_char_result_lose";
                    this.resultShine.Stop();
                }
            }
        }

        /// <summary>
        /// First-clear or event bonuses take priority, and checkReward starts the main sequence
        /// once both bonus lists are used up. Without either flag the main sequence starts at once.
        /// </summary>
        public void CheckBonus()
        {
            if (this.performEffectsFlagData.get_first_clear_reword_flag || this.performEffectsFlagData.get_event_reword_flag)
            {
                checkReward();
            }
            else
            {
                DisplayStartResult();
            }
        }

        /// <summary>
        /// Sets the experience bar to its pre-battle ratio: 30 experience in a 100-point rank gives
        /// 0.3. When both values are zero the bar starts full.
        /// </summary>
        private void SetLabel()
        {
            label_battle_name.text = result_display_info.battle_name;

            if (levelUpInfo.before_change_experience == 0 && total_before_exp == 0)
            {
                this.bar_exp.value = 1f;
            }
            else
            {
                this.bar_exp.value = (float)levelUpInfo.before_change_experience / (float)total_before_exp;
            }

            // The four point labels show their default text until DisplayResult fills them one by
            // one.
            label_offer_point.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_default_rise");
            label_appli_point.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_default_rise");
            label_mission_point.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_default_rise");
            label_exp.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_default_rise");
        }

        /// <summary>
        /// Each response part is copied in, or replaced by a new empty instance when the response
        /// lacks it. Later methods index and count these without null checks on the containers.
        /// </summary>
        private void GetData()
        {
            if (BattleManagerUnit.battleManager.battlePlayResponseData.perform_effects_flag_data == null)
            {
                this.performEffectsFlagData = new PerformEffectsFlagData();
            }
            else
            {
                this.performEffectsFlagData = BattleManagerUnit.battleManager.battlePlayResponseData.perform_effects_flag_data;
            }

            if (BattleManagerUnit.battleManager.battlePlayResponseData.first_cleared_reword_info == null)
            {
                this.first_cleared_reword_info = new List<FirstClearedRewordInfo>();
            }
            else
            {
                this.first_cleared_reword_info = BattleManagerUnit.battleManager.battlePlayResponseData.first_cleared_reword_info;
            }

            if (BattleManagerUnit.battleManager.battlePlayResponseData.event_reword_info == null)
            {
                this.event_reword_info = new List<EventRewordInfo>();
            }
            else
            {
                this.event_reword_info = BattleManagerUnit.battleManager.battlePlayResponseData.event_reword_info;
            }

            if (BattleManagerUnit.battleManager.battlePlayResponseData.level_up_info == null)
            {
                this.levelUpInfo = new LevelUpInfo();
            }
            else
            {
                this.levelUpInfo = BattleManagerUnit.battleManager.battlePlayResponseData.level_up_info;
            }

            if (BattleManagerUnit.battleManager.battlePlayResponseData.battle_class_up_info == null)
            {
                this.classUpInfo = new BattleClassUpInfo();
            }
            else
            {
                this.classUpInfo = BattleManagerUnit.battleManager.battlePlayResponseData.battle_class_up_info;
            }

            if (BattleManagerUnit.battleManager.battlePlayResponseData.result_display_info == null)
            {
                this.result_display_info = new ResultDisplayInfo();
            }
            else
            {
                this.result_display_info = BattleManagerUnit.battleManager.battlePlayResponseData.result_display_info;
            }

            // get_reward_list comes from result_display_info, which has just been made non-null
            // above.
            if (this.result_display_info.get_reward_list == null)
            {
                this.get_reward_list = new List<GetRewordList>();
            }
            else
            {
                this.get_reward_list = this.result_display_info.get_reward_list;
            }

            if (BattleManagerUnit.battleManager.battlePlayResponseData.story_info == null)
            {
                this.storyInfo = new StoryInfo();
            }
            else
            {
                this.storyInfo = BattleManagerUnit.battleManager.battlePlayResponseData.story_info;
            }

            if (BattleManagerUnit.battleManager.battlePlayResponseData.friend_request_info == null)
            {
                this.friend_request_info = new DataHolder.FriendEntity();
            }
            else
            {
                this.friend_request_info = BattleManagerUnit.battleManager.battlePlayResponseData.friend_request_info;
            }

            if (BattleManagerUnit.battleManager.battlePlayResponseData.member_growth_data == null)
            {
                this.member_growth_data = new List<MemberGrowthData>();
            }
            else
            {
                this.member_growth_data = BattleManagerUnit.battleManager.battlePlayResponseData.member_growth_data;
            }

            // Example: now_experience 40 with next_rank_experience 60 gives totalRankExp 100, so
            // the bar finishes at 0.4.
            this.currentExp = BattleManagerUnit.battleManager.menuEntity.player_info.now_experience;
            this.nextRankExp = BattleManagerUnit.battleManager.menuEntity.player_info.next_rank_experience;
            this.totalRankExp = this.currentExp + this.nextRankExp;
            // Before-battle span: with before_change_experience 30 and
            // before_change_next_rank_experience 70, total_before_exp is 100.
            this.total_before_exp = this.levelUpInfo.before_change_next_rank_experience + this.levelUpInfo.before_change_experience;
        }

        /// <summary>
        /// Builds the step queue from the response flags. Result and Reward are always queued;
        /// level-up, class-up and member growth are added only when flagged, in that fixed order.
        /// Example: only up_level_flag set gives [Result, LevelUp, Reward].
        /// </summary>
        private void DisplayStartResult()
        {
            this.funcResultList = new List<S_BATTLE_RESULT_EFFECT>();

            this.funcResultList.Add(new S_BATTLE_RESULT_EFFECT(DisplayResult, DisplayResult_after));
            if (this.performEffectsFlagData.up_level_flag)
            {
                this.funcResultList.Add(new S_BATTLE_RESULT_EFFECT(DisplayLevelUp, DisplayLevelUp_after));
            }
            if (this.performEffectsFlagData.up_class_flag)
            {
                this.funcResultList.Add(new S_BATTLE_RESULT_EFFECT(DisplayClassUp, DisplayClassUp_after));
            }
            this.funcResultList.Add(new S_BATTLE_RESULT_EFFECT(DisplayReward, DisplayReward_after));
            if (this.performEffectsFlagData.member_growth_flag)
            {
                this.funcResultList.Add(new S_BATTLE_RESULT_EFFECT(DisplayPowerupPopup, DisplayPowerupPopup_after));
            }

            // Skip becomes available only once the queue exists, because Button_Skip works on
            // funcResultList.
            Panel_Skip.SetActive(true);
            EventDelegate.Set(Skip.onClick, new EventDelegate.Callback(this.Button_Skip));

            StartCoroutine(EffectResultPlay(this.funcResultList));
        }

        /// <summary>
        /// Non-empty: starts the new head step. Empty: every step is done, so the next tap goes to
        /// the friend-request check.
        /// </summary>
        private void checkEffectList(List<S_BATTLE_RESULT_EFFECT> List)
        {
            if (List == null)
            {
                return;
            }

            if (List.Count > 0)
            {
                StartCoroutine(EffectResultPlay(List));
            }
            else
            {
                Panel_TouchScreen.SetActive(true);
                EventDelegate.Set(TouchScreen.onClick, new EventDelegate.Callback(this.CheckApplyFriend));
            }
        }

        /// <summary>
        /// The single place where a finished step leaves the queue. Every step's completion path
        /// ends here, and the Count guard keeps a repeat call on an empty queue from throwing.
        /// </summary>
        private void playEffectAnimation()
        {
            if (this.funcResultList.Count > 0)
            {
                this.funcResultList.RemoveAt(0);
            }

            checkEffectList(this.funcResultList);
        }

        /// <summary>
        /// Shows every first-clear reward before any event reward. Each popup removes its entry and
        /// comes back here after 0.3 s, and when both lists are empty the main sequence starts.
        /// </summary>
        private void checkReward()
        {
            if (this.first_cleared_reword_info == null || this.event_reword_info == null)
            {
                DisplayStartResult();
                return;
            }

            if (this.first_cleared_reword_info.Count > 0)
            {
                DisplayFirstReward();
            }
            else if (this.event_reword_info.Count > 0)
            {
                DisplayEventReward();
            }
            else
            {
                DisplayStartResult();
            }
        }

        /// <summary>
        /// Shows the head first-clear reward in a popup that matches its item_type. When the popup
        /// closes, the entry is removed and the loop continues through TapReward. An unrecognised
        /// type is dropped without a popup.
        /// </summary>
        private void DisplayFirstReward()
        {
            var getItemEffect = GetItemEffect.GetItemEffectController.Create();

            switch (this.first_cleared_reword_info[0].item_type)
            {
                case "card":
                    getItemEffect.ShowGetCardEffectPopupOnly(
                        this.first_cleared_reword_info[0].card_id,
                        this.first_cleared_reword_info[0].item_name,
                        null, () =>
                    {
                        // The effect object is destroyed before continuing, so a new one is
                        // created for the next popup.
                        Destroy(getItemEffect.gameObject);

                        if (this.first_cleared_reword_info.Count > 0)
                        {
                            this.first_cleared_reword_info.RemoveAt(0);
                        }
                        TapReward();
                    },
                    GetItemEffect.GetItemEffectController.PopupTitleType.SPECIAL_BONUS);
                    break;

                case "item":
                    getItemEffect.ShowGetItemEffect(
                        this.first_cleared_reword_info[0].item_thumbnail_image_file_name,
                        this.first_cleared_reword_info[0].item_name,
                    null, () =>
                    {
                        Destroy(getItemEffect.gameObject);

                        if (this.first_cleared_reword_info.Count > 0)
                        {
                            this.first_cleared_reword_info.RemoveAt(0);
                        }
                        TapReward();
                    },
                    GetItemEffect.GetItemEffectController.PopupTitleType.SPECIAL_BONUS);
                    break;

                case "accessory":
                    getItemEffect.ShowGetAccessoryEffect(
                        this.first_cleared_reword_info[0].accessory_id,
                        this.first_cleared_reword_info[0].item_name,
                        null, () =>
                    {
                        Destroy(getItemEffect.gameObject);

                        if (this.first_cleared_reword_info.Count > 0)
                        {
                            this.first_cleared_reword_info.RemoveAt(0);
                        }
                        TapReward();
                    },
                    GetItemEffect.GetItemEffectController.PopupTitleType.SPECIAL_BONUS);
                    break;

                case "craft":
                    getItemEffect.ShowGetCraftEffect(
                        this.first_cleared_reword_info[0].item_thumbnail_image_file_name,
                        this.first_cleared_reword_info[0].item_name,
                        null, () =>
                    {
                        Destroy(getItemEffect.gameObject);
                        if (this.first_cleared_reword_info.Count > 0)
                        {
                            this.first_cleared_reword_info.RemoveAt(0);
                        }
                        TapReward();
                    },
                    GetItemEffect.GetItemEffectController.PopupTitleType.SPECIAL_BONUS);
                    break;

                // Unknown item types make no popup, but they still leave the list; otherwise
                // checkReward would find the same head again.
                default:
                    Destroy(getItemEffect.gameObject);
                    if (this.first_cleared_reword_info.Count > 0)
                    {
                        this.first_cleared_reword_info.RemoveAt(0);
                    }
                    TapReward();
                    break;
            }
        }

        /// <summary>
        /// Same flow as DisplayFirstReward, driven by event_reword_info. It only runs once the
        /// first-clear list is empty.
        /// </summary>
        private void DisplayEventReward()
        {
            var getItemEffect = GetItemEffect.GetItemEffectController.Create();

            switch (this.event_reword_info[0].item_type)
            {
                case "card":
                    getItemEffect.ShowGetCardEffectPopupOnly(
                        this.event_reword_info[0].card_id,
                        this.event_reword_info[0].item_name,
                        null,
                        () =>
                        {
                            Destroy(getItemEffect.gameObject);

                            if (this.event_reword_info.Count > 0)
                            {
                                this.event_reword_info.RemoveAt(0);
                            }
                            TapReward();
                        },
                    GetItemEffect.GetItemEffectController.PopupTitleType.SPECIAL_BONUS);
                    break;

                case "item":
                    getItemEffect.ShowGetItemEffect(
                        this.event_reword_info[0].item_thumbnail_image_file_name,
                        this.event_reword_info[0].item_name,
                        null,
                        () =>
                        {
                            Destroy(getItemEffect.gameObject);

                            if (this.event_reword_info.Count > 0)
                            {
                                this.event_reword_info.RemoveAt(0);
                            }

                            TapReward();
                        },
                    GetItemEffect.GetItemEffectController.PopupTitleType.SPECIAL_BONUS);
                    break;

                case "accessory":
                    getItemEffect.ShowGetAccessoryEffect(
                        this.event_reword_info[0].accessory_id,
                        this.event_reword_info[0].item_name,
                        null,
                        () =>
                        {
                            Destroy(getItemEffect.gameObject);

                            if (this.event_reword_info.Count > 0)
                            {
                                this.event_reword_info.RemoveAt(0);
                            }
                            TapReward();
                        },
                    GetItemEffect.GetItemEffectController.PopupTitleType.SPECIAL_BONUS);
                    break;

                case "craft":
                    getItemEffect.ShowGetCraftEffect(
                        this.event_reword_info[0].item_thumbnail_image_file_name,
                        this.event_reword_info[0].item_name,
                        null,
                        () =>
                        {
                            Destroy(getItemEffect.gameObject);

                            if (this.event_reword_info.Count > 0)
                            {
                                this.event_reword_info.RemoveAt(0);
                            }
                            TapReward();
                        },
                    GetItemEffect.GetItemEffectController.PopupTitleType.SPECIAL_BONUS);
                    break;

                default:
                    Destroy(getItemEffect.gameObject);
                    if (this.event_reword_info.Count > 0)
                    {
                        this.event_reword_info.RemoveAt(0);
                    }
                    TapReward();
                    break;
            }
        }

        /// <summary>
        /// Goes through a coroutine so the 0.3 s gap between bonus popups can be waited out.
        /// </summary>
        private void TapReward()
        {
            this.StartCoroutine(TapButtonOk());
        }

        /// <summary>
        /// The short wait lets the closed popup leave the screen before checkReward opens the next
        /// one or starts the main sequence.
        /// </summary>
        private System.Collections.IEnumerator TapButtonOk()
        {
            yield return new WaitForSeconds(0.3f);
            this.checkReward();
        }

        /// <summary>
        /// Leaves the result screen. ActiveMenu runs first, then the destination depends on the
        /// battle type, with tutorial step 121 forced to the tutorial route. The default parameter
        /// map asks for the training view.
        /// </summary>
        public void GoToBattleTop()
        {
            BattleManagerUnit.battleManager.ActiveMenu();

            BattleConfig.NowBattleType btype = BattleManagerUnit.battleManager.nowBattleType;

            int step = BattleManagerUnit.battleManager.userEntity.tutorial;

            bool isTutorial = BattleManagerUnit.battleManager.CheckTutorial(step);
            if (isTutorial && step == 121)
            {
                btype = BattleConfig.NowBattleType.TURTRIAL;
            }

            // Most branches pass this map to the battle scene. Story-map and home targets replace
            // it, and those replacements can be null.
            Dictionary<string, object> map = new Dictionary<string, object> { { "type", "Training" } };

            switch (btype)
            {
                case BattleConfig.NowBattleType.GIRLS:
                    // With no next_transit_scene from the server, the player returns to the battle
                    // scene. Otherwise the named scene is resolved and gets parameters of its own.
                    if (string.IsNullOrEmpty(BattleManagerUnit.battleManager.battlePlayResponseData.next_transit_scene))
                    {
                        BattleManagerUnit.battleManager.Controller.GotoScene(
                            SceneNameType.BATTLE,
                            (Dictionary<string, object>)map,
                            true,
                            SceneTransition.FadeAnimationType.FADE_BLACK);
                    }
                    else
                    {
                        SceneNameType scene = SceneNameUtility.GetSceneTypeByName(
                            BattleManagerUnit.battleManager.battlePlayResponseData.next_transit_scene);

                        // For the story map, the map is rebuilt to open at the cleared mission's
                        // route and spot when route_id is non-zero; otherwise it is null.
                        if (scene == SceneNameType.STORY_MAP)
                        {
                            map = null;
                            DataHolder.MenuEntity m_entity = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.GetMenuData();
                            if (m_entity.clear_mission_info != null && m_entity.clear_mission_info.route_id != 0)
                            {
                                map = new Dictionary<string, object>
                                {
                                    { "view", "map" },
                                    { "routeId", m_entity.clear_mission_info.route_id },
                                    { "spotId", m_entity.clear_mission_info.spot_id }
                                };
                            }
                        }

                        BattleManagerUnit.battleManager.Controller.GotoScene(
                            scene,
                            (Dictionary<string, object>)map,
                            true,
                            SceneTransition.FadeAnimationType.FADE_BLACK);
                    }
                    break;

                // Boss battles always go to the story map through ParentUnit.Controller, not the
                // battle manager's controller.
                case BattleConfig.NowBattleType.BOSS:
                    map = null;
                    DataHolder.MenuEntity menu = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.GetMenuData();
                    if (menu.clear_mission_info != null && menu.clear_mission_info.route_id != 0)
                    {
                        map = new Dictionary<string, object>
                        {
                            { "view", "map" },
                            { "routeId", menu.clear_mission_info.route_id },
                            { "spotId", menu.clear_mission_info.spot_id }
                        };
                    }
                    else
                    {
                        // With no cleared route, the chapter and spot from storyInfo are stored as
                        // a small JSON object under MissionClearReleaseSpot. Chapter 3 and spot 7
                        // store {"chapter_id":3,"spot_id":7}; the doubled braces are string.Format
                        // escapes for literal braces. The scene then gets a null map.
                        var Mission_chapterId = long.Parse(this.storyInfo.chapter_id.ToString());
                        var Mission_spotId = long.Parse(this.storyInfo.spot_id.ToString());
                        ScriptEngine.PermanentMemory.Singleton().Set(
                            "MissionClearReleaseSpot",
                            string.Format("{{\"chapter_id\":{0},\"spot_id\":{1}}}", Mission_chapterId, Mission_spotId));
                    }

                    ParentUnit.Controller.GotoScene(SceneNameType.STORY_MAP, map, true, SceneTransition.FadeAnimationType.FADE_BLACK);
                    break;

                // Same as GIRLS, with one addition: a HOME target carries next_webview_url as
                // initial_webview_url when the response provides one, and otherwise gets a null
                // map.
                case BattleConfig.NowBattleType.GUERRILLBOSS:
                    if (string.IsNullOrEmpty(BattleManagerUnit.battleManager.battlePlayResponseData.next_transit_scene))
                    {
                        BattleManagerUnit.battleManager.Controller.GotoScene(
                            SceneNameType.BATTLE,
                            (Dictionary<string, object>)map,
                            true,
                            SceneTransition.FadeAnimationType.FADE_BLACK);
                    }
                    else
                    {
                        SceneNameType scene = SceneNameUtility.GetSceneTypeByName(
                            BattleManagerUnit.battleManager.battlePlayResponseData.next_transit_scene);

                        if (scene == SceneNameType.STORY_MAP)
                        {
                            map = null;

                            DataHolder.MenuEntity m_entity = SingletonBehaviour<DataHolder.GlobalData>.Instance.apiCommon.GetMenuData();

                            if (m_entity.clear_mission_info != null && m_entity.clear_mission_info.route_id != 0)
                            {
                                map = new Dictionary<string, object>
                                {
                                    { "view", "map" },
                                    { "routeId", m_entity.clear_mission_info.route_id },
                                    { "spotId", m_entity.clear_mission_info.spot_id }
                                };
                            }
                        }
                        else if (scene == SceneNameType.HOME)
                        {
                            map = null;
                            if (!String.IsNullOrEmpty(
                                BattleManagerUnit.battleManager.battlePlayResponseData.next_webview_url))
                            {
                                map = new Dictionary<string, object>
                                {
                                    { "initial_webview_url",
                                        BattleManagerUnit.battleManager.battlePlayResponseData.next_webview_url }
                                };
                            }
                        }

                        BattleManagerUnit.battleManager.Controller.GotoScene(
                            scene,
                            (Dictionary<string, object>)map,
                            true,
                            SceneTransition.FadeAnimationType.FADE_BLACK);
                    }
                    break;

                case BattleConfig.NowBattleType.EVENT_RAIDBOSS:
                    BattleManagerUnit.battleManager.Controller.GotoScene(
                        SceneNameType.BATTLE,
                        (Dictionary<string, object>)map,
                        true,
                        SceneTransition.FadeAnimationType.FADE_BLACK);
                    break;

                // History playback changes the battle phase instead of loading a scene.
                case BattleConfig.NowBattleType.HISTORY:
                    BattleManagerUnit.battleManager.ChangeBattlePhase(BattleConfig.BattlePlayType.BATTLE_HISTORY);
                    break;

                case BattleConfig.NowBattleType.TURTRIAL:
                    BattleManagerUnit.battleManager.Controller.GotoScene(
                        SceneNameType.BATTLE,
                        (Dictionary<string, object>)map,
                        true,
                        SceneTransition.FadeAnimationType.FADE_BLACK);
                    break;

                default:
                    BattleManagerUnit.battleManager.Controller.GotoScene(
                        SceneNameType.BATTLE,
                        (Dictionary<string, object>)map,
                        true,
                        SceneTransition.FadeAnimationType.FADE_BLACK);
                    break;
            }
        }


        /// <summary>
        /// Ends the current step at once. StopAllCoroutines halts its animation, and the head's
        /// instant version sets the final state and continues the chain. With nothing left in the
        /// queue it goes to the final tap instead.
        /// </summary>
        public void Button_Skip()
        {
            StopAllCoroutines();
            if (this.funcResultList == null)
            {
                return;
            }

            if (this.funcResultList.Count > 0)
            {
                // The head is not removed here. Each _after method removes it through
                // playEffectAnimation, either directly or after the tap it sets up.
                this.funcResultList[0].func_ef_after();
            }
            else
            {
                Panel_Skip.SetActive(false);
                Panel_TouchScreen.SetActive(true);
                EventDelegate.Set(TouchScreen.onClick, new EventDelegate.Callback(this.CheckApplyFriend));
            }
        }

        /// <summary>
        /// Nesting the head step in StartCoroutine keeps it on this behaviour, so StopAllCoroutines
        /// reaches it. The list must be non-empty; checkEffectList and DisplayStartResult ensure
        /// that.
        /// </summary>
        private System.Collections.IEnumerator EffectResultPlay(List<S_BATTLE_RESULT_EFFECT> effectList)
        {
            yield return StartCoroutine(effectList[0].func_ef());
        }


        //----------戦闘結果表示
        /// <summary>
        /// 戦闘結果表示
        /// 運営ポイント、アピールポイント、ランク経験値の表示
        /// </summary>
        private System.Collections.IEnumerator DisplayResult()
        {
            // Shows the four values in turn, each about 0.4 s after the previous one with a sound
            // per value, and then animates the experience bar. Any value of zero or below uses the
            // zero text key instead of the amount text.
            parent_result.SetActive(true);

            yield return new WaitForSeconds(0.5f);

            string appliPointLabel = null;
            if (this.result_display_info.get_appli_point <= 0)
            {
                appliPointLabel = "battleresult_label_get_zero";
            }
            else
            {
                appliPointLabel = "battleresult_label_get_applipoint";
            }

            this.label_appli_point.text = string.Format(
                SingletonBehaviour<ExternalTextController>.Instance.GetText(appliPointLabel),
                this.result_display_info.get_appli_point);

            // Sounds only while isRewardPlaySe is still false; it is set true after the last value
            // so Skip's instant version does not repeat it.
            this.checkPlaySe("SE_battle_reward", this.isRewardPlaySe);

            yield return new WaitForSeconds(0.1f);

            string gachaPointLabel = null;
            if (this.result_display_info.get_gacha_point <= 0)
            {
                gachaPointLabel = "battleresult_label_get_zero";
            }
            else
            {
                gachaPointLabel = "battleresult_label_get_offerpoint";
            }

            yield return new WaitForSeconds(0.3f);
            this.label_offer_point.text = String.Format(
                SingletonBehaviour<ExternalTextController>.Instance.GetText(gachaPointLabel),
                this.result_display_info.get_gacha_point);

            this.checkPlaySe("SE_battle_reward", this.isRewardPlaySe);

            yield return new WaitForSeconds(0.1f);

            string missionPointLabel = null;
            if (this.result_display_info.get_mission_point <= 0)
            {
                missionPointLabel = "battleresult_label_get_zero";
            }
            else
            {
                missionPointLabel = "battleresult_label_get_mission_point";
            }

            yield return new WaitForSeconds(0.3f);
            this.label_mission_point.text = String.Format(
                SingletonBehaviour<ExternalTextController>.Instance.GetText(missionPointLabel),
                this.result_display_info.get_mission_point);

            this.checkPlaySe("SE_battle_reward", this.isRewardPlaySe);

            yield return new WaitForSeconds(0.1f);

            string expPointLabel = null;
            if (this.result_display_info.get_experience <= 0)
            {
                expPointLabel = "battleresult_label_get_zero";
            }
            else
            {
                expPointLabel = "battleresult_label_get_experience";
            }

            parent_exp.SetActive(true);

            yield return new WaitForSeconds(0.3f);
            this.label_exp.text = string.Format(
                SingletonBehaviour<ExternalTextController>.Instance.GetText(expPointLabel),
                this.result_display_info.get_experience);

            this.checkPlaySe("SE_battle_reward", this.isRewardPlaySe);
            this.isRewardPlaySe = true;

            yield return new WaitForSeconds(0.1f);

            // After a level-up the bar fills to full from the old ratio (total_before_exp over
            // itself is 1), sweeps 0 to 1 once for each extra level, then fills from 0 to the new
            // rank's ratio. Example: 30/100 before, 2 levels gained and 40/100 now gives 0.3→1,
            // 0→1, 0→0.4.
            if (this.performEffectsFlagData.up_level_flag)
            {
                yield return StartCoroutine(progress(
                    (float)this.levelUpInfo.before_change_experience / (float)total_before_exp,
                    (float)this.total_before_exp / (float)this.total_before_exp,
                    this.bar_exp));

                for (int i = 0; i < this.levelUpInfo.level_rise_number - 1; i++)
                {
                    yield return StartCoroutine(progress(
                        0f,
                        (float)this.total_before_exp / (float)this.total_before_exp,
                        this.bar_exp));
                }

                yield return StartCoroutine(progress(
                    0f,
                    (float)this.currentExp / (float)this.totalRankExp,
                    this.bar_exp));
            }
            else
            {
                yield return StartCoroutine(progress(
                    (float)this.levelUpInfo.before_change_experience / (float)this.total_before_exp,
                    (float)this.currentExp / (float)this.total_before_exp,
                    this.bar_exp));
            }

            yield return new WaitForSeconds(0.1f);
            // The animated path also ends in the instant version, so both paths set the same final
            // state and advance the queue once.
            this.DisplayResult_after();
        }

        /// <summary>
        /// Plays the named sound only while isPlayFlag is false; an empty or null key plays
        /// nothing.
        /// </summary>
        private void checkPlaySe(string seKeyName, bool isPlayFlag)
        {
            if(string.IsNullOrEmpty(seKeyName))
            {
                return;
            }

            if (!isPlayFlag)
            {
                Sound.SceneSoundManager.instance.SetSE(seKeyName, 1.0f);
            }
        }

        /// <summary>
        /// Instant end state of the result step. It removes any TweenScale on the result parent so
        /// the tween cannot change its scale again, then forces scale 1 and writes all four values
        /// and the final bar ratio.
        /// </summary>
        private void DisplayResult_after()
        {
            Destroy(this.parent_result.GetComponent<TweenScale>());
            this.parent_result.SetActive(true);
            this.parent_result.transform.localScale = Vector3.one;

            string appliPointLabel = null;
            if (this.result_display_info.get_appli_point <= 0)
            {
                appliPointLabel = "battleresult_label_get_zero";
            }
            else
            {
                appliPointLabel = "battleresult_label_get_applipoint";
            }

            label_appli_point.text = string.Format(
                SingletonBehaviour<ExternalTextController>.Instance.GetText(appliPointLabel),
                this.result_display_info.get_appli_point);

            string gachaPointLabel = null;
            if (this.result_display_info.get_gacha_point <= 0)
            {
                gachaPointLabel = "battleresult_label_get_zero";
            }
            else
            {
                gachaPointLabel = "battleresult_label_get_offerpoint";
            }

            label_offer_point.text = String.Format(
                SingletonBehaviour<ExternalTextController>.Instance.GetText(gachaPointLabel),
                this.result_display_info.get_gacha_point);

            string missionPointLabel = null;
            if (this.result_display_info.get_mission_point <= 0)
            {
                missionPointLabel = "battleresult_label_get_zero";
            }
            else
            {
                missionPointLabel = "battleresult_label_get_mission_point";
            }

            label_mission_point.text = String.Format(
                SingletonBehaviour<ExternalTextController>.Instance.GetText(missionPointLabel),
                this.result_display_info.get_mission_point);

            string expPointLabel = null;
            if (this.result_display_info.get_experience <= 0)
            {
                expPointLabel = "battleresult_label_get_zero";
            }
            else
            {
                expPointLabel = "battleresult_label_get_experience";
            }

            label_exp.text = string.Format(
                SingletonBehaviour<ExternalTextController>.Instance.GetText(expPointLabel),
                this.result_display_info.get_experience);

            // Matches the end points of DisplayResult's bar animation: the new rank's ratio after
            // a level-up, otherwise the ratio within the unchanged rank.
            if (this.performEffectsFlagData.up_level_flag)
            {
                this.bar_exp.value = (float)this.currentExp / (float)this.totalRankExp;
            }
            else
            {
                this.bar_exp.value = (float)this.currentExp / (float)this.total_before_exp;
            }

            // Makes sure the reward sound has played once even when Skip cut the animation short
            // before any value appeared.
            if (!this.isRewardPlaySe)
            {
                Sound.SceneSoundManager.instance.SetSE("SE_battle_reward", 1.0f);
                this.isRewardPlaySe = true;
            }

            // Removes the result step from the queue and starts the next one.
            playEffectAnimation();
        }

        //----------ランクアップ
        /// <summary>
        /// ランクアップ
        ///ランクアップ時、獲得した報酬の表示
        /// </summary>
        private System.Collections.IEnumerator DisplayLevelUp()
        {
            // The popup appears 1 s after the bar rotation starts, giving the 0.5 s rotation time
            // to finish.
            DisplayLevelUpAnimation();

            yield return new WaitForSeconds(1.0f);

            DisplayLevelUp_after();

            yield return null;
        }

        /// <summary>
        /// StopAllCoroutines ends DisplayLevelUp itself when called from it, and ends any wait when
        /// reached through Skip, so the popup is set up only once. The step stays at the queue head
        /// until TapLevelUpMask continues.
        /// </summary>
        private void DisplayLevelUp_after()
        {
            StopAllCoroutines();

            Panel_Levelup.SetActive(true);

            DisplayLevelUpPopup();
            DisplayLevelUpTouchScreen();
        }

        /// <summary>
        /// Rotates Sprite_Bar back to x = 0 over 0.5 s and plays the level-up popup sound.
        /// </summary>
        private void DisplayLevelUpAnimation()
        {
            Panel_Levelup.SetActive(true);

            iTween.RotateTo(this.Sprite_Bar, iTween.Hash("x", 0, "time", 0.5f));

            Sound.SceneSoundManager.instance.SetSE("SE_battle_levelup_popup", 1.0f);
        }

        /// <summary>
        /// For each stat with a non-zero rise, the base label shows the old value and the rise
        /// label shows the new value through the rise text template. Example: level_number 12 with
        /// level_rise_number 2 shows 10 and a template holding 12. Stats that did not rise show
        /// their current value and an empty rise label.
        /// </summary>
        private void DisplayLevelUpPopup()
        {
            if (this.Sprite_Bar.activeSelf)
            {
                this.Sprite_Bar.SetActive(false);
            }

            this.LevelUpPopup.SetActive(true);
            this.Particle.SetActive(true);

            if (levelUpInfo.level_rise_number != 0)
            {
                int level_moto = this.levelUpInfo.level_number - this.levelUpInfo.level_rise_number;
                this.Label_Level.text = level_moto.ToString();
                this.Label_Level_Rise.text = string.Format(
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_level_up_rise_param"),
                    this.levelUpInfo.level_number);
            }
            else
            {
                this.Label_Level.text = this.levelUpInfo.level_number.ToString();
                this.Label_Level_Rise.text = string.Empty;
            }

            if (this.levelUpInfo.deck_cost_rise_number != 0)
            {
                int level_moto = this.levelUpInfo.deck_cost_number - this.levelUpInfo.deck_cost_rise_number;
                this.Label_DeckCost.text = level_moto.ToString();
                Label_DeckCost_Rise.text = string.Format(
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_level_up_rise_param"),
                    this.levelUpInfo.deck_cost_number);
            }
            else
            {
                this.Label_DeckCost.text = levelUpInfo.deck_cost_number.ToString();
                this.Label_DeckCost_Rise.text = string.Empty;
            }

            if (this.levelUpInfo.deck_num_rise_number != 0)
            {
                int level_moto = this.levelUpInfo.deck_num_number - this.levelUpInfo.deck_num_rise_number;
                this.Label_DeckNumber.text = level_moto.ToString();
                Label_DeckNumber_Rise.text = string.Format(
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_level_up_rise_param"),
                    this.levelUpInfo.deck_num_number);
            }
            else
            {
                this.Label_DeckNumber.text = levelUpInfo.deck_num_number.ToString();
                this.Label_DeckNumber_Rise.text = string.Empty;
            }

            // The card stat uses card_count_max as its current value, so the old value is
            // card_count_max minus card_count_rise_number.
            if (this.levelUpInfo.card_count_rise_number != 0)
            {
                int level_moto = this.levelUpInfo.card_count_max - this.levelUpInfo.card_count_rise_number;
                this.Label_CardCost.text = level_moto.ToString();
                this.Label_CardCost_Rise.text = string.Format(
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_level_up_rise_param"),
                    this.levelUpInfo.card_count_max);
            }
            else
            {
                this.Label_CardCost.text = this.levelUpInfo.card_count_max.ToString();
                this.Label_CardCost_Rise.text = string.Empty;
            }

            if (this.levelUpInfo.friend_rise_number != 0)
            {
                int level_moto = this.levelUpInfo.friend_number - this.levelUpInfo.friend_rise_number;
                this.Label_Friend.text = level_moto.ToString();
                this.Label_Friend_Rise.text = String.Format(
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_level_up_rise_param"),
                    this.levelUpInfo.friend_number);
            }
            else
            {
                this.Label_Friend.text = levelUpInfo.friend_number.ToString();
                this.Label_Friend_Rise.text = string.Empty;
            }
        }

        /// <summary>
        /// Binds the tap to TapLevelUpMask before showing the panel, so the popup closes only on a
        /// tap.
        /// </summary>
        private void DisplayLevelUpTouchScreen()
        {
            Panel_TouchScreen.SetActive(true);
            EventDelegate.Set(TouchScreen.onClick, new EventDelegate.Callback(this.TapLevelUpMask));
        }

        /// <summary>
        /// Closes the level-up popup. Level-up rewards, if any, are shown one by one through
        /// CheckUpReward; with none, the level-up step leaves the queue.
        /// </summary>
        private void TapLevelUpMask()
        {
            if (Panel_TouchScreen.activeSelf)
            {
                Panel_TouchScreen.SetActive(false);
            }

            if (LevelUpPopup.activeSelf)
            {
                LevelUpPopup.SetActive(false);
                Particle.SetActive(false);
            }

            if (levelUpInfo.reward_list != null)
            {
                if (levelUpInfo.reward_list.Count > 0)
                {
                    CheckUpReward(levelUpInfo.reward_list);
                }
                else
                {
                    playEffectAnimation();
                }
            }
            else
            {
                playEffectAnimation();
            }
        }

        //レベルアップ時のカード、アイテムの取得
        private void CheckUpReward(List<GetRewordList> reward_list)
        {
            // Stops leftover step coroutines, and hides Skip because reward popups are tapped
            // through one by one.
            StopAllCoroutines();

            this.Panel_Skip.SetActive(false);

            if (reward_list == null)
            {
                playEffectAnimation();
                return;
            }


            if (reward_list.Count > 0)
            {
                if (reward_list[0].item_type == "card")
                {
                    DisplayUpRewardCardPopup(reward_list);
                }
                else if (reward_list[0].item_type == "accessory")
                {
                    DisplayUpRewardAccessoryPopup(reward_list);
                }
                else if (reward_list[0].item_type == "craft")
                {
                    DisplayUpRewardCraftPopup(reward_list);
                }
                else
                {
                    DisplayUpRewardItemPopup(reward_list);
                }
            }
            else
            {
                playEffectAnimation();
            }
        }

        //レベルアップ時カードの取得
        private void DisplayUpRewardCardPopup(List<GetRewordList> reward_list)
        {
            if (reward_list == null)
            {
                NextCheckUpRewardLoop(reward_list);
                return;
            }

            if (BattleManagerUnit.battleManager.cardDataHolder == null)
            {
                NextCheckUpRewardLoop(reward_list);
                return;
            }

            List<DataHolder.CardEntity> card_list = BattleManagerUnit.battleManager.cardDataHolder.GetCardList();
            DataHolder.CardEntity cardData = null;
            cardData = BattleManagerUnit.battleManager.cardDataHolder.GetCardByCollectId(reward_list[0].collect_id);

            if (cardData == null)
            {
                NextCheckUpRewardLoop(reward_list);
                return;
            }

            var getItemEffect = GetItemEffect.GetItemEffectController.Create();

            // The new mark comes from battleOptions, keyed by collect_id as a string.
            getItemEffect.ShowGetCardEffect(
                cardData.Item.card_id,
                cardData.Item.name,
                null,
                cardData.Item.rare,

                BattleManagerUnit.battleManager.battleOptions[reward_list[0].collect_id.ToString()].is_new_mark,
                reward_list[0].chara_comment,

                () =>
                {
                    Destroy(getItemEffect.gameObject);
                    ShowCardDetail(cardData, RewardType.UP, reward_list);

                    Panel_TouchScreen.SetActive(false);
                    Particle.SetActive(false);
                },
                GetItemEffect.GetItemEffectController.PopupTitleType.GET_CARD,
                false);
        }

        //レベルアップ時装備品の取得
        private void DisplayUpRewardAccessoryPopup(List<GetRewordList> reward_list)
        {
            if (reward_list == null)
            {
                NextCheckUpRewardLoop(reward_list);
                return;
            }

            var getItemEffect = GetItemEffect.GetItemEffectController.Create();

            getItemEffect.ShowGetAccessoryEffect(
                reward_list[0].accessory_id,
                reward_list[0].item_name,
                null,
                () =>
                {
                    Destroy(getItemEffect.gameObject);

                    NextCheckUpRewardLoop(reward_list);

                    Panel_TouchScreen.SetActive(false);
                    Particle.SetActive(false);
                },
                GetItemEffect.GetItemEffectController.PopupTitleType.SPECIAL_BONUS);
        }

        //スキル書の取得
        private void DisplayUpRewardCraftPopup(List<GetRewordList> reward_list)
        {
            if (reward_list == null)
            {
                NextCheckUpRewardLoop(reward_list);
                return;
            }

            var getItemEffect = GetItemEffect.GetItemEffectController.Create();
            getItemEffect.ShowGetCraftEffect(
                reward_list[0].thumbnail_image_file_name,
                reward_list[0].item_name,
                null,
                () =>
                {
                    Destroy(getItemEffect.gameObject);

                    NextCheckUpRewardLoop(reward_list);

                    Panel_TouchScreen.SetActive(false);
                    Particle.SetActive(false);
                },
                GetItemEffect.GetItemEffectController.PopupTitleType.SPECIAL_BONUS);
        }

        //アイテムの取得
        private void DisplayUpRewardItemPopup(List<GetRewordList> reward_list)
        {
            if (reward_list == null)
            {
                NextCheckUpRewardLoop(reward_list);
                return;
            }

            var getItemEffect = GetItemEffect.GetItemEffectController.Create();

            getItemEffect.ShowGetItemEffect(
                reward_list[0].thumbnail_image_file_name,
                reward_list[0].item_name,
                null,
                () =>
                {
                    Destroy(getItemEffect.gameObject);
                    NextCheckUpRewardLoop(reward_list);

                    Panel_TouchScreen.SetActive(false);
                    Particle.SetActive(false);
                },
                GetItemEffect.GetItemEffectController.PopupTitleType.SPECIAL_BONUS);
        }

        //画面タップで次へ
        private void NextCheckUpRewardLoop(List<GetRewordList> reward_list)
        {
            reward_list.RemoveAt(0);
            CheckUpReward(reward_list);
        }

        //----------クラスアップ
        /// <summary>
        /// クラスアップ
        ///クラスアップ時、獲得した報酬を表示
        /// </summary>
        private System.Collections.IEnumerator DisplayClassUp()
        {
            yield return new WaitForSeconds(1.0f);

            DisplayClassUp_after();

            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Instant and animated paths both end here. The label template gets the before and after
        /// class as its two arguments, and the tap is bound to TapClassUpMask.
        /// </summary>
        private void DisplayClassUp_after()
        {
            this.ClassUpPopup.SetActive(true);
            Particle.SetActive(true);

            Sound.SceneSoundManager.instance.SetSE("SE_battle_rankup_popup", 1.0f);

            Panel_TouchScreen.SetActive(true);
            Label_Class.text = string.Format(
                SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_class_up"),
                this.classUpInfo.before_class,
                this.classUpInfo.after_class);

            EventDelegate.Set(TouchScreen.onClick, new EventDelegate.Callback(this.TapClassUpMask));
        }

        /// <summary>
        /// Closes the class-up popup, then runs its rewards through the same CheckUpReward loop as
        /// level-up, or removes the class-up step when there are none.
        /// </summary>
        private void TapClassUpMask()
        {
            if (ClassUpPopup.activeSelf)
            {
                ClassUpPopup.SetActive(false);
                Particle.SetActive(false);
            }

            if (Panel_TouchScreen.activeSelf)
            {
                Panel_TouchScreen.SetActive(false);
            }

            if (this.classUpInfo.reward_list != null)
            {
                if (this.classUpInfo.reward_list.Count > 0)
                {
                    CheckUpReward(this.classUpInfo.reward_list);
                }
                else
                {
                    playEffectAnimation();
                }
            }
            else
            {
                playEffectAnimation();
            }
        }

        //--------エフェクト
        /// <summary>
        /// 数値のカウントアップエフェクト
        /// start_int:開始時の数値
        /// goal_int:最終的な数値
        /// per:カウントアップのスピード
        /// target_label:変更して行くラベル
        /// </summary>
        private System.Collections.IEnumerator countUp(int start_int, int goal_int, int per, UILabel target_label, string label_name)
        {
            int tmp = start_int;

            while (tmp < goal_int)
            {
                tmp += per;
                if (tmp > goal_int) break;
                target_label.text = tmp.ToString();

                yield return null;
            }

            target_label.text = String.Format(
                SingletonBehaviour<ExternalTextController>.Instance.GetText(label_name),
                (object)goal_int);
        }

        /// <summary>
        /// バーのカウントアップエフェクト
        /// before:変動前の割合
        /// after:変動後の割合
        /// </summary>
        private System.Collections.IEnumerator progress(float before, float after, UIProgressBar bar)
        {
            float tmp = before;

            while (tmp < after)
            {
                tmp += 0.03f;

                bar.value = tmp;

                yield return null;
            }

            bar.value = after;
        }

        //----------ドロップ報酬
        /// <summary>
        /// ドロップした報酬を表示
        /// </summary>
        private System.Collections.IEnumerator DisplayReward()
        {
            SetReward();

            yield return new WaitForSeconds(0.5f);

            CheckRewardAnimation();
        }

        /// <summary>
        /// Reveals the next icon while any remain. Once none remain it sets RewardPlayFlag, so
        /// DisplayReward_after only moves on to the next step.
        /// </summary>
        private void CheckRewardAnimation()
        {
            if (RewardItemList.Count > 0)
            {
                StartCoroutine(DisplayRewardAnimation());
            }
            else
            {
                RewardPlayFlag = true;
                DisplayReward_after();
            }
        }
        /// <summary>
        /// Reveals the head icon with its sound and sets its New marker from battleOptions when
        /// collect_id is non-zero. After 0.5 s it hands over to CheckNewCard_after, which may show
        /// a card popup before the icon is removed from the list.
        /// </summary>
        private System.Collections.IEnumerator DisplayRewardAnimation()
        {
            if (RewardItemList != null && RewardItemList.Count > 0)
            {
                yield return new WaitForSeconds(0.3f);

                // RewardItemList holds the Item_Img_under child of each panel, so New_Icon is
                // searched for under that child.
                GameObject New_Icon = RewardItemList[0].transform.FindChild("New_Icon").gameObject;
                New_Icon.SetActive(false);

                if (get_reward_list != null && get_reward_list[0].collect_id != 0)
                {
                    New_Icon.SetActive(BattleManagerUnit.battleManager.battleOptions[(string)get_reward_list[0].collect_id.ToString()].is_new_mark);
                }

                RewardItemList[0].SetActive(true);

                checkPlaySe("SE_battle_reward_drop", isRewardDropPlaySe);

                yield return new WaitForSeconds(0.5f);

                this.CheckNewCard_after();
            }
        }
        /// <summary>
        /// Skip path for the reward step: shows every remaining icon with its New marker, plays the
        /// drop sound once, and then continues through the new-card check. If all icons were
        /// already revealed, the next step starts after 0.5 s instead.
        /// </summary>
        private void DisplayReward_after()
        {
            if (!RewardPlayFlag)
            {
                if (RewardItemList != null)
                {
                    for(int i = 0; i < RewardItemList.Count; ++i)
                    {
                        RewardItemList[i].SetActive(true);

                        GameObject New_Icon = RewardItemList[i].transform.FindChild("New_Icon").gameObject;
                        New_Icon.SetActive(false);

                        // RewardItemList and get_reward_list stay aligned by index, so index i
                        // reads the reward behind icon i.
                        if (get_reward_list != null && get_reward_list[i].collect_id != 0)
                        {
                            New_Icon.SetActive(BattleManagerUnit.battleManager.battleOptions[(string)get_reward_list[i].collect_id.ToString()].is_new_mark);
                        }
                    }

                    if (RewardItemList.Count > 0)
                    {
                        Sound.SceneSoundManager.instance.SetSE("SE_battle_reward_drop", 1.0f);

                        this.isRewardDropPlaySe = true;
                    }

                    CheckNewCard_after();
                }
            }
            else
            {
                // Invoke calls playEffectAnimation by name, so the method name must stay as it is.
                // StopAllCoroutines does not cancel an Invoke.
                Invoke("playEffectAnimation", 0.5f);
            }
        }

        /// <summary>
        /// Creates one panel per reward under panel_reward and loads its image by type; an unlisted
        /// type keeps a blank image. Icons are laid out in rows: indexes 0 to 4 at y 47, and every
        /// later index on the row at y -63.
        /// </summary>
        private void SetReward()
        {
            if (get_reward_list == null)
            {
                return;
            }

            item_count = get_reward_list.Count;

            for (int i = 0; i < item_count; ++i)
            {
                //報酬パネルの作成
                Reward_item = SingletonBehaviour<InstatiateController>.Instance.Instantiate(Reward_item_prefab);
                Reward_item.transform.parent = panel_reward.transform;
                Reward_item.transform.localScale = Vector3.one;
                GameObject Reward_item_icon = Reward_item.transform.FindChild("Item_Img_under").gameObject;
                UITexture reward_texture = Reward_item_icon.GetComponent<UITexture>();

                switch (get_reward_list[i].item_type)
                {
                    case "item":
                        SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(
                            reward_texture,
                            get_reward_list[i].thumbnail_image_file_name,
                            null,
                            ImageLoader.SaveDirectoryType.PERSISTENT);
                        break;

                    case "card":
                        SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
                            ImageLoader.CardImageType.THUMB_SQUARE,
                            reward_texture,
                            get_reward_list[i].card_id);
                        break;

                    case "accessory":
                        SingletonBehaviour<ImageLoader>.Instance.LoadAccessoryImage(
                            ImageLoader.AccessoryImageType.THUMB_SQUARE,
                            reward_texture,
                            get_reward_list[i].accessory_id);
                        break;

                    case "craft":
                        SingletonBehaviour<ImageLoader>.Instance.LoadCraftImage(
                            reward_texture,
                            get_reward_list[i].thumbnail_image_file_name,
                            null,
                            ImageLoader.SaveDirectoryType.PERSISTENT);
                        break;
                }

                // x = -202 + width × column × 1.2. With width 80, index 2 lands at -10, and index
                // 6 (column 1 of the second row) at -106.
                float width = Reward_item.GetComponent<UISprite>().localSize.x;

                if (i < 5)
                {
                    Reward_item.transform.localPosition = new Vector3((-202f + width * i * 1.2f), 47f, 0f);
                }
                else
                {
                    Reward_item.transform.localPosition = new Vector3((-202f + width * (i - 5) * 1.2f), -63f, 0f);
                }

                // Adding in list order keeps RewardItemList aligned with get_reward_list.
                RewardItemList.Add(Reward_item_icon);
            }
        }

        //新レア度カード取得か確認
        private System.Collections.IEnumerator CheckNewCard()
        {
            this.CheckNewCard_after();

            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Decides what follows a revealed icon. A card whose battleOptions entry has the new mark
        /// gets a card popup; any other reward is removed and the next icon is revealed. With no
        /// rewards left, it waits for a tap.
        /// </summary>
        private void CheckNewCard_after()
        {
            // Ends DisplayRewardAnimation and any other running coroutine, and hides Skip because
            // rewards now move on through popups and taps.
            StopAllCoroutines();
            Panel_Skip.SetActive(false);

            if (get_reward_list == null)
            {
                playEffectAnimation();
                return;
            }

            if (get_reward_list.Count > 0)
            {
                bool is_new_flag = false;
                if (get_reward_list[0].collect_id != 0)
                {
                    is_new_flag = BattleManagerUnit.battleManager.battleOptions[get_reward_list[0].collect_id.ToString()].is_new_mark;
                }

                if (get_reward_list[0].item_type == "card" && is_new_flag)
                {
                    DisplayNewCard();
                }
                else
                {
                    this.NextCheckLoop();
                }
            }
            else
            {
                Panel_TouchScreen.SetActive(true);
                EventDelegate.Set(TouchScreen.onClick, new EventDelegate.Callback(this.NextRewardAnimation));
            }
        }

        /// <summary>
        /// Removes the handled reward and its icon together, keeping both lists aligned, then
        /// reveals the next one.
        /// </summary>
        private void NextCheckLoop()
        {
            get_reward_list.RemoveAt(0);
            RewardItemList.RemoveAt(0);
            CheckRewardAnimation();
        }

        //NEWカード取得時カードの取得
        private void DisplayNewCard()
        {
            if (BattleManagerUnit.battleManager.cardDataHolder == null)
            {
                NextCheckLoop();
                return;
            }

            List<DataHolder.CardEntity> card_list = BattleManagerUnit.battleManager.cardDataHolder.GetCardList();
            DataHolder.CardEntity cardData = null;
            cardData = BattleManagerUnit.battleManager.cardDataHolder.GetCardByCollectId(get_reward_list[0].collect_id);


            if (cardData == null)
            {
                NextCheckLoop();
                return;
            }

            var getItemEffect = GetItemEffect.GetItemEffectController.Create();

            getItemEffect.ShowGetCardEffect
                (
                    cardData.Item.card_id,
                    cardData.Item.name,
                    null,
                    cardData.Item.rare,
                    BattleManagerUnit.battleManager.battleOptions[get_reward_list[0].collect_id.ToString()].is_new_mark,
                    get_reward_list[0].chara_comment,
                    () =>
                    {
                        Destroy(getItemEffect.gameObject);
                        ShowCardDetail(cardData, RewardType.DROP, get_reward_list);

                        Panel_TouchScreen.SetActive(false);
                        Particle.SetActive(false);
                    },
                    GetItemEffect.GetItemEffectController.PopupTitleType.GET_CARD,
                    true
                );
        }

        //新しい報酬があった場合、次の報酬が出るように
        private void NextRewardAnimation()
        {
            if (Panel_TouchScreen.activeSelf)
            {
                Panel_TouchScreen.SetActive(false);
            }

            if (get_reward_list == null)
            {
                playEffectAnimation();
                return;
            }

            if (get_reward_list.Count > 0)
            {
                this.CheckNewCard_after();
            }
            else
            {
                playEffectAnimation();
            }
        }

        /// <summary>
        /// Opens the card detail view in battle-result mode. When it closes, the loop picked by
        /// rewardType continues after 0.5 s; a null reward_list is replaced by an empty one first.
        /// </summary>
        private void ShowCardDetail(DataHolder.CardEntity cardData, RewardType rewardType, List<GetRewordList> reward_list)
        {
            if (reward_list == null)
            {
                reward_list = new List<GetRewordList>();
            }

            //カード詳細画面を表示。
            if (null == cardDetailUnit)
            {
                cardDetailUnit = GameObject.FindObjectOfType<CardDetail.CardDetailUnit>();
            }

            if (null != cardDetailUnit && cardData != null)
            {
                cardDetailUnit.Show(
                    cardData,
                    CardDetail.CardDetailUnit.ViewType.BATTLE_RESULT,
                    () =>
                    {
                        if (rewardType == RewardType.DROP)
                        {
                            // DelayCall runs on this behaviour, so a StopAllCoroutines in the 0.5
                            // s gap would cancel the continuation.
                            StartCoroutine(this.DelayCall(0.5f, () =>
                            this.NextCheckLoop()));
                        }
                        else if (rewardType == RewardType.UP)
                        {
                            StartCoroutine(this.DelayCall(0.5f, () =>
                            NextCheckUpRewardLoop(reward_list)));
                        }
                        else
                        {
                            playEffectAnimation();
                        }
                    });
            }
        }
        /// <summary>
        /// Runs the action after a wait, so the card detail has closed before the next reward
        /// shows.
        /// </summary>
        private System.Collections.IEnumerator DelayCall(float seconds, Action action)
        {
            yield return new WaitForSeconds(seconds);
            action();
        }

        /// <summary>
        /// Hides the general Skip button; this step has its own skip trigger. The controller plays
        /// the growth animation and reports when it is done, and the tap that closes the popup is
        /// enabled 1 s after that report.
        /// </summary>
        private System.Collections.IEnumerator DisplayPowerupPopup()
        {
            this.Panel_Skip.SetActive(false);

            yield return new WaitForSeconds(0.2f);

            memberPowerupPopup.SetActive(true);

            // The trigger is disabled while its click handler is rebound and isMemberNoSkip is
            // reset, then enabled again, so the skip starts from a known state.
            this.skipMember.enabled = false;
            this.isMemberNoSkip = false;
            EventDelegate.Set(skipMember.onClick, DisplayPowerupPopup_after);
            this.skipMember.enabled = true;

            memberPowerupPopupController.OnStart(this.member_growth_data, () =>
            {
                this.isMemberNoSkip = true;
                this.skipMember.gameObject.SetActive(false);
                Invoke("OnEnableTapPowerupPopup", 1.0f);
            });

            yield return null;
        }

        /// <summary>
        /// Used by the popup's skip trigger and by Button_Skip. If the animation is still running,
        /// the controller is asked to skip it first; either way the closing tap is enabled after 1
        /// s.
        /// </summary>
        private void DisplayPowerupPopup_after()
        {
            this.skipMember.gameObject.SetActive(false);

            StopAllCoroutines();

            if (!isMemberNoSkip)
            {
                memberPowerupPopupController.SkipAnimation(this.member_growth_data, () =>
                {
                    Invoke("OnEnableTapPowerupPopup", 1.0f);
                });
            }
            else
            {
                Invoke("OnEnableTapPowerupPopup", 1.0f);
            }
        }

        /// <summary>
        /// Called by name through Invoke. The handler is bound before the panel is shown, so the
        /// first tap closes the power-up popup.
        /// </summary>
        private void OnEnableTapPowerupPopup()
        {
            EventDelegate.Set(TouchScreen.onClick, new EventDelegate.Callback(this.TapPowerupPopup));
            Panel_TouchScreen.SetActive(true);
        }

        /// <summary>
        /// Closes the power-up popup and removes its step. Power-up is the last step that can be
        /// queued, so the next call finds the queue empty.
        /// </summary>
        private void TapPowerupPopup()
        {
            if (memberPowerupPopup.activeSelf)
            {
                memberPowerupPopup.SetActive(false);
            }

            if (Panel_TouchScreen.activeSelf)
            {
                Panel_TouchScreen.SetActive(false);
            }

            playEffectAnimation();
        }

        /// <summary>
        /// Final stage once the queue is empty. When the response allows a friend request, the
        /// apply popup opens and its callback sets up the exit. Otherwise the next tap leaves the
        /// screen, except at tutorial step 121, where it opens the training-end tutorial popup.
        /// </summary>
        private void CheckApplyFriend()
        {
            this.Panel_TouchScreen.SetActive(false);

            if (this.performEffectsFlagData.can_be_friend_flag)
            {
                this.friendPopupUnit = GameObject
                    .FindObjectOfType<FriendPopup.FriendPopupUnit>();

                this.friendPopupUnit
                    .OpenApplyPopup(this.friend_request_info, this.OnFinishFriendRequest);
            }
            else
            {
                if (this.isTutorial)
                {
                    if (this.isTutorial && this.step == 121)
                    {
                        EventDelegate.Set(this.TouchScreen.onClick,
                            BattleManagerUnit.battleManager
                                .battleTutorialController.ShowTrainingEndTutorialPopup);
                    }
                    else
                    {
                        EventDelegate.Set(
                            this.TouchScreen.onClick, this.GoToBattleTop);
                    }
                }
                else
                {
                    EventDelegate.Set(
                        this.TouchScreen.onClick, this.GoToBattleTop);
                }

                this.Panel_TouchScreen.SetActive(true);
            }
        }

        /// <summary>
        /// The returned friend entity is not used; after the popup finishes, the next tap leaves
        /// the screen through GoToBattleTop.
        /// </summary>
        private void OnFinishFriendRequest(DataHolder.FriendEntity friendEntity)
        {
            this.Panel_TouchScreen.SetActive(true);
            EventDelegate.Set(TouchScreen.onClick, new EventDelegate.Callback(this.GoToBattleTop));
        }
    }
}
