/*
 * Cross-fades over 0.1 seconds to a clip named by a string, an AnimationType name, or an int cast
 * to AnimationType, on the first Animation in this object or its children.
 */
using UnityEngine;

public class UnitAnimation : MonoBehaviour
{
    public string currentClip = string.Empty;

    public void Play(AnimationType type)
    {
        Play(type.ToString());
    }

    public void Play(int act)
    {
        Play((AnimationType)act);
    }

    public void Play(string clip)
    {
        // Recorded even when no Animation component is found.
        currentClip = clip;
        Animation anim = GetComponentInChildren<Animation>();
        if (null != anim)
        {
            anim.CrossFade(clip, 0.1f);
        }
    }

    public void PlayIdle()
    {
        Play(AnimationType.AniIdle);
    }

    public void PlayMove()
    {
        Play(AnimationType.AniMove);
    }
}
