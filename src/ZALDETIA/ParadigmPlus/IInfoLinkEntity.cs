// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>An object that carries info links.</summary>
    public interface IInfoLinkEntity
    {
        string InfoLinkURL { get; set; }
        string InfoLinkToolTipMessage { get; set; }
        string InfoLinkIconURL { get; set; }
    }
}
