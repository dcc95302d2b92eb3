using System.Collections.Generic;
using UnityEngine;
using Battle;
using BattleConfig;
using BattlePointRecovery;
using DataHolder;

namespace GirlsBattle
{
	/// <summary>
	/// Girls battle lobby: the opponent list, the chosen opponent's team, the own team with its
	/// change popup, and start. Start checks BP against the battle cost and either sends
	/// battle_girls_play_api or opens the BP recovery popup.
	/// </summary>
	public class GirlsBattleSelectUnit : AttachUnitChildBehaviour
	{
		private const string CARD_DETAIL_API = "battle_card_detail_api";

		internal static GirlsBattleSelectUnit girlsBattleSelectUnit;

		[SerializeField][Header("Controller")]
		private GirlsBattleEnemySelectController enemySelectController;
		[SerializeField]
		private GirlsBattleEnemyDeckInfoController enemyDeckInfoController;
		[SerializeField]
		private GirlsBattleDeckChangePopupController deckChangePopupController;

		[SerializeField][Header("Object")]
		private GameObject selectedEnemyPanel;

		[SerializeField][Header("Label")]
		private UILabel labelSelfDeckName;
		[SerializeField]
		private UILabel labelCost;

		[SerializeField][Header("Button")]
		private UIButton startButton;
		[SerializeField]
		private UIButton deckChangeButton;
		[SerializeField]
		private UIButton backButton;

		private List<EnemyList> enemyList = new List<EnemyList>();
		private List<UserCardDeckList> userDeckList = new List<UserCardDeckList>();
		private int selfDeckId;
		private int selectedEnemyUserId;
		private int selectedEnemyType;
		private int battleCost;

		private void OnEnable()
		{
			girlsBattleSelectUnit = this;
			BattleManagerUnit.OnGirlsBattleSelectStart += OnStart;
		}

		private void OnDisable()
		{
			BattleManagerUnit.OnGirlsBattleSelectStart -= OnStart;
		}

		private void OnDestroy()
		{
			if (girlsBattleSelectUnit == this)
			{
				girlsBattleSelectUnit = null;
			}
		}

		private void OnStart()
		{
			girlsBattleSelectUnit = this;
			BattleTopResponseData data = BattleManagerUnit.battleManager.battleTopResponseData;
			enemyList = data.enemy_list ?? new List<EnemyList>();
			userDeckList = data.user_card_deck_list ?? new List<UserCardDeckList>();
			battleCost = data.battle_girls_list != null ? data.battle_girls_list.battle_girls_cost : 0;
			labelCost.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("girls_battle_select_label_cost"), battleCost);

			// The last used deck, or the first one.
			selfDeckId = 0;
			int lastDeckNo = data.battle_self_data != null ? data.battle_self_data.last_choose_deck_no : 0;
			foreach (UserCardDeckList deck in userDeckList)
			{
				if (selfDeckId == 0 || deck.deck_id == lastDeckNo)
				{
					selfDeckId = deck.deck_id;
				}
			}
			ShowSelfDeckName();

			selectedEnemyUserId = 0;
			selectedEnemyPanel.SetActive(false);
			startButton.isEnabled = false;
			enemySelectController.OnStart(enemyList);

			deckChangePopupController.gameObject.SetActive(false);
			deckChangePopupController.OnSelectedTeam = OnSelectedTeam;
			deckChangePopupController.Initialize();

			EventDelegate.Set(startButton.onClick, OnTapStart);
			EventDelegate.Set(deckChangeButton.onClick, OnTapDeckChange);
			EventDelegate.Set(backButton.onClick, OnTapBack);
		}

		/// <summary>
		/// Called by the opponent list when a row is tapped; the row itself is removed by the list.
		/// The chosen opponent's team is shown and start becomes possible.
		/// </summary>
		public void OnEnemySelected(int enemyUserId, int enemyType, GameObject targetObject, Vector3 position)
		{
			selectedEnemyUserId = enemyUserId;
			selectedEnemyType = enemyType;
			EnemyList enemy = enemyList.Find(e => e.enemy_user_data != null && e.enemy_user_data.enemy_user_id == enemyUserId);
			selectedEnemyPanel.SetActive(true);
			enemyDeckInfoController.OnStart(enemy);
			startButton.isEnabled = true;
		}

		/// <summary>
		/// Long tap on a card: fetches the card of that user and opens it in the card detail.
		/// </summary>
		public void ShowCardDetail(userType type, long cardId, long userId, int deckId, int cardPosition)
		{
			CardDetailRequestData request = new CardDetailRequestData
			{
				user_type = (int)type,
				card_id = cardId,
				user_id = userId,
				deck_id = deckId,
				card_position = cardPosition,
			};
			DoRequest(CARD_DETAIL_API, request, response =>
			{
				if (response.data == null)
				{
					return;
				}
				CardDataHolder holder = new CardDataHolder();
				holder.InitWithJson(response.data);
				List<CardEntity> cards = holder.GetCardList();
				if (cards == null || cards.Count == 0)
				{
					return;
				}
				CardDetail.CardDetailUnit cardDetailUnit = GameObject.FindObjectOfType<CardDetail.CardDetailUnit>();
				if (cardDetailUnit != null)
				{
					cardDetailUnit.Show(cards[0], CardDetail.CardDetailUnit.ViewType.BATTLE_RESULT, null);
				}
			});
		}

		private void OnTapDeckChange()
		{
			deckChangePopupController.OpenPopup(userDeckList, selfDeckId);
		}

		private void OnSelectedTeam(int deckId)
		{
			selfDeckId = deckId;
			ShowSelfDeckName();
		}

		private void ShowSelfDeckName()
		{
			UserCardDeckList deck = userDeckList.Find(d => d.deck_id == selfDeckId);
			labelSelfDeckName.text = deck != null ? deck.deck_name : string.Empty;
		}

		/// <summary>
		/// Enough BP sends the play request with the own deck and the chosen opponent; otherwise
		/// the BP recovery popup opens, and after a recovery start is checked again.
		/// </summary>
		private void OnTapStart()
		{
			if (selectedEnemyUserId == 0)
			{
				return;
			}
			if (BattleManagerUnit.battleManager.CheckStamina(battleCost))
			{
				Dictionary<string, int?> send = new Dictionary<string, int?>
				{
					{ "self_deck_id", selfDeckId },
					{ "enemy_user_id", selectedEnemyUserId },
				};
				BattleManagerUnit.battleManager.SetRequestData(send, ApiConst.API_BATTLE_GIRLS_PLAY);
			}
			else
			{
				BattleSelfData selfData = BattleManagerUnit.battleManager.battleTopResponseData.battle_self_data ?? new BattleSelfData();
				BattlePointRecoveryPopupController popupController = BattlePointRecoveryPopupController.Create(null);
				popupController.DisplayPopup(selfData.recovery_count ?? new List<RecoveryItemList>(), selfData.recovery_crystal_category_id, OnTapStart);
			}
		}

		private void OnTapBack()
		{
			BattleManagerUnit.battleManager.ChangeBattlePhase(BattlePlayType.TOP);
		}

		/// <summary>
		/// Fields posted by the card detail request.
		/// </summary>
		private class CardDetailRequestData
		{
			public int user_type;
			public long card_id;
			public long user_id;
			public int deck_id;
			public int card_position;
		}
	}
}
