/*
 * The full-screen fade: AddToFade queues a fade of the picture (black when there is none) from one
 * alpha to another over a time; the fades run one after another, each calling its finish handler
 * when done. The screen hides when the queue is empty and the picture has faded out.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIFade : NGUIChildGUI
{
    public delegate void onFinish();

    private const string GUI_SMARTOBJECT_NAME = "UIFade";

    public UITexture TextureFade;

    private class FadeData
    {
        public Texture2D pic;
        public float from;
        public float to;
        public float duration;
        public onFinish finishEvent;
    }

    private Queue<FadeData> m_Fades = new Queue<FadeData>();
    private FadeData m_Current;
    private float m_Time;

    private UIFade() : base(GUI_SMARTOBJECT_NAME)
    {
    }

    public override void Initialize()
    {
        base.Initialize();
        enableTween = false;
        if (m_Current == null)
            gameObject.SetActive(false);
    }

    public void AddToFade(Texture2D pic, float from, float to, float duration, onFinish finishEvent)
    {
        FadeData data = new FadeData();
        data.pic = pic;
        data.from = from;
        data.to = to;
        data.duration = duration;
        data.finishEvent = finishEvent;
        m_Fades.Enqueue(data);

        gameObject.SetActive(true);
        if (m_Current == null)
            NextFade();
    }

    private void NextFade()
    {
        m_Current = m_Fades.Dequeue();
        m_Time = 0f;
        TextureFade.mainTexture = m_Current.pic;
        TextureFade.color = m_Current.pic != null ? new Color(1f, 1f, 1f, m_Current.from) : new Color(0f, 0f, 0f, m_Current.from);
    }

    private void Update()
    {
        if (m_Current == null)
            return;

        m_Time += Time.deltaTime;
        float rate = m_Current.duration > 0f ? Mathf.Clamp01(m_Time / m_Current.duration) : 1f;
        TextureFade.alpha = Mathf.Lerp(m_Current.from, m_Current.to, rate);
        if (rate < 1f)
            return;

        FadeData done = m_Current;
        m_Current = null;
        if (m_Fades.Count > 0)
            NextFade();
        else if (done.to <= 0f)
            gameObject.SetActive(false);

        if (done.finishEvent != null)
            done.finishEvent();
    }
}
