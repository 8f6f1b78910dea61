// Stand-in for NGUI's EventDelegate, written from its callers here: a callback held in a list,
// added once, removed, and run in order.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    readonly Callback callback;

    public EventDelegate(Callback call) { callback = call; }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        foreach (EventDelegate d in list)
        {
            if (d.callback == callback) return d;
        }
        var added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (!list.Contains(ev)) list.Add(ev);
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        return list.Remove(ev);
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray())
        {
            if (d.callback != null) d.callback();
        }
    }
}
