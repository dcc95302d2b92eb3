/*
 * Plays a skill cut-in and relays its animation moments to callbacks the caller supplies. Each
 * Play method takes a setlistCutin, loads the card image, tints backgrounds and particles, and
 * fills the labels. It then starts its animator state, picks the enemy or own-side sound, and
 * stores the four callbacks. Each on method runs its stored callback once and clears it.
 * AnimationSkip stops the animation and runs whatever callbacks are still pending.
 */
using UnityEngine;

public class SkillCutInContloller : MonoBehaviour
{
    /// <summary>
    /// Everything one cut-in needs. The team decides which sound plays, and onSkillTarget,
    /// onSkillEffect, onUpdateSkillIcon and onAnimationEnd run the four callbacks.
    /// </summary>
    public class setlistCutin
    {
        public object cardId;

        public string skill_name_header_text;
		public string skill_name_text;
        public string explain_text;
		//BGの色
		public Color colorBG;

		//雷の色
		public Color colorThunder;

		//ラインの色
		public Color colorLine;

        // スキル演出を行ったチームを指定(左右査定処理用.
        public TeamContloller skillEmittTeam;
        
        public EventHandler skillTarget;

        //電撃を出す演出.
        public EventHandler skillEffect;
        
        //他のTextなどを更新する演出.
        public EventHandler updateSkillIcon;

        //生成したCutInを破棄する演出.
        public EventHandler animation_end_cb;

        public setlistCutin()
        {
            cardId = null;
            skill_name_header_text = string.Empty;
            skill_name_text = string.Empty;
            explain_text = string.Empty;
            skillTarget = null;
            skillEffect = null;
            skillEmittTeam = null;
            updateSkillIcon = null;
            animation_end_cb = null;
        }
    }

    //クリスタの色
    public enum cutInColorType
	{
		ruby,
		sapphire,
		emerald,
	}

    public delegate void EventHandler();
    public Animator animator;
    public UILabel _skillNameHeaderText;
    public UILabel _skillNameText;
    public UILabel _explainNameText;

    public UITexture _BG;
    public UITexture _BGTop;
    public UITexture _BGExplanLine;

    public ParticleSystem _TopParticleThunder;
    public ParticleSystem _TopParticleLaser1;
    public ParticleSystem _TopParticleLaser2;
    public ParticleSystem _DownParticleThunder;
    public ParticleSystem _DownParticleLaser1;
    public ParticleSystem _DownParticleLaser2;

    public UITexture _FaceTexture;
    public UITexture _BustupTexture;
    private TeamContloller team = null;

    private event EventHandler OnSkillTarget;
    private event EventHandler OnSkillEffect;
    private event EventHandler OnUpdateSkillIcon;
    private event EventHandler OnAnimationEndFunction;

    /// <summary>
    /// バストアップタイプ.
    /// </summary>
    /// <param name="setlist"></param>
    public void PlaySkillCutIn_Bustup(setlistCutin setlist)
    {

        // The bustup image goes to _BustupTexture, while the face type loads into _FaceTexture
        // instead.
        SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.CUTIN_BUSTUP, _BustupTexture, setlist.cardId, null);

        _BG.color = setlist.colorBG;
        _BGTop.color = setlist.colorBG;
        _BGExplanLine.color = setlist.colorBG;

        _TopParticleThunder.startColor = setlist.colorThunder;
        _TopParticleLaser1.startColor = setlist.colorLine;
        _TopParticleLaser2.startColor = setlist.colorLine;

        _DownParticleThunder.startColor = setlist.colorThunder;
        _DownParticleLaser1.startColor = setlist.colorLine;
        _DownParticleLaser2.startColor = setlist.colorLine;

        // 演出を行ったチームを取得.
        team = setlist.skillEmittTeam;

        if (this._skillNameHeaderText)
        {
            string header_txt = string.Empty;

            // A null header is shown as empty text.
            if(setlist.skill_name_header_text != null)
            {
                header_txt = setlist.skill_name_header_text;
            }

            this._skillNameHeaderText.text = header_txt;
        }

        if (this._skillNameText)
        {
            // The bustup layout gives the skill name 584 units of width and the face layout 364.
            // The [i] prefix is NGUI italic markup.
            this._skillNameText.width = 584;
            this._skillNameText.text = "[i]" + setlist.skill_name_text;
        }

        if (this._explainNameText)
        {
            this._explainNameText.text = setlist.explain_text;
        }

        // Activated before playing, because an Animator on an inactive object does not play.
        this.gameObject.SetActive(true);

        // 再生.
        animator.Play("BustupCutIn");

        // A cut-in from the enemy team controller gets the enemy sound; any other team, null
        // included, gets the own-side sound.
        if(team == global::BattlePlay.BattleGameEffectController.effectController._BattleController.enemyTeamContloller) {
            Sound.SceneSoundManager.instance.SetSE("SE_battle_enemy_leader_skill");
        }
        else
        {
            Sound.SceneSoundManager.instance.SetSE("SE_battle_self_leader_skill");
        }

        // Plain assignment replaces any callbacks left from an earlier cut-in instead of adding to
        // them.
        OnSkillTarget = setlist.skillTarget;
        OnSkillEffect = setlist.skillEffect;
        OnUpdateSkillIcon = setlist.updateSkillIcon;
        OnAnimationEndFunction = setlist.animation_end_cb;
    }

    /// <summary>
    /// 顔アップタイプ.
    /// </summary>
    public void PlaySkillCutin_FaceType(setlistCutin setlist)
    {
        SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.CUTIN_FACE, _FaceTexture, setlist.cardId, null);

        _BG.color = setlist.colorBG;
        _BGTop.color = setlist.colorBG;
        _BGExplanLine.color = setlist.colorBG;

        _TopParticleThunder.startColor = setlist.colorThunder;
        _TopParticleLaser1.startColor = setlist.colorLine;
        _TopParticleLaser2.startColor = setlist.colorLine;

        _DownParticleThunder.startColor = setlist.colorThunder;
        _DownParticleLaser1.startColor = setlist.colorLine;
        _DownParticleLaser2.startColor = setlist.colorLine;

        // 演出を行ったチームを取得.
        team = setlist.skillEmittTeam;

        if (this._skillNameHeaderText)
        {
            string header_txt = string.Empty;

            if (setlist.skill_name_header_text != null)
            {
                header_txt = setlist.skill_name_header_text;
            }

            this._skillNameHeaderText.text = header_txt;
        }

        if (this._skillNameText)
        {
            this._skillNameText.width = 364;
            this._skillNameText.text = "[i]" + setlist.skill_name_text;
        }

        if (this._explainNameText)
        {
            this._explainNameText.text = setlist.explain_text;
        }

        animator.Play("FaceCutIn");

        if (team == global::BattlePlay.BattleGameEffectController.effectController._BattleController.enemyTeamContloller)
        {
            Sound.SceneSoundManager.instance.SetSE("SE_battle_enemy_leader_skill");
        }
        else
        {
            Sound.SceneSoundManager.instance.SetSE("SE_battle_self_leader_skill");
        }

        OnSkillTarget = setlist.skillTarget;
        OnSkillEffect = setlist.skillEffect;
        OnUpdateSkillIcon = setlist.updateSkillIcon;
        OnAnimationEndFunction = setlist.animation_end_cb;
    }

    // Fire events
    public void onSkillTarget()
    {
        // Runs only once: clearing after the call makes a repeat, such as the one from
        // AnimationSkip, do nothing.
        if (OnSkillTarget != null)
        {
            OnSkillTarget();
            OnSkillTarget = null;
        }
    }

    public void onSkillEffect()
    {
        if (OnSkillEffect != null)
        {
            OnSkillEffect();
            OnSkillEffect = null;
        }
    }

    public void onUpdateSkillIcon()
    {
        if (OnUpdateSkillIcon != null)
        {
            OnUpdateSkillIcon();
            OnUpdateSkillIcon = null;
        }
    }

    public void onAnimationEnd()
    {
        if (OnAnimationEndFunction != null)
        {
            OnAnimationEndFunction();
            OnAnimationEndFunction = null;
        }
    }

    /// <summary>
    /// Pending callbacks run in the fixed order target, effect, icon update, then end; any already
    /// fired are skipped.
    /// </summary>
    public void AnimationSkip()
    {
        //アニメーションを止める
        animator.Play("Stay");

        //アニメーションの最終地点のイベントを実行する
        onSkillTarget();
        onSkillEffect();
        onUpdateSkillIcon();
        onAnimationEnd();
    }
}
