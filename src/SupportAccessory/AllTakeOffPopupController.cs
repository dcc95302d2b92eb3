/*
 * Shows a confirmation popup for taking off all tried-on accessories from one card, with the
 * card's thumbnail, name and four stats. Init fills the display from a CardEntity. Start binds the
 * buttons: execute raises ExecuteAllTakeOff and then hides the popup, and cancel only hides it.
 */
using System;
using UnityEngine;
using DataHolder;

namespace SupportAccessory
{
/// <summary>
/// 一括試着解除ポップアップコントローラー.
/// </summary>
public class AllTakeOffPopupController : MonoBehaviour
{
	[SerializeField, Header("Card Data")]
	private UITexture cardTexture;

	[SerializeField]
	private UILabel cardName;

	[SerializeField]
	private UILabel hp;

	[SerializeField]
	private UILabel pow;

	[SerializeField]
	private UILabel tec;

	[SerializeField]
	private UILabel spd;

	[SerializeField]
	private UILabel hpParam;

	[SerializeField]
	private UILabel powParam;

	[SerializeField]
	private UILabel tecParam;

	[SerializeField]
	private UILabel spdParam;

	[SerializeField]
	private UIButton executeButton;

	[SerializeField]
	private UIButton cancelButton;

	/// <summary>
	/// Invoked by the execute button just before the popup deactivates itself.
	/// </summary>
	public event Action ExecuteAllTakeOff;

	private CardEntity cardData;

	private void Start()
	{
		EventDelegate.Set(executeButton.onClick, new EventDelegate.Callback(() =>
		{
			ExecuteAllTakeOff();
			gameObject.SetActive(false);
		}));
		
		EventDelegate.Set(cancelButton.onClick, new EventDelegate.Callback(() =>
		{
			gameObject.SetActive(false);
		}));
	}

	public void Init(CardEntity cardData)
	{
		this.cardData = cardData;
		var collect = cardData.Collect;
		var item = cardData.Item;

		// The square thumbnail is requested through the shared ImageLoader by card id, written
		// into cardTexture.
		SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, cardTexture, item.card_id.ToString(), null);
	
		cardName.text = item.name;

		// All four stats follow the same rule. A non-zero buff puts the value into the param
		// label, formatted by the "accessory_template_param_down" template, and blanks the plain
		// label. A zero buff shows the raw number in the plain label and blanks the param label.
		// For example, HpBuff 0 with hp 1200 gives hp "1200" and an empty hpParam.
		if (cardData.HpBuff != 0)
		{
			hpParam.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("accessory_template_param_down"), collect.hp);
			hp.text = string.Empty;
		}
		else
		{
			hpParam.text = string.Empty;
			hp.text = collect.hp.ToString();
		}

		if (cardData.PowBuff != 0)
		{
			powParam.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("accessory_template_param_down"), collect.pow);
			pow.text = string.Empty;
		}
		else
		{
			powParam.text = string.Empty;
			pow.text = collect.pow.ToString();
		}

		if (cardData.TecBuff != 0)
		{
			tecParam.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("accessory_template_param_down"), collect.tec);
			tec.text = string.Empty;
		}
		else
		{
			tecParam.text = string.Empty;
			tec.text = collect.tec.ToString();
		}

		if (cardData.SpdBuff != 0)
		{
			spdParam.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("accessory_template_param_down"), collect.spd);
			spd.text = string.Empty;
		}
		else
		{
			spdParam.text = string.Empty;
			spd.text = collect.spd.ToString();
		}
	}
}
}
