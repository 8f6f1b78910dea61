/*
 * Records each callback added to an event-delegate list so the whole set can be detached or
 * reattached by toggling isEnabled, or detached and forgotten by Clear. Add registers the callback
 * with its parent list at once only while enabled; otherwise it just builds the delegate. Either
 * way the pair is stored, and the isEnabled setter replays Add or Remove for every stored pair.
 */
using System.Collections.Generic;

public class EventDelegateCollection
{
    private struct Entity
    {
        public List<EventDelegate> parent;
        public EventDelegate eventDelegate;
    }

    List<Entity> list = new List<Entity>();

    bool _isEnabled = true;

    public bool isEnabled
    {
        set
        {
            // Returning on an unchanged value means repeated sets never replay Add or Remove over
            // the stored pairs.
            if (_isEnabled == value)
                return;

            _isEnabled = value;

            UpdateEnabled();
        }
        get
        {
            return _isEnabled;
        }
    }

    public void Add(List<EventDelegate> parentList, EventDelegate.Callback callback)
    {
        // NGUI が生成した場合は、Start でみられるとのことで、ここでは常に作成しておいて、
        // そのあと isEnabled で ON/OFF をすることに決めました！
        EventDelegate e;
        if (isEnabled)
        {
            e = EventDelegate.Add(parentList, callback);
        }
        else
        {
            e = new EventDelegate(callback);
        }

        Add(parentList, e);
    }

    public void Add(List<EventDelegate> parentList, EventDelegate e)
    {
        list.Add(new Entity()
        {
            eventDelegate = e,
            parent = parentList,
        });
    }

    void UpdateEnabled()
    {
        if (isEnabled)
        {
            foreach (var e in list)
            {
                EventDelegate.Add(e.parent, e.eventDelegate);
            }
        }
        else {
            foreach (var e in list)
            {
                EventDelegate.Remove(e.parent, e.eventDelegate);
            }
        }
    }

    public void Clear()
    {
        foreach (var e in list)
        {
            EventDelegate.Remove(e.parent, e.eventDelegate);
        }
        list.Clear();
    }
}
