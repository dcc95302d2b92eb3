/*
 * Shows the result of a finished craft: its image, its name in 『』 brackets, its description and
 * one star object per rarity point. Start wires the back button to the recipe panel and the equip
 * button to the equip-card panel. Each button asks CraftUnit to switch and then closes the popup.
 */
using System.Collections.Generic;

namespace Craft
{
    public class CraftCompletePopupController : UnityEngine.MonoBehaviour
    {
        [UnityEngine.SerializeField]
        private UILabel craftName;

        [UnityEngine.SerializeField]
        private UITexture craftTexture;

        [UnityEngine.SerializeField]
        private UILabel craftDescription;

        [UnityEngine.SerializeField]
        private UnityEngine.GameObject rareObject;

        [UnityEngine.SerializeField]
        private UIGrid rareGrid;

        [UnityEngine.SerializeField]
        private UIButton BackButton;

        [UnityEngine.SerializeField]
        private UIButton EquipButton;

        void Start()
        {
            EventDelegate.Set(this.BackButton.onClick, () =>
            {
                CraftUnit.craftUnit.OnChangePanel(PanelType.ChoiceRecipe);
                this.ActivatePanel(false);
            });
            EventDelegate.Set(this.EquipButton.onClick, () =>
            {
                CraftUnit.craftUnit.OnChangePanel(PanelType.ChoiceEquipCard);
                this.ActivatePanel(false);
            });
        }

        public void ActivatePanel(bool isActive)
        {
            this.gameObject.SetActive(isActive);
        }

        public void SetCraftCompletePopupData(CraftCompleteData craftData)
        {
            SingletonBehaviour<ImageLoader>.Instance.LoadCraftImage(this.craftTexture, craftData.file_name);
            this.craftName.text = string.Format("『{0}』", craftData.name);
            this.craftDescription.text = craftData.description;
            //Gridの子要素即時入れ替え
            //---すでに作っていたら全部一つずつ消す
            if (this.rareGrid.GetChildList().Count != 0)
            {
                // Old stars are destroyed before new ones are added. A rarity of 3 therefore ends
                // with 3 children, not 3 plus the earlier count.
                List<UnityEngine.Transform> removeCurrentChild = this.rareGrid.GetChildList();
                foreach (UnityEngine.Transform child in removeCurrentChild)
                {
                    child.parent = null;
                    UnityEngine.GameObject.Destroy(child.gameObject);
                }
            }
            // A rare value of zero or less adds no stars.
            for (int i = 0; i < craftData.rare; i++)
            {
                NGUITools.AddChild(this.rareGrid.gameObject, this.rareObject);
            }
            this.rareGrid.Reposition();
        }
    }
}
