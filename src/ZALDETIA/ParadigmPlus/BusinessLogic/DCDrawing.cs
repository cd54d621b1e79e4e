using System.Collections;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>
    /// A list of DCDrawing records (DS + OutOfDate)
    /// </summary>
    public class DCDrawingList : List<DCDrawing>
    {
        public DCDrawingList() : base() { }
        public DCDrawingList(int capacity) : base(capacity) { }
        public DCDrawingList(IEnumerable<DCDrawing> collection) : base(collection) { }

        /// <summary>
        /// Finds the DCDrawing in the list that has the specified DrawMeNumber
        /// </summary>
        /// <param name="dmn"></param>
        /// <returns>A DCDrawing or null</returns>
        public DCDrawing FindByDrawMeNumber(int dmn)
        {
            // This is a linear search that returns the first match, so a duplicate DrawMeNumber is
            // never returned. It assumes every entry has a non-null DS.
            foreach (var dc in this)
            {
                if (dc.DS.DrawMeNumber == dmn)
                {
                    return dc;
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the OutOfDate flag for all DCDrawings in the list.
        /// </summary>
        /// <param name="value"></param>
        public void SetOutOfDate(bool value)
        {
            foreach (var dc in this)
            {
                dc.OutOfDate = value;
            }
        }
    }

    /// <summary>
    /// Design Center Drawing.
    /// </summary>
    public class DCDrawing
    {
        /// <summary>
        /// The decoded DXF PointsCollectionSheetList string as an IEnumerable, e.g. an ArrayList of PointsCollectionSheets.
        /// </summary>
        public ArrayList oPCS;

        /// <summary>
        /// The DrawingSection ZALDETIAObject holding the data from the drawing section file.
        /// </summary>
        public DrawingSection DS;

        /// <summary>
        /// True if the Drawing is out of sync with the window; otherwise False.
        /// </summary>
        public bool OutOfDate;

        /// <summary>
        /// True if the Drawing is overridden by a C function; otherwise False.
        /// </summary>
        public bool Overridden;

        /// <summary>
        /// A new drawing has no decoded points yet (oPCS is null) and counts as out of date until
        /// something refreshes it.
        /// </summary>
        public DCDrawing(DrawingSection DS)
        {
            this.DS = DS;
            OutOfDate = true;  //a newly instantiated drawing is out of date
            Overridden = false;
            oPCS = null;
        }
    }
}
