/*
 * Character profile read through CardEntity.Profile; every field except chara_id is held as text.
 */
namespace DataHolder
{
	/// <summary>
	/// キャラクターのプロフィール。
	/// </summary>
	public class CardProfileEntity
	{
		public int chara_id;
		public string name;
		public string age;
		public string job;
		public string birth;
		public string height;
		public string weight;
		public string three_size;
	}
}
