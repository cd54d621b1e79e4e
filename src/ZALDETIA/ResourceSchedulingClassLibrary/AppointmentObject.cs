// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ResourceSchedulingClassLibrary
{
    /// <summary>A resource scheduling appointment.</summary>
    public class AppointmentObject
    {
    }
}
