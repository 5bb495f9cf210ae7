/*
 * Represents one merge-board cell that holds at most one PlanePrefab as a child. Init loads the
 * saved GridInfo by id and type, and SetInfo either fetches a prefab or marks the cell empty in
 * MergeMgr. SetPrefab reports the cell's content to TowerMgr, parents the plane and tweens it in.
 * Dragging carries the plane through PointerEventData.selectedObject. Dropping it on another cell
 * asks MergeMgr to merge, dropping it on a "DeletePlane"-tagged target opens the delete panel, and
 * dropping it anywhere else puts it back.
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
	public class GridItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
    {
        private GridType m_Type;

        private int m_Id;
        private PlanePrefab m_PlanePrefab;
        /// <summary>
        /// Set by SetPrefab until its placement tween completes, and set again when a drag starts,
        /// so a busy cell ignores new drags.
        /// </summary>
        private bool m_IsLock;
        private bool m_IsBox;

        public bool IsLock
        {
            get { return m_IsLock; }
            set { m_IsLock = value; }
        }

        public bool IsBox
        {
            get { return m_IsBox; }
            set { m_IsBox = value; }
        }

        public GridInfo Info
        {
            get
            {
                if (m_PlanePrefab == null)
                    return null;
                return m_PlanePrefab.Info;
            }
        }

        public PlanePrefab PlanePrefab
        {
            get { return m_PlanePrefab; }
        }

        public int Id
        {
            get
            {
                return m_Id;
            }
        }

        public GridType GridType
        {
            get
            {
                return m_Type;
            }
        }

        public void Init(int id, GridType type)
        {
	        m_Id = id;
	        m_Type = type;

	        var grid = DataClassHandler<GameData>.data.GetGridInfo(id, type);

	        SetInfo(grid);
        }

        public void SetPrefab(PlanePrefab prefab, bool isBox = false)
		{
			m_IsBox = isBox;
            m_IsLock = true;
            // TowerMgr is updated first, receiving null for an emptied cell, so its record follows
            // every placement or removal.
            TowerMgr.S.RegistGridInfo(m_Id, m_Type, prefab == null ? null : prefab.Info);
            
			if (prefab == null)
			{
				m_PlanePrefab = null;
				return;
			}
            
			m_PlanePrefab = prefab;
			
			m_PlanePrefab.Info.SetGrid(m_Id, (int)m_Type);
            
			m_PlanePrefab.transform.parent = transform;
			m_PlanePrefab.transform.localEulerAngles = Vector3.zero;
			// Starting at scale zero lets a normal plane pop in. A box uses full scale and drops
			// from 2000 units above instead, and both paths unlock the cell in their tween
			// callbacks.
			m_PlanePrefab.transform.localScale = Vector3.zero;

			if (isBox)
			{
				m_PlanePrefab.transform.localScale = Vector3.one;
				m_PlanePrefab.transform.localPosition = new Vector3(0, 2000, 0);
				m_PlanePrefab.transform.DOLocalMoveY(0, 0.4f).OnComplete(() =>
				{
					m_IsLock = false;
				});
			}
			else
			{
				m_PlanePrefab.transform.localPosition = Vector3.zero;
				m_PlanePrefab.transform.DOScale(Vector3.one, 0.3f).OnComplete(() =>
				{
					m_IsLock = false;
				});
			}
        }

        /// <summary>
        /// A non-null info gets a fresh prefab from MergeMgr and leaves MergeMgr's empty-grid set.
        /// A null info clears the cell and joins that set.
        /// </summary>
        public void SetInfo(GridInfo info, bool isBox = false)
        {
			if (info != null)
            {
				m_PlanePrefab = MergeMgr.S.GetNewPrefab();
				m_PlanePrefab.SetData(info, isBox);
		        SetPrefab(m_PlanePrefab, isBox);
                
                MergeMgr.S.RemoveEmptyGrid(this);
            }
            else
            {
                SetPrefab(null);
                
                MergeMgr.S.AddEmptyGrid(this);
			}
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
			// Unopened boxes and cells mid-tween or mid-drag cannot be dragged.
			if (m_IsLock || m_IsBox)
                return;
			
			m_IsLock = true;

			PlanePrefab prefab = transform.GetComponentInChildren<PlanePrefab>();
            
			prefab.transform.DOKill();
			prefab.transform.localScale = Vector3.one;

            // The dragged plane travels through selectedObject, which OnDrag and OnEndDrag read.
            eventData.selectedObject = prefab.gameObject;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (eventData.selectedObject != null)
            {
                // The mouse position is mapped through both cameras into the plane's space so the
                // plane follows the pointer.
                var pos = GameExtensions.ScreenPosition2UIPosition(GameCamMgr.S.gameplayCamera,
                UIMgr.S.uiRoot.uiCamera, Input.mousePosition, eventData.selectedObject.transform);
                eventData.selectedObject.transform.position = pos;
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
			if (eventData.selectedObject != null)
			{
				// Released over nothing: re-seating the plane in its own cell replays the pop-in
				// and unlocks the cell.
				if (eventData.pointerEnter == null)
				{
					SetPrefab(eventData.selectedObject.GetComponent<PlanePrefab>());
					eventData.selectedObject = null;
				}
				else if (eventData.pointerEnter.CompareTag("DeletePlane"))
				{
					// The delete panel receives this cell as its argument.
					UIMgr.S.OpenPanel(UIID.DeletePanel, this);
				}
				else
				{
					var grid = eventData.pointerEnter.GetComponent<GridItem>();
					if (grid == null)
					{
						SetPrefab(eventData.selectedObject.GetComponent<PlanePrefab>());
						eventData.selectedObject = null;
					}
					else
					{
						// Hands both cells to MergeMgr, with this cell as the source and the drop
						// target second.
						MergeMgr.S.Merge(this, grid);

						eventData.selectedObject = null;
					}
				}
			}
        }

		public void OnPointerClick(PointerEventData eventData)
		{
            // Clicking a box opens it and clears the box flag, so the plane can be dragged
            // afterward.
            if (m_IsBox)
            {
				var prefab = transform.GetComponentInChildren<PlanePrefab>();

                prefab.Open();
                
                m_IsBox = false;
            }
		}
	}
}
