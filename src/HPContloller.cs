/*
 * Drives an HP gauge, a trailing gauge and an HP number. InitHP sets all three at once. ChangeHP
 * animates a drop by moving the main gauge quickly and the trailing gauge after a delay, so the
 * lost portion lingers. It animates a gain with a shine effect and a counting number. iTween calls
 * the update methods by name with each tweened value, and calcRate turns HP into a fill from 0 to
 * 1.
 */
using UnityEngine;

public class HpContloller : MonoBehaviour
{

	/// <summary>
	/// HP残量を示すスプライト.
	/// </summary>
	public UISprite _HP_Gauge;

	/// <summary>
	/// HP変化時、変化分を演出するスプライト.
	/// </summary>
	public UISprite _HP_GaugeEffectBG;

	/// <summary>
	/// HP数値.
	/// </summary>
	public UILabel _HP_Count;

	/// <summary>
	/// HP回復時、何かけんらんと演出.
	/// </summary>
	public UISprite _HP_GaugeEffectShine;

	/// <summary>
	/// HP回復時、回復フレームに演出.
	/// </summary>
	public ParticleSystem _HPUpEffect;

	void OnDestroy()
	{
		// Stops this object's tweens so no update callback runs after destruction.
		iTween.Stop(this.gameObject);
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	/// <param name="hp"></param>
	/// <param name="max_hp"></param>
	public void InitHP(int hp, int max_hp)
	{
		if (_HP_Count != null)
		{
			_HP_Count.text = hp.ToString();
		}

		float tmpRate = calcRate(hp, max_hp);

		OnUpdateHP(tmpRate);
		OnUpdateHPEffect(tmpRate);
	}

	/// <summary>
	/// HPスライダー.
	/// </summary>
	/// <param name="before_hp"></param>
	/// <param name="after_hp"></param>
	/// <param name="hp_max"></param>
	public void ChangeHP(int before_hp, int after_hp, int hp_max)
	{

		if (after_hp < before_hp)
		{
			float before_hp_rate = calcRate(before_hp, hp_max);
			float after_hp_rate = calcRate(after_hp, hp_max);

			_HP_GaugeEffectBG.gameObject.SetActive(true);

			// The trailing gauge starts from the main gauge's current fill.
			_HP_GaugeEffectBG.fillAmount = _HP_Gauge.fillAmount;

			// The main gauge drops in 0.04 s; the trailing one waits 0.2 s and then drops over 0.2
			// s.
			iTween.ValueTo(this.gameObject, iTween.Hash("from", before_hp_rate,
														"to", after_hp_rate,
														"time", 0.04f,
														"onupdate", "OnUpdateHP"));

			iTween.ValueTo(this.gameObject, iTween.Hash("from", before_hp_rate,
														"to", after_hp_rate,
														"time", 0.2f,
														"delay", 0.2f,
														"onupdate", "OnUpdateHPEffect"));

			if (_HP_Count != null)
			{
				iTween.ValueTo(this.gameObject, iTween.Hash("from", before_hp,
															"to", after_hp,
															"time", 0.3f,
															"onupdate", "OnUpdateHPCount"));
			}
		}
		else if (before_hp < after_hp)
		{
			_HP_GaugeEffectShine.gameObject.SetActive(true);

			TweenScale tweenScale1 = _HP_GaugeEffectShine.GetComponent<TweenScale>();
			tweenScale1.ResetToBeginning();
			tweenScale1.PlayForward();

			TweenAlpha tweenAlpha1 = _HP_GaugeEffectShine.GetComponent<TweenAlpha>();
			tweenAlpha1.ResetToBeginning();
			tweenAlpha1.PlayForward();

			// On a gain the gauge jumps straight to the new value; only the number counts up, over
			// 0.7 s.
			OnUpdateHP(calcRate(after_hp, hp_max));

			if (_HP_Count != null)
			{
				iTween.ValueTo(this.gameObject, iTween.Hash("from", before_hp,
															"to", after_hp,
															"time", 0.7f,
															"onupdate", "OnUpdateHPCount"));
			}
		}
		else
		{
			// HPが同じのときは単純にHP反映
			InitHP(after_hp, hp_max);
		}
	}

	void OnUpdateHP(float hp_rate)
	{
		UpdateGauge(_HP_Gauge, hp_rate);
	}

	/// <summary>
	/// iTween hands the value over as a float, even when it tweens between ints.
	/// </summary>
	void OnUpdateHPCount(float hp_value)
	{
		_HP_Count.text = ((int)hp_value).ToString();
	}

	void OnUpdateHPEffect(float hp_rate)
	{
		UpdateGauge(_HP_GaugeEffectBG, hp_rate);
	}

	void UpdateGauge(UISprite gauge_object, float rate)
	{
		gauge_object.fillAmount = rate;
	}

	/// <summary>
	/// けんらん演出終了.
	/// </summary>
	public void ShineEffectEnd()
	{
		_HP_GaugeEffectShine.gameObject.SetActive(false);
	}

	private float calcRate(int value, int max)
	{
        // With a maximum of zero the gauge shows full.
        if (max == 0)
        {
            return 1f;
        }

		// Example: 30 of 120 gives 0.25, while 150 gives 1 and -5 gives 0 after clamping.
		float rate = (float)value / (float)max;

		// 整合性チェック
		rate = Mathf.Max(rate, 0f);
		rate = Mathf.Min(rate, 1f);

		return rate;
	}

}
