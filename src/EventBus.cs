/*
 * Process-wide event bus keyed by string tags: one lazily created instance maps each tag to a
 * multicast Action, subscribers are combined onto it, and StartAction invokes every handler for a
 * tag, while an unknown tag does nothing.
 */
using System;
using System.Collections.Generic;

public class EventBus
{
    private Dictionary<string, Action> actions = new();
    private static EventBus _bus;

    public static EventBus Instance
    {
        get
        {
            if (_bus == null)
            {
                _bus = new EventBus();
            }
            return _bus;
        }
    }

    public void StartAction(string tag)
    {
        if (actions.TryGetValue(tag, out var action))
        {
            action?.Invoke();
        }
    }
    public void SubscribeOnAction(string tag, Action action)
    {
        if (!actions.ContainsKey(tag))
        {
            actions.Add(tag, action);
            return;
        }

        actions[tag] += action;
    }
    public void UnsubscribeOnAction(string tag, Action action)
    {
        // The tag must already be subscribed or the indexer throws; the entry is dropped once its
        // last handler is removed.
        actions[tag] -= action;
        if (actions[tag] == null)
        {
            actions.Remove(tag);
        }
    }
}
