using DataHolder;
using LitJson;
using System.Collections.Generic;

namespace Craft
{
    /// <summary>
    /// Data shared by the craft scene's panels: the lists from the last reply, the card and slot
    /// chosen for equipping, and the list's sort.
    /// </summary>
    public class CraftShareData
    {
        private static CraftShareData instance;

        public static CraftShareData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new CraftShareData();
                }
                return instance;
            }
        }

        public CardDataHolder cardDataHolder;

        public CraftDataHolder craftDataHolder;

        public AccessoryDataHolder accessoryDataHolder;

        /// <summary>
        /// Recipes keyed by recipe id.
        /// </summary>
        public Dictionary<string, CraftRecipeEntity> craftRecipeDictionary;

        /// <summary>
        /// クラフトをセットするカード
        /// </summary>
        public CardEntity cardData;

        /// <summary>
        /// 選んだ枠にセットされているクラフト。空の枠ならnull
        /// </summary>
        public CraftEntity craftData;

        /// <summary>
        /// クラフト一覧の並び順
        /// </summary>
        public SortCraftType craftSortType;

        /// <summary>
        /// 一覧に渡したクラフトの数（絞り込み前）
        /// </summary>
        public int craftCount;

        /// <summary>
        /// Rebuilds the card, craft and accessory holders from a reply's lists, as the scene's top
        /// reply does, and takes the chosen card and craft from the new data.
        /// </summary>
        public void SetListJson(JsonData cardList, JsonData deckList, JsonData accessoryList, JsonData expRequireTable, JsonData craftList)
        {
            cardDataHolder = new CardDataHolder();
            cardDataHolder.InitWithJson(cardList);
            cardDataHolder.SetDeckListJson(deckList);
            cardDataHolder.SetAccessoryListJson(accessoryList);
            cardDataHolder.SetExpRequireJsonData(expRequireTable);
            cardDataHolder.SetCraftListJson(craftList);

            craftDataHolder = new CraftDataHolder();
            craftDataHolder.InitWithJson(craftList);

            accessoryDataHolder = new AccessoryDataHolder();
            accessoryDataHolder.InitWithJson(accessoryList);

            if (cardData != null)
            {
                cardData = cardDataHolder.GetCardByCollectId(cardData.Collect.collect_id);
            }
            if (craftData != null)
            {
                craftData = craftDataHolder.GetCraftList().Find(craft => craft.IsSameAs(craftData));
            }
        }
    }
}
