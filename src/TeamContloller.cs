using UnityEngine;

/// <summary>
/// One side of the battle: its HP gauge, its damage pop-ups and its status marks. The HP it holds
/// is what the gauge shows.
/// </summary>
public class TeamContloller : MonoBehaviour
{
    public HpContloller _HpContloller;
    public DamageContloller _DamageContloller;
    public Skillmark _Skillmark;
    public UITexture _LeaderTexture;
    public UILabel _DeckNameLabel;

    /// <summary>
    /// 現在HP.
    /// </summary>
    public int hp;

    /// <summary>
    /// 最大HP.
    /// </summary>
    public int maxHp;

    /// <summary>
    /// Shows the deck and sets the gauge at once, without animation. A leader card id of 0 loads
    /// no image.
    /// </summary>
    public void InitTeam(string deckName, int leaderCardId, int k_hp, int k_maxHp)
    {
        if (_DeckNameLabel != null)
        {
            _DeckNameLabel.text = deckName;
        }
        if (_LeaderTexture != null && leaderCardId != 0)
        {
            SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, _LeaderTexture, leaderCardId, null);
        }
        SetHP(k_hp, k_maxHp);
    }

    public void SetHP(int k_hp, int k_maxHp)
    {
        hp = k_hp;
        maxHp = k_maxHp;
        _HpContloller.InitHP(hp, maxHp);
    }

    /// <summary>
    /// Plays one hit on this team: the damage (or miss) pop-up, then the gauge moves from
    /// before_hp to after_hp.
    /// </summary>
    public void Hit(BattlePlay.AttackData attack, Vector3 position)
    {
        _DamageContloller.SetDamageParam(attack.damage, attack.critical_flag, attack.miss_flag, ToWeakHit(attack.attack_type), position);
        _DamageContloller.PlayHit();
        if (!attack.miss_flag)
        {
            int max = attack.max_hp != 0 ? attack.max_hp : maxHp;
            _HpContloller.ChangeHP(attack.before_hp, attack.after_hp, max);
            hp = attack.after_hp;
            maxHp = max;
        }
    }

    /// <summary>
    /// End state of a hit: no pop-up, the gauge at after_hp.
    /// </summary>
    public void HitSkip(BattlePlay.AttackData attack)
    {
        _DamageContloller.AnimationSkip();
        if (!attack.miss_flag)
        {
            SetHP(attack.after_hp, attack.max_hp != 0 ? attack.max_hp : maxHp);
        }
    }

    /// <summary>
    /// Switches one status mark; an unknown key does nothing.
    /// </summary>
    public void SetSkillMark(string markKey, bool enable)
    {
        Skillmark.skill_mark mark = ToSkillMark(markKey);
        if (mark != Skillmark.skill_mark.typeNone)
        {
            _Skillmark.ChangeState(mark, enable);
        }
    }

    public static DamageContloller.WeakHit ToWeakHit(string attackType)
    {
        switch (attackType)
        {
            case BattleConfig.BattleAnimationConst.ATTACK_TYPE_WEAK:
                return DamageContloller.WeakHit.typeWeakness;
            case BattleConfig.BattleAnimationConst.ATTACK_TYPE_REGIST:
                return DamageContloller.WeakHit.typeRegist;
            default:
                return DamageContloller.WeakHit.typeNormal;
        }
    }

    public static Skillmark.skill_mark ToSkillMark(string markKey)
    {
        switch (markKey)
        {
            case BattleConfig.BattleAnimationConst.SKILL_MARK_TYPE_POWER_UP:
                return Skillmark.skill_mark.typePowerUp;
            case BattleConfig.BattleAnimationConst.SKILL_MARK_TYPE_AVOID_UP:
                return Skillmark.skill_mark.typeAvoidUp;
            case BattleConfig.BattleAnimationConst.SKILL_MARK_TYPE_CRITICAL_UP:
                return Skillmark.skill_mark.typeCriticalUp;
            case BattleConfig.BattleAnimationConst.SKILL_MARK_TYPE_SKILL_PROBABLITY_UP:
                return Skillmark.skill_mark.typeSkillProbabilityUp;
            case BattleConfig.BattleAnimationConst.SKILL_MARK_TYPE_POWER_DOWN:
                return Skillmark.skill_mark.typePowerDown;
            case BattleConfig.BattleAnimationConst.SKILL_MARK_TYPE_AVOID_DOWN:
                return Skillmark.skill_mark.typeAvoidDown;
            case BattleConfig.BattleAnimationConst.SKILL_MARK_TYPE_CRITICAL_DOWN:
                return Skillmark.skill_mark.typeCriticalDown;
            case BattleConfig.BattleAnimationConst.SKILL_MARK_TYPE_SKILL_PROBABLITY_DOWN:
                return Skillmark.skill_mark.typeSkillProbabilityDown;
            default:
                return Skillmark.skill_mark.typeNone;
        }
    }
}
