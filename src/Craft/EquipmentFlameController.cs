/*
 * One equipment slot entry that shows a craft's image, name and effect description.
 * SetEquipmentButtonEvent binds the entry's button to raise OnSelected with the slot number. If
 * CraftUnit's OnChangePanel already has subscribers, it also subscribes, so any panel change
 * destroys this entry. OnDestroy removes that subscription again.
 */
using DataHolder;
using System;
using UnityEngine;

namespace Craft
{
    public class EquipmentFlameController : MonoBehaviour
    {
        public CraftEntity craftData { get; private set; }

        [SerializeField]
        private UILabel craftName;

        [SerializeField]
        private UILabel craftExplain;

        [SerializeField]
        private UITexture craftTexture;

        [SerializeField]
        private UIButton equipmentButton;

        public event Action<EquipmentFlameController, int> OnSelected;
        public event Action<EquipmentFlameController> OnLongTap;
        public event Action<EquipmentFlameController, long, int> OnRemove;

        void Start()
        {

        }

        void OnDestroy()
        {
            // The static unit may already be gone when this object is destroyed.
            if (null != CraftUnit.craftUnit)
            {
                CraftUnit.craftUnit.OnChangePanel -= OnChangePanelCallBack;
            }
        }

        private void OnChangePanelCallBack(PanelType panel)
        {
            this.DestroyEquipmentFlame();
        }

        private void DestroyEquipmentFlame()
        {
            GameObject.Destroy(this.gameObject);
        }

        public void InActivateFlame()
        {
            this.gameObject.SetActive(false);
        }

        public void SetEquipmentButtonEvent(int slotNumber)
        {
            // Add appends rather than replaces, so each call adds another click handler.
            EventDelegate.Add(this.equipmentButton.onClick, () =>
            {
                this.OnSelected(this, slotNumber);
            });

            if (CraftUnit.craftUnit.OnChangePanel != null)
            {
                CraftUnit.craftUnit.OnChangePanel += OnChangePanelCallBack;
            }
        }

        public void ViewSupportCraftData(DataHolder.CraftEntity craftData,int slotNumber)
        {
            this.craftData = craftData;
            SingletonBehaviour<ImageLoader>.Instance.LoadCraftImage(this.craftTexture, craftData.Item.file_name);
            this.craftName.text = craftData.Item.name;
            this.craftExplain.text = craftData.Item.effect.description;
        }

    }
}
