/*
 * Shows support players either as a list of selectable leaders or as the single chosen helper on a
 * deck screen. SetSupportDisplayType picks the mode: LEADER rebuilds the grid via SetSupportLeder,
 * instantiating one SuppoterInfo prefab per entry of TrainingManager's help_user_list, filling it
 * through SetSupportInfo and wiring its click to OnSelected with that entry's index. DECK fills
 * the existing support_deck from the help deck index held by TrainingTop, or with placeholder text
 * when BattleManagerUnit's FriendUseFlag is off. SetSupportInfo and SetNoSupportInfo write into
 * whatever prefab support_deck currently references.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Battle;
using BattleConfig;

public class Battle_SupportDeckController : MonoBehaviour {
    
	public Battle_SupportDeckController supportDeckController;

	[SerializeField][Header("Type")]
	private DeckConst.DisplayDeckType display_type;
	[Header("=========== LEADER TYPE SET ===========")]
	[SerializeField][Header("Grid")]
	private UIGrid Grid_Support;

	[Header("UIScrollView")]
	[SerializeField]
	private UIScrollView mainScroll_Support;

	/// <summary>
	/// support_deck is the card that SetSupportInfo and SetNoSupportInfo write into; LEADER mode
	/// reassigns it to each new entry, DECK mode uses the serialized object.
	/// </summary>
	[Header("=======================================")]
	[SerializeField]
	private GameObject support_deck;

	private UILabel Label_Support_Name;
	private UILabel Label_Support_Level;
	private UILabel Label_Support_Skill;
	private UILabel Label_Support_Skill_Detail;
	private UITexture Texture_Support;
	private GameObject Friend_Mark;

	/// <summary>
	/// Set by SetSupportInfo to the entry it last filled; SetSupportLeder reads it straight after
	/// to bind the click parameter.
	/// </summary>
	private int SupportDeckIndex;
	private List<GameObject> SupportDeckList;
	private List<HelpUserList> SupportList;

	public void SetSupportDisplayType(DeckConst.DisplayDeckType type) {
		supportDeckController = this;
		display_type = type;
		
		switch (display_type) {
		case DeckConst.DisplayDeckType.LEADER:
			SupportDeckList = new List<GameObject> ();
			SetSupportLeder ();
			break;

		case DeckConst.DisplayDeckType.DECK:
			// With FriendUseFlag off the card shows placeholders; otherwise it shows the helper at
			// the index TrainingTop stored.
			if (!BattleManagerUnit.battleManager.FriendUseFlag){
				SetNoSupportInfo ();
			}else 
				SetSupportInfo (TrainingTop.TrainingTopUnit.trainingTop.helpDeckIndex);
			break;
		}
	}

	public void SetSupportLeder() {
		if (SupportDeckList != null) {
			SupportDeckList.Clear ();
		}
		

		List<Transform> childs = Grid_Support.GetChildList ();
		foreach (Transform child in childs)
		{
			Grid_Support.RemoveChild (child);
			DestroyImmediate (child.gameObject);
		}

		if (SupportList != null) {
			SupportList = null;
		}
		// A null help list leaves the grid empty and SupportList null.
		if(TrainingManager.trainingManager.help_user_list == null) return;

		SupportList = TrainingManager.trainingManager.help_user_list;
		for (int i = 0; i < SupportList.Count; i++) {
			support_deck = SingletonBehaviour<InstatiateController>.Instance.Instantiate(Resources.Load("PartsPrefabs/Deck/SuppoterInfo")) as GameObject;
		
			SetSupportInfo (i);
			support_deck.name = i.ToString ();
			Grid_Support.AddChild(support_deck.transform);
			support_deck.transform.localScale =  Vector3.one;
			
			UIButton button = support_deck.GetComponent<UIButton> ();
			// An EventDelegate built from a method name exposes OnSelected's int parameter as
			// parameters[0]; binding it to SupportDeckIndex, just set to i by SetSupportInfo(i),
			// makes entry i report i when clicked.
			EventDelegate ed = new EventDelegate (this, "OnSelected");
			EventDelegate.Parameter parter = ed.parameters [(0)];
			parter.value = SupportDeckIndex;
			button.onClick.Add (ed);
		}		
		mainScroll_Support.ResetPosition ();
		Grid_Support.Reposition ();
	}

	/// <summary>
	/// A null index leaves the card untouched. The index must be within help_user_list, which is
	/// indexed without a bounds check.
	/// </summary>
	private void SetSupportInfo(int? deckIndex){
		if (deckIndex == null) {
			return;
		}
		SupportDeckIndex = (int)deckIndex;
		// Fresh instances stand in when help_user_data, help_deck_data or leader_data is null, so
		// the member reads below need no further checks.
		HelpUserData helpData = new HelpUserData ();
		HelpDeckData helpDeckData = new HelpDeckData ();
		LeaderData leaderData = new LeaderData ();
		
		if (TrainingManager.trainingManager.help_user_list != null) {
			
			if (TrainingManager.trainingManager.help_user_list [SupportDeckIndex].help_user_data != null) {
				helpData = TrainingManager.trainingManager.help_user_list [SupportDeckIndex].help_user_data;
			}

			if (TrainingManager.trainingManager.help_user_list [SupportDeckIndex].help_deck_data != null) {
				helpDeckData = TrainingManager.trainingManager.help_user_list [SupportDeckIndex].help_deck_data;
				if(helpDeckData.leader_data != null){
					leaderData = TrainingManager.trainingManager.help_user_list [SupportDeckIndex].help_deck_data.leader_data;
				}
			}

			// Every child is optional: a failed lookup skips that element, so a prefab lacking
			// some children is still filled as far as it goes.
			if (support_deck.transform.Find ("Label_Name")) {
				Label_Support_Name = support_deck.transform.Find("Label_Name").gameObject.GetComponent<UILabel> ();
				Label_Support_Name.text = helpData.name;
			}
			
			if (support_deck.transform.Find ("Label_Level")) {
				Label_Support_Level = support_deck.transform.Find("Label_Level").gameObject.GetComponent<UILabel> ();
				Label_Support_Level.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("training_label_template_level"), helpData.level);
			}
			
			if (support_deck.transform.Find ("Label_LeaderSkill")) {
				Label_Support_Skill = support_deck.transform.Find("Label_LeaderSkill").gameObject.GetComponent<UILabel> ();
				if (string.IsNullOrEmpty (leaderData.skill_name)) {
					Label_Support_Skill.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("training_label_nosupport_skill");
				} else {
					Label_Support_Skill.text = leaderData.skill_name;
				}

				
				// Non-friend helpers get grey, partly transparent skill text; friends get opaque
				// black.
				if (!helpData.friend_flag) {
					Label_Support_Skill.color = new Color (0.2f, 0.2f, 0.2f, 0.8f);
				} else {
					Label_Support_Skill.color = new Color (0f, 0f, 0f, 1.0f);
				}
			}
			
			if (support_deck.transform.Find ("Label_LeaderSkillDetail")) {
				Label_Support_Skill_Detail = support_deck.transform.Find("Label_LeaderSkillDetail").gameObject.GetComponent<UILabel> ();
				if (string.IsNullOrEmpty (leaderData.skill_detail)) {
					Label_Support_Skill_Detail.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("training_label_nosupport_skill_detail");
				} else {
					Label_Support_Skill_Detail.text = leaderData.skill_detail;
				}
				
				
				if (!helpData.friend_flag) {
					Label_Support_Skill_Detail.color = new Color (0.2f, 0.2f, 0.2f, 0.8f);
				} else {
					Label_Support_Skill_Detail.color = new Color (0f, 0f, 0f, 1.0f);
				}
			}
			
			
			if (support_deck.transform.Find ("Friend_Mark")) {
				Friend_Mark = support_deck.transform.Find("Friend_Mark").gameObject;
				Friend_Mark.SetActive(helpData.friend_flag);
			}
			
			if (support_deck.transform.Find ("Texture")) {
				Texture_Support = support_deck.transform.Find ("Texture").gameObject.GetComponent<UITexture>();
				SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, Texture_Support, leaderData.card_id);
			}

			
			//リーダースキル背景
			if(support_deck.transform.Find ("Sprite_LeaderSkill_Bg")){
				UISprite sprite = support_deck.transform.Find ("Sprite_LeaderSkill_Bg").gameObject.GetComponent<UISprite> ();
				if(sprite != null) {
					// The skill background dims to mid grey for non-friends and stays white for
					// friends.
					if (!helpData.friend_flag) {
						sprite.color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
					}else {
						sprite.color = new Color (1.0f, 1.0f, 1.0f, 1.0f);
					}
				}
			}

		} else {
			// Without a help list the card falls back to placeholder text.
			SetNoSupportInfo ();
		}
	}

	/// <summary>
	/// Resets the card in support_deck to localized placeholders, clears its thumbnail, hides the
	/// friend mark and dims the skill background to the same grey SetSupportInfo uses for
	/// non-friends.
	/// </summary>
	private void SetNoSupportInfo() {
		if (support_deck.transform.Find ("Label_Name")) {
			Label_Support_Name = support_deck.transform.Find("Label_Name").gameObject.GetComponent<UILabel> ();
			Label_Support_Name.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("training_label_nosupport_name");
		}
		
		if (support_deck.transform.Find ("Label_Level")) {
			Label_Support_Level = support_deck.transform.Find("Label_Level").gameObject.GetComponent<UILabel> ();
			Label_Support_Level.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("training_label_nosupport_level");
		}
		
		if (support_deck.transform.Find ("Label_LeaderSkill")) {
			Label_Support_Skill = support_deck.transform.Find("Label_LeaderSkill").gameObject.GetComponent<UILabel> ();
			Label_Support_Skill.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("training_label_nosupport_skill");
		}
		
		if (support_deck.transform.Find ("Label_LeaderSkillDetail")) {
			Label_Support_Skill_Detail = support_deck.transform.Find("Label_LeaderSkillDetail").gameObject.GetComponent<UILabel> ();
			Label_Support_Skill_Detail.text = SingletonBehaviour<ExternalTextController>.Instance.GetText("training_label_nosupport_skill_detail");
		}

		if(support_deck.transform.Find ("Texture")){
			Texture_Support = support_deck.transform.Find ("Texture").gameObject.GetComponent<UITexture>();
			Texture_Support.mainTexture = null;
		}
	
		if (support_deck.transform.Find ("Friend_Mark")) {
			Friend_Mark = support_deck.transform.Find("Friend_Mark").gameObject;
			if (Friend_Mark.activeSelf) {
				Friend_Mark.SetActive(false);
			}
		}
		//リーダースキル背景
		if(support_deck.transform.Find ("Sprite_LeaderSkill_Bg")){
			UISprite sprite = support_deck.transform.Find ("Sprite_LeaderSkill_Bg").gameObject.GetComponent<UISprite> ();
			if(sprite != null) {
				sprite.color = new Color (0.5f, 0.5f, 0.5f, 1.0f);
			}
		}
	}

	/// <summary>
	/// Click target bound in SetSupportLeder; passes to TrainingTop the help_user_list index that
	/// was fixed when the entry was built.
	/// </summary>
	public void OnSelected(int SupportIndex){
		TrainingTop.TrainingTopUnit.trainingTop.SetSelectedSupport (SupportIndex);
	}
}
