// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.MessageOfTheDay
{
    /// <summary>A message of the day.</summary>
    public class clsMessageOfTheDay
    {
    }
}
