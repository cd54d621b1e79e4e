namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// The hooks of the line-item list (texts and edit rights of a row). By default a row shows
    /// its own description and room, and an edit is allowed as the program decided.
    /// </summary>
    public abstract partial class AProgrammingPoints
    {
        /// <summary>The description of a row: the line's own, else the line master's.</summary>
        public virtual string GetLineItemControlDescription(LineItemControlDescriptionParam oParam)
        {
            if (oParam.DisplayType != LineItemDisplayType.LineMaster && oParam.DisplayType != LineItemDisplayType.Combined && oParam.LineItem != null)
                return oParam.LineItem.Description ?? string.Empty;
            if (oParam.LineItemMaster != null)
                return oParam.LineItemMaster.Description ?? string.Empty;
            return string.Empty;
        }

        /// <summary>The comment of a row: the room of the line, else of the line master.</summary>
        public virtual string GetLineItemControlComment(LineItemControlCommentParam oParam)
        {
            if (oParam.DisplayType != LineItemDisplayType.LineMaster && oParam.DisplayType != LineItemDisplayType.Combined && oParam.LineItem != null)
                return oParam.LineItem.Room ?? string.Empty;
            if (oParam.LineItemMaster != null)
                return oParam.LineItemMaster.Room ?? string.Empty;
            return string.Empty;
        }

        /// <summary>Whether a cell of a row may be edited; the program's own answer by default.</summary>
        public virtual bool LineItemControlAllowEdit(LineItemControlAllowEditInfo Info)
        {
            return Info.CurrentValue;
        }
    }
}
