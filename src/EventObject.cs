/*
 * A stage or story event: a behaviour whose Script coroutine plays the event. EOA4EventSystem runs it.
 */
using UnityEngine;
using System.Collections;

public class EventObject : MonoBehaviour
{
    public virtual IEnumerator Script()
    {
        yield break;
    }
}
