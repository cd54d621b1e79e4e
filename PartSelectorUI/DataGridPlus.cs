/*
 * Fetches a DataGrid's row and cell containers by index, making them exist first when the grid has
 * not yet generated them. GetCell asks GetRow for the row; on a miss, GetRow updates layout,
 * scrolls the item into view and asks the container generator again. GetCell then finds the row's
 * cells presenter with the recursive GetVisualChild search, applying the row template if needed.
 * If the cell is still missing, it scrolls to the column and retries. Either method can return
 * null.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace PartSelectorUI
{
    public static class DataGridPlus
    {
        public static DataGridCell GetCell(this DataGrid dataGrid, int rowIndex, int columnIndex)
        {
            DataGridCell dataGridCell = null;
            // Without a row there is no presenter to search, so a null row makes the whole call
            // return null.
            DataGridRow dataGridRow = GetRow(dataGrid, rowIndex);

            if (dataGridRow != null)
            {
                DataGridCellsPresenter dataGridCellsPresenter = GetVisualChild<DataGridCellsPresenter>(dataGridRow);
                if (dataGridCellsPresenter == null)
                {
                    // A row that has not been templated has no visual children yet, so the first
                    // search finds nothing.
                    dataGridRow.ApplyTemplate();
                    dataGridCellsPresenter = GetVisualChild<DataGridCellsPresenter>(dataGridRow);
                }
                dataGridCell = (DataGridCell)dataGridCellsPresenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
                if (dataGridCell == null)
                {
                    // The row exists but the column's cell may not be generated yet, so scrolling
                    // that column into view and asking the same presenter again can produce it.
                    dataGrid.ScrollIntoView(dataGridRow.Item, dataGrid.Columns[columnIndex]);
                    dataGridCell = (DataGridCell)dataGridCellsPresenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
                }
            }

            return dataGridCell;
        }

        public static DataGridRow GetRow(this DataGrid dataGrid, Int32 rowIndex)
        {
            DataGridRow dataGridRow = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);

            // Test if null and then update the layout and call specific method to bring it into view.
            if (dataGridRow == null)
            {
                // UpdateLayout lets pending layout finish before scrolling, so the second lookup
                // sees the new containers.
                dataGrid.UpdateLayout();
                dataGrid.ScrollIntoView(dataGrid.Items[rowIndex]);
                dataGridRow = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
            }
            return dataGridRow;
        }

        /// <summary>
        /// Searches depth-first and returns the first match: it checks each child, then searches
        /// that child's whole subtree before moving to the next sibling. It returns null when
        /// nothing matches.
        /// </summary>
        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);

            for (int count = 0; count < numVisuals; count++)
            {
                Visual visual = (Visual)VisualTreeHelper.GetChild(parent, count);
                child = visual as T;

                if (child == null)
                {
                    child = GetVisualChild<T>(visual);
                }

                if (child != null)
                {
                    break;
                }
            }

            return child;
        }

    }
}
