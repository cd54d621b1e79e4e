// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;
using System.Windows;
using System.Windows.Controls;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps
{
    /// <summary>The price of the unit being configured.</summary>
    public class StepsPricingControl : UserControl
    {
    }
}
