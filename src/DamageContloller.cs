/*
 * Queues hit results and plays them back one at a time on a unit. SetDamageParam cuts off any
 * number popup still showing and stores a hit. Each PlayHit takes the oldest stored hit and plays
 * either the miss sequence or the damage sequence. The damage sequence sets up the shared
 * NumJumpGenerator (prefab, digit width, text) before asking it to pop up the digits, then drives
 * the Animator. IsPlayDamage reports true from the start of either sequence until OnPlayEnd is
 * called.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamageContloller : MonoBehaviour
{
    public Animator _anim;

    /// <summary>
    /// 表示ダメージ.
    /// </summary>
    public int _hitDamage = 0;

    /// <summary>
    /// クリティカルかどうか.
    /// </summary>
    public bool _isClitical = false;
    /// <summary>
    /// Missかどうか.
    /// </summary>
    public bool _isMiss = false;

    /// <summary>
    /// ダメージのポップアップを作成するオブジェクト.
    /// </summary>
    public GameObject _damageTextRoot;
    public NumJumpGenerator numJumpGenerator;

    public GameObject _PrefabDamageNum_Normal;

    public GameObject _PrefabDamageNum_Clitical;

    public WeakHit _WeakHit = WeakHit.typeNormal;

    public GameObject PopupText;

    /// <summary>
    /// ダメージ演出再生中.
    /// </summary>
    private bool isPlayDamage = false;

    public enum WeakHit
	{
		typeWeakness,	// 弱点.
		typeNormal,		// 等倍.
		typeRegist,		// 半減.
	};

    /// <summary>
    /// Created in Start, so before that SetDamageParam drops hits and PlayHit does nothing. First
    /// in, first out, so hits play in the order they were set.
    /// </summary>
    private Queue<S_DAMAGE_DATA> _DamageQue;

    /// <summary>
    /// One pending hit. For a miss PlayHit reads only _isMiss; otherwise it passes the damage,
    /// critical flag, weak-hit type and position on to PlayDamage.
    /// </summary>
    public struct S_DAMAGE_DATA
    {
        public int _damage;
        public bool _isCritical;
        public bool _isMiss;
        public WeakHit _weakHit;
        public Vector3 _damageRootPos;

        public S_DAMAGE_DATA(int damage, bool isClitical, bool isMiss, WeakHit weakHit, Vector3 damageRootPos)
        {
            _damage = damage;
            _isCritical = isClitical;
            _isMiss = isMiss;
            _weakHit = weakHit;
            _damageRootPos = damageRootPos;
        }
    }


    /// <summary>
    /// Start this instance.
    /// </summary>
    private void Start()
    {
        _DamageQue = new Queue<S_DAMAGE_DATA>();
    }

    /// <summary>
    /// ダメージ表示を設定する.
    /// </summary>
    /// <param name="damage"></param>
    /// <param name="isClitical"></param>
    /// <param name="isMiss"></param>
    /// <param name="weakHit"></param>
    /// <param name="position"></param>
    public void SetDamageParam(int damage, bool isClitical, bool isMiss, WeakHit weakHit, Vector3 position)
    {
        // Ends the popup from an earlier hit before this one is stored, removing its digit objects
        // and stopping its coroutine.
        numJumpGenerator.End();

        if(_DamageQue != null)
        {
            _DamageQue.Enqueue(new S_DAMAGE_DATA(damage, isClitical, isMiss, weakHit, position));
        }
    }

    public void PlayHit()
    {
        S_DAMAGE_DATA tmp = new S_DAMAGE_DATA();
        // With an empty queue the call has no effect.
        if (_DamageQue != null && 0 < _DamageQue.Count)
        {
            tmp = _DamageQue.Dequeue();

            if (tmp._isMiss)
            {
                PlayMiss();
            }
            else
            {
                PlayDamage(tmp._damage, tmp._isCritical, tmp._weakHit, tmp._damageRootPos);
            }
        }
    }


    /// <summary>
    /// ダメージ表示を再生する.
    /// </summary>
    /// <param name="isClitical"></param>
    public void PlayDamage(int damage, bool isClitical, WeakHit weakHit, Vector3 position)
    {
        isPlayDamage = true;

        // A critical or weak-point hit uses the critical prefab with 60-unit digit spacing. Every
        // other hit, including a resisted one, uses the normal prefab with 36.
        if (isClitical || weakHit == WeakHit.typeWeakness)
        {
            //テキスト幅調整
            numJumpGenerator._PopupTextWidth = 60;
            //プレハブ差し替え
            numJumpGenerator._PrefabNumJump = _PrefabDamageNum_Clitical;
        }
        else
        {
            //テキスト幅調整
            numJumpGenerator._PopupTextWidth = 36;
            //プレハブ差し替え
            numJumpGenerator._PrefabNumJump = _PrefabDamageNum_Normal;
        }

        // The text must be set before Popup, because the generator lays out one digit per
        // character of this string; 1234 gives four digits.
        numJumpGenerator._NumString = damage.ToString();
        numJumpGenerator.Popup(position);

        // Set before Play so the bool already holds this hit's value when the Damage state starts.
        _anim.SetBool("isClitical", isClitical);

        _anim.Play("Damage");
    }

    public void PlayMiss()
    {
        isPlayDamage = true;

        //SE Missの時
        if(global::BattlePlay.BattleGameEffectController.effectController.battleType == global::BattleConfig.BattleAnimationConst.settingType.typeBoss)
        {
            Sound.SceneSoundManager.instance.SetSE("SE_battle_boss_avoid");
        }
        else
        {
            Sound.SceneSoundManager.instance.SetSE("SE_battle_enemy_avoid");
        }

        _anim.Play("Miss");
    }

    /// <summary>
    /// Only this clears the playing flag; neither sequence clears it itself.
    /// </summary>
    public void OnPlayEnd()
    {
        isPlayDamage = false;
    }

    /// <summary>
    /// ダメージ演出再生中かどうか.
    /// </summary>
    /// <returns></returns>
    public bool IsPlayDamage()
    {
        return isPlayDamage;
    }

    /// <summary>
    /// Cuts the current hit short: the number popup is torn down and the animator goes to Stay. The
    /// playing flag is left as it is.
    /// </summary>
    public void AnimationSkip()
    {
        numJumpGenerator.End();
        _anim.Play("Stay");
    }
}
