/*
 * Shows one craft recipe in a frame and passes its two button clicks on to listeners.
 * SetCraftRecipeData fills the frame and keeps the recipe. A click raises OnDetail or OnCraft with
 * the frame itself, so the listener reads craftRecipeData from it.
 */
using System;
using UnityEngine;

namespace Craft
{
    /// <summary>
    /// One recipe frame of the recipe panel: the crafted item's image, name and rarity, with a
    /// detail button and a craft button.
    /// </summary>
    public class RecipeFlameController : MonoBehaviour
    {
        /// <summary>
        /// Null until SetCraftRecipeData runs, so a click before that passes a frame with no
        /// recipe.
        /// </summary>
        public DataHolder.CraftRecipeEntity craftRecipeData { get; private set; }

        [SerializeField]
        private UITexture craftTexture;

        [SerializeField]
        private UILabel recipeName;

        [SerializeField]
        private UILabel rareLabel;

        [SerializeField]
        private UIButton detailButton;

        [SerializeField]
        private UIButton craftButton;

        /// <summary>
        /// Each handler receives the clicked frame, not the recipe.
        /// </summary>
        public event Action<RecipeFlameController> OnDetail;
        public event Action<RecipeFlameController> OnCraft;

        void Start()
        {
            // EventDelegate.Set replaces any delegates already on the button. With no subscriber,
            // a click does nothing.
            EventDelegate.Set(this.detailButton.onClick, () =>
            {
                if (this.OnDetail != null)
                {
                    this.OnDetail(this);
                }
            });
            EventDelegate.Set(this.craftButton.onClick, () =>
            {
                if (this.OnCraft != null)
                {
                    this.OnCraft(this);
                }
            });
        }

        public void SetCraftRecipeData(DataHolder.CraftRecipeEntity recipeData)
        {
            this.craftRecipeData = recipeData;
            SingletonBehaviour<ImageLoader>.Instance.LoadCraftImage(this.craftTexture, recipeData.file_name);
            this.recipeName.text = recipeData.name;
            // The rarity is passed to the template as its first format argument.
            this.rareLabel.text = string.Format(SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_template_recipe_rare"), recipeData.rare);
        }
    }
}
