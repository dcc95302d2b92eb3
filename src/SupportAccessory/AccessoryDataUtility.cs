using System;
using System.Collections.Generic;
using DataHolder;

namespace SupportAccessory
{
public class AccessoryDataUtility
{
	public enum SortConditionType
	{
		none,
		GET_TIME,
		RARE,
	}

	public enum SortOrderType
	{
		ASCENDANT,
		DESCENDANT,
	}

	/// <summary>
	/// Sorts in place. Ties on the condition fall through to rarity, accessory id and then get
	/// time. For DESCENDANT the whole comparison, tie-breakers included, is reversed.
	/// </summary>
	public static void SortAccessoryList(List<AccessoryEntity> accessoryList, SortConditionType sortType, SortOrderType sortOrder)
	{
		accessoryList.Sort((AccessoryEntity a, AccessoryEntity b) =>
		{
			long compareResult = GetSortCompareValue(a, sortType) - GetSortCompareValue(b, sortType);
			if (compareResult == 0)
			{
				compareResult = a.Item.rare - b.Item.rare;
			}
			if (compareResult == 0)
			{
				compareResult = a.Collect.accessory_id - b.Collect.accessory_id;
			}
			if (compareResult == 0)
			{
				compareResult = a.Collect.sort_number - b.Collect.sort_number;
			}
			int result = Math.Sign(compareResult);
			return (sortOrder == SortOrderType.DESCENDANT) ? -result : result;
		});
	}

	private static long GetSortCompareValue(AccessoryEntity accessory, SortConditionType sortType)
	{
		switch (sortType)
		{
		case SortConditionType.GET_TIME:
			return accessory.Collect.sort_number;
		case SortConditionType.RARE:
			return accessory.Item.rare;
		default:
			return 0;
		}
	}
}

}
