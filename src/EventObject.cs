/*
 * A stage or story event: a behaviour whose Script coroutine plays the event. Added to an object, it runs
 * its script when it starts and then removes itself. One that a scene holds has runWhenAsked set: its script
 * runs only when EOA4EventSystem is asked for it by name.
 */
using UnityEngine;
using System.Collections;

public class EventObject : MonoBehaviour
{
    public bool runWhenAsked;

    void Start()
    {
        if (!runWhenAsked)
            StartCoroutine(RunAndRemove());
    }

    IEnumerator RunAndRemove()
    {
        yield return StartCoroutine(Script());
        Destroy(this);
    }

    public virtual IEnumerator Script()
    {
        yield break;
    }
}
