/*
 * Request body for the top API. It sends the scene type as its integer value.
 */
namespace Craft
{
	/// <summary>
	/// クラフトトップリクエストデータ
	/// </summary>
	public class CraftTopRequestData
	{
		public int scene_type;

        public CraftTopRequestData(CardTopAPISceneType type)
		{
			this.scene_type = (int) type;
		}
	}
}
