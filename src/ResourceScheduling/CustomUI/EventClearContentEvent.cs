using ZALDETIA.CustomUIFramework.Events;

namespace ResourceScheduling.CustomUI
{
    /// <summary>Published by the resource scheduling screen when its search filters are cleared.</summary>
    public class EventClearContentEvent : CustomUIEvent<object>
    {
    }
}
