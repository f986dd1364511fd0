// Stand-in for NGUI's UIPlayTween: plays the tweens of its tweenGroup on its object and the active
// objects below it, and runs onFinished when the last of them has finished (at once if there is none).
using System.Collections.Generic;
using UnityEngine;

public class UIPlayTween : MonoBehaviour
{
    public int tweenGroup;
    public List<EventDelegate> onFinished = new List<EventDelegate>();
    int mPlaying;

    public void Play(bool forward)
    {
        List<UITweener> tweens = new List<UITweener>();
        foreach (UITweener tw in GetComponentsInChildren<UITweener>()) if (tw.tweenGroup == tweenGroup) tweens.Add(tw);
        mPlaying = tweens.Count;
        if (mPlaying == 0) EventDelegate.Execute(onFinished);
        foreach (UITweener tw in tweens)
        {
            EventDelegate.Add(tw.onFinished, OnTweenFinished);
            if (forward) tw.PlayForward(); else tw.PlayReverse();
        }
    }

    void OnTweenFinished() { if (--mPlaying == 0) EventDelegate.Execute(onFinished); }
}
