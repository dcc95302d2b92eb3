/*
 * Shows the outcome of a raid gacha play. It stores the API reply, starts the draw effect and,
 * once the unit reports the effect finished, switches to the result panel and lists the obtained
 * cards. FinishPlayApi is the entry point and must run first, because every other method reads the
 * resPlayData and gachaCategory it saves. Cards flagged auto_sale are left out of the list;
 * DisplayPopup reports them through the auto-sell popup and then chains to the present box notice.
 * SetPlayButton maps the reply's play patterns onto a left single-play button and a right
 * multi-play button, and stores the indices the button handlers use to replay in the same
 * category.
 */
using System.Collections.Generic;
using UnityEngine;
using Sound;
using Gacha.Effect;

namespace EventRaidGacha
{
    /// <summary>
    /// ガチャ結果表示画面用の情報
    /// </summary>
    public class ResultListObjectData
    {
        public string name;
        public string texture;
    }

    /// <summary>
    /// レイドガシャ 結果画面コントローラ
    /// </summary>
    public class EventRaidGachaResultController : AttachUnitChildBehaviour
    {
        // スプライト名
        private const string PLAY_BUTTON_SINGLE = "button_raidoffer_single_offer";
        private const string PLAY_BUTTON_MULTIPLE = "button_raidoffer_multiple_offer";
        /// <summary>
        /// Format for the number sprite on the multi-play button; a play_count of 10 gives
        /// object_char_offer_num_10.
        /// </summary>
        private const string OBJECT_CHAR_NUM = "object_char_offer_num_{0}";

        // ガチャAPI結果
        private RaidGachaPlayApiResponse resPlayData;
        // ガチャのカテゴリ
        private RaidGachaCategory gachaCategory;

        // リストオブジェクトのプレハブ
        [Header("Prefab")]
        public GameObject resultListObjectPrefab;
        // ScrollView
        [Header("ScrollView")]
        public UIScrollView scrollView;
        public UIGrid grid;

        // ラベル
        [Header("Label")]
        public UILabel memberLabel;
        public UILabel ptLabel;
        public UILabel titleLabel;
        public UILabel noResultLabel;
        public UILabel resultPointNameLabel;    // レイドPtの正式名称
        
        // ボタン
        [SerializeField]
        [Header("Button")]
        private UIButton leftButton;
        [SerializeField]
        private UIButton rightButton;
        [SerializeField]
        private UISprite leftSprite;
        [SerializeField]
        private UISprite rightSprite;
        [SerializeField]
        private UISprite leftNumSprite;
        [SerializeField]
        private UISprite rightNumSprite;
        [SerializeField]
        private UISprite leftIconSprite;
        [SerializeField]
        private UISprite rightIconSprite;
        [SerializeField]
        private UISprite leftLabelSprite;
        [SerializeField]
        private UISprite rightLabelSprite;
        [SerializeField]
        private UILabel leftLabel;
        [SerializeField]
        private UILabel rightLabel;
        [SerializeField]
        private UILabel buttonTitleLabel;
        
        /// <summary>
        /// Index into resPlayData.play_pattern that each button replays. Null makes that button's
        /// handler go back instead of replaying.
        /// </summary>
        private int? leftIndex = null;
        private int? rightIndex = null;

        // 初期化用
        List<RaidGachaItemListData> itemList = new List<RaidGachaItemListData>();
        /// <summary>
        /// Pool of result rows kept across plays. It only grows, and rows beyond the current result
        /// count stay hidden.
        /// </summary>
        List<GameObject> objectList = new List<GameObject>();
        /// <summary>
        /// Tint applied to a button's parts when its pattern is not playable.
        /// </summary>
        Color grayout = new Color(0.3f, 0.3f, 0.3f);
        /// <summary>
        /// Original tint of the left and right button parts, taken before any graying.
        /// </summary>
        private Color[] leftDefaultColors = null;
        /// <summary>
        /// Filled once, on the first SetPlayButton call, so later plays can restore the tint after
        /// a button was grayed.
        /// </summary>
        private Color[] rightDefaultColors = null;

        /// <summary>
        /// APIレスポンス完了時実行
        /// </summary>
        public void FinishPlayApi(RaidGachaPlayApiResponse data, RaidGachaCategory category)
        {
            // These are saved first because ShowGachaEffects, ShowGachaResult and SetPlayButton
            // all read them.
            resPlayData = data;
            gachaCategory = category;

            // itemList copies get_list in the same order, so the two effect lists built from it
            // line up card for card.
            itemList.Clear();
            for (int i = 0, len = data.get_list.Count; i < len; i++)
            {
                itemList.Add(data.get_list[i]);
            }
            
            // The effect is started before the completion check is registered. The result panel
            // and list appear only from the callback in ShowGachaResult.
            ShowGachaEffects();
            ShowGachaResult();

            memberLabel.text = string.Format(ExternalTextController.Instance.GetText("eventraid_gacha_template_member_count"), data.card_count, data.card_count_max);
            // レイドPt現在値の更新
            EventRaidGachaUnit.raidGachaUnit.raidPt = data.raid_common.raid_point;
            // The unit's stored raid point is updated from the reply before it is shown, so the
            // top screen's CreateGachaTypeList reads the new value too.
            ptLabel.text = EventRaidGachaUnit.raidGachaUnit.raidPt.ToString();

            // レイドPtの正式名称
            ExternalTextController ctrl = ExternalTextController.Instance;
            resultPointNameLabel.text = string.Format(ctrl.GetText("eventraid_gacha_label_raid_point_name"), DataHolder.GlobalData.Instance.raidPointName);

            titleLabel.text = string.Format(ExternalTextController.Instance.GetText("eventraid_gacha_label_result"), resPlayData.title);
            buttonTitleLabel.text = resPlayData.title;

            // ボタン管理
            SetPlayButton();
        }

        /// <summary>
        /// ガチャ演出読み込み~演出再生
        /// </summary>
        private void ShowGachaEffects()
        {
            // Turns the BGM down to 0.3 while the draw effect plays.
            SceneSoundManager.instance.SetBGMVolume(0.3f);
            // 演出中はオーバーレイを消さない
            ParentUnit.Controller.sceneTransition.ShowNowLoadingAnimation(true);
            ParentUnit.Controller.sceneTransition.FadeOut(SceneTransition.FadeAnimationType.FADE_BLACK);
            // The drawn cards come from the reply's card list, paired with their marks.
            DataHolder.CardDataHolder cardDataHolder = new DataHolder.CardDataHolder();
            // Card data is parsed from the reply's card_list so that each drawn item can be
            // resolved by its card_collect_id.
            cardDataHolder.InitWithJson(resPlayData.card_list);
            // Both lists come from itemList in the same order, so the card at position n gets the
            // new mark and present box flag of item n.
            GachaEffectManager._Instance.LoadEffect(itemList.ConvertAll(item => cardDataHolder.GetCardByCollectId(item.card_collect_id)),
                itemList.ConvertAll(item => new Gacha.GachaOptions { is_new_mark = item.is_new_mark, is_to_present_box = item.is_to_present_box }),
                resPlayData.direction_name, false);
        }

        /// <summary>
        /// ガチャ演出終了時の処理
        /// </summary>
        private void ShowGachaResult()
        {
            // The first callback hides the current panel, removes the loading overlay, shows the
            // result panel and fills the list. The second callback fades the screen back in with
            // no fade animation.
            EventRaidGachaUnit.raidGachaUnit.StartCheckResultCompleted(
                () => {
                    EventRaidGachaUnit.raidGachaUnit.InactivatePanel();
                    ParentUnit.Controller.sceneTransition.HideNowLoadingAnimation(true);
                    EventRaidGachaUnit.raidGachaUnit.ActivateResultPanel();
                   
                    // リスト更新
                    UpdateResultList();
                },
                () =>
                {
                    ParentUnit.Controller.sceneTransition.FadeIn(SceneTransition.FadeAnimationType.NONE);
                });
        }

        /// <summary>
        /// プレゼントボックスへ送るカードがあるかどうか確認
        /// </summary>
        private bool IsToPresentBox()
        {
            // Returns true at the first item bound for the present box; an empty get_list gives
            // false.
            for (int i = 0; i < resPlayData.get_list.Count; i++)
            {
                // プレゼントボックスへ送るキャラが存在していたら
                if (resPlayData.get_list[i].is_to_present_box == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ポップアップ表示
        /// </summary>
        public void DisplayPopup()
        {
            // 自動売却対象
            List<RaidGachaItemListData> autoSales = null;
            // A null get_list is treated the same as having no auto-sold cards.
            if (resPlayData.get_list != null)
            {
                autoSales = resPlayData.get_list.FindAll(data => data.auto_sale == true);
            }

            // With nothing auto-sold, the present box check runs straight away. Otherwise it waits
            // for the auto-sell popup's callback.
            if (autoSales == null || autoSales.Count == 0)
            {
                DisplayPresentBoxPopup();
                return;
            }

            EventRaidGachaAutoSellResultPopupController ctrl = EventRaidGachaUnit.raidGachaUnit.autoSellResultPopupController;
            // Passes the reply's acquire_appli_point and after_appli_point along with the
            // auto-sold items.
            ctrl.OpenPopup(resPlayData.acquire_appli_point, resPlayData.after_appli_point, autoSales, delegate ()
            {
                DisplayPresentBoxPopup();
            });
        }

        /// <summary>
        /// プレゼントボックス移動ポップアップ表示
        /// </summary>
        private void DisplayPresentBoxPopup()
        {
            if (IsToPresentBox())
            {
                EventRaidGachaPopupUtility.ToPresentBoxPopup();
            }
            return;
        }

        /// <summary>
        /// リストの更新
        /// </summary>
        private void UpdateResultList()
        {
            // Only items that were not auto-sold are listed. For example, five drawn cards with
            // two auto-sold give three rows.
            List<RaidGachaItemListData> normals = null;
            if (resPlayData.get_list != null)
            {
                normals = resPlayData.get_list.FindAll(data => !data.auto_sale);
            }

            // 一旦全部隠して初期化しておく
            for (int i = 0; i < objectList.Count; i++)
            {
                // Every pooled row is reset and hidden first, so rows from an earlier, longer
                // result do not linger.
                objectList[i].GetComponent<ResultListObjectManager>().Init();
                objectList[i].SetActive(false);
            }

            if (normals == null || normals.Count == 0)
            {
                // The no-result label shows when get_list is null or when every card was
                // auto-sold.
                noResultLabel.gameObject.SetActive(true);
            }
            else
            {
                noResultLabel.gameObject.SetActive(false);
                // オブジェクト生成
                for (int i = objectList.Count; i < normals.Count; i++)
                {
                    // Creates only the rows the pool lacks: with 2 pooled and 5 needed, three are
                    // added.
                    objectList.Add(InstatiateController.Instance.Instantiate(resultListObjectPrefab));
                }
                // リストへの反映
                for (int i = 0; i < normals.Count; i++)
                {
                    objectList[i].SetActive(true);
                    // In Unity, setting the parent keeps the world transform, which can change the
                    // local scale, so the scale is reset to one afterwards.
                    objectList[i].transform.parent = grid.gameObject.transform;
                    objectList[i].transform.localScale = new Vector3(1f, 1f, 1f);
                    objectList[i].GetComponent<ResultListObjectManager>().SetListData(normals[i]);
                }
            }

            // Reposition lays out the active rows, and ResetPosition returns the scroll view to
            // its start.
            grid.Reposition();
            scrollView.ResetPosition();
        }

        /// <summary>
        /// 左側のボタン押下時
        /// </summary>
        public void OnLeftButton()
        {
            // The list scroll is reset whether the button replays or goes back.
            scrollView.ResetPosition();
            // Without play patterns or a left pattern, the button acts as back.
            if (resPlayData.play_pattern == null || leftIndex == null)
            {
                EventRaidGachaUnit.raidGachaUnit.OnBackButton();
                return;
            }
            int index = leftIndex.Value;

            // The category saved in FinishPlayApi decides which top screen controller replays the
            // chosen pattern. Any other category goes back.
            switch (gachaCategory)
            {
                case RaidGachaCategory.Premium:
                    EventRaidGachaUnit.raidGachaUnit.topController.premiumGachaController.OnGachaPlayAgain(resPlayData.play_pattern[index]);
                    break;
                case RaidGachaCategory.Normal:
                    EventRaidGachaUnit.raidGachaUnit.topController.normalGachaController.OnGachaPlayAgain(resPlayData.play_pattern[index]);
                    break;
                default:
                    EventRaidGachaUnit.raidGachaUnit.OnBackButton();
                    break;
            }
        }

        /// <summary>
        /// 右側のボタン押下時
        /// </summary>
        public void OnRightButton()
        {
            scrollView.ResetPosition();
            // Mirrors OnLeftButton, using rightIndex.
            if (resPlayData.play_pattern == null || rightIndex == null)
            {
                EventRaidGachaUnit.raidGachaUnit.OnBackButton();
                return;
            }

            int index = rightIndex.Value;

            switch (gachaCategory)
            {
                case RaidGachaCategory.Premium:
                    EventRaidGachaUnit.raidGachaUnit.topController.premiumGachaController.OnGachaPlayAgain(resPlayData.play_pattern[index]);
                    break;
                case RaidGachaCategory.Normal:
                    EventRaidGachaUnit.raidGachaUnit.topController.normalGachaController.OnGachaPlayAgain(resPlayData.play_pattern[index]);
                    break;
                default:
                    EventRaidGachaUnit.raidGachaUnit.OnBackButton();
                    break;
            }
        }

        /// <summary>
        /// ボタン表示管理
        /// </summary>
        private void SetPlayButton()
        {
            // Without play_pattern nothing is changed, so the buttons keep their previous state.
            if (resPlayData.play_pattern == null)
            {
                return;
            }

            // The defaults must be read before any graying has happened; reading them later could
            // capture the gray tint as the default.
            if (leftDefaultColors == null)
            {
                leftDefaultColors = new Color[] { leftNumSprite.color, leftIconSprite.color, leftLabelSprite.color, leftLabel.color };
                rightDefaultColors = new Color[] { rightNumSprite.color, rightIconSprite.color, rightLabelSprite.color, rightLabel.color };
            }

            var count = resPlayData.play_pattern.Count;
            // Only counts of 1 and 2 are handled. Any other count leaves the buttons as they were.
            switch (count)
            {
                case 1:
                    // 単発ガチャの場合
                    if (resPlayData.play_pattern[0].play_count == 1)
                    {
                        rightButton.gameObject.SetActive(false);
                        leftButton.gameObject.SetActive(true);
                        // 左側表示設定
                        leftSprite.spriteName = PLAY_BUTTON_SINGLE;
                        leftNumSprite.gameObject.SetActive(false);
                        // On this path the label is the bare use_item_count, with no count
                        // template or free text.
                        leftLabel.text = resPlayData.play_pattern[0].use_item_count.ToString();
                        leftIndex = 0;
                        // A non-playable pattern disables the button and grays its four parts. A
                        // playable one restores the captured defaults, which undoes graying left
                        // over from an earlier play.
                        if (resPlayData.play_pattern[0].is_playable == true)
                        {
                            leftButton.isEnabled = true;
                            leftNumSprite.color = leftDefaultColors[0];
                            leftIconSprite.color = leftDefaultColors[1];
                            leftLabelSprite.color = leftDefaultColors[2];
                            leftLabel.color = leftDefaultColors[3];
                        }
                        else
                        {
                            leftButton.isEnabled = false;
                            leftNumSprite.color = grayout;
                            leftIconSprite.color = grayout;
                            leftLabelSprite.color = grayout;
                            leftLabel.color = grayout;
                        }
                        break;
                    }
                    // 単発ガチャ以外なら右側に
                    rightButton.gameObject.SetActive(true);
                    leftButton.gameObject.SetActive(false);
                    // 右側表示設定
                    rightSprite.spriteName = PLAY_BUTTON_MULTIPLE;
                    rightNumSprite.gameObject.SetActive(true);
                    rightNumSprite.spriteName = string.Format(OBJECT_CHAR_NUM, resPlayData.play_pattern[0].play_count.ToString());
                    // A use_item_count of 0 shows the free text instead of a count.
                    if (resPlayData.play_pattern[0].use_item_count != 0)
                    {
                        rightLabel.text = string.Format(ExternalTextController.Instance.GetText("gacha_template_item_count"), resPlayData.play_pattern[0].use_item_count);
                    }
                    else
                    {
                        rightLabel.text = string.Format(ExternalTextController.Instance.GetText("gacha_label_item_count_free"));
                    }
                    rightIndex = 0;
                    if (resPlayData.play_pattern[0].is_playable == true)
                    {
                        rightButton.isEnabled = true;
                        rightNumSprite.color = rightDefaultColors[0];
                        rightIconSprite.color = rightDefaultColors[1];
                        rightLabelSprite.color = rightDefaultColors[2];
                        rightLabel.color = rightDefaultColors[3];
                    }
                    else
                    {
                        rightButton.isEnabled = false;
                        rightNumSprite.color = grayout;
                        rightIconSprite.color = grayout;
                        rightLabelSprite.color = grayout;
                        rightLabel.color = grayout;
                    }
                    break;
                case 2:
                    // ガチャが2つある場合
                    for (int i = 0; i < count; i++)
                    {
                        if (resPlayData.play_pattern[i].play_count == 1)
                        {
                            leftButton.gameObject.SetActive(true);
                            leftSprite.spriteName = PLAY_BUTTON_SINGLE;
                            leftNumSprite.gameObject.SetActive(false);
                            if (resPlayData.play_pattern[i].use_item_count != 0)
                            {
                                leftLabel.text = string.Format(ExternalTextController.Instance.GetText("gacha_template_item_count"), resPlayData.play_pattern[i].use_item_count);
                            }
                            else
                            {
                                leftLabel.text = string.Format(ExternalTextController.Instance.GetText("gacha_label_item_count_free"));
                            }
                            leftIndex = i;
                            if (resPlayData.play_pattern[i].is_playable == true)
                            {
                                leftButton.isEnabled = true;
                                leftNumSprite.color = leftDefaultColors[0];
                                leftIconSprite.color = leftDefaultColors[1];
                                leftLabelSprite.color = leftDefaultColors[2];
                                leftLabel.color = leftDefaultColors[3];
                            }
                            else
                            {
                                leftButton.isEnabled = false;
                                leftNumSprite.color = grayout;
                                leftIconSprite.color = grayout;
                                leftLabelSprite.color = grayout;
                                leftLabel.color = grayout;
                            }
                        }
                        else
                        {
                            rightButton.gameObject.SetActive(true);
                            rightSprite.spriteName = PLAY_BUTTON_MULTIPLE;
                            rightNumSprite.gameObject.SetActive(true);
                            rightNumSprite.spriteName = string.Format(OBJECT_CHAR_NUM, resPlayData.play_pattern[i].play_count.ToString());
                            // On this path the right label is the bare count, while the
                            // single-pattern case uses the count template.
                            rightLabel.text = resPlayData.play_pattern[i].use_item_count.ToString();
                            rightIndex = i;
                            if (resPlayData.play_pattern[i].is_playable == true)
                            {
                                rightButton.isEnabled = true;
                                rightNumSprite.color = rightDefaultColors[0];
                                rightIconSprite.color = rightDefaultColors[1];
                                rightLabelSprite.color = rightDefaultColors[2];
                                rightLabel.color = rightDefaultColors[3];
                            }
                            else
                            {
                                rightButton.isEnabled = false;
                                rightNumSprite.color = grayout;
                                rightIconSprite.color = grayout;
                                rightLabelSprite.color = grayout;
                                rightLabel.color = grayout;
                            }
                        }
                    }
                    break;
            }            
        }
    }
}
