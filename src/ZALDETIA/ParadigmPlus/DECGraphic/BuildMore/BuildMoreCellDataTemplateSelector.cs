/*
 * Chooses the WPF data template for each Build More grid cell from its flags and display type,
 * fetching named templates from the container's resources. The checks run in priority order:
 * duplicate-row button, header, text-entry types, comment, then a text block fallback.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ZALDETIA.ParadigmPlus.DECGraphic.BuildMore
{
    /// <summary>
    /// Extended DataTemplateSelector supporting activation of different data templates for Build More control based on type of input(TextBoxes, TextBlocks, CommentButton, DuplicateRowButton etc).  
    /// </summary>
    public class BuildMoreCellDataTemplateSelector : DataTemplateSelector
    {
        public override System.Windows.DataTemplate SelectTemplate(object item, System.Windows.DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;

            if (element != null && item != null)
            {
                if (item is BuildMoreCell)
                {
                    BuildMoreCell cell = item as BuildMoreCell;
                    // Checked before IsHeaderCell so that a header in the duplicate column gets
                    // its own header template instead of the plain one.
                    if (cell.IsDuplicateRowButton)
                    {
                        if (cell.IsHeaderCell)
                        {
                            // FindResource throws on a missing key, and the cast gives null if the
                            // resource isn't a DataTemplate.
                            return element.FindResource("dataTemplateDuplicateTextBlockHeader") as DataTemplate;
                        }
                        return element.FindResource("dataTemplateDuplicateRowButton") as DataTemplate;
                    }
                    else if (cell.IsHeaderCell)
                    {
                        return element.FindResource("dataTemplateTextBlockHeader") as DataTemplate;
                    }
                    else if (cell.DisplayType == BuildMoreQuestionDisplayType.Numeric
                        || cell.DisplayType == BuildMoreQuestionDisplayType.String
                        || cell.DisplayType == BuildMoreQuestionDisplayType.Unit
                        || cell.DisplayType == BuildMoreQuestionDisplayType.Pressure)
                    {
                        return element.FindResource("dataTemplateTextBoxCell") as DataTemplate;
                    }
                    else if (cell.DisplayType == BuildMoreQuestionDisplayType.Comment)
                    {
                        return element.FindResource("dataTemplateCommentCell") as DataTemplate;
                    }
                    else
                    {
                        // Any other display type is shown in a read-only text block.
                        return element.FindResource("dataTemplateTextBlockCell") as DataTemplate;
                    }
                }
            }

            // Reached when the container isn't a FrameworkElement, the item is null, or the item
            // isn't a BuildMoreCell.
            return null;
        }
    }
}
