/*
 * Fills a battle result panel showing one member's growth. OnStart writes level, stats, experience
 * and the card thumbnail from MemberGrowthData. The DiplayAnimation coroutine then fades and
 * scales in the experience label and, on a level up, the level-up effects. SetSkipMemberStatusData
 * writes the same data and sets the final visual state at once, in place of the animated path.
 * With level_up_flag set, values get a green colour tag and the rise labels appear; otherwise
 * values are white and the rise labels and stat fades are turned off.
 */
using BattlePlay;
using DataHolder;
using UnityEngine;
using System.Collections;

public class BattleMemberPowerupInfoController : MonoBehaviour
{
	/// <summary>
	/// Set to this in OnStart, so it stays null until OnStart runs.
	/// </summary>
	public BattleMemberPowerupInfoController memberPowerupInfo;

	// Label
	[SerializeField]
	[Header("Label")]
	UILabel labelLevel;
	[SerializeField] UILabel labelLevelMax;
	[SerializeField] UILabel labelHp;
	[SerializeField] UILabel labelHpRise;
	[SerializeField] UILabel labelPow;
	[SerializeField] UILabel labelPowRise;
	[SerializeField] UILabel labelTec;
	[SerializeField] UILabel labelTecRise;
	[SerializeField] UILabel labelSpd;
	[SerializeField] UILabel labelSpdRise;
	[SerializeField] UILabel labelExp;
	[SerializeField] GameObject Background;
	[SerializeField] GameObject backgroundLevelup;

	// Image
	[Header("Image")]
	[SerializeField] UITexture textureChara;
	[SerializeField] UISprite barSprite;

	//itween
	[SerializeField]
	[Header("itween")]
	TweenAlpha Hp;
	[SerializeField] TweenAlpha Pow;
	[SerializeField] TweenAlpha Tec;
	[SerializeField] TweenAlpha Spd;

	//GameObject
	[Header("GameObject")]
	[SerializeField] GameObject Levelup;

	/// <summary>
	/// Label and effect scale tweens start at 2.5 times size and shrink to normal size.
	/// </summary>
	private Vector3 bigSize = new Vector3(2.5f, 2.5f, 2.5f);
	private Vector3 defaultSize = new Vector3(1f, 1f, 1f);

	/*
	 *  OnStart - 初期化処理
	 */
	public void OnStart(MemberGrowthData data)
	{
		memberPowerupInfo = this;

		if (data != null)
		{
			SetMemberStatusData(data);
		}
	}


	// Memberデータ設定
	private void SetMemberStatusData( MemberGrowthData data)
	{
		// A null argument is replaced by a new empty object, and the card_id check below then
		// decides whether anything is written.
		MemberGrowthData mData = null;
		if( data == null )
		{
			mData = new MemberGrowthData();
		}
		else
		{
			mData = data;
		}

		if (mData.card_id != 0)
		{
			string powType = null;

			// レベルアップフラグがたっていれば
			if (mData.level_up_flag == true)
			{
				// NGUI colour tag passed as the first format argument of each template, so the
				// templates can colour the numbers.
				powType = "[00ff06]";

				labelHpRise.gameObject.SetActive(true);
				labelPowRise.gameObject.SetActive(true);
				labelTecRise.gameObject.SetActive(true);
				labelSpdRise.gameObject.SetActive(true);

				labelHpRise.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_hp_rise"), powType, mData.hp_add);
				labelPowRise.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_pow_rise"), powType, mData.pow_add);
				labelTecRise.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_tec_rise"), powType, mData.tec_add);
				labelSpdRise.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_spd_rise"), powType, mData.spd_add);
			}
			else
			{
				powType = "[ffffff]";

				labelHpRise.gameObject.SetActive(false);
				labelPowRise.gameObject.SetActive(false);
				labelTecRise.gameObject.SetActive(false);
				labelSpdRise.gameObject.SetActive(false);

				// Turning off the stat TweenAlpha components keeps the values still when there is
				// no level up.
				Hp.enabled = false;
				Pow.enabled = false;
				Tec.enabled = false;
				Spd.enabled = false;
			}

			// レベル
			labelLevel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_level"), mData.level);
			labelLevelMax.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_level_max"), mData.max_level);

			// ステータス
			labelHp.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_hp"), powType, mData.hp);
			labelPow.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_pow"), powType, mData.pow);
			labelTec.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_tec"), powType, mData.tec);
			labelSpd.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_spd"), powType, mData.spd);

			// 経験値
			labelExp.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_exp"), powType, mData.exp_add);

			// Both values at 0 mean the level is capped. Setting them to 1 and 1 fills the bar,
			// and because mData is the caller's object, the caller also sees the change.
			if (mData.exp == 0 && mData.max_exp == 0)
			{
				barSprite.gameObject.SetActive(true);
				// Lvを3桁まで表示するにあたり、ExpBarも上限Lvのデータが含まれる事になったので上限の場合は全部埋める
				mData.exp = 1;
				mData.max_exp = 1;
			}
			SetProgressBar(mData.exp, mData.max_exp);

			// 画像設定
			SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, textureChara, mData.card_id);
		}
	}


	//バーの設定
	private void SetProgressBar(int totalPoint, int max)
	{

		// A totalPoint of 0 or less leaves the fill as it was. A ratio over 1 has 1 subtracted:
		// 150 of 100 gives 0.5.
		if (0 < totalPoint)
		{
			float progress = (float)totalPoint / (float)max;

			if (1.0f < progress)
			{
				progress -= 1.0f;
			}

			if (progress <= 1.0f)
			{
				barSprite.fillAmount = progress;
			}

		}
	}




	/// <summary>
	/// Coroutine that a caller can yield on. Without a level up it waits 0.4 s. With one it waits
	/// 0.3 s, then 0.05, 0.3 and 0.4 s more (1.05 s in all) when Levelup was inactive, or 0.7 s
	/// when it was already showing.
	/// </summary>
	public IEnumerator DiplayAnimation(MemberGrowthData data)
	{
		//alphaをオン
		labelExp.gameObject.SetActive(true);
		barSprite.gameObject.SetActive(true);

		Vector3 Scale = labelExp.transform.localScale;
		TweenAlpha.Begin(labelExp.gameObject, 0.5f, 1);
		TweenScale.Begin(labelExp.gameObject, 0.5f, defaultSize).method = UITweener.Method.EaseInOut;
		// Begin sets the target, and these lines force the tween to run from 2.5 times size down
		// to normal.
		labelExp.GetComponent<TweenScale>().from = bigSize;
		labelExp.GetComponent<TweenScale>().to = defaultSize;


		if (data.level_up_flag)
		{
			backgroundLevelup.SetActive(true);
			TweenAlpha.Begin(backgroundLevelup, 0.2f, 1);
			yield return new WaitForSeconds(0.3f);

			// The level-up effect plays only when Levelup is still hidden, so a repeated call does
			// not restart it.
			if (!Levelup.activeSelf)
			{
				Levelup.SetActive(true);
				Vector3 mScale = Levelup.transform.localScale;
				Levelup.AddComponent<TweenAlpha>();
				TweenAlpha.Begin(Levelup, 0.3f, 1);
				yield return new WaitForSeconds(0.05f);
				TweenScale.Begin(Levelup, 0.5f, mScale).method = UITweener.Method.EaseInOut;
				Levelup.GetComponent<TweenScale>().from = bigSize;
				Levelup.GetComponent<TweenScale>().to = defaultSize;
				yield return new WaitForSeconds(0.3f);
				// A two-second fade from 1 to 0 in PingPong style makes the level-up mark blink
				// continuously.
				TweenAlpha.Begin(Levelup, 2, 0);
				Levelup.GetComponent<TweenAlpha>().from = 1;
				Levelup.GetComponent<TweenAlpha>().to = 0;
				Levelup.GetComponent<TweenAlpha>().style = UITweener.Style.PingPong;
			}
		}

		yield return new WaitForSeconds(0.4f);

	}



	/*
	 *  演出スキップ用　SetMemberStatusData
	 */
	public void SetSkipMemberStatusData(MemberGrowthData data)
	{

		// Alphas are set to 1 directly, because the fade tweens of the animated path do not run
		// here.
		MemberGrowthData mData = null;
		if (data == null)
		{
			mData = new MemberGrowthData();
		}
		else
		{
			mData = data;
		}

		if (mData.card_id != 0)
		{
			string powType = null;

			labelExp.gameObject.SetActive(true);
			labelExp.alpha = 1;
			barSprite.gameObject.SetActive(true);

			// レベルアップフラグがたっていれば
			if (mData.level_up_flag == true)
			{
				powType = "[00ff06]";

				backgroundLevelup.SetActive(true);
				backgroundLevelup.transform.GetComponent<UISprite>().alpha = 1;
				if (!Levelup.activeSelf)
				{
					Levelup.SetActive(true);
					// This assumes Levelup and backgroundLevelup each carry a UISprite.
					Levelup.transform.GetComponent<UISprite>().alpha = 1;
				}

				labelHpRise.gameObject.SetActive(true);
				labelPowRise.gameObject.SetActive(true);
				labelTecRise.gameObject.SetActive(true);
				labelSpdRise.gameObject.SetActive(true);

				labelHpRise.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_hp_rise"), powType, mData.hp_add);
				labelPowRise.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_pow_rise"), powType, mData.pow_add);
				labelTecRise.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_tec_rise"), powType, mData.tec_add);
				labelSpdRise.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_spd_rise"), powType, mData.spd_add);

				// The same continuous blink that DiplayAnimation ends with.
				TweenAlpha.Begin(Levelup, 2, 0);
				Levelup.GetComponent<TweenAlpha>().from = 1;
				Levelup.GetComponent<TweenAlpha>().to = 0;
				Levelup.GetComponent<TweenAlpha>().style = UITweener.Style.PingPong;
			}
			else
			{

				powType = "[ffffff]";

				// Hides level-up visuals that an earlier call may have shown.
				if (backgroundLevelup.activeSelf)
					backgroundLevelup.SetActive(false);
				if (Levelup.activeSelf)
					Levelup.SetActive(false);

				labelHpRise.gameObject.SetActive(false);
				labelPowRise.gameObject.SetActive(false);
				labelTecRise.gameObject.SetActive(false);
				labelSpdRise.gameObject.SetActive(false);

				Hp.enabled = false;
				Pow.enabled = false;
				Tec.enabled = false;
				Spd.enabled = false;
			}

			// レベル
			labelLevel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_level"), mData.level);
			labelLevelMax.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_level_max"), mData.max_level);

			// ステータス
			labelHp.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_hp"), powType, mData.hp);
			labelPow.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_pow"), powType, mData.pow);
			labelTec.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_tec"), powType, mData.tec);
			labelSpd.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_spd"), powType, mData.spd);

			// 経験値
			labelExp.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("battleresult_label_powerup_exp"), powType, mData.exp_add);
			// There is no 0 and 0 replacement here, so a capped member's bar keeps its previous
			// fill.
			SetProgressBar(mData.exp, mData.max_exp);

			// 画像設定
			SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, textureChara, mData.card_id);
		}
	}
}
