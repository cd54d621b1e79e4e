// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>A menu option the customisation adds to the customer control panel, and what runs on its click.</summary>
    public class CustomerCPMenuOption
    {
        public delegate void MenuOptionClickEvent(object sender, EventArgs e);

        public string Name { get; set; }
        public MenuOptionClickEvent ClickEvent { get; set; }
    }
}
