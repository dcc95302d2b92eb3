/*
 * Runs the card power-up page: it picks experience, evolution or limit-over mode from a scene
 * parameter, queues the matching card-list request, and loads the response into the
 * CardPowerUpShareData singleton that every panel controller reads. After SetResponseData fills
 * the shared holders, Init shows the title, chooses the next panel type and initializes the
 * card-list panel. Moving from the list to a power-up panel goes through OnMovePowerUpPanel, and
 * moving back goes through OnBackPanel, with currentPanelType recording which one is showing. When
 * a panel reports completion, ReloadCardData waits for an effect object to appear and then vanish,
 * requests the card list again and restores the selected card. A static reference lets the list
 * panel call RequestLimitOverSelect.
 */
using DataHolder;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CardDetail;
namespace CardPowerUp
{
  public class CardPowerUpPageUnit : AttachUnitBehaviour
  {
    /// <summary>
    /// Key looked up in Controller.SceneParamSet; its value is compared with the three mode names
    /// below, which the list panel also compares as string literals.
    /// </summary>
    private const string KEY_NAME = "mode";
    private const string MODE_NAME_EXPERIENCE = "Experience";
    private const string MODE_NAME_EVOLUTION = "Evolution";
    private const string MODE_NAME_LIMITOVER = "LimitOver";

    /// <summary>
    /// Kept when no mode parameter is given or the value matches none of the three names.
    /// </summary>
    private CardTopAPISceneType type = CardTopAPISceneType.CARD_EXPERIENCE;

    /// <summary>
    /// ページにメモリ上から接続する目的
    /// </summary>
    internal static CardPowerUpPageUnit cardPowerUpPageUnit;

    /// <summary>
    /// カードの詳細情報表示
    /// </summary>
    CardDetailUnit cardDetailUnit;

    /// <summary>
    /// Set by Init from the mode; OnMovePowerUpPanel opens the panel of this type and then copies
    /// it into currentPanelType.
    /// </summary>
    private CardPowerUpPanelType nextPanelType;
    /// <summary>
    /// baseCardList while the card list is showing; OnBackPanel branches on this value.
    /// </summary>
    private CardPowerUpPanelType currentPanelType;

    /// <summary>
    /// パネルコントローラ
    /// </summary>
    public CardPowerUpPanelController cardPowerUpPanelController;
    public BaseCardListPanelController baseCardListPanelController;
    public CardExperiencePanelController cardExperiencePanelController;
    public CardEvolutionPanelController cardEvolutionPanelController;
    public CardLimitOverPanelController cardLimitOverPanelController;
    public UIPanel panel;

    [SerializeField]
    private UIButton backButton;
    [SerializeField]
    private UIButton rechoiceButton;
    [SerializeField]
    private UISprite titleExperience;
    [SerializeField]
    private UISprite titleEvolution;
    [SerializeField]
    private UISprite titleLimitOver;

    /// <summary>
    /// メインメニュー上でのAPIリクエスト用の入れ物
    /// </summary>
    private ApiRequest apiRequest;
    /// <summary>
    /// Stays null when no mode parameter arrives; Init then falls back to "Experience" and writes
    /// that name back here.
    /// </summary>
    private string modeName;

    private void Awake()
    {
      // Set in Awake so that it is in place before the list panel's tap handlers can use it;
      // OnDestroy clears it again.
      cardPowerUpPageUnit = this; // ページユニット用インスタンス生成

      // Keeps this page object alive across scene loads.
      DontDestroyOnLoad(this.gameObject);
    }

    private void Start()
    {
      currentPanelType = CardPowerUpPanelType.baseCardList;

      // 強化可能カード一覧パネル側の"移動する"用のイベントを使ってパネル変更
      baseCardListPanelController.OnMovePanel += OnMovePowerUpPanel;

      // 経験値アイテムのポップアップ中で強化完了したら
      cardExperiencePanelController.CompleteExperience += () =>
      {
        // Unity's Invoke finds the method by its name string, so ReloadCardData must keep this
        // exact name and take no parameters.
        Invoke("ReloadCardData", 0.1f);
      };

      // 進化完了したら
      cardEvolutionPanelController.CompleteEvolution += () =>
      {
        Invoke("ReloadCardData", 0.1f);
      };

      // 限界突破完了したら
      cardLimitOverPanelController.CompleteLimitOver += () =>
      {
        Invoke("ReloadCardData", 0.1f);
      };

      // The back button and the re-choose button both run the same single back step.
      EventDelegate.Set(backButton.onClick, () =>
      {
        OnBackPanel();
      });
      EventDelegate.Set(rechoiceButton.onClick, () =>
      {
        OnBackPanel();
      });

      baseCardListPanelController.OnLongTapCard += (cardData) =>
      {
        ShowCardDetail(cardData);
      };
      cardExperiencePanelController.OnLongTapCard += (cardData, viewType) =>
      {
        ShowCardDetail(cardData, viewType);
      };
      cardLimitOverPanelController.OnLongTapCard += (cardData, viewType) =>
      {
        ShowCardDetail(cardData, viewType);
      };
      cardPowerUpPanelController.OnTapCard += (cardData) =>
      {
        ShowCardDetail(cardData);
      };
    }

    private void OnDestroy()
    {
      cardPowerUpPageUnit = null;
    }

    public override void OnExclusion()
    {
      base.OnExclusion();
      OffExclusion();
    }

    /// <summary>
    /// APIメソッドでのカードデータのリクエストを設定
    /// </summary>
    /// <param name="request"></param>
    public override void PreRequest(ApiRequest request)
    {
      apiRequest = request;

      // With a missing or unknown mode, type keeps its previous value, which is CARD_EXPERIENCE on
      // first use.
      if (Controller.SceneParamSet != null && Controller.SceneParamSet.ContainsKey(KEY_NAME))
      {
        modeName = Controller.SceneParamSet[KEY_NAME].ToString();
        switch (modeName)
        {
          case MODE_NAME_EXPERIENCE:
            type = CardTopAPISceneType.CARD_EXPERIENCE;
            break;
          case MODE_NAME_EVOLUTION:
            type = CardTopAPISceneType.CARD_EVOLUTION;
            break;
          case MODE_NAME_LIMITOVER:
            type = CardTopAPISceneType.CARD_LIMITOVER;
            break;
        }
      }

      CardPowerUpRequestData requestData = new CardPowerUpRequestData(type);

      // The selected card is cleared before the new list is requested.
      CardPowerUpShareData.Instance.cardData = null;
      // Limit-over clears the saved holder and uses its own API, evolution uses its own API, and
      // any other mode, including null, uses the experience API.
      if (modeName == MODE_NAME_LIMITOVER) {
        CardPowerUpShareData.Instance.cardDataHolderLimitOver = null;
        AddPreRequest(apiRequest, "card_limit_over_list_api", requestData, SetResponseData);
      }else if (modeName == MODE_NAME_EVOLUTION) {
          AddPreRequest(apiRequest, "card_top_evolution_api", requestData, SetResponseData);
      }
      else
      {
        AddPreRequest(apiRequest, "card_top_experience_api", requestData, SetResponseData);
      }
    }

    /// <summary>
    /// 経験値アイテムのポップアップ処理完了したデータ再取得
    /// </summary>
    private void ReloadCardData()
    {
      // Every completion handler ends here, so after any completion the page runs in experience
      // mode; evolution and limit-over panels are hidden first.
      modeName = MODE_NAME_EXPERIENCE;
      cardEvolutionPanelController.gameObject.SetActive(false);
      cardLimitOverPanelController.gameObject.SetActive(false);

      StartCoroutine(CheckEffectCompleted());
    }

    private IEnumerator CheckEffectCompleted()
    {
      // The page stays hidden, with an immediate fade-out, zero panel alpha and a hidden main
      // menu, until the effect has finished.
      controller.sceneTransition.FadeOut(SceneTransition.FadeAnimationType.IMMEDIATE, null);
      panel.alpha = 0f;
      controller.mainMenu.SetVisible(false);
      GameObject effectRoot = null;

      // Polled once per frame; the coroutine keeps waiting for as long as no object named
      // "Effect_Root" exists.
      while (true)
      {
        // リスト取得が目的なので、消えるまではリクエストを送らないようにする
        effectRoot = GameObject.Find("Effect_Root");
        if (effectRoot != null)
        {
          break;
        }
        yield return null;
      }

      // Unity's overloaded == reports a destroyed object as null, so this loop ends on the first
      // frame after the effect object is destroyed.
      while (true)
      {
        // 完了していたら、リロードを実施
        if (effectRoot == null)
        {
          panel.alpha = 1f;
          controller.mainMenu.SetVisible(true);

          CardPowerUpRequestData requestData = new CardPowerUpRequestData(CardTopAPISceneType.CARD_EXPERIENCE);
          DoRequest("card_top_experience_api", requestData, (ApiRequest.Response response) =>
          {
            controller.sceneTransition.FadeIn(SceneTransition.FadeAnimationType.FADE_BLACK);
            // The saved limit-over holder is dropped because the new list replaces it.
            CardPowerUpShareData.Instance.cardDataHolderLimitOver = null;
            SetResponseData(response);

            // 選択中のカードデータのリロード
            if (CardPowerUpShareData.Instance.cardData != null)
            {
              // The card is looked up again by collect_id in the new holder so the selection shows
              // its post-upgrade values.
              CardPowerUpShareData.Instance.cardData = CardPowerUpShareData.Instance.cardDataHolder.GetCardByCollectId(CardPowerUpShareData.Instance.cardData.Collect.collect_id);
            }
            // SetResponseData has just run Init with modeName "Experience", so nextPanelType is
            // cardExperience and the experience panel opens.
            OnMovePowerUpPanel();

            // 強化上限になったら
            DataHolder.CardEntity cardEntity = CardPowerUpShareData.Instance.cardData;
            // Same cap test as the list panel's experience check; once both level and skill are
            // capped, the page returns to the card list.
            if (cardEntity.Collect.level >= cardEntity.Collect.total_current_level
              && cardEntity.Collect.skill_level >= cardEntity.Item.max_skill_level)
            {
              // カード選択画面に戻る
              OnBackPanel();
            }
          });

          yield break;
        }
        yield return null;
      }
    }

    /// <summary>
    /// The current holder is saved before the select response replaces cardDataHolder; OnBackPanel
    /// from the limit-over panel puts it back.
    /// </summary>
    public void RequestLimitOverSelect(int target_collect_id) {
      CardLimitOverSelectRequestData requestData = new CardLimitOverSelectRequestData(target_collect_id);
      CardPowerUpShareData.Instance.cardDataHolderLimitOver = CardPowerUpShareData.Instance.cardDataHolder;

      DoRequest("card_limit_over_select_api", requestData, (ApiRequest.Response response) =>
      {
        SetResponseData(response);
        OnMovePowerUpPanel();
      });
    }

    /// <summary>
    /// APIメソッドでのカードデータのリクエストの結果を処理する
    /// ここを通って、カードの一覧が表示されるようになる
    /// </summary>
    /// <param name="response"></param>
    private void SetResponseData(ApiRequest.Response response)
    {
      // On a parse failure the method returns early, leaving the shared data unchanged and Init
      // not run.
      CardPowerUpTopResponseData responseData = TryGetJsonToObject<CardPowerUpTopResponseData>(response.data);
      if (responseData == null)
      {
        return;
      }
     CardPowerUpShareData _instance = CardPowerUpShareData.Instance;

      // The deck holder is built first so that SetDeckData can link it into the card holder, and
      // the card list has to be loaded before the extra tables are added to it.
      _instance.deckDataHolder = new DataHolder.DeckDataHolder();
      _instance.deckDataHolder.InitWithJson(responseData.deck_list);

      _instance.cardDataHolder = new DataHolder.CardDataHolder();
      _instance.cardDataHolder.InitWithJson(responseData.card_list);

      _instance.cardDataHolder.SetDeckData(_instance.deckDataHolder);
      _instance.cardDataHolder.SetAccessoryListJson(responseData.accessory_list);
      _instance.cardDataHolder.SetCraftListJson(responseData.craft_list);

      _instance.cardDataHolder.SetExpParamJsonData(responseData.exp_param_table);
      _instance.cardDataHolder.SetExpRequireJsonData(responseData.exp_require_table);
      _instance.cardDataHolder.SetExpAcquireJsonData(responseData.exp_acquire_table, true);

      // Reset so that an arena deck from an earlier response does not remain when this response
      // has none.
      _instance.arenaDeckData = null;
      if (responseData.arena_deck_info != null)
      {
        _instance.arenaDeckData = _instance.cardDataHolder.GetCardListByCollectIdList(responseData.arena_deck_info);
      }
      // With no decks, a popup is shown whose OK button goes to the home scene; the rest of this
      // method still runs.
      if (_instance.deckDataHolder.GetDeckList().Count == 0) {
          PopupUtility.ShowOKOnlyMessagePopup(null, ExternalTextController.Instance.GetText("cardpowerup_label_no_deck"), (button) =>
          {
              controller.GotoScene(SceneNameType.HOME, null, true, SceneTransition.FadeAnimationType.FADE_BLACK);
          }, true);
      }

      _instance.experiencePointTable = responseData.exp_appli_point; //EXPリミット値
      _instance.evolvePointTable = responseData.evolve_appli_point;
      _instance.skillLevelUpRate = responseData.skill_lv_up_rate; // スキルLvアップEXPレート
      _instance.cardMaxCount = responseData.card_count_max;
      _instance.deckCostMax = responseData.deck_cost_max;

      //強化の画面一番下部分にユーザーの所持クリスタル数を表示
      CardPowerUpShareData.Instance.userData = GlobalData.Instance.apiCommon.GetUserData();

      DataHolder.UserEntity userEntity = CardPowerUpShareData.Instance.userData;
      // Only these three sub_tutorial values open a tutorial web view, with the stored id and
      // platform id passed into the query; any other value shows nothing.
      if (userEntity.sub_tutorial == 14101)
      {
        // 強化チュートリアル
        string tutorialUrl = string.Format("https://game.example/webview/page.php?tf=tutorial_experience&ns={0}&pfid={1}", PlayerPrefs.GetString("dlap_uid"), PlatformPlugin.GetPlatformID());
        PopupUtility.ShowWebViewPopup(tutorialUrl, true, null, null);
      }
      else if (userEntity.sub_tutorial == 14102)
      {
        // 進化チュートリアル
        string tutorialUrl = string.Format("https://game.example/webview/page.php?tf=tutorial_evolution&ns={0}&pfid={1}", PlayerPrefs.GetString("dlap_uid"), PlatformPlugin.GetPlatformID());
        PopupUtility.ShowWebViewPopup(tutorialUrl, true, null, null);
      }
      else if (userEntity.sub_tutorial == 14106)
      {
        // 限界突破チュートリアル
        string tutorialUrl = string.Format("https://game.example/webview/page.php?tf=tutorial_limitover&ns={0}&pfid={1}", PlayerPrefs.GetString("dlap_uid"), PlatformPlugin.GetPlatformID());
        PopupUtility.ShowWebViewPopup(tutorialUrl, true, null, null);
      }
      // Runs after every successful response, including reloads and the limit-over select, so the
      // list panel is set up again each time.
      Init();
    }

    /// <summary>
    /// ページ開始後の初期化
    /// </summary>
    private void Init()
    {
      // All titles are hidden first so that exactly one is shown after the switch.
      titleExperience.gameObject.SetActive(false);
      titleEvolution.gameObject.SetActive(false);
      titleLimitOver.gameObject.SetActive(false);
      switch (modeName)
      {
        case MODE_NAME_EXPERIENCE:
          titleExperience.gameObject.SetActive(true);
          nextPanelType = CardPowerUpPanelType.cardExperience;
          break;
        case MODE_NAME_EVOLUTION:
          titleEvolution.gameObject.SetActive(true);
          nextPanelType = CardPowerUpPanelType.cardEvolution;
          break;
        case MODE_NAME_LIMITOVER:
          titleLimitOver.gameObject.SetActive(true);
          nextPanelType = CardPowerUpPanelType.cardLimitOver;
          break;
        // A null or unknown mode becomes experience, and modeName is rewritten so later list and
        // back calls pass "Experience".
        default:
          modeName = MODE_NAME_EXPERIENCE;
          titleExperience.gameObject.SetActive(true);
          nextPanelType = CardPowerUpPanelType.cardExperience;
          break;
      }

      baseCardListPanelController.Init(modeName);
    }

    /// <summary>
    /// 選んだカードに合わせて強化パネルへ移動する
    /// </summary>
    private void OnMovePowerUpPanel()
    {
      // Only the panel for nextPanelType is activated here; OnMoveChoiceBaseCardPanel is what
      // hides all of them again.
      baseCardListPanelController.gameObject.SetActive(false);
      cardPowerUpPanelController.gameObject.SetActive(true);

      // カード変化画面を初期化
      cardPowerUpPanelController.Init();

      // 経験値強化モードなら
      if (nextPanelType == CardPowerUpPanelType.cardExperience)
      {
        cardExperiencePanelController.gameObject.SetActive(true);
        cardExperiencePanelController.Init();
      }
      else if (nextPanelType == CardPowerUpPanelType.cardEvolution)
      {
        cardEvolutionPanelController.gameObject.SetActive(true);
        cardEvolutionPanelController.Init();
      }
      else if (nextPanelType == CardPowerUpPanelType.cardLimitOver)
      {
        cardLimitOverPanelController.gameObject.SetActive(true);
        cardLimitOverPanelController.Init();
      }

      // Updated last, so OnBackPanel then leaves the power-up panel instead of the page.
      currentPanelType = nextPanelType;
    }

    /// <summary>
    /// 強化パネルからカード一覧画面へ、カード一覧画面からメインメニューへ戻る
    /// </summary>
    private void OnBackPanel()
    {
      // From the list it goes back to the main menu; from limit-over it first restores the saved
      // holder and then shows the list; from any other panel it goes straight to the list.
      if (currentPanelType == CardPowerUpPanelType.baseCardList)
      {
        // もともとカード一覧の場所 = 遷移元のメインメニューに戻る
        MainMenu.MainMenuUnit.mainMenuUnit.DirectMemberMenuFlameIn();

        return;
      }
      else if (currentPanelType == CardPowerUpPanelType.cardLimitOver) {
        // Restores the holder saved by RequestLimitOverSelect, which the select response had
        // replaced.
        if (CardPowerUpShareData.Instance.cardDataHolderLimitOver != null)
        {
          CardPowerUpShareData.Instance.cardDataHolder = CardPowerUpShareData.Instance.cardDataHolderLimitOver;
        }
          OnMoveChoiceBaseCardPanel();
      }
      else
      {
        // カード選択画面
        OnMoveChoiceBaseCardPanel();
      }
    }

    /// <summary>
    /// カード選択画面へ移動
    /// </summary>
    private void OnMoveChoiceBaseCardPanel()
    {
      // Clears the selection and shows only the card-list panel.
      CardPowerUpShareData.Instance.cardData = null;
      baseCardListPanelController.gameObject.SetActive(true);
      cardPowerUpPanelController.gameObject.SetActive(false);
      cardExperiencePanelController.gameObject.SetActive(false);
      cardEvolutionPanelController.gameObject.SetActive(false);
      cardLimitOverPanelController.gameObject.SetActive(false);

      currentPanelType = CardPowerUpPanelType.baseCardList;
      // Set up again so the counts and selectability reflect the current holder.
      baseCardListPanelController.Init(modeName);
    }


    private void ShowCardDetail(DataHolder.CardEntity cardData, CardDetailUnit.ViewType viewType = CardDetailUnit.ViewType.NORMAL)
    {
      // Looked up once and cached, so OnCardLockChanged is subscribed only at that first lookup
      // and never added twice.
      if (null == cardDetailUnit)
      {
        cardDetailUnit = GameObject.FindObjectOfType<CardDetailUnit>();
        cardDetailUnit.OnChangeCardLock += OnCardLockChanged;
      }

      // A null card shows no detail view.
      if (null != cardDetailUnit && null != cardData)
      {
        cardDetailUnit.Show(cardData, viewType, null);
      }
    }
    /// <summary>
    /// カードロックがOn/Offになったら
    /// </summary>
    /// <param name="cardData"></param>
    private void OnCardLockChanged(DataHolder.CardEntity cardData)
    {
      // The holder is updated with the new lock state first, and then each panel that is active is
      // refreshed from it.
      CardPowerUpShareData.Instance.cardDataHolder.UpdateCardByEntity(cardData);

      if (baseCardListPanelController.gameObject.activeInHierarchy)
      {
        baseCardListPanelController.Init(modeName);
      }
      if (cardExperiencePanelController.gameObject.activeInHierarchy)
      {
        cardExperiencePanelController.materialCardListController.UpdateCardData(cardData);
        cardExperiencePanelController.Init();
      }
      if (cardEvolutionPanelController.gameObject.activeInHierarchy)
      {
        cardEvolutionPanelController.Init();
      }
      if (cardPowerUpPanelController.gameObject.activeInHierarchy)
      {
        // baseCardData is replaced only when the changed card is the base card itself.
        if (cardPowerUpPanelController.IsSameAsBaseCardData(cardData))
        {
          cardPowerUpPanelController.baseCardData = cardData;
        }
        cardPowerUpPanelController.ReInit();
      }
    }
  }
}
