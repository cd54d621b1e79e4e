/*
 * Keeps a locked list of subscriber delegates for one payload type and calls them in the order
 * they subscribed when the event is published.
 */
using System;
using System.Collections.Generic;

namespace ZALDETIA.CustomUIFramework.Events
{
    /// <summary>An event between the program's screens and a customer's modules, carrying one payload.</summary>
    public class CustomUIEvent<TPayload> : CustomUIEventBase
    {
        private readonly List<Action<TPayload>> m_lSubscribers = new List<Action<TPayload>>();

        public void Subscribe(Action<TPayload> Action)
        {
            lock (m_lSubscribers)
            {
                // The count check and the Add run under one lock, so two callers cannot both pass
                // when only one subscriber is allowed.
                if (!AllowMultipleSubscribers && m_lSubscribers.Count > 0)
                {
                    throw new InvalidOperationException(GetType().Name + " not designed to allow multiple subscribers.");
                }
                m_lSubscribers.Add(Action);
            }
        }

        public void Unsubscribe(Action<TPayload> Action)
        {
            lock (m_lSubscribers)
            {
                m_lSubscribers.Remove(Action);
            }
        }

        public void Publish(TPayload Payload)
        {
            Action<TPayload>[] aSubscribers;
            lock (m_lSubscribers)
            {
                // Publish copies the list under the lock and calls the handlers outside it, so a
                // handler that subscribes or unsubscribes does not change the current round; an
                // exception from a handler stops the handlers after it.
                aSubscribers = m_lSubscribers.ToArray();
            }
            foreach (Action<TPayload> oAction in aSubscribers)
            {
                oAction(Payload);
            }
        }
    }
}
