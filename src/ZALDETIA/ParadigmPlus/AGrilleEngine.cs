// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A grille engine of a PK library.</summary>
    public abstract class AGrilleEngine
    {
        public ParadigmPlusAppConfig ParadigmPlusAppConfig { get; set; }
        /// <summary>
        /// RemoteMode is a bool on the engine, but DebugMode and the other settings stay object, so
        /// reading them needs a cast.
        /// </summary>
        public bool RemoteMode { get; set; }
        public object DebugMode { get; set; }
        public object ConfigNameValues { get; set; }
        public string UserSecurityXML { get; set; }
        public ZALDETIA.User.clsUser UserObject { get; set; }
        public object clientInfo { get; set; }
        public object LibraryObject { get; set; }
        public object paradigmPerformanceList { get; set; }
        public object PropertyBag { get; set; }
        /// <summary>
        /// All four methods are abstract. The base engine adds no grille state beyond the settings
        /// above, so what each step does, and any order between them, comes from the PK library's
        /// subclass.
        /// </summary>
        public abstract void SetupSteps();
        public abstract void ApplyGrilles();
        public abstract void ApplyGrilleAppToWindow(AWindow Window, AGrilleApp GrilleApp);
        public abstract void ApplyGrillePatternToWindow(AWindow Window, AGrillePattern GrillePattern);
    }
}
