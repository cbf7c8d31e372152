/*
 * Keeps one combined parameterless callback per event name, so animation code can raise an event
 * by string and reach every subscriber added with Subscribe.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AnimationEvents : MonoBehaviour
{
    private Dictionary<string, Delegate> Events = new Dictionary<string, Delegate>();

    public void Subscribe(string eventName, Action callback)
    {
        if (!Events.ContainsKey(eventName))
        {
            // A null entry lets the next line combine onto it, since adding a callback to null
            // yields just that callback.
            Events.Add(eventName, null);
        }

        Events[eventName] = (Action)Events[eventName] + callback;
    }

    public void Unsubscribe(string eventName, Action callback)
    {
        if (Events.ContainsKey(eventName))
        {
            Events[eventName] = (Action)Events[eventName] - callback;
        }
    }

    public void RaiseEvent(string eventName)
    {
        Delegate subscribed;
        if (!Events.TryGetValue(eventName, out subscribed))
        {
            return;
        }

        Action callbacks = (Action)subscribed;
        if (callbacks != null)
        {
            callbacks();
        }
    }
}
