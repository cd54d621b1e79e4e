// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Kinds of PK DLL.</summary>
    public enum PKDLLTypes
    {
        MullWindowGroup,
        PKLibrary,
        DOOR,
        GRILLE,
        GrilleApp,
        GrillePattern,
        Window,
        Windowset,
        Wrapping,
        Parametrics,
        AttributeTables,
        Parametric,
        PKDataAccess,
        WindowSet,
        BrabeRen,
        AParametric,
        AWindow
    }
}
