/*
 * Drives a present box filter popup. Each of the ten filter buttons calls OnFilterButton, which
 * maps the clicked NGUI button to a PresentFilterType and stores it in currentFilterType. It then
 * repaints every button so only the matching one shows the selected sprite, and passes the type to
 * the OnFilterPresent callback. Opening the popup through SetAcitvePopup(true) repaints again one
 * frame later. The extension method turns a filter type into its localized label through
 * ExternalTextController keys.
 */
#pragma warning disable 0649

using System.Collections;
using UnityEngine;

namespace EvrelioPresentBox
{
    public static class FilterNameTypeExtension
    {
        /// <summary>
        /// Maps each filter type to its own text key and returns the looked-up text; any value not
        /// listed in the switch falls through to string.Empty, so an unlisted enum member gets a
        /// blank label.
        /// </summary>
        public static string GetFilterName(this PresentFilterType  presentFilterType)
        {
            switch (presentFilterType)
            {
                case PresentFilterType.All:
                    return SingletonBehaviour<ExternalTextController>.Instance.GetText("presentbox_button_filter_type_all");

                case PresentFilterType.Crystal:
                    return SingletonBehaviour<ExternalTextController>.Instance.GetText("presentbox_button_filter_type_crystal");
                
                case PresentFilterType.Pass:
                    return SingletonBehaviour<ExternalTextController>.Instance.GetText("presentbox_button_filter_type_pass");
                
                case PresentFilterType.EventItem:
                    return SingletonBehaviour<ExternalTextController>.Instance.GetText("presentbox_button_filter_type_event_item");
                
                case PresentFilterType.Ticket:
                    return SingletonBehaviour<ExternalTextController>.Instance.GetText("presentbox_button_filter_type_ticket");
                
                case PresentFilterType.Point:
                    return SingletonBehaviour<ExternalTextController>.Instance.GetText("presentbox_button_filter_type_point");
                
                case PresentFilterType.Member:
                    return SingletonBehaviour<ExternalTextController>.Instance.GetText("presentbox_button_filter_type_member");
                
                case PresentFilterType.Accessories:
                    return SingletonBehaviour<ExternalTextController>.Instance.GetText("presentbox_button_filter_type_accessories");
                
                case PresentFilterType.Craft:
                    return SingletonBehaviour<ExternalTextController>.Instance.GetText("presentbox_button_filter_type_craft");
                
                case PresentFilterType.Other:
                    return SingletonBehaviour<ExternalTextController>.Instance.GetText("presentbox_button_filter_type_other");
            }

            return string.Empty;
        }
    }
    
    public class PresentBoxFilterController : MonoBehaviour
    {
        /// <summary>
        /// Sprite names that ChangeButtonSprite writes into each button's normalSprite: the
        /// selected name marks the active filter, and the unselected name marks all the others.
        /// </summary>
        private const string BUTTON_IMAGE_UNSELECTED = "button_refine_sliced";
        private const string BUTTON_IMAGE_SELECTED = "button_select_sliced";
        
        /// <summary>
        /// Each filter button has to be wired to OnFilterButton and held in exactly one of these
        /// fields, because the handler identifies the pressed button by comparing references
        /// against them.
        /// </summary>
        [SerializeField]
        public UIButton filterAll;

        [SerializeField]
        public UIButton filterCrystal;

        [SerializeField]
        public UIButton filterPass;

        [SerializeField]
        public UIButton filterEventItem;

        [SerializeField]
        public UIButton filterTicket;

        [SerializeField]
        public UIButton filterPoint;

        [SerializeField]
        public UIButton filterMember;

        [SerializeField]
        public UIButton filterAccessories;

        [SerializeField]
        public UIButton filterCraft;

        [SerializeField]
        public UIButton filterOther;
        
        /// <summary>
        /// Last chosen filter; it survives closing the popup and is what
        /// SetSelectedCurrentTypeButton highlights when the popup is reopened.
        /// </summary>
        public PresentFilterType currentFilterType;
        /// <summary>
        /// Optional listener called with the new type after every filter press; when it is null, a
        /// press only updates the highlight.
        /// </summary>
        public System.Action<PresentFilterType> OnFilterPresent = null;

        /// <summary>
        /// Popup root that SetAcitvePopup shows and hides; OnClosePopup hides it.
        /// </summary>
        [SerializeField] 
        public GameObject FilterPresent;

        /// <summary>
        /// 絞込み変更
        /// </summary>
        public void OnFilterButton()
        {
            // UIButton.current is the NGUI button whose click is being dispatched, so each branch
            // compares by reference. A press from a button not held in any field, or a call made
            // outside a click when current is null, reaches the else branch and selects All.
            if (filterAll == UIButton.current)
            {
                this.currentFilterType = PresentFilterType.All;
            }
            else if (filterCrystal == UIButton.current)
            {
                this.currentFilterType = PresentFilterType.Crystal;
            }
            else if (filterPass == UIButton.current)
            {
                this.currentFilterType = PresentFilterType.Pass;
            }
            else if (filterEventItem == UIButton.current)
            {
                this.currentFilterType = PresentFilterType.EventItem;
            }
            else if (filterTicket == UIButton.current)
            {
                this.currentFilterType = PresentFilterType.Ticket;
            }
            else if (filterPoint == UIButton.current)
            {
                this.currentFilterType = PresentFilterType.Point;
            }
            else if (filterMember == UIButton.current)
            {
                this.currentFilterType = PresentFilterType.Member;
            }
            else if (filterAccessories == UIButton.current)
            {
                this.currentFilterType = PresentFilterType.Accessories;
            }
            else if (filterCraft == UIButton.current)
            {
                this.currentFilterType = PresentFilterType.Craft;
            }
            else if (filterOther == UIButton.current)
            {
                this.currentFilterType = PresentFilterType.Other;
            }
            else
            {
                this.currentFilterType = PresentFilterType.All;
            }
            
            // Repaints before notifying, so the highlight changes even when no listener is set.
            SetSelectedCurrentTypeButton();

            if (this.OnFilterPresent != null)
            {
                this.OnFilterPresent(this.currentFilterType);
            }
        }

        /// <summary>
        /// アクティブの切り替え
        /// </summary>
        public void OnClosePopup()
        {
            // Only hides the popup; currentFilterType is kept, so reopening shows the same
            // selection.
            SetAcitvePopup(false);
        }

        /// <summary>
        /// アクティブの切り替え
        /// </summary>
        public void SetAcitvePopup(bool isActive)
        {
            FilterPresent.SetActive(isActive);
            // Only opening schedules a repaint; closing leaves the sprites as they are.
            if (isActive)
            {
                // The coroutine runs on this component, so this component's own GameObject has to
                // be active even though only FilterPresent is toggled.
                StartCoroutine(SetActiveCurrentTypeButton());
            }
        }
        
        private IEnumerator SetActiveCurrentTypeButton()
        {
            // Waits one frame after FilterPresent is activated, so the sprites are assigned on the
            // following frame instead of inside the activation call.
            yield return null;
            SetSelectedCurrentTypeButton(); 
        }
        
        /// <summary>
        /// First resets all ten buttons to the unselected sprite, then marks only the one for
        /// currentFilterType. The default branch highlights All for any other value, matching the
        /// fallback in OnFilterButton.
        /// </summary>
        private void SetSelectedCurrentTypeButton()
        {
            ChangeButtonSprite(false, this.filterAll);
            ChangeButtonSprite(false, this.filterCrystal);
            ChangeButtonSprite(false, this.filterPass);
            ChangeButtonSprite(false, this.filterEventItem);
            ChangeButtonSprite(false, this.filterTicket);
            ChangeButtonSprite(false, this.filterPoint);
            ChangeButtonSprite(false, this.filterMember);
            ChangeButtonSprite(false, this.filterAccessories);
            ChangeButtonSprite(false, this.filterCraft);
            ChangeButtonSprite(false, this.filterOther);
            

            switch (this.currentFilterType)
            {
                case PresentFilterType.All:
                    ChangeButtonSprite(true, this.filterAll);
                    break;

                case PresentFilterType.Crystal:
                    ChangeButtonSprite(true, this.filterCrystal);
                    break;
                
                case PresentFilterType.Pass:
                    ChangeButtonSprite(true, this.filterPass);
                    break;
                
                case PresentFilterType.EventItem:
                    ChangeButtonSprite(true, this.filterEventItem);
                    break;
                
                case PresentFilterType.Ticket:
                    ChangeButtonSprite(true, this.filterTicket);
                    break;
                
                case PresentFilterType.Point:
                    ChangeButtonSprite(true, this.filterPoint);
                    break;
                
                case PresentFilterType.Member:
                    ChangeButtonSprite(true, this.filterMember);
                    break;
                
                case PresentFilterType.Accessories:
                    ChangeButtonSprite(true, this.filterAccessories);
                    break;
                
                case PresentFilterType.Craft:
                    ChangeButtonSprite(true, this.filterCraft);
                    break;
                
                case PresentFilterType.Other:
                    ChangeButtonSprite(true, this.filterOther);
                    break;

                default:
                    ChangeButtonSprite(true, this.filterAll);
                    break;
            }
        }

        /// <summary>
        /// Changes only the normal-state sprite name; the button's other sprite states are not
        /// touched.
        /// </summary>
        private void ChangeButtonSprite(bool isSelected, UIButton button)
        {
            if (isSelected)
            {
                button.normalSprite = BUTTON_IMAGE_SELECTED;
            }
            else
            {
                button.normalSprite = BUTTON_IMAGE_UNSELECTED;
            }
        }
    }
}
