/*
 * One card in the top list; chara_id, option_01 and rare are the fields TopView's filters compare.
 */
using UnityEngine;

namespace CardCollection
{
	public class CollectionCardEntity
	{
		public long card_id = 0;
		public bool is_get = false;
		public long chara_id = 0;
		public int option_01 = 0;
		public int rare = 0;
	}
}
