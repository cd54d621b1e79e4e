// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using ZALDETIA.CommonLibrary;
using ZALDETIA.Controls.RenderControl;
using ZALDETIA.Controls.RenderControl.Primes;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A place where a unit can be mulled to a window group.</summary>
    public class MullingSite
    {
        public MullingSite(MullingSides Side, AWindowset WindowSet, ZALDETIARectangleF Rectangle)
        {
            ID = Guid.NewGuid();
            this.Side = Side;
            this.WindowSet = WindowSet;
            this.Rectangle = Rectangle;
        }

        /// <summary>Identifies the site; its drawing carries the same ID, so a selection in the drawing finds it.</summary>
        public Guid ID { get; private set; }
        public MullingSides Side { get; private set; }
        /// <summary>The window set the site lies on (null for a site on a mull).</summary>
        public AWindowset WindowSet { get; private set; }
        /// <summary>The site's geometry in the window group's drawing.</summary>
        public ZALDETIARectangleF Rectangle { get; private set; }

        /// <summary>
        /// The site's outline as a selectable drawing item, in the highlight colour when Highlight is set.
        /// </summary>
        public PrimeContainer GetPrimeContainer(bool Highlight, ParadigmPlusAppConfig AppConfig)
        {
            Color oColor = Highlight && AppConfig != null ? AppConfig.NonConfiguratorDrawingHighlightColor : Color.White;
            LayerContainer oLayer = new LayerContainer("MullingSite");
            oLayer.AddPrime(new DrawLine(Rectangle.StartX, Rectangle.StartY, Rectangle.EndX, Rectangle.StartY, 0f, oColor, 0));
            oLayer.AddPrime(new DrawLine(Rectangle.EndX, Rectangle.StartY, Rectangle.EndX, Rectangle.EndY, 0f, oColor, 0));
            oLayer.AddPrime(new DrawLine(Rectangle.EndX, Rectangle.EndY, Rectangle.StartX, Rectangle.EndY, 0f, oColor, 0));
            oLayer.AddPrime(new DrawLine(Rectangle.StartX, Rectangle.EndY, Rectangle.StartX, Rectangle.StartY, 0f, oColor, 0));

            PrimeContainer oPC = new PrimeContainer();
            oPC.ID = ID;
            oPC.Selectable = true;
            oPC.oLayers.Add(oLayer);
            return oPC;
        }
    }
}
