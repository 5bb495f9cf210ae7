/*
 * Slides a clickable gift button between a resting spot and a point 5 units to its right. InitPos
 * must run first: it wires the click and captures both positions. Show then moves the button in,
 * and Hide moves it back out.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Qarth;

namespace SydaTia.Game
{
	public class FlyGiftItem : MonoBehaviour
	{
	    [SerializeField] private DOTweenPath m_AnimFlyGift;
	    [SerializeField] private Button m_BtnClick;

	    private Vector3 m_InitShowPos;
	    private Vector3 m_InitHidePos;
        
	    private int m_TimerInt;

	    public void InitPos()
	    {
		    m_BtnClick.onClick.AddListener(ClickBtn);
		    m_InitShowPos = transform.position;
		    m_InitHidePos = transform.position + new Vector3(5, 0, 0);
		    transform.position = m_InitHidePos;
        }

	    private void ClickBtn()
	    {
		    UIMgr.S.OpenPanel(UIID.MorePlanePanel);

		    Hide();
	    }

	    public void Show()
	    {
		    transform.DOMove(m_InitShowPos, 1f).OnComplete(()=>
		    {
			    m_AnimFlyGift.DORestart();
		    });

		    // Show also schedules an automatic Hide through Timer.S. The id is kept so that Hide
		    // cancels this pending call, whether the hide came from the timer or a click.
		    m_TimerInt = Timer.S.Post2Scale((count) =>
		    {
			    Hide();
		    }, 20);
	    }

	    public void Hide()
	    {
		    Timer.S.Cancel(m_TimerInt);

		    m_AnimFlyGift.DOPause();
		    transform.DOMove(m_InitHidePos, 1f);

		    // Clears the shared IsShowFlyGift flag on TimerControllMgr, whichever way the hide was
		    // triggered.
		    TimerControllMgr.S.IsShowFlyGift = false;
	    }
    }
}
