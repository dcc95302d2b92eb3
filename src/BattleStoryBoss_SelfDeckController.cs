/*
 * Shows the player's story-boss decks as a carousel centered by UICenterOnChild. SetSelfDeck
 * clears the grid and instantiates one SelfDeck prefab per deck, filling its card thumbnails, HP
 * and leader skill text. It names each prefab by its list index and remembers which index matches
 * the last chosen deck number. OnStart rebuilds, centers on that deck and runs the center-finished
 * handler, which reads the centered object's name back into currentIndex and shows or hides the
 * arrows. Arrow clicks and flicks, subscribed only while enabled, step currentIndex within bounds,
 * hide both arrows and recenter; the arrows come back once centering finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Battle;
using BattleCommon;
using BattleConfig;

public class BattleStoryBoss_SelfDeckController : MonoBehaviour {
    /// <summary>
    /// SetSelfDeck assigns this controller itself here.
    /// </summary>
    private BattleStoryBoss_SelfDeckController storyBossSelfDeckController;

    #region inspector field
    [SerializeField][Header("Grid")]
    private UIGrid grid;

    [SerializeField][Header("UICenterOnChild")]
    private UICenterOnChild UICenterOnChild;
    
    [SerializeField][Header("UIScrollView")]
    private UIScrollView mainScroll;

    /// <summary>
    /// These fields are reassigned to each new prefab's parts, so after a build they point at the
    /// last deck's labels and textures. labelName is the exception: it is never reassigned and
    /// shows the selected deck's name.
    /// </summary>
    [SerializeField][Header("SelfDeck")]
    private UILabel labelName;
    [SerializeField]
    private UILabel labelHp;
    [SerializeField]
    private UILabel labelSkillName;
    [SerializeField]
    private UILabel labelSkillInfo;
    [SerializeField]
    private UITexture textureLeader;
    [SerializeField]
    private UITexture textureMember1;
    [SerializeField]
    private UITexture textureMember2;
    [SerializeField]
    private UITexture textureMember3;
    [SerializeField]
    private UITexture textureMember4;
    [SerializeField]
    private UISprite spriteType;
    /// <summary>
    /// The SelfDeck instance being filled; SetSelfDeckInfo finds its children through this field.
    /// </summary>
    [SerializeField]
    private GameObject selfDeck;

    [Header("Arrows(Button)")]
    public GameObject arrowLeft;
    public GameObject arrowRight;
    #endregion

    #region field
    // 最後に使用したデッキNOのリストindexを保存
    private int lastUseDeckIndex;
    // 現在選択中のデッキ
    public int currentIndex;
    private int selfDeckIndex;
    /// <summary>
    /// Makes the first finished centering snap to the last used deck once.
    /// </summary>
    private bool firstAccessFlag;
    
    // UserCardDeck生成後の戻り値
    private List<GameObject> deckList;
    // 取得した所持デッキ情報
    private List<StoryBossUserCardDeckList> userCardDeckList = new List<StoryBossUserCardDeckList>();
    // リーダー以下のデッキ情報
    private List<StoryBossDeckData> userDeckData = new List<StoryBossDeckData>();
    // バトル初期データ
    private BattleSelfData battleSelfData = new BattleSelfData();
    #endregion

    /// <summary>
    /// Subscriptions are paired with the removals in OnDisable, so a disabled controller ignores
    /// flicks and centering events.
    /// </summary>
    void OnEnable(){
        UICenterOnChild.onFinished += OnCenterOnChildFinished;
        FlickController.OnFrickStartRight += Button_RightArrow;
        FlickController.OnFrickStartLeft += Button_LeftArrow;
    }

    void OnDisable(){
        UICenterOnChild.onFinished -= OnCenterOnChildFinished;
        FlickController.OnFrickStartRight -= Button_RightArrow;
        FlickController.OnFrickStartLeft -= Button_LeftArrow;
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Awake(){
        currentIndex          = 0;
        firstAccessFlag       = true;
    }

    // 遷移してきた際に選択状態も初期化する必要があるので対応したもの
    public void OnStart(BattleSelfData battle_self_data, List<StoryBossUserCardDeckList> user_deck_list){
        // Resetting here means that arriving on the screen again starts from the last used deck
        // rather than the previous selection.
        currentIndex          = 0;
        firstAccessFlag       = true;

        SetSelfDeck( battle_self_data, user_deck_list );

        // deck_list must hold at least one deck, because the deck is indexed directly with
        // lastUseDeckIndex.
        UICenterOnChild.CenterOn(deckList[lastUseDeckIndex].transform);
        labelName.text        = userCardDeckList[lastUseDeckIndex].deck_name;
        // Called directly so currentIndex and the arrows update without waiting for an onFinished
        // event.
        OnCenterOnChildFinished();
    }

    /************************************************/
    // イベント
    /************************************************/
    private void OnCenterOnChildFinished(){

        // Nothing is centered yet, for example when the grid is empty, so the index and arrows are
        // left alone.
        if (UICenterOnChild.centeredObject == null){
            return;
        }

        // Clearing the flag before the next finished event keeps the forced recenter from
        // repeating.
        if (firstAccessFlag){
            UICenterOnChild.CenterOn(deckList[lastUseDeckIndex].transform);

            firstAccessFlag = false;
        }

        // Child names are list indexes, so a centered object named "3" gives 3. A non-numeric name
        // would make int.Parse throw.
        currentIndex = int.Parse( UICenterOnChild.centeredObject.name );
        ArrowActivate();
    }

    /************************************************/
    // SelfDeck処理
    /************************************************/
    public void SetSelfDeck(BattleSelfData self_data, List<StoryBossUserCardDeckList> deck_list){
        storyBossSelfDeckController = this;

        // data初期化
        deckList           = new List<GameObject>();
        // With no matching deck id, selection falls back to the first deck.
        lastUseDeckIndex   = 0;
        if (deckList != null)
            deckList.Clear();

        // grid子要素削除
        var children = grid.GetChildList();
        foreach (var child in children){
            grid.RemoveChild(child);
            GameObject.DestroyImmediate(child.gameObject);
        }

        // nullならreturn
        if (deck_list == null || self_data == null)
            return;

        userCardDeckList   = deck_list;
        battleSelfData     = self_data;
        // The list order fixes each deck's index, child name and position in deckList, and all
        // three stay equal.
        for (int i = 0; i < userCardDeckList.Count; i++) {
            selfDeck = SingletonBehaviour<InstatiateController>.Instance.Instantiate( Resources.Load("PartsPrefabs/Deck/SelfDeck") );
            // Must run after instantiation, since it reads the children of selfDeck.
            SetSelfDeckInfo( userCardDeckList[i] );
            // nameをインデックスで指定
            selfDeck.name = i.ToString();

            grid.AddChild(selfDeck.transform);
            selfDeck.transform.localScale = Vector3.one;

            deckList.Add(selfDeck);

            // 最後に使用していたデッキ番号であれば選択中のインデックスとして指定
            if ( userCardDeckList[i].deck_id == battleSelfData.last_choose_deck_no ){
                lastUseDeckIndex = i;
                currentIndex     = i;
            }
        }

        mainScroll.ResetPosition();

        grid.Reposition();

        if(arrowLeft != null){
            // EventDelegate.Set replaces the onClick list, so rebuilding does not stack handlers.
            EventDelegate.Set(arrowLeft.GetComponent<UIButton>().onClick, new EventDelegate.Callback(Button_LeftArrow));
        }
        if (arrowRight != null){
            EventDelegate.Set(arrowRight.GetComponent<UIButton>().onClick, new EventDelegate.Callback(Button_RightArrow));
        }
    }

    /// <summary>
    /// SelfDeck初期化
    /// </summary>
    private void SetSelfDeckInfo(StoryBossUserCardDeckList data){

        if (data == null)
            return;

        // Replaced for each deck; it only holds the cards of the deck being filled.
        userDeckData           = data.deck_data;

        textureLeader          = selfDeck.transform.Find("Texture_Leader").gameObject.GetComponent<UITexture>();
        textureMember1         = selfDeck.transform.Find("Texture_Member1").gameObject.GetComponent<UITexture>();
        textureMember2         = selfDeck.transform.Find("Texture_Member2").gameObject.GetComponent<UITexture>();   
        textureMember3         = selfDeck.transform.Find("Texture_Member3").gameObject.GetComponent<UITexture>();   
        textureMember4         = selfDeck.transform.Find("Texture_Member4").gameObject.GetComponent<UITexture>();
        spriteType             = selfDeck.transform.Find("HP/Sprite_Type").gameObject.GetComponent<UISprite>();

        // セット
        for (int i = 0; i < userDeckData.Count; i++) {
            var card_position  = userDeckData[i].card_position;
            switch (card_position) {
                case DeckConst.LEADER_POSITION:
                    SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
                        ImageLoader.CardImageType.THUMB_TALL,
                        textureLeader, userDeckData[i].card_id, null);
                    var type       = userDeckData[i].type;
                    SetLeaderType(type);
                    break;
                case DeckConst.MEMBER_POSITION_1:
                    SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
                        ImageLoader.CardImageType.THUMB_TALL,
                        textureMember1, userDeckData[i].card_id, null);
                    break;
                case DeckConst.MEMBER_POSITION_2:
                    SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
                        ImageLoader.CardImageType.THUMB_TALL,
                        textureMember2, userDeckData[i].card_id, null);
                    break;
                case DeckConst.MEMBER_POSITION_3:
                    SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
                        ImageLoader.CardImageType.THUMB_TALL,
                        textureMember3, userDeckData[i].card_id, null);
                    break;
                case DeckConst.MEMBER_POSITION_4:
                    SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(
                        ImageLoader.CardImageType.THUMB_TALL,
                        textureMember4, userDeckData[i].card_id, null);
                    break;
                default:
                    break;
            }

            // The HP and skill labels are written inside the loop, so a deck with empty deck_data
            // leaves them as the prefab had them. The HP template is filled with total_hp.
            labelHp                = selfDeck.transform.Find("Label_HP").gameObject.GetComponent<UILabel>();
            labelHp.text           = string.Format(
                SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_template_deck_hp"), 
                data.total_hp);
            
            labelSkillName         = selfDeck.transform.Find("Skill_Name").gameObject.GetComponent<UILabel>();
            // leader_data must be present, since its fields are read directly.
            var skillName          = data.leader_data.skill_name;
            
            // A null or empty skill name shows the external "none" text instead.
            if (skillName == string.Empty || skillName == null){
                labelSkillName.text= SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_template_none");
            }
            else{
                labelSkillName.text= skillName;
            }
            
            labelSkillInfo         = selfDeck.transform.Find("Skill_Info").gameObject.GetComponent<UILabel>();
            var skillInfo          = data.leader_data.skill_detail;
            
            // A missing skill detail leaves the label blank rather than showing placeholder text.
            if (skillInfo == string.Empty || skillInfo == null ){
                labelSkillInfo.text= string.Empty;
            }
            else{
                labelSkillInfo.text= skillInfo;
            }
        }
    }

    private void SetLeaderType(int type){
        switch (type) {
            // An unknown attribute id leaves the sprite unchanged.
            case DeckConst.RUBY: spriteType.spriteName = "object_type_ruby";
                break;
            case DeckConst.SAPPHIRE: spriteType.spriteName = "object_type_sapphire";
                break;
            case DeckConst.EMERALD: spriteType.spriteName = "object_type_emerald";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// 左ボタン押下
    /// </summary>
    public void Button_LeftArrow(){
        // Both arrows are hidden during the move; ArrowActivate shows them again when centering
        // finishes.
        arrowLeft.SetActive(false);
        arrowRight.SetActive(false);

        currentIndex--;
        // Clamped at the first deck: at index 0 the decrement gives -1, which returns to 0, so the
        // same deck is recentered.
        if (currentIndex <= 0){
            currentIndex       = 0;
        }
    
        UICenterOnChild.CenterOn(deckList[currentIndex].transform);
        // The name label changes right away instead of waiting for the scroll to finish.
        labelName.text         = userCardDeckList[currentIndex].deck_name;
    }

    /// <summary>
    /// 右ボタン押下
    /// </summary>
    public void Button_RightArrow(){
        arrowLeft.SetActive(false);
        arrowRight.SetActive(false);

        currentIndex++;
        // Clamped at the last deck: with 3 decks at index 2, the increment gives 3, which returns
        // to 2.
        if (currentIndex >= deckList.Count){
            currentIndex       = deckList.Count - 1;
        }

        UICenterOnChild.CenterOn(deckList[currentIndex].transform);
        labelName.text         = userCardDeckList[currentIndex].deck_name;
    }

    private void ArrowActivate(){

        // Left shows only when a deck lies before the current one, and right only when one lies
        // after it, so a single deck hides both arrows.
        if (currentIndex > 0){
            arrowLeft.SetActive(true);
        }
        else{
            arrowLeft.SetActive(false);
        }

        if (currentIndex < deckList.Count - 1){
            arrowRight.SetActive(true);
        }
        else{
            arrowRight.SetActive(false);
        }
    }    
}
