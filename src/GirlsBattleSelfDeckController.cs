/*
 * OnStart rebuilds the grid from the given list, finds the index of the requested deck and centres
 * on it. The arrow buttons, the left and right flicks and the end of a centring move all change
 * currentIndex and then call UpdateSelected, which sets the name label and the arrows and raises
 * OnUpdateDeck. deckList and userCardDeckList are filled in the same loop, so one index serves
 * both. The centring and flick handlers are attached only while the component is enabled.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Battle;
using BattleConfig;

/// <summary>
/// Carousel of the player's own decks for the girls battle, the twin of Battle_SelfDeckController
/// that takes its list and starting deck as arguments. Each deck object is named by its list index,
/// so the centred object's name gives currentIndex back. SHORT shows the leader only, LONG the
/// whole deck.
/// </summary>
public class GirlsBattleSelfDeckController : MonoBehaviour {

	[SerializeField][Header("Grid")]
	private UIGrid grid;

	[SerializeField][Header("UICenterOnChild")]
	private UICenterOnChild UICenterOnChild;

	[SerializeField][Header("UIScrollView")]
	private UIScrollView mainScroll;

	[SerializeField][Header("SelfDeck")]
	private UILabel labelName;

	[Header("Arrows(Button)")]
	public GameObject arrowLeft;
	public GameObject arrowRight;

	/// <summary>
	/// Index into both lists; it is only meaningful while they are non-empty.
	/// </summary>
	public int currentIndex;
	private DeckConst.DeckSizeType sizeType;
	private List<GameObject> deckList = new List<GameObject> ();
	private List<UserCardDeckList> userCardDeckList = new List<UserCardDeckList> ();

	/// <summary>
	/// Raised with the deck id each time the centred deck changes.
	/// </summary>
	public event Action<int> OnUpdateDeck;

	void OnEnable(){
		UICenterOnChild.onFinished += OnCenterOnChildFinished;
		BattleCommon.FlickController.OnFrickStartRight += buttonRightArrow;
		BattleCommon.FlickController.OnFrickStartLeft  += buttonLeftArrow;
	}

	void OnDisable(){
		UICenterOnChild.onFinished -= OnCenterOnChildFinished;
		BattleCommon.FlickController.OnFrickStartRight -= buttonRightArrow;
		BattleCommon.FlickController.OnFrickStartLeft  -= buttonLeftArrow;
	}

	/// <summary>
	/// Builds the carousel and centres it on the deck whose id is firstDeckId, or on the first
	/// deck when none has it.
	/// </summary>
	public void OnStart(List<UserCardDeckList> deck_list, int firstDeckId, DeckConst.DeckSizeType size_type) {
		sizeType = size_type;
		// Reset first, so a firstDeckId that matches no deck leaves the first deck selected.
		currentIndex = 0;
		SetSelfDeck (deck_list, firstDeckId);
		// With no decks nothing is centred, so the label keeps its text and OnUpdateDeck is not
		// raised.
		if (deckList.Count == 0) {
			return;
		}
		UICenterOnChild.CenterOn (deckList[currentIndex].transform);
		UpdateSelected ();
	}

	private void SetSelfDeck(List<UserCardDeckList> deck_list, int firstDeckId) {
		deckList = new List<GameObject> ();
		List<Transform> childs = grid.GetChildList ();
		// DestroyImmediate removes the old objects before this frame's Reposition, so they do not
		// take part in the layout.
		foreach (Transform child in childs) {
			grid.RemoveChild (child);
			DestroyImmediate (child.gameObject);
		}
		// A null list is treated as empty.
		userCardDeckList = deck_list ?? new List<UserCardDeckList> ();
		for (int i = 0; i < userCardDeckList.Count; i++) {
			GameObject selfDeck = SingletonBehaviour<InstatiateController>.Instance.Instantiate (Resources.Load(PrefabConst.BATTLE_SELF_DECK_PATH));
			SetSelfDeckInfo (selfDeck, userCardDeckList[i]);
			// OnCenterOnChildFinished parses this name back into currentIndex.
			selfDeck.name = i.ToString ();
			grid.AddChild (selfDeck.transform);
			selfDeck.transform.localScale = Vector3.one;
			deckList.Add (selfDeck);
			// If two decks share the id, the later one is selected.
			if (userCardDeckList[i].deck_id == firstDeckId) {
				currentIndex = i;
			}
		}
		mainScroll.ResetPosition ();
		grid.Reposition ();
		// Set replaces the click handler, so rebuilding the carousel does not stack handlers.
		if (arrowLeft != null) {
			EventDelegate.Set (arrowLeft.GetComponent<UIButton> ().onClick, buttonLeftArrow);
		}
		if (arrowRight != null) {
			EventDelegate.Set (arrowRight.GetComponent<UIButton> ().onClick, buttonRightArrow);
		}
	}

	private void SetSelfDeckInfo(GameObject selfDeck, UserCardDeckList data) {
		UILabel labelHp = selfDeck.transform.Find ("Label_HP").gameObject.GetComponent<UILabel> ();
		labelHp.text = string.Format (SingletonBehaviour<ExternalTextController>.Instance.GetText ("battle_template_deck_hp"), data.total_hp);
		UILabel labelSkillName = selfDeck.transform.Find ("Skill_Name").gameObject.GetComponent<UILabel> ();
		UILabel labelSkillInfo = selfDeck.transform.Find ("Skill_Info").gameObject.GetComponent<UILabel> ();
		// A missing leader or an empty skill name shows the "none" text.
		if (data.leader_data == null || string.IsNullOrEmpty (data.leader_data.skill_name)) {
			labelSkillName.text = SingletonBehaviour<ExternalTextController>.Instance.GetText ("battle_template_none");
		} else {
			labelSkillName.text = data.leader_data.skill_name;
		}
		labelSkillInfo.text = (data.leader_data == null || data.leader_data.skill_detail == null) ? string.Empty : data.leader_data.skill_detail;

		// card_position is the index into this array, for example position 2 fills
		// Texture_Member2.
		string[] slots = { "Texture_Leader", "Texture_Member1", "Texture_Member2", "Texture_Member3", "Texture_Member4" };
		foreach (DeckData card in data.deck_data) {
			// Positions outside the five slots are skipped.
			if (card.card_position < 0 || card.card_position >= slots.Length) {
				continue;
			}
			// SHORT shows only the leader.
			if (sizeType == DeckConst.DeckSizeType.SHORT && card.card_position != DeckConst.LEADER_POSITION) {
				continue;
			}
			UITexture texture = selfDeck.transform.Find (slots[card.card_position]).gameObject.GetComponent<UITexture> ();
			SingletonBehaviour<ImageLoader>.Instance.LoadCardImage (ImageLoader.CardImageType.THUMB_TALL, texture, card.card_id);
			// The type sprite comes only from the leader; a type other than the three listed
			// leaves the prefab's sprite as it is.
			if (card.card_position == DeckConst.LEADER_POSITION) {
				UISprite spriteType = selfDeck.transform.Find ("HP/Sprite_Type").gameObject.GetComponent<UISprite> ();
				switch (card.type) {
				case DeckConst.RUBY:
					spriteType.spriteName = "object_type_ruby";
					break;
				case DeckConst.SAPPHIRE:
					spriteType.spriteName = "object_type_sapphire";
					break;
				case DeckConst.EMERALD:
					spriteType.spriteName = "object_type_emerald";
					break;
				}
			}
		}
	}

	private void OnCenterOnChildFinished() {
		if (UICenterOnChild.centeredObject == null) return;
		currentIndex = int.Parse (UICenterOnChild.centeredObject.name);
		UpdateSelected ();
	}

	public void buttonLeftArrow() {
		if (deckList.Count == 0) return;
		// Clamped rather than wrapped: at index 0 the carousel recentres on the first deck and
		// still raises OnUpdateDeck.
		currentIndex = Mathf.Max (currentIndex - 1, 0);
		UICenterOnChild.CenterOn (deckList[currentIndex].transform);
		UpdateSelected ();
	}

	public void buttonRightArrow() {
		if (deckList.Count == 0) return;
		// Same clamp at the last deck.
		currentIndex = Mathf.Min (currentIndex + 1, deckList.Count - 1);
		UICenterOnChild.CenterOn (deckList[currentIndex].transform);
		UpdateSelected ();
	}

	private void UpdateSelected() {
		labelName.text = userCardDeckList[currentIndex].deck_name;
		if (arrowLeft != null) {
			// Each arrow hides at its end of the list, for example with three decks at index 2
			// only the left arrow shows.
			arrowLeft.SetActive (currentIndex > 0);
		}
		if (arrowRight != null) {
			arrowRight.SetActive (currentIndex < deckList.Count - 1);
		}
		if (OnUpdateDeck != null) {
			OnUpdateDeck (userCardDeckList[currentIndex].deck_id);
		}
	}

	/// <summary>
	/// Id of the centred deck; 0 with no deck.
	/// </summary>
	public int GetSelectDeckId() {
		if (userCardDeckList.Count == 0) {
			return 0;
		}
		return userCardDeckList[currentIndex].deck_id;
	}
}
