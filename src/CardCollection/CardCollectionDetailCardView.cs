/*
 * Enlarges a card image to full screen and shrinks it back. Start caches the starting positions of
 * the card and the expand button, hides the shrink button and the background, and wires both
 * buttons to Expand and Shrink. Expand plays the scale and position tweens forward, fades the
 * background in, and slides the expand button away while fading it out. Shrink plays the same
 * tweens backward and puts the button back. Both report the new state through isShrink, which is
 * called without a null check, so it must be assigned before either button can be pressed.
 */
using UnityEngine;
using System;
using DataHolder;

namespace CardCollection
{
	/// <summary>
	/// カードコレクション詳細モーダルのカード拡大
	/// </summary>
	public class CardCollectionDetailCardView : MonoBehaviour
	{
		[SerializeField]
		private TweenScale cardScale;
		[SerializeField]
		private TweenPosition cardPos;
		[SerializeField]
		private UITexture cardTexture;
		[SerializeField]
		private UISprite background;

		[SerializeField]
		private UIButton expandButton;
		[SerializeField]
		private UIButton shrinkButton;

		private bool expanded;

		private Vector3 cardStartPos;

		private Vector3 expandButtonStartPos;

		/// <summary>
		/// Receives false when the card expands and true when it shrinks.
		/// </summary>
		public Action<bool> isShrink;

		public void Start()
		{
			expanded = false;
			shrinkButton.gameObject.SetActive (false);

			cardStartPos = cardTexture.transform.localPosition;
			background.alpha = 0;
			background.gameObject.SetActive (false);

			EventDelegate.Add (this.expandButton.onClick,
				new EventDelegate.Callback (() => {
					this.Expand ();
				}));
			EventDelegate.Add (this.shrinkButton.onClick,
				new EventDelegate.Callback (() => {
					this.Shrink ();
				}));

			// Cached so Shrink can return the button to exactly this spot; Expand moves it 150
			// units right of here, e.g. from x 200 to x 350.
			expandButtonStartPos = expandButton.transform.localPosition;
		}

		/// <summary>
		/// Raises the destroy event.
		/// </summary>
		void OnDestroy() {
			if (cardTexture) {
				// Stops any iTween still running on the card object when this view goes away.
				iTween.Stop(cardTexture.gameObject);
			}
		}


		/// <summary>
		/// カードテクスチャの差し替えを行う
		/// </summary>
		/// <param name="cardData">Card data.</param>
		public void SetCardData (CardEntity cardData)
		{
			// The card stays invisible while the new image loads. The callback makes it visible
			// again whether or not the load succeeded.
			cardTexture.alpha = 0;

			// テクスチャの差し替え
			SingletonBehaviour<ImageLoader>.Instance.LoadCardImage(ImageLoader.CardImageType.CARD_LARGE, cardTexture,
				cardData.Item.card_id.ToString(), (success) => {
					cardTexture.alpha = 1;
				});
		}

		/// <summary>
		/// カードを画面サイズまで拡大する
		/// </summary>
		private void Expand()
		{
			expanded = true;
			shrinkButton.gameObject.SetActive (true);

			// 会話用背景の拡大
			background.gameObject.SetActive (true);
			// Play(true) runs the tweens from their start values to their end values, and Shrink's
			// Play(false) runs them in reverse.
			cardScale.enabled = true;
			cardScale.Play (true);
			cardPos.Play (true);

			TweenAlpha.Begin(background.gameObject, 0.3f, 1);

			TweenAlpha.Begin(expandButton.gameObject, 0.2f, 0);
			TweenPosition.Begin (expandButton.gameObject, 0.2f, new Vector3 (expandButtonStartPos.x + 150, expandButtonStartPos.y, 0));

			isShrink(false);

		}

		/// <summary>
		/// カードを通常サイズまで戻す
		/// </summary>
		private void Shrink()
		{
			expanded = false;
			shrinkButton.gameObject.SetActive (false);

			cardScale.Play (false);
			cardPos.Play (false);

			// The background is only faded to 0 here and stays active, unlike in Start, where it
			// is also deactivated.
			TweenAlpha.Begin(background.gameObject, 0.2f, 0);

			TweenAlpha.Begin(expandButton.gameObject, 0.2f, 1);
			TweenPosition.Begin (expandButton.gameObject, 0.2f, expandButtonStartPos);

		isShrink (true);

		}
	}
}
