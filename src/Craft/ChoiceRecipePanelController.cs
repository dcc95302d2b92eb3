/*
 * Builds the recipe list for the craft screen from the recipe dictionary in CraftShareData,
 * ordered by the sort chosen in the sort popup. Init clears the grid, sorts a fresh copy of the
 * dictionary values with SortRecipeList and spawns one prefab per recipe, whose detail and craft
 * events both open the recipe popup. The sort popup is initialized only on the first Init, and its
 * sort callback re-enters Init with the chosen type. CraftComplete, wired in Start, rebuilds the
 * list and then shows the completion popup with the returned data.
 */
using DataHolder;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Craft
{
    public class ChoiceRecipePanelController : AttachUnitChildBehaviour
    {

        [SerializeField]
        private GameObject recipePrefab;

        [SerializeField]
        private UIGrid grid;

        [SerializeField]
        private CraftRecipePopupController recipePopupController;

        [SerializeField]
        private CraftCompletePopupController completePopupController;

        [SerializeField]
        private UIButton showSortPopupButton;

        [SerializeField]
        private CraftRecipeSortPopupContorller sortPopupController;

        /// <summary>
        /// Raised with the server's result after a craft. The handler added in Start rebuilds the
        /// list before it opens the completion popup.
        /// </summary>
        public Action<CraftCompleteData> CraftComplete;

        /// <summary>
        /// True until the first Init call. Only that first call initializes the sort popup.
        /// </summary>
        bool isInitial = true;

        void Start()
        {

            this.CraftComplete += (CraftCompleteData completeData) =>
            {
                this.Init();
                this.completePopupController.ActivatePanel(true);
                this.completePopupController.SetCraftCompletePopupData(completeData);
            };
            

            if (null != this.showSortPopupButton)
            {
                EventDelegate.Add(this.showSortPopupButton.onClick, () =>
                {
                    this.sortPopupController.OpenPopup();
                });
            }
        }

        /// <summary>
        /// A sortType of none means the popup's current sort is kept, so callers that pass nothing,
        /// such as the CraftComplete handler, reapply the last choice.
        /// </summary>
        public void Init(SortCraftRecipeType sortType = SortCraftRecipeType.none)
        {
            if (sortType == SortCraftRecipeType.none)
            {
                sortType = this.sortPopupController.currentSortType;
            }

            if (this.isInitial) {
                this.sortPopupController.Initialize(sortType, null);
                this.isInitial = false;
            }
            // The null check keeps repeated Init calls from stacking handlers: once one is
            // attached, later calls add none. The handler re-enters Init with the chosen sort and
            // ignores the filter list.
            if (this.sortPopupController.OnSortCraftRecipe == null) {
                this.sortPopupController.OnSortCraftRecipe += (SortCraftRecipeType sort, List<FilterCraftRecipeType> filterList) => {
                    this.Init(sort);
                };
            }

            //Gridの子要素即時入れ替え
            //---すでに作っていたら全部一つずつ消す
            if (this.grid.GetChildList().Count != 0)
            {
                // Children are detached before Destroy because Unity destroys them only at the end
                // of the frame. Detaching lets the Reposition below and the new AddChild calls see
                // an empty grid right away.
                List<Transform> removeCurrentChild = this.grid.GetChildList();
                foreach (Transform child in removeCurrentChild)
                {
                    child.parent = null;
                    GameObject.Destroy(child.gameObject);
                }
                //---中身がなくなったので更新
                this.grid.Reposition();
            }

            List<CraftRecipeEntity> recipeList = null;
            // A null or empty dictionary leaves recipeList null, so the grid stays empty and no
            // sort runs.
            if (CraftShareData.Instance.craftRecipeDictionary != null && CraftShareData.Instance.craftRecipeDictionary.Count != 0)
            {
                // The values are copied into a new list so the in-place sort never reorders
                // anything owned by the shared dictionary.
                recipeList = new List<CraftRecipeEntity>(CraftShareData.Instance.craftRecipeDictionary.Values);
            }

            if (recipeList != null)
            {
                recipeList = this.SortRecipeList(recipeList, sortType);

                foreach (CraftRecipeEntity recipeData in recipeList)
                {
                    GameObject prefab = SingletonBehaviour<InstatiateController>.Instance.Instantiate(recipePrefab);

                    this.grid.AddChild(prefab.transform);
                    prefab.transform.localScale = Vector3.one;
                    RecipeFlameController flameController = prefab.GetComponent<RecipeFlameController>();
                    flameController.SetCraftRecipeData(recipeData);
                    // Both handlers read the recipe back from the controller that raised the event
                    // rather than from the loop variable. OnDetail passes false as the popup's
                    // second argument and OnCraft passes true.
                    flameController.OnDetail += (controller) =>
                    {
                        this.recipePopupController.ActivatePanel(true);
                        this.recipePopupController.SetCraftPopupData(controller.craftRecipeData, false);
                    };
                    flameController.OnCraft += (controller) =>
                    {
                        this.recipePopupController.ActivatePanel(true);
                        this.recipePopupController.SetCraftPopupData(controller.craftRecipeData, true);
                    };
                }
                //Gridの再配置
                this.grid.Reposition();
            }
        }

        public void ActivatePanel(bool isActive)
        {
            this.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Sorts the given list in place and returns that same list. A type with no case, including
        /// none, leaves the list unsorted. Each comparer breaks ties by ascending recipe_id.
        /// Example for latestGet: sort_numbers 3 and 5 give 5-3=2 when comparing (3,5), so 5 comes
        /// first; equal sort_numbers with ids 10 and 7 give 10-7=3, so 7 comes first.
        /// </summary>
        public List<CraftRecipeEntity> SortRecipeList(List<CraftRecipeEntity> recipeList, SortCraftRecipeType sortType)
        {
            switch (sortType)
            {
                case SortCraftRecipeType.latestGet:
                    recipeList.Sort((CraftRecipeEntity minRecipe, CraftRecipeEntity maxRecipe) =>
                    {
                        int compareValue = (int)maxRecipe.sort_number - (int)minRecipe.sort_number;
                        return (compareValue != 0) ? compareValue :
                        (int)minRecipe.recipe_id - (int)maxRecipe.recipe_id;
                    });
                    break;
                case SortCraftRecipeType.pastGet:
                    recipeList.Sort((CraftRecipeEntity minRecipe, CraftRecipeEntity maxRecipe) =>
                    {
                        int compareValue = (int)minRecipe.sort_number - (int)maxRecipe.sort_number;
                        return (compareValue != 0) ? compareValue :
                        (int)minRecipe.recipe_id - (int)maxRecipe.recipe_id;
                    });
                    break;
                case SortCraftRecipeType.rareliryHigh:
                    recipeList.Sort((CraftRecipeEntity minRecipe, CraftRecipeEntity maxRecipe) =>
                    {
                        // Higher rarity sorts first. Comparing rare 2 with rare 4 gives 4-2=2,
                        // which is positive, so 4 goes ahead.
                        int compareValue = maxRecipe.rare - minRecipe.rare;
                        return (compareValue != 0) ? compareValue :
                        (int)minRecipe.recipe_id - (int)maxRecipe.recipe_id;
                    });
                    break;
                case SortCraftRecipeType.rarelityLow:
                    recipeList.Sort((CraftRecipeEntity minRecipe, CraftRecipeEntity maxRecipe) =>
                    {
                        int compareValue = minRecipe.rare - maxRecipe.rare;
                        return (compareValue != 0) ? compareValue :
                        (int)minRecipe.recipe_id - (int)maxRecipe.recipe_id;
                    });
                    break;
            }

            return recipeList;
        }
    }
}
