// Stand-in for NGUI's EventDelegate: a callback kept in a widget's handler list; Execute runs the list.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback mCallback;

    EventDelegate(Callback callback) { mCallback = callback; }

    public static void Add(List<EventDelegate> list, Callback callback)
    {
        if (!list.Exists(d => d.mCallback == callback)) list.Add(new EventDelegate(callback));
    }

    public static void Remove(List<EventDelegate> list, Callback callback) { list.RemoveAll(d => d.mCallback == callback); }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray()) d.mCallback();
    }
}
