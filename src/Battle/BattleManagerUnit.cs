/*
 * Runs a battle scene through its phases. PreRequest turns the scene parameters into a phase,
 * fetches list data for the top screens, then calls ChangeBattlePhase. That method swaps the phase
 * prefab under the panel, shows or hides the menus, raises a static phase event and picks the BGM.
 * Battle play starts at SetRequestData, which loads the play prefab and calls BattlePlayApiBegin.
 * Every play response goes through StoreBattlePlayResponse into shared fields that are exposed as
 * internal members and through the static battleManager reference; card and reward images are
 * queued and downloaded before the animation runs.
 */
using UnityEngine;
using System.Collections.Generic;
using BattlePlay;
using DataHolder;
using StatusBar;
using BattleCommon;
using Tutorial;
using LitJson;

namespace Battle
{
	/// <summary>
	/// A single instance is expected: Awake publishes it in the static battleManager field, and
	/// callbacks such as the skip check in BattlePlayApiBegin read state back through that
	/// reference.
	/// </summary>
	public class BattleManagerUnit : AttachUnitBehaviour
	{
		/// <summary>
		/// Registers the instance, keeps it alive across scene loads and starts in the TOP phase.
		/// No prefab is built until ChangeBattlePhase is called.
		/// </summary>
		private void Awake()
		{
			base.Awake();
			// Cleared again in OnDestroy, so the static reference is non-null only while this
			// object exists.
			BattleManagerUnit.battleManager = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			this.currentPhase = BattleConfig.BattlePlayType.TOP;
		}

        /// <summary>
        /// Order matters. The phase is stored and its prefab rebuilt first, then nowBattleType and
        /// the menus are set and a static event is raised, and the BGM comes last. For BATTLE_PLAY,
        /// currentPhase is remapped after the prefab is built. For example, after a BOSS top
        /// screen, ChangeBattlePhase(BATTLE_PLAY) loads the BattleGameUnit prefab, but currentPhase
        /// becomes BOSS, so the BGM key is built from BOSS.
        /// </summary>
        public void ChangeBattlePhase(BattleConfig.BattlePlayType phase)
		{
			this.currentPhase = phase;
			this.CreatePrefab(this.currentPhase);
			// The status bar is pinned visible only on the TOP phase; OnDestroy unpins it.
			StatusBarUnit.statusBarUnit.SetAlwaysVisible(this.currentPhase == BattleConfig.BattlePlayType.TOP);
			switch (this.currentPhase)
			{
			case BattleConfig.BattlePlayType.TOP:
				this.nowBattleType = BattleConfig.NowBattleType.TOP;
				this.ActiveMenu();
                BattleManagerUnit.OnGirlsBattleTopStart();
				break;
			case BattleConfig.BattlePlayType.BOSS:
				this.nowBattleType = BattleConfig.NowBattleType.BOSS;
				this.ActiveMenu();
                BattleManagerUnit.OnStoryBossTopStart();
				break;
			case BattleConfig.BattlePlayType.GUERRILLBOSS:
				this.nowBattleType = BattleConfig.NowBattleType.GUERRILLBOSS;
				this.ActiveMenu();
                BattleManagerUnit.OnStoryBossTopStart();
				break;
			case BattleConfig.BattlePlayType.GIRLS:
				this.nowBattleType = BattleConfig.NowBattleType.GIRLS;
				this.ActiveMenu();
                BattleManagerUnit.OnGirlsBattleSelectStart();
				break;
			case BattleConfig.BattlePlayType.EVENT_RAIDBOSS:
				// Event raids skip a separate play request: the response JSON was stored by
				// GetBattleType from the scene's "response" parameter, and
				// EventRaidBattlePlayBegin does nothing when that JSON is null.
				this.InActiveMenu();
				this.nowBattleType = BattleConfig.NowBattleType.EVENT_RAIDBOSS;
                BattleManagerUnit.OnPlayStart();
				this.EventRaidBattlePlayBegin(this.battlePlayResponseJson);
				break;
			case BattleConfig.BattlePlayType.BATTLE_PLAY:
				this.InActiveMenu();
				// BATTLE_PLAY leaves nowBattleType untouched and maps currentPhase back to the
				// battle kind that led here. Any other kind, such as TOP, GIRLS or HISTORY, falls
				// back to GIRLS.
				if (this.nowBattleType == BattleConfig.NowBattleType.BOSS)
				{
					this.currentPhase = BattleConfig.BattlePlayType.BOSS;
				}
				else if (this.nowBattleType == BattleConfig.NowBattleType.GUERRILLBOSS)
				{
					this.currentPhase = BattleConfig.BattlePlayType.GUERRILLBOSS;
				}
				else if (this.nowBattleType == BattleConfig.NowBattleType.EVENT_RAIDBOSS)
				{
					this.currentPhase = BattleConfig.BattlePlayType.EVENT_RAIDBOSS;
				}
				else
				{
					this.currentPhase = BattleConfig.BattlePlayType.GIRLS;
				}
                BattleManagerUnit.OnPlayStart();
				break;
			// BATTLE_RESULT keeps the nowBattleType parsed from the scene's "battleType"
			// parameter, while GIRLS_BATTLE_RESULT overwrites it with GIRLS_RESULT.
			case BattleConfig.BattlePlayType.BATTLE_RESULT:
				this.InActiveMenu();
                BattleManagerUnit.OnBattleResultStart();
				break;
			case BattleConfig.BattlePlayType.GIRLS_BATTLE_RESULT:
				this.InActiveMenu();
				this.nowBattleType = BattleConfig.NowBattleType.GIRLS_RESULT;
                BattleManagerUnit.OnBattleResultStart();
				break;
			case BattleConfig.BattlePlayType.EVENT_RESULT:
				this.InActiveMenu();
                BattleManagerUnit.OnEventResultStart();
				break;
			// The history phase raises no phase event; it only shows the menus.
			case BattleConfig.BattlePlayType.BATTLE_HISTORY:
				this.nowBattleType = BattleConfig.NowBattleType.HISTORY;
				this.ActiveMenu();
				break;
			default:
				this.nowBattleType = BattleConfig.NowBattleType.TOP;
				this.ActiveMenu();
                BattleManagerUnit.OnGirlsBattleTopStart();
				break;
			}
			// Uses currentPhase after the switch, so play phases get the remapped battle kind's
			// music.
			this.SetBattleBGM(this.currentPhase);
		}

		/// <summary>
		/// Destroys every child of parentObject, unloads unused assets, chooses a prefab path by
		/// phase, then loads and attaches it. Unity defers Destroy to the end of the frame, so the
		/// old and new phase objects exist together for the rest of this frame.
		/// </summary>
		private void CreatePrefab(BattleConfig.BattlePlayType phase)
		{
			foreach (Transform child in this.parentObject.transform)
			{
				UnityEngine.Object.Destroy(child.gameObject);
			}
			// Unity runs this unload asynchronously; assets still referenced by the outgoing
			// children may not be freed until they are actually destroyed.
			Resources.UnloadUnusedAssets();
            string path;
			switch (phase)
			{
			case BattleConfig.BattlePlayType.TOP:
				path = "PhasePrefabs/GirlsBattleTopUnit";
				break;
			case BattleConfig.BattlePlayType.BOSS:
				path = "PhasePrefabs/StoryBossTopUnit";
				break;
			case BattleConfig.BattlePlayType.GUERRILLBOSS:
				path = "PhasePrefabs/StoryBossTopUnit";
				break;
			case BattleConfig.BattlePlayType.GIRLS:
				path = "PhasePrefabs/GirlsBattleSelectUnit";
				break;
			case BattleConfig.BattlePlayType.EVENT_RAIDBOSS:
				// Both play phases load the same BattleGameUnit prefab and evict the same two
				// battle atlases from the InstatiateController cache first. The three result
				// phases evict the direction atlases instead.
				InstatiateController.Instance.ClearAtlasCacheByName("battle_atlas");
				InstatiateController.Instance.ClearAtlasCacheByName("battle_effect_atlas");
				path = "PhasePrefabs/BattleGameUnit";
				break;
			case BattleConfig.BattlePlayType.BATTLE_PLAY:
				InstatiateController.Instance.ClearAtlasCacheByName("battle_atlas");
				InstatiateController.Instance.ClearAtlasCacheByName("battle_effect_atlas");
				path = "PhasePrefabs/BattleGameUnit";
				break;
			case BattleConfig.BattlePlayType.BATTLE_RESULT:
				InstatiateController.Instance.ClearAtlasCacheByName("prebattle_direction_atlas");
				InstatiateController.Instance.ClearAtlasCacheByName("battle_direction_atlas");
				path = "PhasePrefabs/BattleResultUnit";
				break;
			case BattleConfig.BattlePlayType.GIRLS_BATTLE_RESULT:
				InstatiateController.Instance.ClearAtlasCacheByName("prebattle_direction_atlas");
				InstatiateController.Instance.ClearAtlasCacheByName("battle_direction_atlas");
				path = "PhasePrefabs/GirlsBattleResultUnit";
				break;
			case BattleConfig.BattlePlayType.EVENT_RESULT:
				InstatiateController.Instance.ClearAtlasCacheByName("prebattle_direction_atlas");
				InstatiateController.Instance.ClearAtlasCacheByName("battle_direction_atlas");
				path = "PhasePrefabs/EventRaidBossResultUnit";
				break;
			case BattleConfig.BattlePlayType.BATTLE_HISTORY:
				path = "PhasePrefabs/BattleHistoryUnit";
				break;
			default:
				path = "PhasePrefabs/GirlsBattleTopUnit";
				break;
			}
			if (path == null)
			{
				return;
			}
			GameObject original = (GameObject)Resources.Load(path);
			// NGUITools.AddChild instantiates the loaded prefab as a child of parentObject.
			NGUITools.AddChild(this.parentObject, original);
		}

		public void InActiveMenu()
		{
			base.controller.mainMenu.SetVisible(false);
            base.controller.statusBar.SetVisible(false);
		}

		public void ActiveMenu()
		{
            base.controller.mainMenu.SetVisible(true);
            base.controller.statusBar.SetVisible(true);
		}

		public void GoToMyPage()
		{
			Controller.GotoScene(SceneNameType.HOME, null, true, SceneTransition.FadeAnimationType.FADE_BLACK);
		}

		/// <summary>
		/// Maps Controller.SceneParamSet["type"] to a phase. A null parameter set, a missing key or
		/// an unknown name all give TOP. Some branches also set fields. Example:
		/// {"type":"Result","battleType":"BOSS","response":json} sets nowBattleType to BOSS, stores
		/// the response and returns BATTLE_RESULT.
		/// </summary>
		private BattleConfig.BattlePlayType GetBattleType()
		{
			BattleConfig.BattlePlayType result = BattleConfig.BattlePlayType.TOP;
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary = Controller.SceneParamSet;
			if (dictionary != null && dictionary.ContainsKey("type"))
			{
				string type = dictionary["type"].ToString();
				switch (type)
				{
				case "StoryBoss":
					result = BattleConfig.BattlePlayType.BOSS;
					break;
				case "GuerrillaBoss":
					result = BattleConfig.BattlePlayType.GUERRILLBOSS;
					break;
				case "GirlsBattle":
					result = BattleConfig.BattlePlayType.TOP;
					break;
				case "EventRaid":
					// EventRaid sets nowBattleType here because ChangeBattlePhase's EVENT_RAIDBOSS
					// branch reads battlePlayResponseJson, eventEnemyType and raidId, all filled
					// in this case.
					this.nowBattleType = BattleConfig.NowBattleType.EVENT_RAIDBOSS;
					result = BattleConfig.BattlePlayType.EVENT_RAIDBOSS;
					if (dictionary.ContainsKey("response"))
					{
						this.battlePlayResponseJson = (dictionary["response"] as JsonData);
					}
					// Reset first, so a missing "enemyType" gives 0 rather than whatever an
					// earlier call left.
					this.eventEnemyType = 0;
					if (dictionary.ContainsKey("enemyType"))
					{
						// This is an unboxing cast, so the parameter must be stored as a boxed
						// int; a long or string value throws InvalidCastException.
						this.eventEnemyType = (int)dictionary["enemyType"];
					}
					if (dictionary.ContainsKey("raid_id"))
					{
						// Going through ToString lets the value arrive as either a number or a
						// numeric string; long.Parse throws FormatException on anything else.
						this.raidId = long.Parse(dictionary["raid_id"].ToString());
					}
					break;
				case "Result":
					if (dictionary.ContainsKey("battleType"))
					{
						// Enum.Parse matches by member name, case-sensitively, and throws
						// ArgumentException for a name not in NowBattleType.
						this.nowBattleType = (BattleConfig.NowBattleType)System.Enum.Parse(typeof(BattleConfig.NowBattleType), dictionary["battleType"].ToString());
					}
					if (dictionary.ContainsKey("response"))
					{
						this.StoreBattlePlayResponse(dictionary["response"] as JsonData);
					}
					result = BattleConfig.BattlePlayType.BATTLE_RESULT;
					break;
				case "GirlsResult":
					if (dictionary.ContainsKey("battleType"))
					{
						this.nowBattleType = (BattleConfig.NowBattleType)System.Enum.Parse(typeof(BattleConfig.NowBattleType), dictionary["battleType"].ToString());
					}
					if (dictionary.ContainsKey("response"))
					{
						this.StoreBattlePlayResponse(dictionary["response"] as JsonData);
					}
					result = BattleConfig.BattlePlayType.GIRLS_BATTLE_RESULT;
					break;
				case "EventResult":
					if (dictionary.ContainsKey("battleType"))
					{
						this.nowBattleType = (BattleConfig.NowBattleType)System.Enum.Parse(typeof(BattleConfig.NowBattleType), dictionary["battleType"].ToString());
					}
					if (dictionary.ContainsKey("response"))
					{
						this.StoreBattlePlayResponse(dictionary["response"] as JsonData);
					}
					if (dictionary.ContainsKey("raid_id"))
					{
						this.raidId = long.Parse(dictionary["raid_id"].ToString());
					}
					result = BattleConfig.BattlePlayType.EVENT_RESULT;
					break;
				default:
					result = BattleConfig.BattlePlayType.TOP;
					break;
				}
			}
			return result;
		}

		/// <summary>
		/// Copies up to four id parameters into a fresh dictionary, converting each to long via
		/// ToString and long.Parse. Absent keys are skipped, and a null parameter set yields an
		/// empty dictionary. Example: {"chapter_id":"3","spot_id":7} gives
		/// {"chapter_id":3L,"spot_id":7L}.
		/// </summary>
		private Dictionary<string, object> GetSceneParam()
		{
			Dictionary<string, object> paramSet = new Dictionary<string, object>();
			paramSet = Controller.SceneParamSet;
			Dictionary<string, object> sceneParam = new Dictionary<string, object>();
			if (paramSet != null && paramSet.ContainsKey("boss_battle_id"))
			{
				long bossBattleId = long.Parse(paramSet["boss_battle_id"].ToString());
				sceneParam.Add("boss_battle_id", bossBattleId);
			}
			if (paramSet != null && paramSet.ContainsKey("boss_strength_id"))
			{
				long bossStrengthId = long.Parse(paramSet["boss_strength_id"].ToString());
				sceneParam.Add("boss_strength_id", bossStrengthId);
			}
			if (paramSet != null && paramSet.ContainsKey("chapter_id"))
			{
				long chapterId = long.Parse(paramSet["chapter_id"].ToString());
				sceneParam.Add("chapter_id", chapterId);
			}
			if (paramSet != null && paramSet.ContainsKey("spot_id"))
			{
				long spotId = long.Parse(paramSet["spot_id"].ToString());
				sceneParam.Add("spot_id", spotId);
			}
			return sceneParam;
		}

		/// <summary>
		/// Entry point for the scene's data load. Boss and guerrilla boss send a list API with ids
		/// taken from the scene parameters. Event and result types switch phase at once with no
		/// request, because apiName stays empty. Every other type, including TOP, sends the girls
		/// list API with null request data.
		/// </summary>
		public override void PreRequest(ApiRequest request)
		{
			this.apiRequest = request;
			string apiName = string.Empty;
			BattleTopRequestData battleTopRequestData = null;
			BattleConfig.BattlePlayType battleType = this.GetBattleType();
			switch (battleType)
			{
			case BattleConfig.BattlePlayType.BOSS:
				{
					apiName = "battle_boss_list_api";
					Dictionary<string, object> sceneParam = this.GetSceneParam();
					battleTopRequestData = new BattleTopRequestData(sceneParam);
					break;
				}
			case BattleConfig.BattlePlayType.GUERRILLBOSS:
				{
					apiName = "battle_guerrilla_list_api";
					Dictionary<string, object> sceneParam = this.GetSceneParam();
					battleTopRequestData = new BattleTopRequestData(sceneParam);
					break;
				}
			case BattleConfig.BattlePlayType.EVENT_RAIDBOSS:
			case BattleConfig.BattlePlayType.BATTLE_RESULT:
			case BattleConfig.BattlePlayType.GIRLS_BATTLE_RESULT:
			case BattleConfig.BattlePlayType.EVENT_RESULT:
				// GetBattleType has already stored any response JSON these phases need, so the
				// phase can start without a network call.
				this.ChangeBattlePhase(battleType);
				break;
			default:
				apiName = "battle_girls_list_api";
				break;
			}
			if (string.IsNullOrEmpty(apiName))
			{
				return;
			}
            // The callback captures battleType from this call, so it deserializes into the
            // matching response type even if state changes before the response arrives.
            AddPreRequest(this.apiRequest, apiName, battleTopRequestData, delegate(ApiRequest.Response response)
			{
				if (battleType == BattleConfig.BattlePlayType.BOSS)
				{
					// Boss and guerrilla boss share BattleStoryBossTopResponseData; all other
					// types use BattleTopResponseData. On a null result the callback returns
					// without changing phase.
					this.battleStoryBossResponseData = JsonMapper.ToObject<BattleStoryBossTopResponseData>(response.data.ToJson());
					if (this.battleStoryBossResponseData == null)
					{
						return;
					}
				}
				else if (battleType == BattleConfig.BattlePlayType.GUERRILLBOSS)
				{
					this.battleStoryBossResponseData = JsonMapper.ToObject<BattleStoryBossTopResponseData>(response.data.ToJson());
					if (this.battleStoryBossResponseData == null)
					{
						return;
					}
				}
				else
				{
					this.battleTopResponseData = JsonMapper.ToObject<BattleTopResponseData>(response.data.ToJson());
					if (this.battleTopResponseData == null)
					{
						return;
					}
				}
				// User and menu entities are refreshed and the BattleCommonUnit static is set
				// before ChangeBattlePhase builds the new phase prefab.
				this.userEntity = GlobalData.Instance.apiCommon.GetUserData();
				this.menuEntity = GlobalData.Instance.apiCommon.GetMenuData();
				// GetComponent returns null when no BattleCommonUnit sits on this GameObject, and
				// that null is stored as is.
				BattleCommon.BattleCommonUnit.battleCommonUnit = base.GetComponent<BattleCommonUnit>();
				this.ChangeBattlePhase(battleType);
			});
		}

		/// <summary>
		/// Clears the parsed response, sends the play request, and in the callback stores both the
		/// raw JSON and the parsed data. A failed turn check stops guerrilla and event raid battles
		/// with a popup. Otherwise images are predownloaded and then either the animation plays or
		/// a girls battle skips straight on.
		/// </summary>
		public void BattlePlayApiBegin(BattlePlayRequestData battlePlayRequestData)
		{
			this.battlePlayResponseData = new BattlePlay.BattlePlayResponseData();
            DoRequest(BattlePlayRequestData.API_NAME, battlePlayRequestData, delegate(ApiRequest.Response response)
			{
				this.battlePlayResponseJson = response.data;
				this.StoreBattlePlayResponse(response.data);
				// Treated as passed unless turm_check is present and reports false.
				bool flag = true;
				if (this.battlePlayResponseData.turm_check != null)
				{
					flag = this.battlePlayResponseData.turm_check.turm_result;
				}
				// For other battle kinds a failed turn check is ignored and play continues.
				if (!flag && (this.nowBattleType == BattleConfig.NowBattleType.GUERRILLBOSS || this.nowBattleType == BattleConfig.NowBattleType.EVENT_RAIDBOSS))
				{
					string message = string.Empty;
					if (!string.IsNullOrEmpty(this.battlePlayResponseData.turm_check.err_string))
					{
						message = this.battlePlayResponseData.turm_check.err_string;
					}
					PopupUtility.ShowOKOnlyMessagePopup(ExternalTextController.Instance.GetText("battle_boss_label_limit_title"), message, delegate(ScriptPopupButton popupButton)
					{
						// The "Training" type parameter is passed whichever scene is chosen below.
						Dictionary<string, object> sceneParam = new Dictionary<string, object>
						{
							{
								"type",
								"Training"
							}
						};
						// A null or empty return_transit_scene sends the player back into the
						// battle scene; otherwise the named scene is resolved through
						// SceneNameUtility.
						if (string.IsNullOrEmpty(this.battlePlayResponseData.return_transit_scene))
						{
							Controller.GotoScene(SceneNameType.BATTLE, sceneParam, true, SceneTransition.FadeAnimationType.FADE_BLACK);
						}
						else
						{
							SceneNameType sceneTypeByName = SceneNameUtility.GetSceneTypeByName(this.battlePlayResponseData.return_transit_scene);
							Controller.GotoScene(sceneTypeByName, sceneParam, true, SceneTransition.FadeAnimationType.FADE_BLACK);
						}
					}, true);
				}
				else
				{
					List<ImageLoader.ImageDownloadeList> list = this.SetImageData(this.battlePlayResponseData, this.battleOptions);
					ImageLoader.Instance.AddPreMultiDownloadCardList(list);
					this.StartPreDownloadImage(delegate
					{
						// PlayerPrefs.GetString returns an empty string for a missing key, so the
						// first run stores "false" before the real read below.
						if (PlayerPrefs.GetString("battle_skip").Equals(string.Empty))
						{
							PlayerPrefs.SetString("battle_skip", "false");
						}
						string @string = PlayerPrefs.GetString("battle_skip");
						// Skipping applies only to GIRLS battles with the preference set to
						// exactly "true".
						if (@string == "true" && BattleManagerUnit.battleManager.nowBattleType == BattleConfig.NowBattleType.GIRLS)
						{
							BattleGameUnit.battleGame.GoToNextScene();
						}
						else
						{
							base.controller.sceneTransition.ForceHideNowLoadingView();
							// Sets the phase directly rather than through ChangeBattlePhase, so
							// the play prefab stays in place. The BGM is then looked up with the
							// BATTLE_PLAY phase itself, not the remapped battle kind.
							this.currentPhase = BattleConfig.BattlePlayType.BATTLE_PLAY;
							this.SetBattleBGM(this.currentPhase);
							BattleGameUnit.battleGame.DisplayAnimation(this.battlePlayResponseData);
						}
					}, true);
				}
			});
		}

		/// <summary>
		/// Same flow as the success path of BattlePlayApiBegin, but it uses already received JSON,
		/// with no request, turn check or skip preference.
		/// </summary>
		public void EventRaidBattlePlayBegin(JsonData responseData)
		{
			if (responseData == null)
			{
				return;
			}
			this.battlePlayResponseJson = responseData;
			this.StoreBattlePlayResponse(responseData);
			List<ImageLoader.ImageDownloadeList> list = this.SetImageData(this.battlePlayResponseData, this.battleOptions);
			ImageLoader.Instance.AddPreMultiDownloadCardList(list);
			this.StartPreDownloadImage(delegate
			{
				base.controller.sceneTransition.ForceHideNowLoadingView();
				this.currentPhase = BattleConfig.BattlePlayType.BATTLE_PLAY;
				this.SetBattleBGM(this.currentPhase);
				BattleGameUnit.battleGame.DisplayAnimation(this.battlePlayResponseData);
			}, true);
		}

		/// <summary>
		/// Sends the same play API, stores the response and raises OnEventResultStart directly. It
		/// does not go through ChangeBattlePhase, so neither the prefab nor the BGM changes.
		/// </summary>
		public void EventRaidResultApiBegin(BattlePlayRequestData battlePlayRequestData)
		{
			this.battlePlayResponseData = new BattlePlay.BattlePlayResponseData();
            DoRequest(BattlePlayRequestData.API_NAME, battlePlayRequestData, delegate(ApiRequest.Response response)
			{
				this.battlePlayResponseJson = response.data;
				this.StoreBattlePlayResponse(response.data);
                BattleManagerUnit.OnEventResultStart();
			});
		}

		/// <summary>
		/// A null response leaves every field unchanged, the entities included. The card holder and
		/// battle options are rebuilt only when "card_detail_list" is present; otherwise they keep
		/// their earlier values. battleOptions becomes an empty dictionary when "battle_options" is
		/// absent or null.
		/// </summary>
		private void StoreBattlePlayResponse(JsonData responseData)
		{
			if (responseData == null)
			{
				return;
			}
			this.battlePlayResponseData = this.TryGetJsonToObject<BattlePlay.BattlePlayResponseData>(responseData);
			if (APICommon.JsonCheck(responseData, "card_detail_list"))
			{
				this.cardDataHolder = new CardDataHolder();
				this.cardDataHolder.InitWithJson(responseData["card_detail_list"]);
				if (APICommon.JsonCheck(responseData["card_detail_list"], "battle_options"))
				{
					if (responseData["card_detail_list"]["battle_options"] != null)
					{
						this.battleOptions = JsonMapper.ToObject<Dictionary<string, BattleOptions>>(responseData["card_detail_list"]["battle_options"].ToJson());
					}
					else
					{
						this.battleOptions = new Dictionary<string, BattleOptions>();
					}
				}
				else
				{
					this.battleOptions = new Dictionary<string, BattleOptions>();
				}
				if (APICommon.JsonCheck(responseData["card_detail_list"], "accessory_list") && responseData["card_detail_list"]["accessory_list"] != null)
				{
					this.cardDataHolder.SetAccessoryListJson(responseData["card_detail_list"]["accessory_list"]);
				}
			}
			this.userEntity = GlobalData.Instance.apiCommon.GetUserData();
			this.menuEntity = GlobalData.Instance.apiCommon.GetMenuData();
		}

		/// <summary>
		/// Builds the image download list from the first turn content of the first phase of the
		/// first battle. Each non-zero self card adds four images and each non-zero enemy card
		/// three, with no THUMB_TALL. Example: self deck ids [101, 0, 205] add 8 entries. A null
		/// response gives an empty list.
		/// </summary>
		private List<ImageLoader.ImageDownloadeList> SetImageData(BattlePlay.BattlePlayResponseData battlePlayResponseData, Dictionary<string, BattleOptions> battleOptions)
		{
			List<ImageLoader.ImageDownloadeList> imageList = new List<ImageLoader.ImageDownloadeList>();
			if (battlePlayResponseData != null)
			{
				if (battlePlayResponseData.battle_info != null && battlePlayResponseData.battle_info[0].phase_content[0] != null && battlePlayResponseData.battle_info[0].phase_content[0].turn_content != null)
				{
					if (battlePlayResponseData.battle_info[0].phase_content[0].turn_content.self_deck_thumbnail_info != null)
					{
						DeckThumbnailInfo selfDeck = battlePlayResponseData.battle_info[0].phase_content[0].turn_content.self_deck_thumbnail_info;
						for (int i = 0; i < selfDeck.deck_info.Count; i++)
						{
							if (selfDeck.deck_info[i].card_id != 0)
							{
								imageList.Add(new ImageLoader.ImageDownloadeList(selfDeck.deck_info[i].card_id.ToString(), ImageLoader.CardImageType.THUMB_SQUARE));
								imageList.Add(new ImageLoader.ImageDownloadeList(selfDeck.deck_info[i].card_id.ToString(), ImageLoader.CardImageType.CUTIN_BUSTUP));
								imageList.Add(new ImageLoader.ImageDownloadeList(selfDeck.deck_info[i].card_id.ToString(), ImageLoader.CardImageType.CUTIN_FACE));
								imageList.Add(new ImageLoader.ImageDownloadeList(selfDeck.deck_info[i].card_id.ToString(), ImageLoader.CardImageType.THUMB_TALL));
							}
						}
					}
					if (battlePlayResponseData.battle_info[0].phase_content[0].turn_content.enemy_deck_thumbnail_info != null)
					{
						DeckThumbnailInfo enemyDeck = battlePlayResponseData.battle_info[0].phase_content[0].turn_content.enemy_deck_thumbnail_info;
						for (int j = 0; j < enemyDeck.deck_info.Count; j++)
						{
							if (enemyDeck.deck_info[j].card_id != 0)
							{
								imageList.Add(new ImageLoader.ImageDownloadeList(enemyDeck.deck_info[j].card_id.ToString(), ImageLoader.CardImageType.THUMB_SQUARE));
								imageList.Add(new ImageLoader.ImageDownloadeList(enemyDeck.deck_info[j].card_id.ToString(), ImageLoader.CardImageType.CUTIN_BUSTUP));
								imageList.Add(new ImageLoader.ImageDownloadeList(enemyDeck.deck_info[j].card_id.ToString(), ImageLoader.CardImageType.CUTIN_FACE));
							}
						}
					}
				}
				List<GetRewordList> rewardList;
				// Reward images are skipped for history replays. Each reward card adds a square
				// thumbnail, and also a large image when its battle option, keyed by collect_id as
				// a string, is marked new.
				if (this.nowBattleType != BattleConfig.NowBattleType.HISTORY)
				{
					if (battlePlayResponseData.result_display_info != null && battlePlayResponseData.result_display_info.get_reward_list != null)
					{
						rewardList = battlePlayResponseData.result_display_info.get_reward_list;
						for (int k = 0; k < rewardList.Count; k++)
						{
							if (rewardList[k].item_type == "card")
							{
								imageList.Add(new ImageLoader.ImageDownloadeList(rewardList[k].card_id.ToString(), ImageLoader.CardImageType.THUMB_SQUARE));
								if (battleOptions != null && battleOptions.Count > 0)
								{
									if (battleOptions[rewardList[k].collect_id.ToString()].is_new_mark)
									{
										imageList.Add(new ImageLoader.ImageDownloadeList(rewardList[k].card_id.ToString(), ImageLoader.CardImageType.CARD_LARGE));
									}
								}
							}
						}
					}
				}
			}
			return imageList;
		}

		/// <summary>
		/// Builds the request, switches to the play phase so the play prefab and its BGM are in
		/// place, then sends the request. The response callback later calls into
		/// BattleGameUnit.battleGame.
		/// </summary>
		public void SetRequestData(Dictionary<string, int?> data, string ApiName)
		{
			this.battlePlayRequestData = new BattlePlayRequestData(data, ApiName);
			this.ChangeBattlePhase(BattleConfig.BattlePlayType.BATTLE_PLAY);
			this.BattlePlayApiBegin(this.battlePlayRequestData);
		}

		/// <summary>
		/// Stores and returns whether current BP covers the cost. Example: BP 3 with cost 3 gives
		/// true; BP 2 gives false.
		/// </summary>
		public bool CheckStamina(int battleCost)
		{
			int currentBp = StatusBarUnit.statusBarUnit.GetCurrentBp();
			if (currentBp >= battleCost)
			{
				this.checkBattleStaminaFlag = true;
			}
			else
			{
				this.checkBattleStaminaFlag = false;
			}
			return this.checkBattleStaminaFlag;
		}

		/// <summary>
		/// Returns true only for the four listed step values and false for every other.
		/// </summary>
		public bool CheckTutorial(int step)
		{
			bool result = false;
			switch (step)
			{
			case 31:
			case 41:
			case 111:
			case 121:
				result = true;
				break;
			default:
				result = false;
				break;
			}
			return result;
		}

		/// <summary>
		/// The battle play name is set from nowBattleType and eventEnemyType before the BGM key is
		/// built and the track is set.
		/// </summary>
		public void SetBattleBGM(BattleConfig.BattlePlayType currentPhase)
		{
			BattleConfig.BattleNameUtility.SetBattlePlayName(this.nowBattleType, this.eventEnemyType);
			string nextBgmName = string.Empty;
			nextBgmName = this.GetBattleBgm(currentPhase);
			Sound.SceneSoundManager.instance.SetBGM(nextBgmName, 1f);
		}

		/// <summary>
		/// Looks up BGM with three fallbacks. First it tries "&lt;battle scene&gt;/&lt;phase
		/// scene&gt;/&lt;type&gt;&lt;subtype&gt;", then "&lt;battle scene&gt;/&lt;phase
		/// scene&gt;/Default", then the home scene key. Because GetBGMName appends ".mp3", a result
		/// of exactly ".mp3" means the lookup text was empty and the next key is tried. If all
		/// three are empty, ".mp3" itself is returned.
		/// </summary>
		private string GetBattleBgm(BattleConfig.BattlePlayType playType)
		{
			string bgmKey = string.Empty;
			string bgmName = string.Empty;
			bgmKey = string.Concat(new string[]
			{
				SceneNameUtility.GetSceneNameByType(SceneNameType.BATTLE),
				"/",
				BattleConfig.BattleNameUtility.GetBattleSceneName(playType),
				"/",
				BattleConfig.BattleNameUtility.GetBattleTypeName(playType),
				BattleConfig.BattleNameUtility.GetBattleSubTypeName(playType)
			});
			bgmName = this.GetBGMName(bgmKey);
			if (".mp3".Equals(bgmName))
			{
				bgmKey = string.Concat(new string[]
				{
					SceneNameUtility.GetSceneNameByType(SceneNameType.BATTLE),
					"/",
					BattleConfig.BattleNameUtility.GetBattleSceneName(playType),
					"/",
					"Default"
				});
				bgmName = this.GetBGMName(bgmKey);
				if (".mp3".Equals(bgmName))
				{
					bgmKey = SceneNameUtility.GetSceneNameByType(SceneNameType.HOME);
					bgmName = this.GetBGMName(bgmKey);
				}
			}
			return bgmName;
		}

		private string GetBGMName(string sceneType)
		{
			// Concatenating a null text with ".mp3" also yields ".mp3", so a missing entry is
			// handled the same way as an empty one.
			return SceneSoundTextController.Instance.GetBgmText(sceneType) + ".mp3";
		}

		/// <summary>
		/// Static events, so subscriptions outlive any single instance. They are raised from
		/// ChangeBattlePhase and EventRaidResultApiBegin.
		/// </summary>
		public static event BattleManagerUnit.EventHandler OnBattleTopStart;
        public static event BattleManagerUnit.EventHandler OnGirlsBattleTopStart;
        public static event BattleManagerUnit.EventHandler OnGirlsBattleSelectStart;
        public static event BattleManagerUnit.EventHandler OnTrainingStart;
        public static event BattleManagerUnit.EventHandler OnStoryBossTopStart;
        public static event BattleManagerUnit.EventHandler OnPlayStart;
        public static event BattleManagerUnit.EventHandler OnBattleResultStart;
        public static event BattleManagerUnit.EventHandler OnEventResultStart;
        public static event BattleManagerUnit.EventHandler OnGlobalValueChanged;

		public override void OnExclusion()
		{
			base.OnExclusion();
			base.OffExclusion();
		}

		/// <summary>
		/// Clears the static reference and undoes the always-visible status bar that the TOP phase
		/// may have set.
		/// </summary>
		private void OnDestroy()
		{
			BattleManagerUnit.battleManager = null;
			StatusBarUnit.statusBarUnit.SetAlwaysVisible(false);
		}

		public delegate void EventHandler();
		private const string PARENT_PATH = "Panel";
		[SerializeField, Header("Panel")]
		private GameObject parentObject;
		public static BattleManagerUnit battleManager;
		/// <summary>
		/// The battle kind, which persists across phases. Top and select phases set it,
		/// GetBattleType sets it from scene parameters, and BATTLE_PLAY reads it to choose the
		/// remapped phase.
		/// </summary>
		internal BattleConfig.NowBattleType nowBattleType;
		private BattleConfig.BattlePlayType currentPhase;
		internal bool FriendUseFlag;
		public static BattleCommonUnit battleCommon;
		internal DataHolder.UserEntity userEntity = new DataHolder.UserEntity();
		internal DataHolder.MenuEntity menuEntity = new DataHolder.MenuEntity();
		public Tutorial.BattleTutorialController battleTutorialController;
		private bool checkBattleStaminaFlag;
		private bool ComfirmFlag;
		/// <summary>
		/// Replaced only when a stored response contains "card_detail_list".
		/// </summary>
		internal CardDataHolder cardDataHolder;
		private ApiRequest apiRequest;
		/// <summary>
		/// Keyed by collect_id as a string; SetImageData reads is_new_mark from it for reward
		/// cards.
		/// </summary>
		internal Dictionary<string, BattleOptions> battleOptions;
		private BattlePlayRequestData battlePlayRequestData;
		internal BattleTopResponseData battleTopResponseData;
		internal BattleStoryBossTopResponseData battleStoryBossResponseData;
		/// <summary>
		/// Reset to an empty object before each play request and overwritten when a response is
		/// stored.
		/// </summary>
		internal BattlePlay.BattlePlayResponseData battlePlayResponseData;
		/// <summary>
		/// Passed to the battle play name with nowBattleType in SetBattleBGM; set only for event
		/// raids and reset to 0 on each EventRaid parse.
		/// </summary>
		private int eventEnemyType;
		/// <summary>
		/// Raw play JSON, kept alongside the parsed form; the event raid phase starts play from it.
		/// </summary>
		internal JsonData battlePlayResponseJson;
		public long raidId;
	}
}
