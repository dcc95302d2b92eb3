/*
 * Panel listing the player's crafts. Init fills the list controller from the craft data holder in
 * CraftShareData. Selecting a single craft in that list opens the detail popup with that craft.
 */
namespace Craft
{
    public class CraftListPanelController : UnityEngine.MonoBehaviour
    {

        [UnityEngine.SerializeField]
        private CraftMaterialSelectorListController craftListController;

        [UnityEngine.SerializeField]
        private CraftDetailPopupController craftDetailController;

        /// <summary>
        /// Refreshed from CraftShareData on each Init.
        /// </summary>
        DataHolder.CraftEntity craftData;

        DataHolder.CraftEntity choiceCraftData;

        void Start()
        {
            //---クラフトカードのダブルタップ
            craftListController.OnSelectSingleCraft += (DataHolder.CraftEntity craftData) =>{
                            this.craftDetailController.gameObject.SetActive(true);
                            this.craftDetailController.Init(craftData);
            };
        }

        public void Init()
        {
            this.craftData = CraftShareData.Instance.craftData;
            craftListController.SetCraftEntities(CraftShareData.Instance.craftDataHolder.GetCollectMaterialCraftList(),null,null);
        }

        public void ActivatePanel(bool isActive)
        {
            this.gameObject.SetActive(isActive);
        }
	}
}
