using System.Collections.Generic;
using ZALDETIA.CustomUIFramework.Events;

namespace ResourceScheduling.CustomUI
{
    /// <summary>Carries a custom filter's values (name to value) to the resource scheduling screen.</summary>
    public class EventFromCustomToStdUIEvent : CustomUIEvent<Dictionary<string, string>>
    {
    }
}
