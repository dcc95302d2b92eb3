/*
 * Request body for the collection top API; display_type is 1 after construction.
 */
namespace CardCollection
{
	public class CardCollectionTopRequestData
	{
		public int display_type = 1;  // 表示タイプ(0:コンプ数、レアリティ数ものがたりモードボタンあり １：ものがたりモードボタンなし)
		public CardCollectionTopRequestData()
		{
			this.display_type = 1;
		}
	}
}
