using System;
using UnityEngine;

namespace GetItemEffect
{
	/// <summary>
	/// The "you got it" popup of a reward: title, item name, its image, and for a card its rarity,
	/// new mark and the character's comment. afterAction runs once the popup is shown; the OK button
	/// runs buttonAction, and the caller destroys the object there.
	/// </summary>
	public class GetItemEffectController : MonoBehaviour
	{
		private const string PREFAB_PATH = "PartsPrefabs/GetItemEffect";

		/// <summary>
		/// GET_CARD and SPECIAL_BONUS use fixed titles; FREE_TEXT shows TitleText.
		/// </summary>
		public enum PopupTitleType
		{
			GET_CARD,
			SPECIAL_BONUS,
			FREE_TEXT,
		}

		[SerializeField, Header("Label")]
		private UILabel labelTitle;
		[SerializeField]
		private UILabel labelName;
		[SerializeField]
		private UILabel labelComment;

		[SerializeField, Header("Image")]
		private UITexture textureItem;
		[SerializeField]
		private UISprite spriteRare;
		[SerializeField]
		private GameObject newMark;

		[SerializeField, Header("Button")]
		private UIButton buttonOk;

		/// <summary>
		/// Title shown with PopupTitleType.FREE_TEXT.
		/// </summary>
		public string TitleText { get; set; }

		/// <summary>
		/// Makes the popup under parent, or under the UI root without one.
		/// </summary>
		public static GetItemEffectController Create(GameObject parent = null)
		{
			GameObject obj = SingletonBehaviour<InstatiateController>.Instance.Instantiate(Resources.Load(PREFAB_PATH));
			GameObject uiRoot = parent != null ? parent : GameUtility.FindGameObject("UI Root");
			if (uiRoot != null)
			{
				obj.transform.SetParent(uiRoot.transform);
			}
			obj.transform.localPosition = Vector3.zero;
			obj.transform.localScale = Vector3.one;
			obj.name = "GetItemEffect";
			GetItemEffectController controller = obj.GetComponent<GetItemEffectController>();
			if (controller == null)
			{
				controller = obj.AddComponent<GetItemEffectController>();
			}
			return controller;
		}

		/// <summary>
		/// A card got, with its full card presentation: rarity, new mark and comment. soundType
		/// true plays the reward sound with it, false shows it silently.
		/// </summary>
		public void ShowGetCardEffect(object cardID, string name, Action afterAction, int rareNo, bool isNew, string comment, Action buttonAction, PopupTitleType titleType = PopupTitleType.GET_CARD, bool soundType = true)
		{
			Show(titleType, name, buttonAction);
			SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.CARD_LARGE, textureItem, cardID, null);
			spriteRare.gameObject.SetActive(true);
			spriteRare.spriteName = string.Format("object_rare_{0}", rareNo);
			newMark.SetActive(isNew);
			labelComment.gameObject.SetActive(!string.IsNullOrEmpty(comment));
			labelComment.text = comment;
			if (soundType)
			{
				Sound.SceneSoundManager.instance.SetSE("SE_battle_reward", 1.0f);
			}
			Shown(afterAction);
		}

		/// <summary>
		/// A card got, shown as the plain popup only.
		/// </summary>
		public void ShowGetCardEffectPopupOnly(object cardID, string name, Action afterAction, Action buttonAction, PopupTitleType titleType = PopupTitleType.GET_CARD)
		{
			Show(titleType, name, buttonAction);
			SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.THUMB_SQUARE, textureItem, cardID, null);
			Shown(afterAction);
		}

		public void ShowGetItemEffect(string imageFileName, string name, Action afterAction, Action buttonAction, PopupTitleType titleType = PopupTitleType.SPECIAL_BONUS)
		{
			Show(titleType, name, buttonAction);
			SingletonBehaviour<ImageLoader>.Instance.LoadGeneralImage(textureItem, imageFileName, null, ImageLoader.SaveDirectoryType.PERSISTENT);
			Shown(afterAction);
		}

		public void ShowGetAccessoryEffect(object accessoryId, string name, Action afterAction, Action buttonAction, PopupTitleType titleType = PopupTitleType.SPECIAL_BONUS)
		{
			Show(titleType, name, buttonAction);
			SingletonBehaviour<ImageLoader>.Instance.LoadAccessoryImage(ImageLoader.AccessoryImageType.THUMB_SQUARE, textureItem, accessoryId);
			Shown(afterAction);
		}

		public void ShowGetCraftEffect(string imageFileName, string name, Action afterAction, Action buttonAction, PopupTitleType titleType = PopupTitleType.SPECIAL_BONUS)
		{
			Show(titleType, name, buttonAction);
			SingletonBehaviour<ImageLoader>.Instance.LoadCraftImage(textureItem, imageFileName, null, ImageLoader.SaveDirectoryType.PERSISTENT);
			Shown(afterAction);
		}

		/// <summary>
		/// Fills the parts every type shares and arms the OK button. The card-only parts are hidden
		/// here and shown again by ShowGetCardEffect.
		/// </summary>
		private void Show(PopupTitleType titleType, string name, Action buttonAction)
		{
			gameObject.SetActive(true);
			switch (titleType)
			{
				case PopupTitleType.GET_CARD:
					labelTitle.text = ExternalTextController.Instance.GetText("getitemeffect_label_title_get_card");
					break;
				case PopupTitleType.SPECIAL_BONUS:
					labelTitle.text = ExternalTextController.Instance.GetText("getitemeffect_label_title_special_bonus");
					break;
				default:
					labelTitle.text = TitleText;
					break;
			}
			labelName.text = name;
			spriteRare.gameObject.SetActive(false);
			newMark.SetActive(false);
			labelComment.gameObject.SetActive(false);
			EventDelegate.Set(buttonOk.onClick, () =>
			{
				// One tap only: the button is cleared before the action runs.
				buttonOk.onClick.Clear();
				if (buttonAction != null)
				{
					buttonAction();
				}
			});
		}

		private void Shown(Action afterAction)
		{
			if (afterAction != null)
			{
				afterAction();
			}
		}
	}
}
