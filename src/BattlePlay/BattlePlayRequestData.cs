using System.Collections.Generic;

namespace BattlePlay
{
	/// <summary>
	/// Parameters of a battle play request. API_NAME is static, so the most recently constructed
	/// request sets it, as with BattleRecoveryRequestData. The public fields are what ApiRequest
	/// posts; a key the caller did not give stays null.
	/// </summary>
	public class BattlePlayRequestData
	{
		public static string API_NAME;

		/// <summary>使用デッキID</summary>
		public int? self_deck_id;
		/// <summary>助っ人デッキID</summary>
		public int? help_deck_id;
		/// <summary>助っ人ユーザーID</summary>
		public int? help_user_id;
		/// <summary>対戦相手ユーザーID</summary>
		public int? enemy_user_id;
		/// <summary>対戦相手デッキID</summary>
		public int? enemy_deck_id;
		/// <summary>練習履歴の詳細ID（リプレイ用）</summary>
		public int? battle_training_detail_id;

		public BattlePlayRequestData(Dictionary<string, int?> data, string ApiName)
		{
			API_NAME = ApiName;
			if (data == null)
			{
				return;
			}
			self_deck_id = Read(data, "self_deck_id");
			help_deck_id = Read(data, "help_deck_id");
			help_user_id = Read(data, "help_user_id");
			enemy_user_id = Read(data, "enemy_user_id");
			enemy_deck_id = Read(data, "enemy_deck_id");
			battle_training_detail_id = Read(data, "battle_training_detail_id");
		}

		private static int? Read(Dictionary<string, int?> data, string key)
		{
			int? value;
			return data.TryGetValue(key, out value) ? value : null;
		}
	}
}
