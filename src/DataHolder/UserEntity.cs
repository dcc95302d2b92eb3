/*
 * User status record mapped by JsonMapper in APICommonDataHolder.InitUserWithJson, which fills
 * each field from the JSON key with the same name. A failed parse replaces it with a fresh
 * instance whose numbers are 0 and whose nsid is null.
 */
using LitJson;
using DataHolder;

namespace DataHolder
{
	public class UserEntity
	{
		public string nsid;
		public int max_story_pass;

		/// <summary>有償魔晶</summary>
		public int appli_point;

		/// <summary>魔法石 / 引換えコイン</summary>
		public int exchange_coin;

		/// <summary>ガチャP / ガチャポイント</summary>
		public int gacha_point;

		/// <summary>戦闘スタミナ</summary>
		public int battle_stamina;

		/// <summary>戦闘スタミナ回復時間（スタミナ回復加算UPで増える時間）</summary>
		public int max_battle_stamina_recovery_time;

		/// <summary>戦闘スタミナ上限</summary>
		public int battle_stamina_max;

		/// <summary>戦闘スタミナ回復時間（水晶錬金による増加以外で増える通常の回復時間）</summary>
		public int battle_stamina_recovery_time;
		
		/// <summary>ストーリーパス（無料）</summary>
		public int free_story_pass;
		/// <summary>ストーリーパス（購入）</summary>
		public int buy_story_pass;
		public int tutorial;
		public int sub_tutorial;
		public int revival_push_date;

		public UserEntity ()
		{
            ;
		}
	}
}
