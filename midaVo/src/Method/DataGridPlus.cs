/*
 * Helpers for reaching the generated WPF containers behind a DataGrid. GetRow returns the row
 * container for an item index. GetCell finds that row's cell presenter with GetVisualChild and
 * then the cell for a column index. Both force layout or scrolling when virtualization has not yet
 * created the container, and they return null if it still does not exist.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace midaVo.Method
{
    /// <summary>
    /// 按行号、列号取 DataGrid 的行和单元格
    /// </summary>
    public static class DataGridPlus
    {
        public static DataGridRow GetRow(DataGrid dataGrid, int rowIndex)
        {
            var row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
            if (row == null)
            {
                // A virtualized row may not exist yet, so UpdateLayout builds containers before
                // the second lookup. Rows outside the generated range can still come back null.
                dataGrid.UpdateLayout();
                row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
            }
            return row;
        }

        public static DataGridCell GetCell(DataGrid dataGrid, int rowIndex, int columnIndex)
        {
            DataGridRow row = GetRow(dataGrid, rowIndex);
            if (row == null)
            {
                return null;
            }
            DataGridCellsPresenter presenter = GetVisualChild<DataGridCellsPresenter>(row);
            if (presenter == null)
            {
                return null;
            }
            var cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
            if (cell == null)
            {
                // Scrolls the row and column into view so the cell can be generated before the
                // retry. columnIndex must be a valid index into Columns.
                dataGrid.ScrollIntoView(row, dataGrid.Columns[columnIndex]);
                cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
            }
            return cell;
        }

        public static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                Visual child = (Visual)VisualTreeHelper.GetChild(parent, i);
                // A depth-first search that checks each child, then that child's subtree, before
                // moving to the next sibling, and returns the first match in that order.
                T found = child as T ?? GetVisualChild<T>(child);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
