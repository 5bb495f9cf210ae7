/*
 * Draws a grid plane's icon and motion. SetData shows the plane icon for its level, or a wobbling
 * box icon with a timer that calls Open. Open cancels that timer, stops the wobble, swaps in the
 * plane icon and tells MergeMgr the box state is cleared. Planes on Shoot grids listen for
 * UpdatePlaneRotation to turn and recoil.
 */
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine;
using Qarth;

namespace SydaTia.Game
{
	public class PlanePrefab : MonoBehaviour
	{
		[SerializeField] private Image m_Icon;
		
		private GridInfo m_Info;
		private int m_IntTimerOpen = -1;
		
		public GridInfo Info
		{
			get { return m_Info; }
		}

		public void SetData(GridInfo info, bool isBox)
		{
			// Unregistering first means SetData on the same instance keeps just one subscription.
			EventSystem.S.UnRegister(EventID.UpdatePlaneRotation, UpdatePlaneRotation);
			EventSystem.S.Register(EventID.UpdatePlaneRotation, UpdatePlaneRotation);
			
			m_Info = info;
            
			// The registered action reloads the icon for info.level, so the sprite follows level
			// changes on the shared GridInfo.
			m_Info.RegistAction(() =>
			{
				m_Icon.sprite = GameplayMgr.S.ResLoader.LoadSync(DataClassHandler<GameData>.data.GetPlaneHandlerByLevel(info.level).data.icon) as Sprite;
				m_Icon.SetNativeSize();
            });
			transform.localEulerAngles = Vector3.zero;

			string iconName = string.Empty;
			if (isBox)
			{
				iconName = ("libao");
				// The box wobbles with an endless punch rotation, which Open stops with DOKill.
				transform.DOPunchRotation(new Vector3(0, 0, 10), 1, 4, 1).SetLoops(-1);

				m_IntTimerOpen = Timer.S.Post2Scale((count) =>
				{
					Open();
				}, 5);
            }
			else
				iconName = DataClassHandler<GameData>.data.GetPlaneHandlerByLevel(info.level).data.icon;

			m_Icon.sprite = GameplayMgr.S.ResLoader.LoadSync(iconName) as Sprite;
			m_Icon.SetNativeSize();
		}

		public void Open()
		{
			Timer.S.Cancel(m_IntTimerOpen);
			transform.DOKill();
			transform.localEulerAngles = Vector3.zero;
			
			var iconName = DataClassHandler<GameData>.data.GetPlaneHandlerByLevel(m_Info.level).data.icon;
			m_Icon.sprite = GameplayMgr.S.ResLoader.LoadSync(iconName) as Sprite;
			m_Icon.SetNativeSize();
            
			MergeMgr.S.SetGridBoxState(m_Info.id, false);
		}

		private void UpdatePlaneRotation(int key, params object[] para)
        {
			if (m_Info.type != (int)GridType.Shoot)
				return;
			// The payload carries a plane id then an angle. Only the matching plane reacts, and
			// only when CanShoot returns false for it.
			var planeId = int.Parse(para[0].ToString());
			var rotation = float.Parse(para[1].ToString());
            
			if (planeId == m_Info.id)
			{
				if (!MergeMgr.S.CanShoot(m_Info.id))
				{
					transform.DOKill();
					transform.localPosition = Vector3.zero;
					transform.DORotate(new Vector3(0, 0, rotation), 0.3f);
                    
					// After turning to the given angle, the plane kicks 10 units against its local
					// up direction as a recoil.
					transform.DOPunchPosition(transform.up * -10, 0.2f, 1);
				}
			}
        }
	}
}
