/*
 * Lets a DataGrid row mark its cells as highlighted and lets content inside a cell push a column
 * index onto that cell. Setting HighLightCollumn on a DataGridRow walks up to its DataGrid and
 * visits each generated row container by index. For each column it finds the cell through the
 * row's DataGridCellsPresenter and writes IsCellHighLighted on it. ColumnIndex set on an element
 * inside a cell is copied up to the enclosing DataGridCell. The private lookups are upward
 * VisualTreeHelper walks and ItemContainerGenerator queries, so rows and cells that virtualization
 * has not generated are never touched.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace IxtaTor.Models.Controls
{
    /// <summary>
    /// Attached properties that highlight every cell of a selected DataGrid row.
    /// </summary>
    public class DataGridHelper:DependencyObject
    {

        #region 附加属性
        #region 高亮启用
        /// <summary>
        /// 设置DakaGrid高亮启用属性方法
        /// </summary>
        public static readonly DependencyProperty HighLightCollumnProperty =
            DependencyProperty.RegisterAttached("HighLightCollumn", typeof(bool), typeof(DataGridHelper),
            new FrameworkPropertyMetadata(false, OnHighLightColumnChanged));

        /// <summary>
        /// 获取DataGrid是否可以使用高亮
        /// </summary>
        /// <param name="obj">DataGrid名</param>
        /// <returns></returns>
        public static bool GetHighLightCollumn(DependencyObject obj)
        {
            return (bool)obj.GetValue(HighLightCollumnProperty);
        }

        /// <summary>
        /// 设置DataGrid是否可以使用高亮值
        /// </summary>
        /// <param name="obj">DataGrid名</param>
        /// <param name="value">布尔值</param>
        public static void SetHighLightCollumn(DependencyObject obj, bool value)
        {
            obj.SetValue(HighLightCollumnProperty, value);
        }
        #endregion

        #region 行、列索引
        /// <summary>
        /// 设置DakaGrid获取所在列坐标
        /// </summary>
        public static readonly DependencyProperty ColumnIndexProperty =
            DependencyProperty.RegisterAttached("ColumnIndex", typeof(int), typeof(DataGridHelper),
            new FrameworkPropertyMetadata(0, OnColumnIndexChanged));

        /// <summary>
        /// 获取DataGrid记录的所在列坐标
        /// </summary>
        /// <param name="obj">DataGrid名</param>
        /// <returns></returns>
        public static int GetColumnIndex(DependencyObject obj)
        {
            return (int)obj.GetValue(ColumnIndexProperty);
        }

        /// <summary>
        /// 设置DataGrid所在的列坐标
        /// </summary>
        /// <param name="obj">DataGrid名</param>
        /// <param name="value">列坐标</param>
        public static void SetColumnIndex(DependencyObject obj, int value)
        {
            obj.SetValue(ColumnIndexProperty, value);
        }

        /// <summary>
        /// Set on an element inside a cell, the value is copied up to the enclosing DataGridCell;
        /// the comparison of boxed values is by reference.
        /// </summary>
        private static void OnColumnIndexChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            Console.WriteLine(e.NewValue);
            // A value set directly on a DataGridCell stops here. The copy written below also ends
            // here, because it re-enters this callback with the cell as sender.
            if (sender.GetType() != typeof(DataGridCell))
            {
                // A sender that is not a FrameworkElement becomes null, and GetDataGridCell then
                // returns null, so nothing is copied.
                DataGridCell dataGridCell = GetDataGridCell(sender as FrameworkElement);
                if (dataGridCell != null && e.NewValue != e.OldValue)
                {
                    dataGridCell.SetValue(ColumnIndexProperty, e.NewValue);
                }
            }
        }

        #endregion
        #endregion

        #region 控件cell，相关属性
        /// <summary>
        /// Has no change callback; OnHighLightColumnChanged is its only writer in this class.
        /// </summary>
        public static readonly DependencyProperty IsCellHighLightedProperty =
            DependencyProperty.RegisterAttached("IsCellHighLighted", typeof(bool), typeof(DataGridHelper), new UIPropertyMetadata(false));

        public static bool GetIsCellHighLighted(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsCellHighLightedProperty);
        }

        public static void SetIsCellHighLighted(DependencyObject obj, bool value)
        {
            obj.SetValue(IsCellHighLightedProperty, value);
        }

        /// <summary>
        /// Setting the property true on a row highlights its cells and clears every other realized
        /// row, and setting it false clears that row's cells; rows that are not realized (null
        /// container) are skipped.
        /// </summary>
        private static void OnHighLightColumnChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            Console.WriteLine(e.NewValue);

            // Only a DataGridRow sender does anything; setting the property on the DataGrid itself
            // or on any other element just stores the value.
            DataGridRow row = sender as DataGridRow;
            if (row != null)
            {
                DataGrid dataGrid = GetDataGridFromRow(row);
                if (dataGrid != null)
                {
                    var columns = dataGrid.Columns;
                    // Loops over every item index, but GetRow gives null for rows whose containers
                    // are not generated, so off-screen rows under virtualization keep whatever
                    // highlight they had.
                    for (int i = 0; i < dataGrid.Items.Count; i++)
                    {
                        DataGridRow currentRow = GetRow(dataGrid, i);
                        if (currentRow != null)
                        {
                            foreach (var column in columns)
                            {
                                // Each cell lookup searches the row's visual tree for the cells
                                // presenter again, so the work grows with rows times columns times
                                // cells.
                                DataGridCell cell = GetCell(currentRow, column);
                                if (cell != null)
                                {
                                    // Example: with rows 0 to 2 generated, setting true on row 1
                                    // marks row 1's cells true and the cells of rows 0 and 2
                                    // false. Setting false on row 1 later clears only row 1 and
                                    // leaves the others as they are.
                                    if (currentRow == row)
                                    {
                                        cell.SetValue(IsCellHighLightedProperty, (bool)e.NewValue);
                                    }
                                    else if ((bool)e.NewValue)
                                    {
                                        cell.SetValue(IsCellHighLightedProperty, false);
                                    }

                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region 相关获取控件方法
        /// <summary>
        /// Same upward walk as ControlHelper.GetParentFrameWorkElement, fixed to DataGrid; returns
        /// null when the cell has no DataGrid ancestor in the visual tree.
        /// </summary>
        private static DataGrid GetDataGridFromCell(DataGridCell cell)
        {
            /// <summary>
            /// 通过cell获取整个DataGrid
            /// </summary>
            /// <param name="cell">cell控件</param>
            /// <returns>DataGrid控件</returns>
            DataGrid parent = null;
            FrameworkElement FE_child = cell;
            while (parent == null && FE_child != null)
            {
                if (FE_child is DataGrid)
                    parent = FE_child as DataGrid;
                else
                    FE_child = VisualTreeHelper.GetParent(FE_child) as FrameworkElement;
            }
            return parent;
        }

        /// <summary>
        /// Same upward walk starting from a row; it finds the grid that owns the row whose
        /// highlight changed.
        /// </summary>
        private static DataGrid GetDataGridFromRow(DataGridRow row)
        {
            DataGrid parent = null;
            FrameworkElement FE_child = row;
            while (parent == null && FE_child != null)
            {
                if (FE_child is DataGrid)
                    parent = FE_child as DataGrid;
                else
                    FE_child = VisualTreeHelper.GetParent(FE_child) as FrameworkElement;
            }
            return parent;
        }

        /// <summary>
        /// Returns the element itself when it is already a DataGridCell; a null input or no cell
        /// ancestor gives null.
        /// </summary>
        private static DataGridCell GetDataGridCell(FrameworkElement element)
        {
            DataGridCell parent = null;
            FrameworkElement FE_child = element;
            while (parent == null && FE_child != null)
            {
                if (FE_child is DataGridCell)
                    parent = FE_child as DataGridCell;
                else
                    FE_child = VisualTreeHelper.GetParent(FE_child) as FrameworkElement;
            }
            return parent;
        }

        /// <summary>
        /// 通过行索引获取DataGrid里的行(会刷新)
        /// </summary>
        /// <param name="dataGrid">要获取的DataGrid</param>
        /// <param name="rowIndex">行索引</param>
        /// <returns></returns>
        public static DataGridRow GetRow(DataGrid dataGrid, int rowIndex)
        {
            // ContainerFromIndex returns null for an index whose row container has not been
            // generated, and the cast throws if the container is not a DataGridRow.
            DataGridRow row = (DataGridRow)dataGrid.ItemContainerGenerator.
                            ContainerFromIndex(rowIndex);
            if (row == null)
            {
                //因为虚拟化技术,再获取一次
                row = (DataGridRow)dataGrid.ItemContainerGenerator.
                ContainerFromIndex(rowIndex);
            }
            return row;
        }

        /// <summary>
        /// Scans the cells presenter for the container bound to this column; null when the row's
        /// template has not been applied yet.
        /// </summary>
        private static DataGridCell GetCell(DataGridRow row, DataGridColumn column)
        {
            DataGridCell cell = null;
            DataGridCellsPresenter cellsPresenter = GetVisualChild<DataGridCellsPresenter>(row);
            if (cellsPresenter != null)
            {
                for (int i = 0; i < cellsPresenter.Items.Count; i++)
                {
                    // Index i runs over the presenter's items, one per column; cell containers
                    // that were not generated come back null and are skipped.
                    DataGridCell candidate = cellsPresenter.ItemContainerGenerator.ContainerFromIndex(i) as DataGridCell;
                    // Cells are matched by their column object rather than by position, so a
                    // column shown in a reordered place still maps to the right cell.
                    if (candidate != null && candidate.Column == column)
                    {
                        cell = candidate;
                        break;
                    }
                }
            }
            return cell;
        }

        /// <summary>
        /// Unlike the ControlHelper version, this one takes no name and breaks only when a direct
        /// child is itself T. child is reassigned for each sibling, so the value returned is the
        /// one from the last sibling examined.
        /// </summary>
        private static T GetVisualChild<T>(Visual parent) where T : Visual
        {
            /// <typeparam name="T">可视树的类</typeparam>
            /// <param name="parent">从该路径开始</param>
            T child = null;
            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                Visual Vchild = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = Vchild as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(Vchild);
                }
                else
                {
                    break;
                }
            }
            return child;
        }
        #endregion
    }
}
