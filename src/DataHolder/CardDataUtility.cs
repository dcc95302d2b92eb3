/*
 * Sorts card lists by a chosen key with fixed tie-breakers. SortCardList builds the key order
 * (chosen key, then rarity, card id, level, sort_number), and the comparer walks that order until
 * two cards differ, skipping keys already compared. The sort order flips the whole comparison.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace DataHolder
{
	public class CardDataUtility
	{
		public enum SortConditionType
		{
			NONE = 0,
			GET_TIME = 1,
			LEVEL = 2,
			RARITY = 3,
			COST = 4,
			HP = 5,
			POW = 6,
			TEC = 7,
			SPD = 8,
			CARD_ID = 9,
		}

		public enum SortOrderType
		{
			ASCENDANT = 0,
			DESCENDANT = 1,
		}

		public static void SortCardList(List<CardEntity> cardList, SortConditionType sortType, SortOrderType sortOrder)
		{
			// Sorting by RARITY gives RARITY, RARITY, CARD_ID, LEVEL, GET_TIME, and the duplicate
			// check skips the second RARITY.
			SortConditionType[] sortTypeList = new SortConditionType[]
			{
				sortType,
				SortConditionType.RARITY,
				SortConditionType.CARD_ID,
				SortConditionType.LEVEL,
				SortConditionType.GET_TIME,
			};

			cardList.Sort(
				(CardEntity a, CardEntity b) =>
				{
					int comparisonResult = GetComparisonResult(a, b, sortTypeList);
					switch (sortOrder)
					{
					case SortOrderType.ASCENDANT:
						return comparisonResult;
					case SortOrderType.DESCENDANT:
						// Descending negates the combined result, so the tie-breakers are reversed
						// as well.
						return -1 * comparisonResult;
					}

					return 0;
				});
		}

		private static int GetComparisonResult(CardEntity cardA, CardEntity cardB, SortConditionType[] sortTypeList)
		{
			for (int i = 0; i < sortTypeList.Length; i++)
			{
				bool isExisted = true;
				// Skips a key that already appeared earlier in the list, since comparing it again
				// could not break a tie.
				for (int j = 0; j < i; j++)
				{
					if (sortTypeList[j] == sortTypeList[i])
					{
						isExisted = false;
						break;
					}
				}

				if (!isExisted)
				{
					continue;
				}

				// Compares key values as long and reduces the difference to -1, 0 or 1; equal
				// values fall through to the next key, and equality on all keys leaves the pair
				// tied.
				long compareResult = GetSortCompareValue(cardA, sortTypeList[i]) - GetSortCompareValue(cardB, sortTypeList[i]);
				if (compareResult != 0)
				{
					return Math.Sign(compareResult);
				}	
			}

			return 0;
		}

		private static long GetSortCompareValue(CardEntity entity, SortConditionType sortType)
		{
			CardCollectEntity collect = entity.Collect;
			CardItemEntity item = entity.Item;
			switch (sortType)
			{
			case SortConditionType.GET_TIME:
				return collect.sort_number;
			case SortConditionType.LEVEL:
				return (long)collect.level;
			case SortConditionType.RARITY:
				return (long)item.rare;
			case SortConditionType.COST:
				return entity.Item.cost;
			case SortConditionType.HP:
				// Stat keys add the card's buff to its base stat, so sorting uses the buffed
				// value.
				return entity.Collect.hp + entity.HpBuff;
			case SortConditionType.POW:
				return entity.Collect.pow + entity.PowBuff;
			case SortConditionType.TEC:
				return entity.Collect.tec + entity.TecBuff;
			case SortConditionType.SPD:
				return entity.Collect.spd + entity.SpdBuff;
			case SortConditionType.CARD_ID:
				return entity.Item.card_id;
			// NONE and any other unlisted key give 0 for every card, so they never decide the
			// order.
			default:
				return 0;
			}
		}
	}
}
