using System;
using System.Collections.Generic;
using DataHolder;

namespace Craft
{
    public class CraftDataUtility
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
        /// Sorts in place. Ties on the condition fall through to rarity and then get time. For
        /// DESCENDANT the whole comparison, tie-breakers included, is reversed.
        /// </summary>
        public static void SortCraftList(List<CraftEntity> craftList, SortConditionType sortType, SortOrderType sortOrder)
        {
            craftList.Sort((CraftEntity a, CraftEntity b) =>
            {
                long compareResult = GetSortCompareValue(a, sortType) - GetSortCompareValue(b, sortType);
                if (compareResult == 0)
                {
                    compareResult = a.Item.rare - b.Item.rare;
                }
                if (compareResult == 0)
                {
                    compareResult = GetSortNumber(a) - GetSortNumber(b);
                }
                int result = Math.Sign(compareResult);
                return (sortOrder == SortOrderType.DESCENDANT) ? -result : result;
            });
        }

        /// <summary>
        /// The get order: a material craft has it in Collect, an equipment craft in Equip.
        /// </summary>
        private static long GetSortNumber(CraftEntity craft)
        {
            return (craft.Equip != null) ? craft.Equip.sort_number : craft.Collect.sort_number;
        }

        private static long GetSortCompareValue(CraftEntity craft, SortConditionType sortType)
        {
            switch (sortType)
            {
                case SortConditionType.GET_TIME:
                    return GetSortNumber(craft);
                case SortConditionType.RARE:
                    return craft.Item.rare;
                default:
                    // none compares equal, so order comes only from the tie-breakers.
                    return 0;
            }
        }
    }
}
