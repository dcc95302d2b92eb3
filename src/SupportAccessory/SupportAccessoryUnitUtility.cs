/*
 * Sums the grow points from selling the given accessories, looking up each rarity in the table by
 * its decimal string.
 */
using System.Collections.Generic;
using DataHolder;

namespace SupportAccessory
{
/// <summary>
/// サポートアクセサリー機能の計算
/// </summary>
public static class SupportAccessoryUnitUtility
{
	/// <summary>
	/// 売却するアクセサリーで得る育成ポイントの合計。レア度が表にないアクセサリーは0ポイント
	/// </summary>
	public static int GetSumGrowPoint(List<AccessoryEntity> accessoryList, Dictionary<string, int> rarityToGrowPointDictionary)
	{
		int sum = 0;
		// A null table gives 0.
		if (rarityToGrowPointDictionary == null)
		{
			return sum;
		}
		foreach (AccessoryEntity accessory in accessoryList)
		{
			int growPoint;
			// Rarity 3 is looked up as "3"; with the table {"3": 10}, two such accessories sum to
			// 20.
			if (rarityToGrowPointDictionary.TryGetValue(accessory.Item.rare.ToString(), out growPoint))
			{
				sum += growPoint;
			}
		}
		return sum;
	}
}

}
