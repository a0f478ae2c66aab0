// Stand-in for NGUI's EventDelegate: a callback kept in notification lists (onChange, onFinished) and run by Execute.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    public bool oneShot;
    Callback mCallback;

    public EventDelegate() { }
    public EventDelegate(Callback call) { mCallback = call; }

    public bool isValid { get { return mCallback != null; } }

    public bool Execute()
    {
        if (mCallback == null) return false;
        mCallback();
        return true;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return mCallback == null;
        if (obj is Callback c) return c.Equals(mCallback);
        var d = obj as EventDelegate;
        return d != null && (ReferenceEquals(d, this) || (mCallback != null && mCallback.Equals(d.mCallback)));
    }

    public override int GetHashCode() { return mCallback != null ? mCallback.GetHashCode() : 0; }

    // Runs every delegate of the list (over a copy, so callbacks may edit the list); one-shot ones are removed.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (var d in list.ToArray())
        {
            if (d == null) continue;
            d.Execute();
            if (d.oneShot) list.Remove(d);
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list != null) foreach (var d in list) if (d != null && d.isValid) return true;
        return false;
    }

    /// <summary>
    /// With a null list this stub still returns the new delegate, held by no list, where NGUI
    /// returns null.
    /// </summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        var d = new EventDelegate(callback);
        Set(list, d);
        return d;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        list.Add(del);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (var d in list) if (d != null && d.Equals(callback)) return d;
        var ed = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(ed);
        return ed;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev.oneShot); }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null || ev == null) return;
        foreach (var d in list) if (d != null && d.Equals(ev)) return;
        // Sets oneShot on the passed delegate and adds that object itself, where NGUI adds a new
        // delegate for its callback.
        ev.oneShot = oneShot;
        list.Add(ev);
    }
}
