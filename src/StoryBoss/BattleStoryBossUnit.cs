/*
 * Runs the pre-battle screen for story and guerrilla bosses once BattleManagerUnit raises
 * OnStoryBossTopStart. OnStart copies the shared response data into fields (GetData), wires the
 * two buttons, sizes the title sprite, starts the countdown from the first enemy's limit time,
 * hands the deck list to Self_Deck and fills the enemy panel. Update then counts that time down
 * every frame. The Start button checks battle points and either sends the play request for the
 * selected deck and the first enemy, or opens the recovery popup, whose success callback runs the
 * check again. The Back button picks its target scene by nowBattleType.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using BattlePointRecovery;
using StoryBoss;
using Battle;

namespace StoryBoss
{
    public class BattleStoryBossUnit : MonoBehaviour
    {
        #region UI
        /// <summary>
        /// Receives battle_self_data and user_deck_list in OnStart; its currentIndex is read back
        /// as the chosen deck when the battle starts.
        /// </summary>
        [SerializeField][Header("DeckManagers")]private BattleStoryBoss_SelfDeckController Self_Deck;
        [SerializeField][Header("Panel")]private GameObject ScrollViewPanel;
        [SerializeField][Header("Label")]private UILabel Label_Enemy_HP;
        [SerializeField] private UILabel Label_Enemy_LimitTime;
        [SerializeField][Header("Image")]private UITexture Texture_Enemy;
        [SerializeField] private UISprite Sprite_Type;
        [SerializeField] private UISprite barSprite;
        [SerializeField]private UISprite Sprite_Title;
        [SerializeField]private UITexture Texture_ElementsHelp;
        [SerializeField][Header("Button")]private UIButton Back_Button;
        [SerializeField]private UIButton Start_Button;
        #endregion

        #region Data
        /// <summary>
        /// Set in OnEnable and cleared only in OnDestroy, so it still points at this instance while
        /// it is disabled.
        /// </summary>
        internal static BattleStoryBossUnit storyBossUnit;
        #endregion

        #region public
        /// <summary>
        /// Copied from Self_Deck.currentIndex in GoToNextScene just before GetBattleStartData uses
        /// it as an index into user_deck_list.
        /// </summary>
        public int selfDeckIndex;
        public Battle.BattleSelfData battle_self_data;
        public Battle.BattleStoryBossList battle_list;
        public List<Battle.StoryBossUserCardDeckList> user_deck_list = new List<Battle.StoryBossUserCardDeckList>();
        public List<Battle.StoryBossEnemyList> enemy_list = new List<Battle.StoryBossEnemyList>();
        #endregion

        #region private
        /// <summary>
        /// Filled only in OnButtonBack from the scene parameters; it keeps its previous value (0 at
        /// first) when the key is missing.
        /// </summary>
        private long chapter_id;
        private long spot_id;
        /// <summary>
        /// Category passed to the recovery popup; it stays at its last value when the response has
        /// no battle_self_data.
        /// </summary>
        private int crystalId;
        private bool isSubTutorial;
        private string battleSkip;
        /// <summary>
        /// Remaining seconds shown in Label_Enemy_LimitTime; Update subtracts each frame's delta
        /// while it is above zero.
        /// </summary>
        private float limitTime;

        /// <summary>
        /// Recovery items offered by the BP popup; replaced from battle_self_data.recovery_count in
        /// GetData.
        /// </summary>
        private List<BattlePointRecovery.RecoveryItemList> itemList=new List<RecoveryItemList>();
        #endregion

        #region Method
        #region CheckChapterSpot
        private void OnEnable()
        {
            storyBossUnit = this;
            // Subscribing here and unsubscribing in OnDisable means a disabled instance does not
            // get OnStart.
            Battle.BattleManagerUnit.OnStoryBossTopStart += OnStart;
        }

        private void OnDisable()
        {
            Battle.BattleManagerUnit.OnStoryBossTopStart -= OnStart;
        }

        private void OnDestroy()
        {
            storyBossUnit= null;
            Destroy(gameObject);
        }

        private void OnStart()
        {
            // BattleManagerUnit.CreatePrefab adds the unit as a child, and DontDestroyOnLoad keeps only
            // root objects, so the unit still goes with the scene and with the next phase.
            DontDestroyOnLoad(gameObject);
            // Must run first, because every later step reads enemy_list, battle_self_data or
            // user_deck_list as GetData leaves them.
            GetData();

            //Set Button
            EventDelegate.Set(Back_Button.GetComponent<UIButton>().onClick, OnButtonBack);
            EventDelegate.Set(Start_Button.GetComponent<UIButton>().onClick, CheckBattleStart);
    
            //strite当たり判定修正
            if (Battle.BattleManagerUnit.battleManager.nowBattleType == BattleConfig.NowBattleType.GUERRILLBOSS)
            {
                //ゲリラBOSS
                Sprite_Title.spriteName = "object_char_special_battle";
            }
            else
            {
                //ボスBOSS
                Sprite_Title.spriteName = "object_char_boss_battle";
            }
            // The widget is resized to the sprite's atlas size; SetRect can also move the
            // transform, so the local position is saved first and restored after. For a 300 by 80
            // sprite the widget becomes 300 by 80 where it stood. If the sprite name is not in the
            // atlas, the size is left as it was.
            UISpriteData spriteData = Sprite_Title.GetAtlasSprite();
            UIRect uiRect = Sprite_Title.GetComponent<UIRect>();
            Vector3 backupLocalPosition = uiRect.transform.localPosition;

            if (spriteData != null)
            {
                uiRect.SetRect(0, 0, spriteData.width, spriteData.height);
            }

            uiRect.transform.localPosition = backupLocalPosition;
            // Only the first enemy's limit time drives the countdown.
            limitTime = enemy_list[0].enemy_limit_time;

            Self_Deck.OnStart(battle_self_data, user_deck_list);
            SetEnemyInfo(enemy_list);

            // Runs last so the tutorial popup appears over a screen that is already filled.
            CheckTutorialBossStartPopup();
        }


        private void Update()
        {
            // Example: limitTime 3725.4 gives a TimeSpan of 1 h 2 min 5.4 s, so the format gets 1,
            // 2 and 5. Once the value reaches zero or less the label is cleared and counting
            // stops.
            if (0 < limitTime)
            {
                limitTime -= Time.deltaTime;
                TimeSpan ts = TimeSpan.FromSeconds(limitTime);
                Label_Enemy_LimitTime.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("storyboss_label_enemy_limit_time"), ts.Hours, ts.Minutes, ts.Seconds);
            }
            else
            {
                Label_Enemy_LimitTime.text = string.Empty;
            }
        }


        /// <summary>
        /// Sets barSprite.fillAmount to totalPoint / max, capped at 1; e.g. 750 of 1000 gives 0.75.
        /// Float division means max 0 yields infinity, which the cap turns into 1. When totalPoint
        /// is zero or negative the bar keeps its previous fill.
        /// </summary>
        protected void SetProgressBar(int totalPoint,int max)
        {
            if (0 < totalPoint)
            {
                float next_point_progress = (float)totalPoint / (float)max;
                if (1 < next_point_progress)
                {
                    next_point_progress = 1;
                }

                if (next_point_progress <= 1)
                {
                    barSprite.fillAmount = next_point_progress;
                }
            }
        }

        private void SetHpBar()
        {
            // Uses the first enemy's current hp against its total_hp.
            int totalPoint = enemy_list[0].enemy_deck_data.hp;
            int max = enemy_list[0].enemy_deck_data.total_hp;
            SetProgressBar(totalPoint, max);
        }


        #endregion


        #region GetData
        /// <summary>
        /// 受け取ったデータ
        /// </summary>
        private void GetData()
        {
            Battle.BattleStoryBossTopResponseData result = new BattleStoryBossTopResponseData();

            // With no response data the method returns before touching any field, so they keep
            // earlier values or their initializers.
            if (Battle.BattleManagerUnit.battleManager.battleStoryBossResponseData != null)
            {
                result = Battle.BattleManagerUnit.battleManager.battleStoryBossResponseData;
            }
            else
            {
                return;
            }
            // crystalId and itemList change only inside the else branch, so a response without
            // self data leaves them at their previous values.
            if (result.battle_self_data == null)
            {
                battle_self_data = new Battle.BattleSelfData();
            }
            else
            {
                battle_self_data = result.battle_self_data;
                crystalId = battle_self_data.recovery_crystal_category_id;
                if(battle_self_data.recovery_count == null)
                {
                    itemList = new List<BattlePointRecovery.RecoveryItemList> { };
                }
                else
                {
                    itemList = battle_self_data.recovery_count;
                }
            }
           
            // Each null list in the response is replaced by an empty one, so later code gets a
            // non-null collection.
            if (result.battle_list == null)
            {
                battle_list = new Battle.BattleStoryBossList();
            }
            else
            {
                battle_list = result.battle_list;
            }

            if (result.user_card_deck_list == null)
            {
                user_deck_list = new List<Battle.StoryBossUserCardDeckList>();
            }
            else
            {
                user_deck_list = result.user_card_deck_list;
            }

            if (result.enemy_list == null)
            {
                enemy_list = new List<Battle.StoryBossEnemyList>();
            }
            else
            {
                enemy_list = result.enemy_list;
            }

        }
        #region EnemyState


        /// <summary>
        /// 敵のデータ
        /// </summary>
        /// <param name="list">Enemys.</param>
        private void SetEnemyInfo(List<Battle.StoryBossEnemyList> list)
        {
            // Only null is checked; the code below still expects at least one enemy and at least
            // one entry in its deck_data.
            if (list == null)
            {
                return;
            }
            // The elements help image is loaded from a path read through ExternalTextController.
            SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(Texture_ElementsHelp,SingletonBehaviour<ExternalTextController>.Instance.GetText
                ("battledirection_label_elements_help_path"), null, ImageLoader.SaveDirectoryType.PERSISTENT);
            Battle.StoryBossEnemyList enemyData = list[0];
            // The HP label shows the current hp, while the bar set in SetHpBar shows it against
            // total_hp.
            Label_Enemy_HP.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("storyboss_label_enemy_hp"), enemyData.enemy_deck_data.hp);
             
            SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(Texture_Enemy, enemyData.enemy_user_data.boss_banner, null, ImageLoader.SaveDirectoryType.PERSISTENT);
            // The type icon comes from the first card of the enemy deck: 1, 2 and 3 map to ruby,
            // sapphire and emerald. Any other value leaves the sprite name unchanged.
            switch (enemyData.enemy_deck_data.deck_data[0].type)
            {
                case 1: // ruby
                    Sprite_Type.spriteName = "object_type_ruby";
                    break;

                case 2: // sapphire
                    Sprite_Type.spriteName = "object_type_sapphire";
                    break;

                case 3: // emerald
                    Sprite_Type.spriteName = "object_type_emerald";
                    break;

                default:
                    break;
            }
            SetHpBar();
        }
        #endregion
        #endregion

        #region TutorialBoss
        /// <summary>
        /// 酒場チュートリアル31の特殊用バトル開始リアクションボタン表示
        /// </summary>
        private void CheckTutorialBossStartPopup()
        {
            // The popup is shown only when CheckTutorial accepts the user's step and that step is
            // exactly 31.
            bool isTutorial = Battle.BattleManagerUnit.battleManager.CheckTutorial(Battle.BattleManagerUnit.battleManager.userEntity.tutorial);

            if (isTutorial && Battle.BattleManagerUnit.battleManager.userEntity.tutorial == 31)
            {
                Battle.BattleManagerUnit.battleManager.battleTutorialController.ShowBossStartTutorialPopup();
            }
        }

        /// <summary>
        /// 強制チュートリアル
        /// </summary>
        public void CheckTutorialBossStart()
        {
            // The web view opens for any step CheckTutorial accepts; step 31 also attaches the
            // boss start tutorial to Start_Button.
            bool isTutorial = Battle.BattleManagerUnit.battleManager.CheckTutorial(Battle.BattleManagerUnit.battleManager.userEntity.tutorial);

            if (isTutorial)
            {
                // The query carries the value stored under the dlap_uid PlayerPrefs key and the
                // platform ID.
                string url = string.Format("https://game.example/webview/page.php?tf=tutorial_battle&ns={0}&pfid={1}", PlayerPrefs.GetString("dlap_uid"), PlatformPlugin.GetPlatformID());
                PopupUtility.ShowWebViewPopup(url, true, null, null);

                if (Battle.BattleManagerUnit.battleManager.userEntity.tutorial == 31)
                {
                    Battle.BattleManagerUnit.battleManager.battleTutorialController.ShowBossStartTutorial
                        (Start_Button);
                }
            }
        }
        #endregion

        #region Button
        /// <summary>
        /// クエスト選択画面に戻る
        /// </summary>
        public void OnButtonBack()
        {
            //選択しているフェイズによって処理を振り分ける
            if (Battle.BattleManagerUnit.battleManager.nowBattleType == BattleConfig.NowBattleType.BOSS)
            {
                Dictionary<string, object> scenedata = new Dictionary<string, object>();
                // The empty dictionary made above is replaced here; the result may be null, which
                // the two checks below allow for.
                scenedata = Battle.BattleManagerUnit.battleManager.Controller.SceneParamSet;

                if (scenedata != null && scenedata.ContainsKey("chapter_id"))
                {
                    // The value is parsed from its string form, so a non-numeric entry throws a
                    // FormatException.
                    chapter_id = long.Parse(scenedata["chapter_id"].ToString());
                }

                if (scenedata != null && scenedata.ContainsKey("spot_id"))
                {
                    spot_id = long.Parse(scenedata["spot_id"].ToString());
                }

                Dictionary<string, object> param = new Dictionary<string, object>();

                // The story map receives back_from plus the chapter and spot to return to. Battle
                // types other than BOSS and GUERRILLBOSS make the method do nothing.
                param.Add("back_from", "StoryBoss");
                param.Add("chapter_id", chapter_id);
                param.Add("spot_id", spot_id);

                Battle.BattleManagerUnit.battleManager.Controller.GotoScene(SceneNameType.STORY_MAP, param, true, SceneTransition.FadeAnimationType.FADE_BLACK);
            }
            else if (Battle.BattleManagerUnit.battleManager.nowBattleType == BattleConfig.NowBattleType.GUERRILLBOSS)
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("type", "Training");

                // With no return scene in the response, the guerrilla boss goes back to the battle
                // scene with type Training.
                if (string.IsNullOrEmpty(Battle.BattleManagerUnit.battleManager.battleStoryBossResponseData.return_transit_scene))
                {
                    Battle.BattleManagerUnit.battleManager.Controller.GotoScene(SceneNameType.BATTLE, param, true, SceneTransition.FadeAnimationType.FADE_BLACK);
                }
                else
                {
                    SceneNameType goToScene = SceneNameUtility.GetSceneTypeByName(Battle.BattleManagerUnit.battleManager.battleStoryBossResponseData.return_transit_scene);

                    if (goToScene == SceneNameType.HOME)
                    {
                        // HOME receives null parameters unless the response gives a web view URL,
                        // in which case only initial_webview_url is passed.
                        param = null;

                        if (!string.IsNullOrEmpty(Battle.BattleManagerUnit.battleManager.battleStoryBossResponseData.return_webview_url))
                        {
                            param = new Dictionary<string, object>();
                            param.Add("initial_webview_url", Battle.BattleManagerUnit.battleManager.battleStoryBossResponseData.return_webview_url);
                        }
                    }
                    Battle.BattleManagerUnit.battleManager.Controller.GotoScene(goToScene, param, true, SceneTransition.FadeAnimationType.FADE_BLACK);

                }
            }
        }

        #endregion

        #region GoToNextScene
        /// <summary>
        /// バトルシーンに行くための処理
        /// </summary>
        public void GoToNextScene()
        {
            // Tutorial balloons are detached before the request is sent.
            Tutorial.TutorialBalloon.DetachAll();
            selfDeckIndex = Self_Deck.currentIndex;
            Dictionary<string, int?> sendDic;

            sendDic = GetBattleStartData();
            string url=string.Empty;
            // The API key differs by battle type; every type other than GUERRILLBOSS uses the boss
            // endpoint.
            if(Battle.BattleManagerUnit.battleManager.nowBattleType== BattleConfig.NowBattleType.GUERRILLBOSS)
            {
                url = "battle_guerrilla_play_api";
            }
            else
            {
                url = "battle_boss_play_api";
            }
            Battle.BattleManagerUnit.battleManager.SetRequestData(sendDic, url);
        }


        /// <summary>
        /// Start button: with enough BP the battle starts, otherwise the BP recovery popup opens,
        /// and a successful recovery checks again.
        /// </summary>
        public void CheckBattleStart()
        {
            // The battle's cost is checked against the player's stamina through BattleManagerUnit.
            int usePoint = battle_list.battle_cost;
            bool stamina = Battle.BattleManagerUnit.battleManager.CheckStamina(usePoint);
            if (stamina)
            {
                GoToNextScene();
            }
            else
            {
                OnTapStaminaButton();
            }
        }
        
         private void OnTapStaminaButton()
        {
            // After a successful recovery the callback reruns CheckBattleStart, which opens the
            // popup again if the points are still too few.
            BattlePointRecoveryPopupController popupController = BattlePointRecoveryPopupController.Create(null);
            Action successCallback = new Action(CheckBattleStart);
            popupController.DisplayPopup(itemList, crystalId, successCallback);
        }

        
        /// <summary>
        /// 送る用のデータを取得
        /// </summary>
        /// <returns>The battle start data.</returns>
        private Dictionary<string, int?> GetBattleStartData()
        {
            Dictionary<string, int?> Send = new Dictionary<string, int?>();
            // selfDeckIndex must be a valid index into user_deck_list; the enemy ids always come
            // from the first enemy.
            int self_deck_id = user_deck_list[selfDeckIndex].deck_id;
            int enemy_user_id = enemy_list[0].enemy_user_data.enemy_user_id;
            int enemy_deck_id = enemy_list[0].enemy_deck_data.enemy_deck_id;

            Send.Add("self_deck_id", self_deck_id);
            Send.Add("enemy_user_id", enemy_user_id);
            Send.Add("enemy_deck_id", enemy_deck_id);

            return Send;

        }
        #endregion
        #endregion
    }
}
