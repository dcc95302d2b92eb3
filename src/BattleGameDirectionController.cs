/*
 * Converts a battle play response into an ordered list of playback steps. OnStart creates a fresh
 * list. SetDirectionData walks every battle_info and its phase_content in order and dispatches on
 * turn_type. Most handlers append at most one step; SetBattleDetailData may add a turn-start step
 * and then dispatches each detail_info entry on its type. The filled list goes to
 * BattleGameUnit.battleGame.battleAmimationList, so step order follows response order. Unknown or
 * missing types, and content whose required field is null, add no step.
 */
using System.Collections.Generic;
using Battle;
using BattleConfig;
using BattlePlay;
using UnityEngine;

public class BattleGameDirectionController : MonoBehaviour
{
	internal static BattleGameDirectionController directioncontroller;
	/// <summary>
	/// Steps in playback order, recreated on every OnStart call; the same list object is then given
	/// to BattleGameUnit.battleGame.
	/// </summary>
	private List<object> AmimationList;
	private List<BattleInfo> battle_info = new List<BattleInfo>();
	private List<PhaseContent> phase_content = new List<PhaseContent>();
	/// <summary>
	/// Holds the turn content of the phase being dispatched; it is overwritten for each phase and
	/// passed to that phase's handler.
	/// </summary>
	private TurnContent turn_content = new TurnContent();
	private List<DetailInfo> detail_info = new List<DetailInfo>();
	/// <summary>
	/// Wait passed with a skill step whose attack_list is null; BATTLE_WAIT_LONG is used when
	/// attack_list is present.
	/// </summary>
	private const float BATTLE_WAIT_NORMAL = 1f;
	private const float BATTLE_WAIT_LONG = 1.8f;

	public void OnStart(BattlePlayResponseData ResponseData)
	{
		// A null response leaves both AmimationList and the battle game's list as they were.
		if (ResponseData == null)
		{
			return;
		}
		this.AmimationList = new List<object>();
		this.SetDirectionData(ResponseData);
		BattleGameUnit.battleGame.battleAmimationList = this.AmimationList;
	}

	private void SetDirectionData(BattlePlayResponseData ResponseData)
	{
		if (this.battle_info != null)
		{
			this.battle_info.Clear();
		}
		// A missing battle_info becomes an empty list, so the loop runs zero times and no steps
		// are added.
		if (ResponseData.battle_info == null)
		{
			this.battle_info = new List<BattleInfo>();
		}
		else
		{
			this.battle_info = ResponseData.battle_info;
		}
		for (int i = 0; i < this.battle_info.Count; i++)
		{
			// Null phase lists are replaced directly on the response's own BattleInfo objects, so
			// the inner loop can read Count.
			if (this.battle_info[i].phase_content == null)
			{
				this.battle_info[i].phase_content = new List<PhaseContent>();
			}
			for (int j = 0; j < this.battle_info[i].phase_content.Count; j++)
			{
				string text = null;
				// A null turn_type becomes an empty string, which matches no case below, so that
				// phase adds nothing.
				if (this.battle_info[i].phase_content[j].turn_type == null)
				{
					text = string.Empty;
				}
				else
				{
					text = this.battle_info[i].phase_content[j].turn_type;
				}
				string turnType = text;
				// A null turn_content becomes an empty TurnContent; each handler checks the fields
				// it needs before adding a step.
				if (this.battle_info[i].phase_content[j].turn_content == null)
				{
					this.turn_content = new TurnContent();
				}
				else
				{
					this.turn_content = this.battle_info[i].phase_content[j].turn_content;
				}
				if (turnType != null)
				{
					if (!(turnType == "deck_appear"))
					{
						if (!(turnType == "battle_start"))
						{
							// All five skill phase types, self or enemy, produce the same
							// face-type skill step; any other type falls through and is skipped.
							if (turnType == "self_leader_skill" || turnType == "self_deck_skill" || turnType == "self_friend_skill" || turnType == "enemy_leader_skill" || turnType == "enemy_deck_skill")
							{
								this.SetFaceTypeSkill(this.turn_content);
								continue;
							}
							if (turnType == "battle")
							{
								this.SetBattleDetailData(this.turn_content);
								continue;
							}
							if (turnType == "result")
							{
								this.SetResult(this.turn_content);
								continue;
							}
						}
						else
						{
							this.SetBattleStart(this.turn_content);
							continue;
						}
					}
					else
					{
						this.SetDeckAppear(this.turn_content);
						continue;
					}
				}
			}
		}
	}

	private void SetDeckAppear(TurnContent turn_content)
	{
		// Both thumbnails are required; if either is null, no versus step is added.
		if (turn_content.self_deck_thumbnail_info != null && turn_content.enemy_deck_thumbnail_info != null)
		{
			DeckThumbnailInfo self_deck = turn_content.self_deck_thumbnail_info;
			DeckThumbnailInfo enemy_deck = turn_content.enemy_deck_thumbnail_info;
			// Maps the battle type to an animation setting: GIRLS, HISTORY and EVENT_RAIDBOSS give
			// typePvp; BOSS, GUERRILLBOSS and every other value give typeBoss.
			NowBattleType nowBattleType = BattleManagerUnit.battleManager.nowBattleType;
			BattleAnimationConst.settingType battleType;
			if (nowBattleType != NowBattleType.GIRLS)
			{
				if (nowBattleType != NowBattleType.BOSS)
				{
					if (nowBattleType != NowBattleType.GUERRILLBOSS)
					{
						if (nowBattleType != NowBattleType.EVENT_RAIDBOSS)
						{
							if (nowBattleType != NowBattleType.HISTORY)
							{
								battleType = BattleAnimationConst.settingType.typeBoss;
							}
							else
							{
								battleType = BattleAnimationConst.settingType.typePvp;
							}
						}
						else
						{
							battleType = BattleAnimationConst.settingType.typePvp;
						}
					}
					else
					{
						battleType = BattleAnimationConst.settingType.typeBoss;
					}
				}
				else
				{
					battleType = BattleAnimationConst.settingType.typeBoss;
				}
			}
			else
			{
				battleType = BattleAnimationConst.settingType.typePvp;
			}
			this.AmimationList.Add(new Step_Vs(battleType, self_deck, enemy_deck, turn_content.battle_bg_prefab, turn_content.skill_prefab));
		}
	}

	private void SetBattleStart(TurnContent turn_content)
	{
		if (turn_content.self_deck_info != null && turn_content.enemy_deck_info != null)
		{
			DeckInfo self_deck = turn_content.self_deck_info;
			DeckInfo enemy_deck = turn_content.enemy_deck_info;
            // Same mapping as SetDeckAppear except for EVENT_RAIDBOSS, which gives typeBoss here;
            // only GIRLS and HISTORY give typePvp.
            NowBattleType nowBattleType = BattleManagerUnit.battleManager.nowBattleType;
			BattleAnimationConst.settingType battleType;
            if (nowBattleType != NowBattleType.GIRLS)
			{
				if (nowBattleType != NowBattleType.BOSS)
				{
					if (nowBattleType != NowBattleType.GUERRILLBOSS)
					{
						if (nowBattleType != NowBattleType.EVENT_RAIDBOSS)
						{
							if (nowBattleType != NowBattleType.HISTORY)
							{
                                battleType = BattleAnimationConst.settingType.typeBoss;
							}
							else
							{
                                battleType = BattleAnimationConst.settingType.typePvp;
							}
						}
						else
						{
                            battleType = BattleAnimationConst.settingType.typeBoss;
						}
					}
					else
					{
                        battleType = BattleAnimationConst.settingType.typeBoss;
					}
				}
				else
				{
                    battleType = BattleAnimationConst.settingType.typeBoss;
				}
			}
			else
			{
                battleType = BattleAnimationConst.settingType.typePvp;
			}
			this.AmimationList.Add(new Step_BattleStart(battleType, self_deck, enemy_deck, turn_content.battle_bg_prefab, turn_content.battle_header_prefab));
		}
	}

	private void SetBattleDetailData(TurnContent turn_content)
	{
		if (turn_content == null)
		{
			turn_content = new TurnContent();
		}
		int num = turn_content.turn_number;
		// A turn-start step comes before the turn's detail steps only for positive turn numbers.
		// For example, turn_number 3 first adds Step_TurnStart(3, final_turn_flag), while 0 adds
		// none.
		if (num > 0)
		{
			this.AmimationList.Add(new Step_TurnStart(num, turn_content.final_turn_flag));
		}
		// The detail_info field is replaced by this turn's list or an empty one, so a null list
		// adds only the turn-start step.
		if (turn_content.detail_info != null)
		{
			this.detail_info = turn_content.detail_info;
		}
		else
		{
			this.detail_info = new List<DetailInfo>();
		}
		// Each detail entry adds at most one step, in list order; entries with a null or
		// unrecognized type are skipped.
		for (int i = 0; i < this.detail_info.Count; i++)
		{
			string text = this.detail_info[i].type;
			if (text != null)
			{
				if (!(text == "self_friend_attack"))
				{
					// self_valid_card_skill entries go to SetInvalidSkill, which reads
					// skill_mark_down_list.
					if (text == "self_valid_card_skill")
					{
						this.SetInvalidSkill(this.detail_info[i]);
					}
					else if (text == "self_card_skill" || text == "enemy_card_skill")
					{
						this.SetBustUpTypeSkill(this.detail_info[i]);
					}
					else if (text == "self_card_attack")
					{
						this.SetSelfAttack(this.detail_info[i]);
					}
					else if (text == "enemy_card_attack")
					{
						this.SetEnemyAttack(this.detail_info[i]);
					}
				}
				else
				{
					this.SetFriendAttack(this.detail_info[i]);
				}
			}
		}
	}

	private void SetFaceTypeSkill(TurnContent turn_content)
	{
		if (turn_content.skill_list != null)
		{
			SkillList skill_list = turn_content.skill_list;
			SkillAttackList attack_list = skill_list.attack_list;
			// For example, a skill_list with an attack_list gets 1.8 seconds and one without gets
			// 1 second; SetBustUpTypeSkill and SetFriendAttack choose the same way.
			float effectWaitTime = 0f;
			if (attack_list == null)
			{
				effectWaitTime = BATTLE_WAIT_NORMAL;
			}
			else
			{
				effectWaitTime = BATTLE_WAIT_LONG;
			}
			this.AmimationList.Add(new Step_FaceTypeSkill(skill_list, attack_list, effectWaitTime));
		}
	}

	private void SetBustUpTypeSkill(DetailInfo detail_info)
	{
		if (detail_info.skill_list != null)
		{
			SkillList skill_list = detail_info.skill_list;
			SkillAttackList attack_list = skill_list.attack_list;
			float effectWaitTime = 0f;
			if (attack_list == null)
			{
				effectWaitTime = BATTLE_WAIT_NORMAL;
			}
			else
			{
				effectWaitTime = BATTLE_WAIT_LONG;
			}
			this.AmimationList.Add(new Step_BustUpTypeSkill(skill_list, attack_list, effectWaitTime));
		}
	}

	private void SetFriendAttack(DetailInfo detail_info)
	{
		if (detail_info.skill_list != null)
		{
			SkillList skill_list = detail_info.skill_list;
			SkillAttackList attack_list = skill_list.attack_list;
			float effectWaitTime = 0f;
			if (attack_list == null)
			{
				effectWaitTime = BATTLE_WAIT_NORMAL;
			}
			else
			{
				effectWaitTime = BATTLE_WAIT_LONG;
			}
			this.AmimationList.Add(new Step_FriendAttack(skill_list, attack_list, effectWaitTime));
		}
	}

	private void SetInvalidSkill(DetailInfo detail_info)
	{
		if (detail_info.skill_mark_down_list != null)
		{
			SkillMarkDownList skill_mark_down_list = detail_info.skill_mark_down_list;
			this.AmimationList.Add(new Step_InvalidSkill(skill_mark_down_list));
		}
	}

	private void SetSelfAttack(DetailInfo detail_info)
	{
		if (detail_info.self_attack_list != null)
		{
			SelfAttackList self_attack_list = detail_info.self_attack_list;
			this.AmimationList.Add(new Step_SelfAttack(self_attack_list));
		}
	}

	private void SetEnemyAttack(DetailInfo detail_info)
	{
		// Steps that need one payload field, here enemy_card_attack, are dropped when that field
		// is null; SetSelfAttack and SetInvalidSkill work the same way.
		if (detail_info.enemy_card_attack != null)
		{
			EnemyCardAttack enemy_card_attack = detail_info.enemy_card_attack;
			this.AmimationList.Add(new Step_EnemyAttack(enemy_card_attack));
		}
	}

	private void SetResult(TurnContent turn_content)
	{
		// The result step is added only when result_list is present; a result phase without it
		// adds no Step_Result.
		if (turn_content.result_list != null)
		{
			ResultList result_list = turn_content.result_list;
			this.AmimationList.Add(new Step_Result(result_list));
		}
	}
}
