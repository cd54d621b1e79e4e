// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed after a control of the new quote form changed: the control, the chosen client and the controls by name.</summary>
    public class AfterAChangeInNewQuoteControlRefreshUIParam : BaseProgrammingPointParams
    {
        public AfterAChangeInNewQuoteControlRefreshUIParam(clsApplicationObject appObject, Control changedControl, Guid clientID, Dictionary<string, object> updateControls)
            : base(appObject)
        {
            ChangedControl = changedControl;
            ClientID = clientID;
            UpdateControls = updateControls;
        }

        public Control ChangedControl { get; private set; }
        public Guid ClientID { get; private set; }
        public Dictionary<string, object> UpdateControls { get; private set; }
    }
}
