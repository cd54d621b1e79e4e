namespace ZALDETIA.ParadigmPlus.DECGraphic.BuildMore
{
    /// <summary>
    /// One cell of the build-more grid; BuildMoreCellDataTemplateSelector picks its template from these flags.
    /// </summary>
    public class BuildMoreCell
    {
        /// <summary>The cell of the column that duplicates its row.</summary>
        public bool IsDuplicateRowButton { get; set; }

        /// <summary>A cell of the header row.</summary>
        public bool IsHeaderCell { get; set; }

        public BuildMoreQuestionDisplayType DisplayType { get; set; }
    }
}
