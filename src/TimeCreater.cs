/*
 * Counts down a timer and calls the virtual Create, for subclasses to override, each time a
 * randomly varied interval runs out. Tick has to be called from outside with the elapsed time.
 */
using System;
using Qarth;
using UnityEngine;

public class TimeCreater
{
    private float m_BaseTime;
    private float m_CalcTimer;
    private bool isInit;

    public TimeCreater(float time)
    {
        Init(time);
    }

    public void Init(float time)
    {
        this.m_BaseTime = time;
        Reset();
        isInit = true;
    }

    public void Tick(float dt)
    {
        if (!isInit)
        {
            return;
        }
        // A timer at or below zero is left alone, so a base time of 0 never fires, while Alloe's
        // 0.1 makes Create run almost at once.
        if (m_CalcTimer > 0)
        {
            m_CalcTimer -= dt;

            if (m_CalcTimer <= 0)
            {
                Reset();

                Create();
            }
        }
    }

    public void Reset()
    {
        // The interval varies by up to 5% either way: a base of 10 gives 9.5 to 10.5.
        m_CalcTimer = m_BaseTime + RandomHelper.Range(-m_BaseTime * 0.05f, m_BaseTime * 0.05f);
    }

    public void ResetCreateTime(float time)
    {
        m_BaseTime = time;
    }

    public void Alloe()
    {
        //间隔时间
        m_CalcTimer = 0.1f;
    }

    public virtual void Create()
    {

    }
}
