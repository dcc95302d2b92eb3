/*
 * Parses accessory JSON into four string-keyed dictionaries: collect records by collect_id, and
 * item, chara-only and chara-up data by accessory_id. The public methods wrap collect records in
 * new AccessoryEntity objects that carry this holder. The internal lookups then resolve an
 * accessory's other data from its Collect.accessory_id. A dictionary stays null until its section
 * appears, and the lookups treat null as empty. Update and remove change the collect dictionary in
 * place.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace DataHolder
{
    public class AccessoryDataHolder
    {
        /// <summary>
        /// Keyed by collect_id as a string.
        /// </summary>
        private Dictionary<string, AccessoryCollectEntity> collectDictionary;
        /// <summary>
        /// The next three are keyed by accessory_id as a string; each chara-up entry holds a
        /// further dictionary.
        /// </summary>
        private Dictionary<string, AccessoryItemEntity> itemDictionary;
        private Dictionary<string, CharaOnlyAccessoryEntity> charaOnlyDictionary;
        private Dictionary<string, Dictionary<string, CharaUpAccessoryEntity>> charaUpDictionary;

        public AccessoryDataHolder()
        {
        }

        /// <summary>
        /// A section replaces its dictionary only when its key is present and non-null, so a
        /// partial payload keeps the other sections. If one section fails to map, the sections
        /// before it are already replaced and later ones keep their old data. For example, a
        /// malformed items block leaves collects new and the rest old.
        /// </summary>
        public void InitWithJson(JsonData cardListJson)
        {
            if (cardListJson == null)
            {
                return;
            }

            try
            {
                JsonData json;
                if (cardListJson.TryGetValue("collects", out json) && json != null)
                {
                    this.collectDictionary =
                        JsonMapper.ToObject<Dictionary<string, AccessoryCollectEntity>>(json.ToJson());
                }

                if (cardListJson.TryGetValue("items", out json) && json != null)
                {
                    this.itemDictionary =
                        JsonMapper.ToObject<Dictionary<string, AccessoryItemEntity>>(json.ToJson());
                }

                if (cardListJson.TryGetValue("chara_only_accessory", out json) && json != null)
                {
                    this.charaOnlyDictionary =
                        JsonMapper.ToObject<Dictionary<string, CharaOnlyAccessoryEntity>>(json.ToJson());
                }

                if (cardListJson.TryGetValue("chara_up_accessory", out json) && json != null)
                {
                    this.charaUpDictionary =
                        JsonMapper.ToObject<Dictionary<string, Dictionary<string, CharaUpAccessoryEntity>>>(json.ToJson());
                }
            }
            catch (System.Exception ex)
            {
                Debug.Log("アクセサリーのJsonが正しくありません.");
                Debug.LogException(ex);
            }
        }

        #region 内部での取得

        /// <summary>
        /// Looks up by the accessory's accessory_id, so 105 becomes the key "105". Returns null
        /// when the dictionary isn't loaded or the key is absent.
        /// </summary>
        internal AccessoryItemEntity GetAccessoryItem(AccessoryEntity accessory)
        {
            string accessoryId = accessory.Collect.accessory_id.ToString();

            if (this.itemDictionary != null 
                && this.itemDictionary.ContainsKey(accessoryId))
            {
                return this.itemDictionary[accessoryId];
            }
            return null;
        }

        internal CharaOnlyAccessoryEntity GetCharaOnlyAccessory(AccessoryEntity accessory)
        {
            string accessoryId = accessory.Collect.accessory_id.ToString();

            if (this.charaOnlyDictionary != null
                && this.charaOnlyDictionary.ContainsKey(accessoryId))
            {
                return this.charaOnlyDictionary[accessoryId];
            }
            return null;
        }

        internal Dictionary<string, CharaUpAccessoryEntity> GetCharaUpAccessory(AccessoryEntity accessory)
        {
            string accessoryId = accessory.Collect.accessory_id.ToString();

            if (this.charaUpDictionary != null
                && this.charaUpDictionary.ContainsKey(accessoryId))
            {
                return this.charaUpDictionary[accessoryId];
            }
            return null;
        }

        #endregion

        #region 外部への公開

        /// <summary>
        /// アクセサリーのリストを取得.
        /// </summary>
        /// <returns></returns>
        public List<AccessoryEntity> GetAccessoryList()
        {
            List<AccessoryEntity> list = new List<AccessoryEntity>();

            if (this.collectDictionary == null)
            {
                return list;
            }

            // Each collect record gets a new wrapper. Dictionary enumeration order isn't defined,
            // so the list order isn't either.
            foreach (AccessoryCollectEntity collect in this.collectDictionary.Values)
            {
                list.Add(new AccessoryEntity(collect,this));
            }

            return list;
        }

        /// <summary>
        /// アクセサリーの辞書を取得.
        /// collect_id をキーにした辞書を返す.
        /// </summary>
        /// <returns></returns>
        public Dictionary<long, AccessoryEntity> GetAccessoryDictionary()
        {
            // Every key must parse as a long. A non-numeric key throws FormatException, and keys
            // such as "7" and "07" both become 7, which makes Add throw.
            Dictionary< long, AccessoryEntity> dictionary = new Dictionary<long, AccessoryEntity>();

            if (this.collectDictionary == null)
            {
                return dictionary;
            }

            foreach (KeyValuePair<string, AccessoryCollectEntity> collect in this.collectDictionary)
            {
                dictionary.Add(long.Parse(collect.Key), new AccessoryEntity(collect.Value,this));
            }

            return dictionary;
        }

        /// <summary>
        /// collect_id から AccessortyEntity を返す。
        /// </summary>
        /// <param name="collectId"></param>
        /// <returns></returns>
        public AccessoryEntity GetAccessoryByCollectId(long collectId)
        {
            if (this.collectDictionary == null)
            {
                return null;
            }

            // Returns null when nothing is loaded or the id is absent; each hit builds a new
            // wrapper.
            string collectIdKey = collectId.ToString();
            if (this.collectDictionary.ContainsKey(collectIdKey))
            {
                return new AccessoryEntity(this.collectDictionary[collectIdKey], this);
            }
            return null;
        }

        /// <summary>
        /// collect_id のリストから
        /// AccessortyEntity のリストを返す。
        /// </summary>
        /// <param name="collectIdList"></param>
        /// <returns></returns>
        public List<AccessoryEntity> GetAccessoryListByCollectIdList(List<long> collectIdList)
        {
            List<AccessoryEntity> list = new List<AccessoryEntity>();

            // The result has one slot per input id, in the same order, with null for unknown ids.
            // For example, [3, 99] with 99 missing gives [entity, null].
            for (int i = 0; i < collectIdList.Count; i++)
            {
                list.Add(this.GetAccessoryByCollectId(collectIdList[i]));
            }

            return list;
        }

        public void RemoveAccessories(List<AccessoryEntity> accessoryList)
        {
            // Removes by collect_id and ignores ids that aren't present, but the collect
            // dictionary must already be loaded.
            foreach (AccessoryEntity accessory in accessoryList)
            {
                this.collectDictionary.Remove(accessory.Collect.collect_id.ToString());
            }
        }

        /// <summary>
        /// 引数で指定したAccessoryEntityのデータと
        /// collect_id が同じgacha_accessoryを更新する。
        /// </summary>
        /// <param name="accessory"></param>
        /// <returns></returns>
        public bool UpdateAccessoryByEntity(AccessoryEntity accessory)
        {
            if (this.collectDictionary == null)
            {
                return false;
            }

            // Replaces an existing record with the entity's Collect only if it exists; an unknown
            // collect_id returns false and isn't added.
            string collectId = accessory.Collect.collect_id.ToString();
            if (this.collectDictionary.ContainsKey(collectId))
            {
                this.collectDictionary[collectId] = accessory.Collect;
                return true;
            }
            return false;
        }
        #endregion
    }
}
