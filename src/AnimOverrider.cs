/*
 * Swaps animation clips into an AnimatorOverrideController and drives the Damaged animator bool
 * from EffectDatas events. SetDamagedMotion or SetAttackMotion installs a clip, or _defaultClip
 * when none is given, and sets _timer to that clip's length. BeginDamagedMotion raises Damaged and
 * starts the FixedUpdate countdown, which clears Damaged once the timer has run out and layer 0
 * reaches the "None" state.
 */
using UnityEngine;

public class AnimOverrider:MonoBehaviour{
	private const string
		k_DamagedStateName = "Damaging",
		p_Damaged = "Damaged",
		k_strAttack = "EnemyLeaderCharge";

	public Animator _animator;
	public AnimatorOverrideController _runtimeController;
	public AnimationClip _defaultClip;

	float _timer;
	bool _isStart;
	bool _isNotify;

	void OnEnable()
	{
		EffectDatas.OnStartAttack += BeginDamagedMotion;
		EffectDatas.OnFinish += HandleOnFinish;
	}

	void OnDisable()
	{
		EffectDatas.OnStartAttack -= BeginDamagedMotion;
		EffectDatas.OnFinish -= HandleOnFinish;
	}



	void HandleOnFinish ()
	{
		if (_animator) {
			_animator.SetBool (p_Damaged,false);
			_animator.Play ("Stay",0);
		}
	}


	public void SetDamagedMotion(AnimationClip overrideClip = null){
		HandleOnFinish();

	   _isNotify = false;

		if (overrideClip != null) {
			// The indexer is keyed by the name of an original clip in the base controller, so this
			// replaces the clip named "Damaging".
			_runtimeController [k_DamagedStateName] = overrideClip;
			_timer = overrideClip.length;

		} else {
			_runtimeController [k_DamagedStateName] = _defaultClip;
			_timer = _defaultClip.length;
		}
		_animator.runtimeAnimatorController = _runtimeController;
	}

	public void SetAttackMotion(AnimationClip overRideClip = null){
		_isNotify = false;
		if (overRideClip != null) {
			_runtimeController [k_strAttack] = overRideClip;
			_timer = overRideClip.length;
		} else {
			_runtimeController [k_strAttack] = _defaultClip;
			_timer = _defaultClip.length;
		}
		_animator.Rebind ();
		_animator.runtimeAnimatorController = _runtimeController;
		_animator.Play("Attack");
	}

	public void BeginDamagedMotion(){
		_isStart = true;
		if(_animator){  
			_animator.SetBool(p_Damaged,true);
		}

	}

	void FixedUpdate(){
		if(_isStart){
			if (_timer > 0) {
				_timer -= Time.deltaTime;
			} else {
				if (!_isNotify) {

					if (_animator) {


						// After the timer runs out, Damaged stays set and this check repeats every
						// step until layer 0 reaches "None".
						if (_animator.GetCurrentAnimatorStateInfo (0).IsName ("None")) {

							if (this.gameObject.name == "EnemyTeamRoot") {
								Debug.Log ("--------- None stat -----------");
							}

							_isNotify = true;                      
							_isStart = false;
							_animator.SetBool(p_Damaged,false);
						}
					}
				}
			}
		}
	}
}
