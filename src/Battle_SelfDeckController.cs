/*
 * Builds an NGUI carousel of the player's decks and tracks which one is centered. SetSelfDeck
 * clears the grid, instantiates one SelfDeck prefab per deck, names it by its index, fills it
 * through SetSelfDeckInfo and records the index of the deck matching last_choose_deck_no. Each
 * UICenterOnChild finish parses the centered child's name into currentIndex and updates the name
 * label and arrows. Arrow clicks and flick events step currentIndex by one and recenter, and
 * GetSelectDeckId reads the deck id at currentIndex.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Battle;
using BattleConfig;

public class Battle_SelfDeckController : MonoBehaviour {

	private	Battle_SelfDeckController selfDeckController;

	[SerializeField][Header("Grid")]
	private UIGrid grid;

	[SerializeField][Header("UICenterOnChild")]
	private UICenterOnChild UICenterOnChild;
        
	[SerializeField][Header("UIScrollView")]
	private UIScrollView mainScroll;
        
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
	[SerializeField]
	private GameObject selfDeck;
	
	[Header("Arrows(Button)")]
	public GameObject arrowLeft;
	public GameObject arrowRight;
	
	private int lastUseDeckIndex;
	public int currentIndex;
	private int selfDeckIndex;
	private bool firstAccessFlag;
	private List<GameObject> deckList;
	private List<UserCardDeckList> userCardDeckList;

	private List<DeckData> userDeckData = new List<DeckData> ();
	private BattleSelfData battleSelfData;

	void OnEnable(){
		//　ドラムロールの終了を検知
		UICenterOnChild.onFinished += OnCenterOnChildFinished;
		BattleCommon.FlickController.OnFrickStartRight += buttonRightArrow;
		BattleCommon.FlickController.OnFrickStartLeft  += buttonLeftArrow;
	}
	void OnDisable (){
		UICenterOnChild.onFinished -= OnCenterOnChildFinished;
		BattleCommon.FlickController.OnFrickStartRight -= buttonRightArrow;
		BattleCommon.FlickController.OnFrickStartLeft  -= buttonLeftArrow;

	}
	
	/// <summary>
	/// currentIndex is reset before SetSelfDeck, which may set it to the last-used deck;
	/// firstAccessFlag makes the next centering finish recenter on that deck once more.
	/// </summary>
	public void OnStart (BattleSelfData battle_self_data, List<UserCardDeckList> user_deck_list){
		currentIndex = 0;
		firstAccessFlag = true;
		SetSelfDeck (battle_self_data, user_deck_list);
		// lastUseDeckIndex is 0 when no deck id matches last_choose_deck_no.
		UICenterOnChild.CenterOn (deckList[lastUseDeckIndex].transform);
		// Deck names come from TrainingManager's user_deck_list, not the list passed in, so both
		// must list decks in the same order for the label to match the centered entry.
		labelName.text = TrainingManager.trainingManager.user_deck_list [lastUseDeckIndex].deck_name;
	
		//　ドラムロールの終了を検知
		OnCenterOnChildFinished ();
	}

	private void OnCenterOnChildFinished(){

		if(UICenterOnChild.centeredObject == null) return;
		// Forces the first finish after OnStart back onto the last-used deck; clearing the flag
		// lets later scrolls stand.
		if (firstAccessFlag) {
			UICenterOnChild.CenterOn (deckList[lastUseDeckIndex].transform);
			firstAccessFlag = false;
		}
		//　どのボタンが選択されたの情報を返却
		currentIndex = int.Parse(UICenterOnChild.centeredObject.name); 
		// currentIndex was just parsed from the centered child's name, which SetSelfDeck set to
		// its list index: child "2" gives index 2, the third deck.
		labelName.text = TrainingManager.trainingManager.user_deck_list [currentIndex].deck_name;
		ArrowActivate();

	}

	
	/// <summary>
	/// Rebuilds the grid from scratch; children are destroyed immediately rather than at frame end
	/// so that Reposition below sees only the new entries. A null argument leaves the grid empty.
	/// </summary>
	public void SetSelfDeck(BattleSelfData self_data, List<UserCardDeckList> deck_list) {
		selfDeckController = this;
		deckList = new List<GameObject> ();
		lastUseDeckIndex = 0;

		if (deckList != null) {
			deckList.Clear ();
		}

		List<Transform> childs = grid.GetChildList ();
		foreach (Transform child in childs)
		{
				grid.RemoveChild (child);
				DestroyImmediate (child.gameObject);
		}

		if(deck_list == null || self_data == null) return;

		userCardDeckList = deck_list;
		battleSelfData = self_data;	
		for (int i = 0; i < userCardDeckList.Count; i++) {		
			// SetSelfDeckInfo reads the selfDeck field, so the new instance must be stored there
			// before that call.
			selfDeck = SingletonBehaviour<InstatiateController>.Instance.Instantiate (Resources.Load("PartsPrefabs/Deck/SelfDeck")) as GameObject;

			SetSelfDeckInfo (userCardDeckList[i]);
			selfDeck.name = i.ToString ();
			grid.AddChild(selfDeck.transform);
			selfDeck.transform.localScale =  Vector3.one;
			deckList.Add(selfDeck);

			// If several decks match, the last one wins; if none matches, lastUseDeckIndex stays 0
			// and currentIndex keeps its earlier value.
			if(userCardDeckList[i].deck_id == battleSelfData.last_choose_deck_no){
				lastUseDeckIndex = i;
				currentIndex = i;
			}
		}

		mainScroll.ResetPosition ();
		grid.Reposition ();

		if (arrowLeft != null) {
			EventDelegate.Set (arrowLeft.GetComponent<UIButton> ().onClick, buttonLeftArrow);
		}
		
		if (arrowRight != null) {
			EventDelegate.Set (arrowRight.GetComponent<UIButton> ().onClick, buttonRightArrow);
		}
	}
	


	/// <summary>
	/// Fills the prefab held in selfDeck: cards are placed by card_position and labels take the
	/// deck's totals and leader data. Each named child must exist, as the Find results are used
	/// unchecked.
	/// </summary>
	private void SetSelfDeckInfo(UserCardDeckList data){
		if (data == null) {
			return;
		}
		
		userDeckData = data.deck_data;

		textureLeader = selfDeck.transform.Find("Texture_Leader").gameObject.GetComponent<UITexture> ();
		textureMember1 = selfDeck.transform.Find("Texture_Member1").gameObject.GetComponent<UITexture> ();
		textureMember2 = selfDeck.transform.Find("Texture_Member2").gameObject.GetComponent<UITexture> ();
		textureMember3 = selfDeck.transform.Find("Texture_Member3").gameObject.GetComponent<UITexture> ();
		textureMember4 = selfDeck.transform.Find("Texture_Member4").gameObject.GetComponent<UITexture> ();
		spriteType = selfDeck.transform.Find("HP/Sprite_Type").gameObject.GetComponent<UISprite> ();

		// Label updates sit inside this loop, so a deck with an empty deck_data keeps the prefab's
		// HP and skill text; positions outside the five constants load no image.
		for (int i = 0; i < userDeckData.Count; i++) {
			switch (userDeckData[i].card_position) {
			//リーダー
			case DeckConst.LEADER_POSITION:
				SingletonBehaviour<ImageLoader>.Instance.LoadCardImage (ImageLoader.CardImageType.THUMB_TALL, textureLeader, userDeckData[i].card_id);
				int type = userDeckData[i].type;
				SetLeaderType (type);
				break;
				//メンバー１
			case DeckConst.MEMBER_POSITION_1:
				SingletonBehaviour<ImageLoader>.Instance.LoadCardImage (ImageLoader.CardImageType.THUMB_TALL, textureMember1, userDeckData[i].card_id);
				break;
				//メンバー２
			case DeckConst.MEMBER_POSITION_2:
				SingletonBehaviour<ImageLoader>.Instance.LoadCardImage (ImageLoader.CardImageType.THUMB_TALL, textureMember2, userDeckData[i].card_id);
				break;
				//メンバー３
			case DeckConst.MEMBER_POSITION_3:
				SingletonBehaviour<ImageLoader>.Instance.LoadCardImage (ImageLoader.CardImageType.THUMB_TALL, textureMember3, userDeckData[i].card_id);
				break;
				//メンバー４
			case DeckConst.MEMBER_POSITION_4:
				SingletonBehaviour<ImageLoader>.Instance.LoadCardImage (ImageLoader.CardImageType.THUMB_TALL, textureMember4, userDeckData[i].card_id);
				break;
			default:
				break;
			}



			labelHp = selfDeck.transform.Find ("Label_HP").gameObject.GetComponent<UILabel> ();
			// total_hp is the only format argument, filling the template's {0} placeholder.
			labelHp.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_template_deck_hp"), data.total_hp);

			//リーダースキル
			labelSkillName = selfDeck.transform.Find ("Skill_Name").gameObject.GetComponent<UILabel> ();
			string skill_name = data.leader_data.skill_name;

			// A missing skill name shows the localized none text, while a missing detail shows
			// blank.
			if (skill_name == string.Empty || skill_name == null) {
				labelSkillName.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_template_none");
			} else {
				labelSkillName.text = skill_name;
			}

			labelSkillInfo = selfDeck.transform.Find ("Skill_Info").gameObject.GetComponent<UILabel> ();
			string detail = data.leader_data.skill_detail;
			if (detail == string.Empty || detail == null) {
				labelSkillInfo.text = "";
			} else {
				labelSkillInfo.text = detail;
			}
		}
	}
	
	private void SetLeaderType(int type) {
		switch (type) {
		case DeckConst.RUBY:
			spriteType.spriteName = "object_type_ruby";
			break;
		case DeckConst.SAPPHIRE:
			spriteType.spriteName = "object_type_sapphire";
			break;
		case DeckConst.EMERALD:
			spriteType.spriteName = "object_type_emerald";
			break;
		default:
			break;
		}
	}
	
	/// <summary>
	/// Both arrows hide until the centering finishes and ArrowActivate restores them; the index
	/// clamps at 0, so stepping left on the first deck just recenters it.
	/// </summary>
	public void buttonLeftArrow(){
		this.arrowLeft.SetActive(false);
		this.arrowRight.SetActive(false);
		this.currentIndex--;
		if(this.currentIndex <= 0) {
			this.currentIndex = 0;
		}
		UICenterOnChild.CenterOn(deckList[currentIndex].transform);
		labelName.text = TrainingManager.trainingManager.user_deck_list [currentIndex].deck_name;
	}
	
	/// <summary>
	/// Clamps at the last deck: with three decks, stepping right from index 2 stays at 2.
	/// </summary>
	public void buttonRightArrow(){
		this.arrowLeft.SetActive(false);
		this.arrowRight.SetActive(false);
		this.currentIndex++;
		if(this.currentIndex >= this.deckList.Count){
			this.currentIndex = this.deckList.Count -1;
		}
		UICenterOnChild.CenterOn(deckList[currentIndex].transform);
		labelName.text = TrainingManager.trainingManager.user_deck_list [currentIndex].deck_name;
	}
	
	/// <summary>
	/// Each arrow shows only when a deck exists on its side, so a single deck hides both.
	/// </summary>
	private void ArrowActivate(){
		if (this.currentIndex > 0) {
			this.arrowLeft.SetActive(true);
		} else {
			this.arrowLeft.SetActive(false);
		}
		
		if(this.currentIndex < this.deckList.Count -1){
			this.arrowRight.SetActive(true);
		}else {
			this.arrowRight.SetActive(false);
		}
	}
	
	public int GetSelectDeckId() {
		return userCardDeckList [currentIndex].deck_id;
	}

}
