// Stand-in for NGUI's UITweener: while enabled, Update moves tweenFactor towards 1 (or back towards 0)
// over duration seconds of the player loop (unscaled time), applies the eased factor to the tweened value,
// and at the end stops and runs onFinished.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseInOut }

    public Method method;
    public float duration = 1f;
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    float mFactor;
    float mDirection = 1f;

    public float amountPerDelta { get { return mDirection * (duration > 0f ? 1f / duration : 1000f); } }
    public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

    void Update()
    {
        mFactor = Mathf.Clamp01(mFactor + amountPerDelta * Time.unscaledDeltaTime);
        Sample();
        if (mDirection > 0f ? mFactor < 1f : mFactor > 0f) return;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    void Sample() { OnUpdate(method == Method.EaseInOut ? (1f - Mathf.Cos(mFactor * Mathf.PI)) * 0.5f : mFactor); }

    protected abstract void OnUpdate(float factor);

    public virtual void SetStartToCurrentValue() { }
    public virtual void SetEndToCurrentValue() { }

    public void SetOnFinished(EventDelegate.Callback del)
    {
        onFinished.Clear();
        EventDelegate.Add(onFinished, del);
    }

    public void PlayForward() { mDirection = 1f; enabled = true; }
    public void PlayReverse() { mDirection = -1f; enabled = true; }
    public void Toggle() { mDirection = -mDirection; enabled = true; }

    public void ResetToBeginning()
    {
        mFactor = mDirection < 0f ? 1f : 0f;
        Sample();
    }

    // Gets or adds the tween on go and plays it forward from the start over duration seconds.
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        UITweener tw = comp;
        tw.mFactor = 0f;
        tw.mDirection = 1f;
        tw.duration = duration;
        tw.enabled = true;
        return comp;
    }
}
