/*
 * Runs the game's event scripts one after another. A script is named: an active scene object of that
 * name with an EventObject, whose script it starts, else an EventObject class of that name put on a new
 * object when its turn comes, which runs its own script (the object is removed when the script ends).
 * AddScript queues it, or with now runs it at once beside the queue; one given a sequence pauses that
 * sequence and runs at once beside the queue too, and the sequence plays on when the script ends. It
 * answers whether the script exists.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using WellFired;

public class EOA4EventSystem
{
    Queue<IEnumerator> queue = new Queue<IEnumerator>();
    bool running;

    public void Initialize()
    {
        BaseEventCommand.eventSystem = this;
        queue.Clear();
        running = false;
    }

    public bool AddScript(string name)
    {
        return AddScript(name, null, false, null);
    }

    public bool AddScript(string name, USSequencer sequencer)
    {
        return AddScript(name, null, false, sequencer);
    }

    public bool AddScript(string name, object obj, bool now)
    {
        return AddScript(name, obj, now, null);
    }

    bool AddScript(string name, object obj, bool now, USSequencer sequencer)
    {
        EventObject script = FindScript(name);
        Type type = Type.GetType(name);
        if (null == script && (null == type || !typeof(EventObject).IsAssignableFrom(type)))
        {
            Debug.LogWarning("EOA4EventSystem: no script " + name);
            return false;
        }
        if (null != sequencer)
            sequencer.Pause();
        IEnumerator run = Run(script, type, sequencer);
        if (now || null != sequencer)
        {
            EOA4Application.instance.StartCoroutine(run);
        }
        else
        {
            queue.Enqueue(run);
            if (!running)
                EOA4Application.instance.StartCoroutine(RunQueue());
        }
        return true;
    }

    static EventObject FindScript(string name)
    {
        GameObject go = GameObject.Find(name);
        return null != go ? go.GetComponent<EventObject>() : null;
    }

    IEnumerator RunQueue()
    {
        running = true;
        while (queue.Count > 0)
            yield return EOA4Application.instance.StartCoroutine(queue.Dequeue());
        running = false;
    }

    static IEnumerator Run(EventObject script, Type type, USSequencer sequencer)
    {
        if (null != script)
        {
            yield return script.StartCoroutine(script.Script());
        }
        else
        {
            GameObject go = new GameObject(type.Name);
            script = (EventObject)go.AddComponent(type);
            while (null != script)
                yield return null;
            UnityEngine.Object.Destroy(go);
        }
        if (null != sequencer)
            sequencer.Play();
    }
}
