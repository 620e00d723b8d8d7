// Stand-in for the NotificationCenter script the game used: a hub that calls a named method on
// every component registered for that name, much as Unity's SendMessage does. Written here from
// the game's calls, not the maker's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

/// <summary>What an observer method with one parameter receives.</summary>
public class Notification
{
    public Component sender;
    public string name;
    public Hashtable data;

    public Notification(Component sender, string name, Hashtable data)
    {
        this.sender = sender;
        this.name = name;
        this.data = data;
    }
}

public class NotificationCenter
{
    static NotificationCenter defaultCenter;

    public static NotificationCenter DefaultCenter
    {
        get
        {
            if (defaultCenter == null) defaultCenter = new NotificationCenter();
            return defaultCenter;
        }
    }

    readonly Dictionary<string, List<Component>> observers = new Dictionary<string, List<Component>>();

    /// <summary>Registers observer for name; registering twice still calls it once.</summary>
    public void AddObserver(Component observer, string name)
    {
        if (observer == null || string.IsNullOrEmpty(name)) return;
        List<Component> list;
        if (!observers.TryGetValue(name, out list)) observers[name] = list = new List<Component>();
        if (!list.Contains(observer)) list.Add(observer);
    }

    public void PostNotification(Component sender, string name)
    {
        PostNotification(sender, name, null);
    }

    /// <summary>
    /// Calls the method called name (public or private) on each live observer of name, in the
    /// order they registered. Destroyed observers are dropped, and observers on inactive objects
    /// are passed over, as Unity's SendMessage passes them over. A method without parameters is
    /// called with none; a method with one gets a Notification (sender, name, data).
    /// </summary>
    public void PostNotification(Component sender, string name, Hashtable data)
    {
        List<Component> list;
        if (name == null || !observers.TryGetValue(name, out list)) return;
        list.RemoveAll(o => o == null);

        Notification note = new Notification(sender, name, data);
        // A copy, so observers may register or be destroyed while the post runs.
        foreach (Component observer in list.ToArray())
        {
            if (observer != null && observer.gameObject.activeInHierarchy) Deliver(observer, note);
        }
    }

    static void Deliver(Component observer, Notification note)
    {
        MethodInfo method = FindMethod(observer.GetType(), note.name);
        if (method == null)
        {
            Debug.Log("[notification] " + observer.GetType().Name + " has no method " + note.name + "()");
            return;
        }
        object[] args = method.GetParameters().Length == 0 ? null : new object[] { note };
        try
        {
            method.Invoke(observer, args);
        }
        catch (TargetInvocationException e)
        {
            ExceptionDispatchInfo.Capture(e.InnerException).Throw();
        }
    }

    // The first instance method of that name, declared on the type or a base type, that takes no
    // parameter or one that a Notification fits.
    static MethodInfo FindMethod(Type type, string name)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (Type t = type; t != null; t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(flags))
            {
                if (m.Name != name) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0 || (ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(typeof(Notification))))
                    return m;
            }
        }
        return null;
    }
}
