// Stand-in for the Camera Path asset's CameraPathBezierAnimator: Play raises AnimationStarted, and after animationTime seconds on the player loop, AnimationFinished.
using System;
using UnityEngine;

public class CameraPathBezierAnimator : MonoBehaviour
{
    public float animationTime;
    public event Action AnimationStarted;
    public event Action AnimationFinished;
    float left;
    bool playing;

    public void Play()
    {
        playing = true;
        left = animationTime;
        if (AnimationStarted != null)
            AnimationStarted();
    }

    void Update()
    {
        if (!playing)
            return;
        left -= Time.deltaTime;
        if (left > 0f)
            return;
        playing = false;
        if (AnimationFinished != null)
            AnimationFinished();
    }
}
