using System;
using UnityEngine;

namespace Craft
{
    /// <summary>
    /// Popup shown after a craft has been set on a card. It shows the craft name and either the
    /// description or text naming the craft it replaced.
    /// </summary>
    public class CraftEquipCompletePopupController : AttachUnitChildBehaviour
    {
        [Header("Craft Data")]
        [SerializeField] private UILabel craftName      = null;     // クラフト名
        [SerializeField] private UILabel explain        = null;    // 説明文

        [Header("")]
        [SerializeField] private UIButton confirmButton = null;         // よろしいですかボタン

        private DataHolder.CraftEntity   craftData      = null;

        private void Start()
        {
            EventDelegate.Set(confirmButton.onClick, () => {
                this.gameObject.SetActive(false); //ポップアップを閉じる
                // Closing comes first, then the unit switches to the ChoiceEquipCell panel through
                // CraftUnit.craftUnit's OnChangePanel.
                CraftUnit.craftUnit.OnChangePanel.Invoke(PanelType.ChoiceEquipCell);//クラフト強化ページに遷移
            });
        }

        /// <summary>
        /// クラフト設置結果を表示
        /// </summary>
        public void Init (DataHolder.CraftEntity craftData, string beforeCraftNameText)
        {
            this.craftData = craftData;
            var itemData = craftData.Item;

            // クラフト名
            this.craftName.text = String.Format(
                SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_label_craft_name_used"),
                itemData.name
            );
            
            //パラメータ：元々クラフトセットしてたかどうか
            if(craftData.Item.turn_off_flag && beforeCraftNameText != null){
                // The replacement text is used only when the craft's Item.turn_off_flag is set
                // and a previous craft name was passed. Otherwise the effect description is shown.
                this.explain.text = String.Format(
                    SingletonBehaviour<ExternalTextController>.Instance.GetText("craft_label_equip_check_detail_5"), 
                    beforeCraftNameText
                    );
            }else{
                // 説明文
                this.explain.text = String.Format("{0}", itemData.effect.description);
            }
        }
    }
}
