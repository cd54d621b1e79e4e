/*
 * Creates each event type the first time it is requested and caches it by Type, so every GetEvent
 * call for that type on this aggregator returns the same instance.
 */
using System;
using System.Collections.Generic;

namespace ZALDETIA.CustomUIFramework.Events
{
    /// <summary>The aggregator of a region (or of the whole framework).</summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, CustomUIEventBase> m_dEvents = new Dictionary<Type, CustomUIEventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : CustomUIEventBase, new()
        {
            lock (m_dEvents)
            {
                CustomUIEventBase oEvent;
                // The lookup and the creation run under one lock, so two threads cannot each
                // create their own instance.
                if (!m_dEvents.TryGetValue(typeof(TEventType), out oEvent))
                {
                    oEvent = new TEventType();
                    m_dEvents.Add(typeof(TEventType), oEvent);
                }
                return (TEventType)oEvent;
            }
        }
    }
}
