/*
 * Fills the card detail profile labels from a CardEntity. Each call first resets all seven labels
 * to "-". Because of that, a missing Item or Profile, or a card whose option_01 is "1" or "2",
 * shows dashes instead of values left over from a previously shown card. The description is set
 * whenever Item exists, and the six profile fields are set only when Profile also exists.
 */
using UnityEngine;
using DataHolder;


namespace CardCollection
{
	/// <summary>
	/// カードコレクション詳細プロフィールLabel
	/// </summary>
	public class CardCollectionDetailProfileView : MonoBehaviour
	{
		[SerializeField, Header("Labels")]
		private UILabel ageLabel = null;
		[SerializeField] private UILabel jobLabel = null;
		[SerializeField] private UILabel birthdayLabel = null;
		[SerializeField] private UILabel heightLabel = null;
		[SerializeField] private UILabel weightLabel = null;
		[SerializeField] private UILabel threeSizeLabel = null;
		[SerializeField] private UILabel detailLabel = null;

		string none = "-";

		public void SetCardData(CardEntity cardData)
		{
			// Runs before the early returns so every exit leaves a consistent set of labels.
			InitProfileData();
			if (null == cardData.Item) {
				return;
			}
			detailLabel.text = cardData.Item.description;

			if (null == cardData.Profile) {
				return;
			}
			// モブ以外のキャラクターの場合のみプロフィール設定
			if (cardData.Item.option_01 != "1" &&
				cardData.Item.option_01 != "2") {
				// Reached, for example, for option_01 "3" or an empty string; "1" or "2" keep the
				// dashes.
				ageLabel.text = cardData.Profile.age;
				jobLabel.text = cardData.Profile.job;
				birthdayLabel.text = cardData.Profile.birth;
				heightLabel.text = cardData.Profile.height;
				weightLabel.text = cardData.Profile.weight;
				threeSizeLabel.text = cardData.Profile.three_size;
			}
		}

		/// <summary>
		/// プロフィールデータの初期化
		/// </summary>
		private void InitProfileData()
		{
			ageLabel.text = none;
			jobLabel.text = none;
			birthdayLabel.text = none;

			heightLabel.text = none;
			weightLabel.text = none;
			threeSizeLabel.text = none;

			detailLabel.text = none;
		}
	}
}
