using System.Collections.Generic;
using UnityEngine;

namespace Craft
{
    /// <summary>
    /// Recipe popup. It shows the recipe's item, and when opened for crafting, its craft button
    /// sends the craft request. A completed craft rebuilds the shared data and hands the result to
    /// the recipe panel.
    /// </summary>
    public class CraftRecipePopupController : AttachUnitChildBehaviour
    {
        [Header("Recipe Data")]
        [SerializeField] private UITexture craftTexture = null;     // クラフト画像
        [SerializeField] private UILabel recipeName = null;         // レシピ名
        [SerializeField] private UILabel explain = null;            // 説明文
        [SerializeField] private UIGrid grid = null;                // レアノートを並べるグリッド
        [SerializeField] private GameObject rarePrefab = null;      // レアノートのPrefab

        [Header("Button")]
        [SerializeField] private UIButton craftButton = null;       // 作成ボタン
        [SerializeField] private UIButton closeButton = null;       // 閉じるボタン

        private DataHolder.CraftRecipeEntity recipeData = null;

        void Start()
        {
            EventDelegate.Set(this.craftButton.onClick, () => { this.DoCraftRequest(); });
            EventDelegate.Set(this.closeButton.onClick, () => { this.ActivatePanel(false); });
        }

        public void ActivatePanel(bool isActive)
        {
            this.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// isCraft false opens the popup for detail only, without the craft button.
        /// </summary>
        public void SetCraftPopupData(DataHolder.CraftRecipeEntity recipeData, bool isCraft)
        {
            this.recipeData = recipeData;

            SingletonBehaviour<ImageLoader>.Instance.LoadCraftImage(this.craftTexture, recipeData.file_name);
            this.recipeName.text = string.Format(
                SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_template_craft_name"),
                recipeData.name
            );
            this.explain.text = recipeData.description;

            // Old marks are detached before the deferred Destroy, so Reposition lays out only the
            // new ones.
            foreach (Transform child in this.grid.GetChildList())
            {
                child.parent = null;
                Destroy(child.gameObject);
            }
            for (int i = 0; i < recipeData.rare; i++)
            {
                NGUITools.AddChild(this.grid.gameObject, this.rarePrefab);
            }
            this.grid.Reposition();

            this.craftButton.gameObject.SetActive(isCraft);
        }

        private void DoCraftRequest()
        {
            CraftExecuteRequestData requestData = new CraftExecuteRequestData(this.recipeData);
            DoRequest(CraftExecuteRequestData.API_NAME, requestData, (ApiRequest.Response response) =>
            {
                CraftExecuteResponseData responseData = TryGetJsonToObject<CraftExecuteResponseData>(response.data);
                // An unparsable reply leaves the popup open and the lists as they were.
                if (responseData == null)
                {
                    return;
                }

                CraftShareData.Instance.SetListJson(responseData.card_list, responseData.deck_list, responseData.accessory_list, responseData.exp_require_table, responseData.craft_list);
                CraftShareData.Instance.craftRecipeDictionary = responseData.recipe_list;

                this.ActivatePanel(false);
                // The recipe panel rebuilds its list and shows the complete popup.
                CraftUnit.craftUnit.choiceRecipePanelController.CraftComplete(responseData.crafted_info);
            });
        }
    }
}
