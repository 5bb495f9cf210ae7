/*
 * Holds the grid item given as the first open argument until one of two buttons is pressed.
 * Confirm hands the item to MergeMgr to delete; cancel restores the item's plane prefab with
 * SetPrefab(PlanePrefab). Either button then hides the panel, which closes once the hide animation
 * ends.
 */
using Qarth;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    /// <summary>
    /// Confirms deleting the plane dragged onto the delete area; cancel puts it back in its cell.
    /// </summary>
    public class DeletePanel : AbstractAnimPanel
    {
        [SerializeField] private Button m_BtnConfirm;
        [SerializeField] private Button m_BtnCancel;

        private GridItem m_GridItem;

        protected override void OnUIInit()
        {
            base.OnUIInit();
            m_BtnConfirm.onClick.AddListener(() =>
            {
                MergeMgr.S.DeletePlane(m_GridItem);
                HideSelfWithAnim();
            });
            m_BtnCancel.onClick.AddListener(() =>
            {
                m_GridItem.SetPrefab(m_GridItem.PlanePrefab);
                HideSelfWithAnim();
            });
        }

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            // The caller must pass a GridItem as the first argument, because both button handlers
            // read this field. An argument of any other type gives null here.
            m_GridItem = args[0] as GridItem;
        }

        protected override void OnPanelHideComplete()
        {
            base.OnPanelHideComplete();
            CloseSelfPanel();
        }
    }
}
