// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;
using System.Windows;
using System.Windows.Controls;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.UI
{
    /// <summary>The preview of a quick code shown beside the quick-code box.</summary>
    public class QuickCodePreview : UserControl
    {
    }
}
