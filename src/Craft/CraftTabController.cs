using UnityEngine;

namespace Craft
{
    /// <summary>
    /// The equip, list and recipe tabs of the craft scene and the title of the open panel. A tab
    /// switches the panel through CraftUnit.OnChangePanel; the tab of the open panel is disabled.
    /// </summary>
    public class CraftTabController : MonoBehaviour
    {
        [SerializeField]
        private UIButton equipTabButton;

        [SerializeField]
        private UIButton listTabButton;

        [SerializeField]
        private UIButton recipeTabButton;

        [SerializeField]
        private UILabel tabLabel;

        void Start()
        {
            EventDelegate.Set(this.equipTabButton.onClick, () => { CraftUnit.craftUnit.OnChangePanel(PanelType.ChoiceEquipCard); });
            EventDelegate.Set(this.listTabButton.onClick, () => { CraftUnit.craftUnit.OnChangePanel(PanelType.CraftList); });
            EventDelegate.Set(this.recipeTabButton.onClick, () => { CraftUnit.craftUnit.OnChangePanel(PanelType.ChoiceRecipe); });
        }

        /// <summary>
        /// パネルに合わせてタイトルとタブの状態を切り替える
        /// </summary>
        public void InitTabLabel(PanelType panel)
        {
            string textKey;
            switch (panel)
            {
                case PanelType.ChoiceEquipCell:
                    textKey = "craft_label_title_equip_cell";
                    break;
                case PanelType.ChoiceEquipCraft:
                    textKey = "craft_label_title_equip_craft";
                    break;
                case PanelType.CraftList:
                    textKey = "craft_label_title_list";
                    break;
                case PanelType.ChoiceRecipe:
                    textKey = "craft_label_title_recipe";
                    break;
                default:
                    textKey = "craft_label_title_equip_card";
                    break;
            }
            this.tabLabel.text = SingletonBehaviour<ExternalTextController>.Instance.GetText(textKey);

            // The equip tab stays enabled on the slot and craft panels, where it leads back to the
            // card choice.
            this.equipTabButton.isEnabled = panel != PanelType.ChoiceEquipCard;
            this.listTabButton.isEnabled = panel != PanelType.CraftList;
            this.recipeTabButton.isEnabled = panel != PanelType.ChoiceRecipe;
        }
    }
}
