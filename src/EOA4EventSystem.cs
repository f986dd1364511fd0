/*
 * Runs the game's event scripts one after another. A script is named: an active scene object of that
 * name with an EventObject, else an EventObject class of that name put on a new object (removed when
 * its script ends). AddScript queues it, or with now runs it at once beside the queue; a sequence
 * given with it pauses until the script ends. It answers whether the script exists.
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
        bool created;
        EventObject script = FindScript(name, out created);
        if (null == script)
        {
            Debug.LogWarning("EOA4EventSystem: no script " + name);
            return false;
        }
        if (null != sequencer)
            sequencer.Pause();
        IEnumerator run = Run(script, created, sequencer);
        if (now)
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

    static EventObject FindScript(string name, out bool created)
    {
        GameObject go = GameObject.Find(name);
        EventObject script = null != go ? go.GetComponent<EventObject>() : null;
        created = null == script;
        if (!created)
            return script;
        Type type = Type.GetType(name);
        if (null == type || !typeof(EventObject).IsAssignableFrom(type))
            return null;
        return (EventObject)new GameObject(name).AddComponent(type);
    }

    IEnumerator RunQueue()
    {
        running = true;
        while (queue.Count > 0)
            yield return EOA4Application.instance.StartCoroutine(queue.Dequeue());
        running = false;
    }

    static IEnumerator Run(EventObject script, bool created, USSequencer sequencer)
    {
        yield return script.StartCoroutine(script.Script());
        if (created)
            UnityEngine.Object.Destroy(script.gameObject);
        if (null != sequencer)
            sequencer.Play();
    }
}
