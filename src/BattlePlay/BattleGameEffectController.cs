using System;
using System.Collections;
using BattleConfig;
using UnityEngine;

namespace BattlePlay
{
	/// <summary>
	/// Carries out what the playback steps ask for on the battle screen: the VS panel, the teams'
	/// HP gauges, the damage pop-ups, the skill cut-ins, the status marks, the turn banner and the
	/// result sign. Each step's skip calls the matching method that sets the end state directly.
	/// </summary>
	public class BattleGameEffectController : MonoBehaviour
	{
		internal static BattleGameEffectController effectController;

		public BattleController _BattleController;

		/// <summary>
		/// PvP or boss layout of the battle being played, set by the VS and start steps.
		/// </summary>
		public BattleAnimationConst.settingType battleType;

		[SerializeField, Header("CutIn")]
		private SkillCutInContloller skillCutInContloller;

		[SerializeField, Header("VS")]
		private GameObject vsObject;
		[SerializeField]
		private UILabel labelSelfUserName;
		[SerializeField]
		private UILabel labelEnemyUserName;
		[SerializeField]
		private UILabel labelSelfDeckName;
		[SerializeField]
		private UILabel labelEnemyDeckName;
		[SerializeField]
		private UITexture textureSelfLeader;
		[SerializeField]
		private UITexture textureEnemyLeader;

		[SerializeField, Header("Turn")]
		private GameObject turnObject;
		[SerializeField]
		private UILabel labelTurn;
		[SerializeField]
		private GameObject finalTurnObject;

		[SerializeField, Header("Result")]
		private GameObject resultObject;
		[SerializeField]
		private UISprite spriteResult;

		/// <summary>
		/// Skill whose cut-in is playing, so SkillEnd can finish it.
		/// </summary>
		private SkillList playingSkill;
		private SkillAttackList playingAttack;

		private void Awake()
		{
			effectController = this;
		}

		private void OnDestroy()
		{
			if (effectController == this)
			{
				effectController = null;
			}
		}

		#region VS
		public void DeckAppear(BattleAnimationConst.settingType type, DeckThumbnailInfo selfDeck, DeckThumbnailInfo enemyDeck, string battleBgPrefab, string skillPrefab)
		{
			this.battleType = type;
			vsObject.SetActive(true);
			labelSelfUserName.text = selfDeck.user_name;
			labelEnemyUserName.text = enemyDeck.user_name;
			labelSelfDeckName.text = selfDeck.deck_name;
			labelEnemyDeckName.text = enemyDeck.deck_name;
			LoadLeader(textureSelfLeader, selfDeck);
			LoadLeader(textureEnemyLeader, enemyDeck);
		}

		public void DeckAppearEnd()
		{
			vsObject.SetActive(false);
		}

		private void LoadLeader(UITexture texture, DeckThumbnailInfo deck)
		{
			if (deck.deck_info == null)
			{
				return;
			}
			foreach (DeckThumbnail card in deck.deck_info)
			{
				if (card.card_position == DeckConst.LEADER_POSITION && card.card_id != 0)
				{
					SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, texture, card.card_id, null);
				}
			}
		}
		#endregion

		#region Start / Turn
		public void BattleStart(BattleAnimationConst.settingType type, DeckInfo selfDeck, DeckInfo enemyDeck, string battleBgPrefab, string battleHeaderPrefab)
		{
			this.battleType = type;
			vsObject.SetActive(false);
			_BattleController.selfTeamContloller.InitTeam(selfDeck.deck_name, selfDeck.leader_card_id, selfDeck.hp, selfDeck.max_hp);
			_BattleController.enemyTeamContloller.InitTeam(enemyDeck.deck_name, enemyDeck.leader_card_id, enemyDeck.hp, enemyDeck.max_hp);
		}

		public void TurnStart(int turnNumber, bool finalTurnFlag)
		{
			turnObject.SetActive(true);
			labelTurn.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battle_label_turn"), turnNumber);
			finalTurnObject.SetActive(finalTurnFlag);
		}
		#endregion

		#region Skill
		/// <summary>
		/// Starts the cut-in of the skill. Its marks and its hit are applied when the cut-in reaches
		/// its effect point, or at the latest by SkillEnd.
		/// </summary>
		public void PlaySkill(SkillList skillList, SkillAttackList attackList, bool isBustUp)
		{
			playingSkill = skillList;
			playingAttack = attackList;

			SkillCutInContloller.setlistCutin setlist = new SkillCutInContloller.setlistCutin();
			setlist.cardId = skillList.card_id;
			setlist.skill_name_header_text = skillList.skill_name_header;
			setlist.skill_name_text = skillList.skill_name;
			setlist.explain_text = skillList.skill_detail;
			SetCutInColor(setlist, skillList.type);
			setlist.skillEmittTeam = _BattleController.GetTeam(skillList.side);
			setlist.skillEffect = () => ApplySkill(skillList, attackList, true);
			setlist.animation_end_cb = () => playingSkill = null;

			if (isBustUp)
			{
				skillCutInContloller.PlaySkillCutIn_Bustup(setlist);
			}
			else
			{
				skillCutInContloller.PlaySkillCutin_FaceType(setlist);
			}
		}

		/// <summary>
		/// Ends the cut-in that is playing; its callbacks not yet fired fire now.
		/// </summary>
		public void SkillEnd()
		{
			if (playingSkill != null)
			{
				skillCutInContloller.AnimationSkip();
			}
			playingSkill = null;
			playingAttack = null;
		}

		/// <summary>
		/// End state of a skill: marks set, HP at its value after the hit, no pop-up.
		/// </summary>
		public void SkillSkip(SkillList skillList, SkillAttackList attackList)
		{
			if (playingSkill == skillList)
			{
				skillCutInContloller.AnimationSkip();
			}
			playingSkill = null;
			playingAttack = null;
			ApplySkill(skillList, attackList, false);
		}

		private void ApplySkill(SkillList skillList, SkillAttackList attackList, bool animate)
		{
			if (skillList.skill_mark_list != null)
			{
				foreach (SkillMark mark in skillList.skill_mark_list)
				{
					_BattleController.GetTeam(mark.target).SetSkillMark(mark.mark, mark.enable);
				}
			}
			if (attackList != null)
			{
				TeamContloller team = _BattleController.GetTeam(attackList.target);
				if (animate)
				{
					team.Hit(attackList, team.transform.position);
				}
				else
				{
					team.HitSkip(attackList);
				}
			}
		}

		/// <summary>
		/// Colours of the cut-in by the card's attribute: 1 ruby, 2 sapphire, 3 emerald.
		/// </summary>
		private void SetCutInColor(SkillCutInContloller.setlistCutin setlist, int type)
		{
			switch (type)
			{
				case DeckConst.SAPPHIRE:
					setlist.colorBG = new Color(0.2f, 0.4f, 1f, 1f);
					setlist.colorThunder = new Color(0.5f, 0.7f, 1f, 1f);
					setlist.colorLine = new Color(0.3f, 0.5f, 1f, 1f);
					break;
				case DeckConst.EMERALD:
					setlist.colorBG = new Color(0.2f, 0.8f, 0.4f, 1f);
					setlist.colorThunder = new Color(0.6f, 1f, 0.6f, 1f);
					setlist.colorLine = new Color(0.3f, 0.9f, 0.5f, 1f);
					break;
				default:
					setlist.colorBG = new Color(1f, 0.2f, 0.3f, 1f);
					setlist.colorThunder = new Color(1f, 0.6f, 0.6f, 1f);
					setlist.colorLine = new Color(1f, 0.3f, 0.4f, 1f);
					break;
			}
		}

		public void InvalidSkill(SkillMarkDownList skillMarkDownList)
		{
			if (skillMarkDownList.skill_mark_list == null)
			{
				return;
			}
			foreach (SkillMark mark in skillMarkDownList.skill_mark_list)
			{
				string target = string.IsNullOrEmpty(mark.target) ? skillMarkDownList.target : mark.target;
				_BattleController.GetTeam(target).SetSkillMark(mark.mark, false);
			}
		}
		#endregion

		#region Attack
		public void SelfAttack(SelfAttackList selfAttackList)
		{
			TeamContloller team = _BattleController.enemyTeamContloller;
			team.Hit(selfAttackList, team.transform.position);
		}

		public void SelfAttackSkip(SelfAttackList selfAttackList)
		{
			_BattleController.enemyTeamContloller.HitSkip(selfAttackList);
		}

		public void EnemyAttack(EnemyCardAttack enemyCardAttack)
		{
			TeamContloller team = _BattleController.selfTeamContloller;
			team.Hit(enemyCardAttack, team.transform.position);
		}

		public void EnemyAttackSkip(EnemyCardAttack enemyCardAttack)
		{
			_BattleController.selfTeamContloller.HitSkip(enemyCardAttack);
		}
		#endregion

		#region Result
		/// <summary>
		/// The result sign is drawn from the battle atlas, which entering the play dropped from the
		/// cache; the result screens wait until it has loaded again.
		/// </summary>
		public void LoadBattleAtlas()
		{
			SingletonBehaviour<InstatiateController>.Instance.Refresh(spriteResult.gameObject, "battle_atlas");
		}

		/// <summary>
		/// Shows the result sign with both gauges at their final HP. With a callback, it is called
		/// once the sign has been shown for 2 seconds; with none, the end state is set at once.
		/// </summary>
		public void BattleEnd(ResultList resultList, Action callback)
		{
			StopAllCoroutines();
			_BattleController.selfTeamContloller.SetHP(resultList.self_hp, resultList.self_max_hp != 0 ? resultList.self_max_hp : _BattleController.selfTeamContloller.maxHp);
			_BattleController.enemyTeamContloller.SetHP(resultList.enemy_hp, resultList.enemy_max_hp != 0 ? resultList.enemy_max_hp : _BattleController.enemyTeamContloller.maxHp);
			turnObject.SetActive(false);
			resultObject.SetActive(true);
			if (resultList.result == 1)
			{
				// As on the result screen: a story or guerrilla boss is cleared, any other battle won.
				NowBattleType nowBattleType = Battle.BattleManagerUnit.battleManager.nowBattleType;
				spriteResult.spriteName = nowBattleType == NowBattleType.BOSS || nowBattleType == NowBattleType.GUERRILLBOSS ? ImageConst.RESULTIMAGE_CLEAR : ImageConst.RESULTIMAGE_WIN;
			}
			else
			{
				spriteResult.spriteName = ImageConst.RESULTIMAGE_LOSE;
			}
			if (callback != null)
			{
				StartCoroutine(WaitResult(callback));
			}
		}

		private IEnumerator WaitResult(Action callback)
		{
			yield return new WaitForSeconds(2f);
			callback();
		}
		#endregion
	}
}
