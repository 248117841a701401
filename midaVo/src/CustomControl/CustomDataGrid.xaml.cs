/*
 * Extends the WPF DataGrid into a keyboard-driven data-entry grid over a DataView. Setter methods
 * store per-column rules, keyed by header text or binding path, and the grid's event handlers
 * apply those rules as the user edits. Enter and Tab walk cells left to right. Enter on the last
 * column of the final row commits that row, turns on CanUserAddRows and sets blnAddRow;
 * dgNew_CurrentCellChanged then checks required cells before focusing the new row. Template-column
 * ComboBoxes and DatePickers get their bindings and item sources when they load, matched by their
 * position in the row, so the rule lists must be set before rows render. Format errors collect in
 * lstCellFormatErr, and exceptions go to App.tcpClient.writeErrLog instead of being rethrown.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Input;
using System.Data;
using System.Windows.Data;
using System.Windows.Controls.Primitives;

namespace midaVo.CustomControl
{
    public partial class CustomDataGrid : DataGrid
    {
        /// <summary>
        /// Raised from cmb_SelectionChanged for every selection change in a template ComboBox,
        /// except the one change swallowed while cmbCanStartEvent is false.
        /// </summary>
        public event SelectionChangedEventHandler ComboBoxSelectChangeEvent;
        /// <summary>
        /// Raised from dtp_SelectedDateChanged whenever any DatePicker in the grid changes its
        /// date, including the changes made when dates are copied from the previous row.
        /// </summary>
        public event SelectionChangedEventHandler DatePickerSelectChangeEvent;
        /// <summary>
        /// Raised by DataGridCell_LostFocus for every cell that loses focus, whatever its column
        /// type.
        /// </summary>
        public event RoutedEventHandler CellLostFocusEvent;
        /// <summary>
        /// A handler returning false stops the Enter key: the key is marked handled, and no new row
        /// is added and no focus moves.
        /// </summary>
        public delegate bool EnterEventHandler(object sender, KeyEventArgs e);
        /// <summary>
        /// Consulted only for Enter on the last column of a real row. It runs after the numeric
        /// format check has passed and before the repeatCheckOk and row-limit checks.
        /// </summary>
        public event EnterEventHandler EnterEvent;
        /// <summary>
        /// Used for keys typed into an editable ComboBox.
        /// </summary>
        public delegate void KeyInputEventHandler(object sender, KeyEventArgs e);
        /// <summary>
        /// Raised from cmbYardType_PreviewKeyDown for non-navigation keys and again from
        /// cmbYardType_PreviewKeyUp for keys other than Up and Down. A subscriber can therefore see
        /// one keystroke twice, once before and once after the text changes.
        /// </summary>
        public event KeyInputEventHandler KeyInputEvent;
        /// <summary>
        /// The sender passed is the ComboBox itself.
        /// </summary>
        public delegate void GetBaseDataSourceHandler(object sender);
        /// <summary>
        /// Raised from cmbYardType_GotFocus, only when the focused ComboBox is editable.
        /// </summary>
        public event GetBaseDataSourceHandler GetBaseDataSourceEvent;
        /// <summary>
        /// The sender passed is the ComboBox that lost focus.
        /// </summary>
        public delegate void CheckMatchingDataSourceHandler(object sender);
        /// <summary>
        /// Raised from cmbYardType_LostFocus, only when that ComboBox is editable.
        /// </summary>
        public event CheckMatchingDataSourceHandler CheckMatchingDataSourceEvent;
        /// <summary>
        /// Receives the ComboBox after its binding and item source are in place, together with this
        /// grid.
        /// </summary>
        public delegate void OperComboBoxInDataGrid(ComboBox cmb, DataGrid datagrid);
        /// <summary>
        /// Raised at the end of cmbYardType_Loaded, so a subscriber can replace the item source or
        /// selection that the grid just assigned.
        /// </summary>
        public event OperComboBoxInDataGrid ComboBoxLoadedEvent;
        /// <summary>
        /// The KeyEventArgs passed along are those of the Delete or Backspace key press that
        /// removes the row.
        /// </summary>
        public delegate void RowDeleteEventHandler(object sender, KeyEventArgs e);
        /// <summary>
        /// Raised before the row is removed, both for the single-row reset and for ordinary row
        /// deletion on the 序号 column, while the row's data is still readable.
        /// </summary>
        public event RowDeleteEventHandler RowDeleteEvent;
        /// <summary>
        /// Receives the DatePicker that just loaded.
        /// </summary>
        public delegate void DatePickerLoadedEventHandler(object sender, RoutedEventArgs e);
        /// <summary>
        /// Raised at the end of dtp_Loaded, only while the grid's current item is a real row found
        /// in Items and not the new-item placeholder.
        /// </summary>
        public event DatePickerLoadedEventHandler DatePickerLoadedEvent;
        #region 声明变量
        /// <summary>
        /// Callers set this to false to block moving on. Enter on the last column then shows the
        /// duplicate message and stays put until the flag is set back to true.
        /// </summary>
        public bool repeatCheckOk = true;//重复性录入检查
        /// <summary>
        /// Set by dgNew_PreviewKeyDown when Enter on the last row's last column opens a new row.
        /// dgNew_CurrentCellChanged consumes it once the current cell reaches a last column: it
        /// checks required cells, then moves focus to the row's first entry column.
        /// </summary>
        private bool blnAddRow = false;
        /// <summary>
        /// 格式上有输入问题的单元格列表
        /// 决定能否保存
        /// </summary>
        public List<DataGridCell> lstCellFormatErr = new List<DataGridCell>();
        /// <summary>
        /// Set by cmbYardType_PreviewMouseDown when the drop-down is already open. The next
        /// cmbYardType_PreviewKeyDown moves the Items current position to the selected index, so
        /// arrow keys continue from the item picked with the mouse, and then clears the flag.
        /// </summary>
        bool mouseSelect = false;
        public DataTable dtSourceNew;
        /// <summary>
        /// When true, moving to a new row also calls BeginEdit. If the last column holds a
        /// ComboBox, it also sets cmbCanStartEvent to false and lets dgNew_InitializingNewItem pull
        /// focus back to the row above.
        /// </summary>
        public bool isSpaceEdit = false;
        /// <summary>
        /// When false, Enter on the last row never turns on CanUserAddRows. dtp_Loaded then also
        /// picks the row for each loading DatePicker by the rotating targetRowIndex instead of the
        /// current item.
        /// </summary>
        public bool allowNewRow = true;
        /// <summary>
        /// The end date is built from year, month and day only, so today is still selectable while
        /// any later day is not.
        /// </summary>
        public bool limitDisplayDate = true;//限制datepick控件手工录入日期只能输入到当天，datapick的text为空表示录入有误
        /// <summary>
        /// Only read when allowNewRow is false. Each loading DatePicker takes this index and
        /// increments it, and the index wraps to 0 once it passes the last item. Example: with 3
        /// items and a value of 3, it resets to 0, that picker uses row 0, and the value becomes 1.
        /// </summary>
        public int targetRowIndex = 0;//datagrid表格只要绑定了数据，则会自动增加行，而控件tag绑定的数据有可能少于datagird行所以过滤掉多余的控件事件
        /// <summary>
        /// Prefixed to every error-log entry written by the handlers in this class.
        /// </summary>
        public string sourceClassName = "未知的模块名";//用于在日志中明确调用的模块
        /// <summary>
        /// When true, dtp_Loaded skips the row lookup and treats the loading picker as the only
        /// one. It is then always bound to the first path in lstDateClnBind.
        /// </summary>
        public bool rowIsFromDataSoure = false;//行控件是否来自绑定；因为绑定后，过滤点控件已过滤一次，这里必须取消的过滤；
        /// <summary>
        /// Each dictionary maps row items to column headers. DataGridCell_GotFocus makes a TextBox
        /// read-only when some dictionary holds the current item among its keys and the cell's
        /// header among its values; the two are tested separately, not as one pair.
        /// </summary>
        public List<Dictionary<object, string>> lstDicReadItemColumn = new List<Dictionary<object, string>>();//只读的数据列
        #endregion

        /// <summary>
        /// Position i holds the Key-to-Value item source for the i-th ComboBox found in a row, in
        /// the same order as lstCmbClnBind.
        /// </summary>
        List<Dictionary<string, string>> dicCmbSource = new List<Dictionary<string, string>>();//存储下拉框的列表数据
        /// <summary>
        /// Maps a header to a decimal setting. Any positive value allows at most two digits after
        /// the point, and zero or less requires a whole number (see checkNumbericWidthDotFormat).
        /// </summary>
        Dictionary<string, int> dicClnDecimal = new Dictionary<string, int>();//存储数字字段对应的小数点后面的位数
        /// <summary>
        /// Headers whose text must parse as a non-negative decimal without a trailing point. A
        /// blank edit in these columns is turned into "0" by dgNew_CellEditEnding.
        /// </summary>
        List<string> lstClnNumber = new List<string>();
        /// <summary>
        /// Parallel to lstCmbClnBind. cmbYardType_PreviewKeyDown maps a ComboBox's binding path to
        /// its header through the shared index, and dgNew_InitializingNewItem reads it by ComboBox
        /// position.
        /// </summary>
        List<string> lstCmbCln = new List<string>();//存储下拉框列对应的列标题名
        /// <summary>
        /// Position i is the SelectedValue binding path for the i-th ComboBox in a row. Its count
        /// must equal the number of ComboBoxes per row, or cmbYardType_Loaded binds nothing.
        /// </summary>
        List<string> lstCmbClnBind = new List<string>();//存储下拉框列对应的列的绑定属性
        /// <summary>
        /// Position i is the SelectedDate binding path for the i-th DatePicker found in a row.
        /// </summary>
        List<string> lstDateClnBind = new List<string>();//存储datepicker列对应的列的绑定属性
        /// <summary>
        /// Headers of required columns. dgNew_Loaded gives them a distinct header style,
        /// dgNew_CellEditEnding flags them red when left blank, and checkInputCln reports them when
        /// empty.
        /// </summary>
        List<string> lstInputCln = new List<string>();//存储必输入的列
        /// <summary>
        /// For text columns listed here, the first Enter only commits the edit through checkColumn,
        /// and a second Enter is needed to move on.
        /// </summary>
        List<string> lstDataCheckCln = new List<string>();//存储输入完成后必须奥检查的列
        /// <summary>
        /// Headers whose value a new row copies from the row above. Text columns are copied
        /// directly, and ComboBoxes receive the previous display text through their Tag.
        /// </summary>
        List<string> lstInputCopyPre = new List<string>();//存储新增行时需要复制上一行内容的列
        /// <summary>
        /// Text in these columns is upper-cased in dgNew_CellEditEnding before any checks run.
        /// </summary>
        List<string> lstToUperCln = new List<string>();//存储强制转大写列
        /// <summary>
        /// Headers of columns that reject editing keys in dgNew_PreviewKeyDown. Their TextBox
        /// becomes read-only, or focus skips a template cell, in DataGridCell_GotFocus.
        /// </summary>
        List<string> lstReadOnlyCln = new List<string>();//存储只读列
        /// <summary>
        /// Holds binding paths, not headers: cmbYardType_Loaded compares each entry with
        /// lstCmbClnBind to decide which ComboBoxes accept typing.
        /// </summary>
        List<string> lstComboBoxIsEditable = new List<string>();//combox可编辑列

        public CustomDataGrid()
        {
            InitializeComponent();
        }

        DateTime dt = DateTime.Now;
        /// <summary>
        /// A one-shot switch. While false, the next cmb_SelectionChanged skips
        /// ComboBoxSelectChangeEvent and resets it to true.
        /// </summary>
        bool cmbCanStartEvent = true;

        /// <summary>
        /// Each setter stores the caller's list reference rather than a copy, so later changes to
        /// that list take effect here.
        /// </summary>
        public void setLstCmbCln(List<string> lstCmb)
        {
            lstCmbCln = lstCmb;
        }
        /// <summary>
        /// Must line up index by index with the header list and with the list passed to
        /// setComboxItemSource.
        /// </summary>
        public void setLstCmbClnBind(List<string> lstCmbBind)
        {
            lstCmbClnBind = lstCmbBind;
        }
        /// <summary>
        /// Order must match the order in which DatePickers appear in a row, because dtp_Loaded
        /// binds by that position.
        /// </summary>
        public void setLstDateClnBind(List<string> lstDateBind)
        {
            lstDateClnBind = lstDateBind;
        }
        /// <summary>
        /// 存储必须输入的列
        /// </summary>
        /// <param name="lstClnName"></param>
        public void setInputColumn(List<string> lstClnName)
        {
            // Set this before the grid raises Loaded, since dgNew_Loaded reads it once to style
            // the required column headers.
            lstInputCln = lstClnName;
        }
        /// <summary>
        /// 存储必须奥检查的列
        /// </summary>
        /// <param name="lstClnName"></param>
        public void setDataCheckColumn(List<string> lstClnName)
        {
            // Entries are column headers and are compared with the current column's header in
            // checkColumn.
            lstDataCheckCln = lstClnName;
        }
        /// <summary>
        /// 强制转大写
        /// </summary>
        /// <param name="lstClnName"></param>
        public void setToUperColumn(List<string> lstClnName)
        {
            // Entries are column headers; only cells edited through a TextBox are converted.
            lstToUperCln = lstClnName;
        }
        /// <summary>
        /// 只读列
        /// </summary>
        /// <param name="lstClnName"></param>
        public void setReadOnlyColumn(List<string> lstClnName)
        {
            // Entries are column headers, compared with Column.Header text.
            lstReadOnlyCln = lstClnName;
        }
        /// <summary>
        /// 初始化combox的列表数据
        /// </summary>
        /// <param name="lstDic"></param>
        public void setComboxItemSource(List<Dictionary<string, string>> lstDic)
        {
            // cmbYardType_Loaded reads this list by ComboBox position. A list shorter than
            // lstCmbClnBind makes the lookup throw, and the throw is caught and logged.
            dicCmbSource = lstDic;
        }
        /// <summary>
        /// datagrid中的combox数据行都是由一个控件生成的，当combox在加载的时候通过判断combox的绑定字段，再设置combox的数据源
        /// 但是数据源是在绑定到datagrid的时候触发，一旦数据绑定到datagrid，则新增的行或者修改的行的combox数据就固定了
        /// 如果用户录入了其中一个combox关联的列，则其他的combox的列表数据应该同步改变，这种行为需要通过调用这个方法来实现
        /// </summary>
        public void resetComboxItemSource(string bindField, Dictionary<string, string> dicSource, int controlAtRowIndex = -1)
        {
            // Looks up the current item's row container, or the row given by controlAtRowIndex,
            // then scans its ComboBoxes for the first one whose SelectedValue binding path equals
            // bindField and swaps in the new Key/Value source. Nothing happens when there is no
            // current item or it is not in Items.
            try
            {
                if (dgNew.CurrentItem == null)
                {
                    return;
                }
                if (dgNew.Items.IndexOf(dgNew.CurrentItem) == -1)
                {
                    return;
                }
                DataGridRow dgr = null;
                List<ComboBox> cmbs = new List<ComboBox>();
                dgr = midaVo.Method.DataGridPlus.GetRow(dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem));
                // The default of -1 means the current row is used. Any other value replaces it,
                // even though the current-item guards above still had to pass.
                if (controlAtRowIndex != -1)
                {
                    dgr = midaVo.Method.DataGridPlus.GetRow(dgNew, controlAtRowIndex);
                }
                cmbs = new midaVo.Method.CtrlsOper().GetChildObjects<ComboBox>(dgr, typeof(ComboBox));
                for (int i = 0; i < cmbs.Count; i++)
                {
                    Binding cmbbd = BindingOperations.GetBinding(cmbs[i], ComboBox.SelectedValueProperty);
                    // A ComboBox that has not yet received its binding in cmbYardType_Loaded
                    // yields an empty path here and is never matched.
                    string cmbbdPath = cmbbd != null ? cmbbd.Path.Path : "";
                    if (cmbbdPath == bindField)
                    {
                        cmbs[i].ItemsSource = dicSource;
                        cmbs[i].DisplayMemberPath = "Value";
                        cmbs[i].SelectedValuePath = "Key";
                        // Clears the old choice, which may not exist in the new list. Through the
                        // TwoWay PropertyChanged binding, the cleared value is written back to the
                        // row.
                        cmbs[i].SelectedIndex = -1;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:resetComboxItemSource\r\n" + e.Message, true);
            }
        }
        /// <summary>
        /// 设置combox的数据源的显示值
        /// </summary>
        /// <param name="bindField"></param>
        /// <param name="value"></param>
        public void setComboxCurrentValue(string bindField, string value)
        {
            // Selects by key: because SelectedValuePath is "Key", value must be a dictionary key,
            // not display text. Only the first ComboBox bound to bindField in the current row is
            // changed.
            try
            {
                if (dgNew.CurrentItem == null)
                {
                    return;
                }
                DataGridRow dgr = null;
                List<ComboBox> cmbs = new List<ComboBox>();
                dgr = midaVo.Method.DataGridPlus.GetRow(dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem));
                cmbs = new midaVo.Method.CtrlsOper().GetChildObjects<ComboBox>(dgr, typeof(ComboBox));
                for (int i = 0; i < cmbs.Count; i++)
                {
                    Binding cmbbd = BindingOperations.GetBinding(cmbs[i], ComboBox.SelectedValueProperty);
                    // This path is read without a null check, so a ComboBox lacking a
                    // SelectedValue binding throws; the catch logs it and the scan ends.
                    string cmbbdPath = cmbbd.Path.Path;
                    if (cmbbdPath == bindField)
                    {
                        cmbs[i].SelectedValue = value;
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:setComboxCurrentValue\r\n" + e.Message, true);
            }
        }
        /// <summary>
        /// 指定combox是否能手工输入
        /// </summary>
        /// <param name="lstCmbIsEditable"></param>
        public void setComboBoxIsEditable(List<string> lstCmbIsEditable)
        {
            // Entries are binding paths; they only take effect for ComboBoxes that load after this
            // call.
            lstComboBoxIsEditable = lstCmbIsEditable;
        }
        /// <summary>
        /// 获取combox的值
        /// </summary>
        /// <param name="bindField"></param>
        /// <returns></returns>
        public string getComboBoxValue(string bindField)
        {
            // Returns the selected key of the current row's ComboBox bound to bindField. When the
            // row has no ComboBox visuals but the grid has some, it reads the raw column of the
            // underlying DataRowView instead. It returns "" when nothing matches, a key is
            // unselected, or an error is logged.
            try
            {
                if (dgNew.CurrentItem == null)
                {
                    return "";
                }
                DataGridRow dgr = null;
                List<ComboBox> cmbs = new List<ComboBox>();
                dgr = midaVo.Method.DataGridPlus.GetRow(dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem));
                cmbs = new midaVo.Method.CtrlsOper().GetChildObjects<ComboBox>(dgr, typeof(ComboBox));
                if (cmbs.Count == 0)
                {
                    // The fallback runs only when the grid contains at least one ComboBox
                    // somewhere. Otherwise the method falls through and returns "".
                    if (new midaVo.Method.CtrlsOper().GetChildObjects<ComboBox>(dgNew, typeof(ComboBox)).Count != 0)
                    {
                        // Assumes ItemsSource is a DataView of DataRowView items; any other source
                        // throws into the catch.
                        object[] drArray = ((DataRowView)dgNew.CurrentItem).Row.ItemArray;
                        DataTable dt = ((DataView)dgNew.ItemsSource).Table;
                        // Linear search by column name. Example: if bindField names the third
                        // column, ItemArray[2] is returned as text, and a DBNull value gives "".
                        for (int i = 0; i < dt.Columns.Count; i++)
                        {
                            if (dt.Columns[i].ColumnName == bindField)
                            {
                                return drArray[i].ToString();
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < cmbs.Count; i++)
                    {
                        Binding cmbbd = BindingOperations.GetBinding(cmbs[i], ComboBox.SelectedValueProperty);
                        string cmbbdPath = cmbbd != null ? cmbbd.Path.Path : "";
                        if (cmbbdPath == bindField)
                        {
                            return cmbs[i].SelectedValue != null ? cmbs[i].SelectedValue.ToString() : "";
                        }
                    }
                }
            }
            catch (Exception e)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:getComboBoxValue\r\n" + e.Message, true);
            }
            return "";
        }
        /// <summary>
        /// 获取当前行指定字段的控件内容
        /// </summary>
        /// <param name="bindField"></param>
        /// <returns></returns>
        public string getCellValueFromBindField(string bindField, bool isValue = false)
        {
            // Tries three sources in turn for the current row: ComboBoxes by SelectedValue path,
            // then DatePickers by SelectedDate path, then DataGridTextColumns by binding path. It
            // returns the first match, or "" when nothing matches or an exception is logged.
            try
            {
                if (dgNew.CurrentItem == null)
                {
                    return "";
                }
                if (dgNew.Items.IndexOf(dgNew.CurrentItem) == -1)
                {
                    return "";
                }
                DataGridRow dgr = null;
                List<ComboBox> cmbs = new List<ComboBox>();
                List<DatePicker> dps = new List<DatePicker>();
                dgr = midaVo.Method.DataGridPlus.GetRow(dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem));
                cmbs = new midaVo.Method.CtrlsOper().GetChildObjects<ComboBox>(dgr, typeof(ComboBox));
                dps = new midaVo.Method.CtrlsOper().GetChildObjects<DatePicker>(dgr, typeof(DatePicker));
                // When the row has no ComboBox visuals but the grid has some, any column name can
                // match here. Date and text fields then come back as the raw column value,
                // unformatted.
                if (cmbs.Count == 0)
                {
                    if (new midaVo.Method.CtrlsOper().GetChildObjects<ComboBox>(dgNew, typeof(ComboBox)).Count != 0)
                    {
                        object[] drArray = ((DataRowView)dgNew.CurrentItem).Row.ItemArray;
                        DataTable dt = ((DataView)dgNew.ItemsSource).Table;
                        for (int i = 0; i < dt.Columns.Count; i++)
                        {
                            if (dt.Columns[i].ColumnName == bindField)
                            {
                                return drArray[i].ToString();
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < cmbs.Count; i++)
                    {
                        Binding cmbbd = BindingOperations.GetBinding(cmbs[i], ComboBox.SelectedValueProperty);
                        string cmbbdPath = cmbbd != null ? cmbbd.Path.Path : "";
                        if (cmbbdPath == bindField)
                        {
                            // isValue chooses the stored key; otherwise the displayed Value text
                            // is returned.
                            if (isValue)
                            {
                                return cmbs[i].SelectedValue != null ? cmbs[i].SelectedValue.ToString() : "";
                            }
                            else
                            {
                                return cmbs[i].Text;
                            }
                        }
                    }
                }
                // The row-data fallback for dates needs both a DatePicker and a ComboBox somewhere
                // in the grid, so a grid without ComboBoxes skips it.
                if (dps.Count == 0)
                {
                    if (new midaVo.Method.CtrlsOper().GetChildObjects<DatePicker>(dgNew, typeof(DatePicker)).Count != 0)
                    {
                        if (new midaVo.Method.CtrlsOper().GetChildObjects<ComboBox>(dgNew, typeof(ComboBox)).Count != 0)
                        {
                            object[] drArray = ((DataRowView)dgNew.CurrentItem).Row.ItemArray;
                            DataTable dt = ((DataView)dgNew.ItemsSource).Table;
                            for (int i = 0; i < dt.Columns.Count; i++)
                            {
                                if (dt.Columns[i].ColumnName == bindField)
                                {
                                    // Blank or space-only stored values give ""; anything else is
                                    // parsed and cut to its yyyy-MM-dd date part, dropping any
                                    // time of day.
                                    if (drArray[i].ToString().Replace(" ", "") == "")
                                    {
                                        return "";
                                    }
                                    else
                                    {
                                        return Convert.ToDateTime(drArray[i].ToString()).ToString("yyyy-MM-dd");
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < dps.Count; i++)
                    {
                        Binding dpbd = BindingOperations.GetBinding(dps[i], DatePicker.SelectedDateProperty);
                        string dpbdPath = dpbd != null ? dpbd.Path.Path : "";
                        if (dpbdPath == bindField)
                        {
                            // Returns the picker's Text exactly as shown, not a reformatted
                            // SelectedDate.
                            return dps[i].Text;
                        }
                    }
                }
                // Only DataGridTextColumns with a Binding are considered. The first match's
                // DisplayIndex is then passed as the column index to GetDataGridCellText.
                List<int> lstMatchIdx = (from c in dgNew.Columns where c.GetType().Name == "DataGridTextColumn" && ((DataGridTextColumn)c).Binding != null && ((Binding)((DataGridTextColumn)c).Binding).Path.Path == bindField select c.DisplayIndex).ToList();
                if (lstMatchIdx.Count != 0)
                {
                    return new midaVo.Method.CtrlsOper().GetDataGridCellText((DataGrid)dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), int.Parse(lstMatchIdx[0].ToString()));
                }
            }
            catch (Exception w)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:getCellValueFromBindField\r\n" + w.Message, true);
            }
            return "";
        }
        public void setInputCopyPre(List<string> lstCpy)
        {
            // Entries are column headers, matched against Column.Header text in
            // dgNew_InitializingNewItem.
            lstInputCopyPre = lstCpy;
        }
        /// <summary>
        /// 指定要求输入数字的列
        /// </summary>
        /// <param name="lstCln"></param>
        public void setInputClnNumber(List<string> lstCln)
        {
            // Entries are column headers checked by checkNumbericFormat; a column may also appear
            // in the decimal dictionary, and then both checks apply.
            lstClnNumber = lstCln;
        }
        /// <summary>
        /// 指定要求输入数字中的小数点位数
        /// 控件不存储小数点位数，不对数字做任何格式化，
        /// </summary>
        /// <param name="dicDecimal"></param>
        public void setInputClnDecimal(Dictionary<string, int> dicDecimal)
        {
            // The value only selects the rule: zero or less means a whole number, and anything
            // above zero allows up to two decimal places.
            dicClnDecimal = dicDecimal;
        }
        /// <summary>
        /// 简单的让焦点进入到表格最后一行的第二列
        /// </summary>
        public void startEditLastRow()
        {
            // Targets the last item in Items, which is the new-item placeholder when
            // CanUserAddRows is on. It starts at column index 2, the same first entry column that
            // Enter and Right-arrow wrap to.
            try
            {
                DataGridCell dgc = new midaVo.Method.CtrlsOper().GetDataGridCell(dgNew, dgNew.Items.Count - 1, 2);
                // A disabled cell in column 2 moves the target to column 3; only one step of
                // fallback is tried.
                if (!dgc.IsEnabled)
                {
                    dgc = new midaVo.Method.CtrlsOper().GetDataGridCell(dgNew, dgNew.Items.Count - 1, 3);
                }
                // Cell selection is only set when the grid is in cell mode; in FullRow mode the
                // row selection already covers it.
                if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                {
                    dgc.IsSelected = true;
                }
                dgc.Focus();
                // BeginEdit acts on the grid's current cell, so the focus set just above is what
                // puts that cell into edit mode.
                dgNew.BeginEdit();
            }
            catch (Exception e)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:startEditLastRow\r\n" + e.Message, true);
            }
        }

        private void dgNew_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// Only forwards the event; the cell and its routed args reach subscribers unchanged.
        /// </summary>
        private void DataGridCell_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (CellLostFocusEvent != null)
                {
                    CellLostFocusEvent(sender, e);
                }
            }
            catch (Exception err)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:DataGridCell_LostFocus\r\n" + err.Message, true);
            }
        }

        private void DataGridCell_Selected(object sender, RoutedEventArgs e)
        {
        }

        private void DataGridCell_GotFocus(object sender, RoutedEventArgs e)
        {
            // Applies read-only rules as each cell gains focus. A TextBox in a listed column
            // becomes read-only, and a template cell in a listed column hands focus to the next
            // column. Any other TextBox follows the per-row lstDicReadItemColumn entries.
            try
            {
                DataGridCell dgc = sender as DataGridCell;
                // The TextBox case means the cell is already in edit mode, so only the editor is
                // locked and the cell stays focusable.
                if (dgc.Content is TextBox && lstReadOnlyCln.IndexOf(dgc.Column.Header.ToString()) != -1)
                {
                    (dgc.Content as TextBox).IsReadOnly = true;
                }
                else if (dgc.Content is ContentPresenter && lstReadOnlyCln.IndexOf(dgc.Column.Header.ToString()) != -1)
                {
                    // Template cells in read-only columns cannot hold focus: focus jumps to the
                    // cell one column to the right in the same row. If no cell comes back, nothing
                    // moves.
                    DataGridCell newDgc = (midaVo.Method.DataGridPlus.GetCell(dgNew, dgNew.Items.IndexOf(dgNew.CurrentCell.Item), dgNew.Columns.IndexOf(dgc.Column) + 1));
                    if (newDgc != null)
                    {
                        if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                        {
                            newDgc.IsSelected = true;
                        }
                        newDgc.Focus();
                        try
                        {
                            // Setting CurrentCell can throw while the grid is mid-transition; the
                            // error is ignored because focus has already moved.
                            dgNew.CurrentCell = new DataGridCellInfo(newDgc);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else
                {
                    // Unlike the branch above, this sets IsReadOnly both ways, so a TextBox locked
                    // for one row is unlocked again when another row's cell is focused.
                    IEnumerable<Dictionary<object, string>> dictos = lstDicReadItemColumn.Where(c => c.Keys.Contains(dgNew.CurrentItem) && c.Values.Contains(dgc.Column.Header.ToString()));
                    if (dgc.Content is TextBox)
                    {
                        if (dictos.Count() != 0)
                        {
                            (dgc.Content as TextBox).IsReadOnly = true;
                        }
                        else
                        {
                            (dgc.Content as TextBox).IsReadOnly = false;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:DataGridCell_GoFocus\r\n" + err.Message, true);
            }
        }
        /// <summary>
        /// 进行最后检查
        /// </summary>
        /// <returns></returns>
        public string checkAllData()
        {
            // Scans real rows from the top and returns the header of the first empty required cell
            // in the first incomplete row, or "" when every required cell is filled. It leaves
            // CanUserAddRows off as a side effect.
            string badColumn = "";
            try
            {
                // Turning CanUserAddRows off drops the new-item placeholder so it is not checked
                // as a data row. The setter can throw while an add or edit is pending, and that is
                // ignored.
                dgNew.CanUserAddRows = false;
            }
            catch (Exception)
            {
            }
            for (int i = 0; i < dgNew.Items.Count; i++)
            {
                // The placeholder has the internal type NamedObject and is always last, so
                // reaching it ends the scan.
                if (dgNew.Items[i].GetType().Name == "NamedObject")
                {
                    break;
                }
                DataGridRow dgr = midaVo.Method.DataGridPlus.GetRow(dgNew, i);
                // Only the first bad cell of a row is used for the result.
                List<DataGridCell> lstBad = checkInputCln(dgr);
                if (lstBad.Count != 0)
                {
                    badColumn = lstBad[0].Column.Header.ToString();
                    break;
                }
            }
            return badColumn;
        }

        private void dgNew_Unloaded(object sender, RoutedEventArgs e)
        {
            DataGrid dataGrid = (DataGrid)sender;
            // Commits any pending row edit so values typed into the grid reach the DataTable
            // before the grid leaves the visual tree.
            dataGrid.CommitEdit(DataGridEditingUnit.Row, true);
        }

        private void cmbYardType_Loaded(object sender, RoutedEventArgs e)
        {
            // Gives each ComboBox in a row its binding, item source and editability by matching
            // its position among the row's ComboBoxes. The index i ties together lstCmbClnBind,
            // dicCmbSource and lstComboBoxIsEditable. Then it translates a Tag left by
            // dgNew_InitializingNewItem into a selection.
            try
            {
                ComboBox cmb = sender as ComboBox;
                Dictionary<string, string> dicCSource = null;
                DataGridRow dgr = null;
                List<ComboBox> lstCtrl = new List<ComboBox>();
                // With no current item, lstCtrl stays empty and the count check below returns
                // early, unless no binding paths were configured.
                if (dgNew.Items.CurrentItem != null)
                {
                    dgr = dgNew.ContainerFromElement(cmb) as DataGridRow;
                    lstCtrl = new midaVo.Method.CtrlsOper().GetChildObjects<ComboBox>(dgr, typeof(ComboBox));
                }
                // Example: two binding paths configured but three ComboBoxes found in the row
                // means none of them get a binding or source in this call.
                if (lstCtrl.Count != lstCmbClnBind.Count)
                {
                    return;
                }
                for (int i = 0; i < lstCtrl.Count; i++)
                {
                    if (cmb == lstCtrl[i])
                    {
                        dicCSource = dicCmbSource[i];
                        Binding bd = new Binding(lstCmbClnBind[i]);
                        bd.Mode = BindingMode.TwoWay;
                        bd.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                        BindingOperations.SetBinding(cmb, ComboBox.SelectedValueProperty, bd);
                        // Compared by binding path, so lstComboBoxIsEditable must hold the same
                        // strings as lstCmbClnBind.
                        if (lstComboBoxIsEditable.IndexOf(lstCmbClnBind[i]) != -1)
                        {
                            cmb.IsEditable = true;
                        }
                        break;
                    }
                }
                // A source already present, for instance from resetComboxItemSource, is kept when
                // the ComboBox loads again.
                if (cmb.ItemsSource == null)
                {
                    cmb.ItemsSource = dicCSource;
                    cmb.DisplayMemberPath = "Value";
                    cmb.SelectedValuePath = "Key";
                }
                if (cmb.Tag != null)
                {
                    // Tag carries display text copied from the previous row. It is turned back
                    // into the first key whose Value equals it, or "" when no entry matches.
                    IEnumerable<string> enumCmbId = from q in cmb.ItemsSource as Dictionary<string, string> where q.Value == cmb.Tag.ToString() select q.Key;
                    cmb.SelectedValue = enumCmbId.Count() == 0 ? "" : enumCmbId.ToList()[0].ToString();
                    // Clearing Tag makes the copy apply once, so a later reload does not overwrite
                    // the user's choice.
                    cmb.Tag = null;
                }
                if (ComboBoxLoadedEvent != null)
                {
                    // The last step, so subscribers see the final binding and source.
                    ComboBoxLoadedEvent(cmb, this);
                }
            }
            catch (Exception err)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:cmbYardType_Loaded\r\n" + err.Message, true);
            }
        }
        public void cmb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //只有combox列选择改变的时候才会触发
            try
            {
                ComboBox cmb = sender as ComboBox;
                // When suppressed, the selection change still happens; only the event is skipped,
                // and the switch is re-armed for the next change.
                if (ComboBoxSelectChangeEvent != null && cmbCanStartEvent)
                {
                    ComboBoxSelectChangeEvent(sender, e);
                }
                if (!cmbCanStartEvent)
                {
                    cmbCanStartEvent = true;
                }
            }
            catch (Exception err)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:cmb_SelectionChanged\r\n" + err.Message, true);
            }
        }

        private void cmbYardType_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Drives keyboard use of a template ComboBox and is also called directly by
            // dgNew_PreviewKeyDown for Enter, Up and Down on ComboBox columns. The key is marked
            // handled up front; only the final branch for editable ComboBoxes releases it.
            try
            {
                ComboBox cmb = sender as ComboBox;
                // A ComboBox without items lets every key through untouched.
                if (cmb.ItemsSource == null)
                {
                    return;
                }
                if (!cmb.IsEditable)
                {
                    cmb.Focus();
                }
                // After a mouse pick, the Items current position may lag behind SelectedIndex;
                // this syncs it before the arrow-key walk below uses it.
                if (mouseSelect)
                {
                    cmb.Items.MoveCurrentToPosition(cmb.SelectedIndex);
                }
                mouseSelect = false;
                e.Handled = true;
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    // Enter maps the ComboBox's binding path to its header through the parallel
                    // lists, finds that header's DisplayIndex, and focuses the cell one column to
                    // the right. Example: path at index 1 gives lstCmbCln[1], found at display
                    // index 4, so the cell at column 5 gets focus.
                    int targetColumn = 0;
                    Binding binding = BindingOperations.GetBinding(cmb, ComboBox.SelectedValueProperty);
                    string cbomBPath = binding.Path.Path;
                    // A binding path missing from lstCmbClnBind gives index -1, which throws here
                    // and is logged by the catch below.
                    string columnText = lstCmbCln[lstCmbClnBind.IndexOf(cbomBPath)];
                    DataTable dt = ((DataView)dgNew.ItemsSource).Table;
                    IEnumerable<int> tg = from c in dgNew.Columns where c.Header.ToString() == columnText select c.DisplayIndex;
                    if (tg.Count() != 0)
                    {
                        targetColumn = int.Parse(tg.ToList()[0].ToString());
                    }
                    // Example: with 6 columns and the ComboBox at display index 4, column 5 is
                    // focused. At display index 5 the else branch runs instead.
                    if (targetColumn + 1 < dgNew.Columns.Count)
                    {
                        DataGridRow dgr = dgNew.ContainerFromElement(cmb) as DataGridRow;
                        int targetRowIndex = dgr.GetIndex();
                        DataGridCell newCmm = midaVo.Method.DataGridPlus.GetCell(dgNew, targetRowIndex, targetColumn + 1);
                        if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                        {
                            newCmm.IsSelected = true;
                        }
                        newCmm.Focus();
                    }
                    else
                    {
                        int targetColumn1 = dgNew.Columns.IndexOf(dgNew.CurrentCell.Column);
                        if (targetColumn1 + 1 == dgNew.Columns.Count)
                        {
                            int targetRowIndex1 = dgNew.Items.IndexOf(dgNew.CurrentCell.Item);
                            DataGridCell dgc = null;
                            // On the last column, focus drops to the same column of the next row
                            // only when that next row is the final item, for example the new-item
                            // placeholder.
                            if (dgNew.Items.Count - 1 == targetRowIndex1 + 1)
                            {
                                dgc = midaVo.Method.DataGridPlus.GetCell(dgNew, targetRowIndex1 + 1, targetColumn1);
                                if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                                {
                                    dgc.IsSelected = true;
                                }
                                dgc.Focus();
                            }
                        }
                    }
                }
                else if (e.Key == Key.Down)
                {
                    // A current position of -1 (nothing current yet) is treated as 0 for the walk.
                    int cp = cmb.Items.CurrentPosition != -1 ? cmb.Items.CurrentPosition : 0;
                    // Arrow keys turn an editable ComboBox into a plain list. The cell's Tag is
                    // set to IsEditable so cmbYardType_PreviewMouseDown and
                    // dgNew_CurrentCellChanged can restore editing later.
                    if (cmb.IsEditable)
                    {
                        cmb.IsEditable = false;
                        DataGridRow dgr1 = dgNew.ContainerFromElement(cmb) as DataGridRow;
                        DataGridCell currDgc = new midaVo.Method.CtrlsOper().GetDataGridCell(dgNew, dgr1.GetIndex(), dgNew.Columns.IndexOf(dgNew.CurrentColumn));
                        currDgc.Tag = "IsEditable";
                        Console.WriteLine(currDgc.Column.Header.ToString());
                    }
                    // Moves to the next visible item, skipping collapsed containers. Example:
                    // current 1, item 2 collapsed, item 3 visible, so 3 becomes selected. A null
                    // container, which happens before the drop-down has generated its items, stops
                    // the walk with no change.
                    if (cmb.Items.CurrentPosition < cmb.Items.Count - 1)
                    {
                        for (int i = cp + 1; i < cmb.Items.Count; i++)
                        {
                            ComboBoxItem cmbi = cmb.ItemContainerGenerator.ContainerFromIndex(i) as ComboBoxItem;
                            if (cmbi == null)
                            {
                                return;
                            }
                            if (cmbi.Visibility == Visibility.Collapsed)
                            {
                                cmb.Items.MoveCurrentToNext();
                            }
                            else
                            {
                                cmb.Items.MoveCurrentToPosition(i);
                                cmb.SelectedIndex = cmb.Items.CurrentPosition;
                                Console.WriteLine(cmb.Items.CurrentPosition.ToString() + ": " + cmbi.Content.ToString());
                                break;
                            }
                        }
                    }
                    else
                    {
                        // From the last item, the search wraps and starts again at index 0.
                        for (int i = 0; i < cmb.Items.Count; i++)
                        {
                            ComboBoxItem cmbi = cmb.ItemContainerGenerator.ContainerFromIndex(i) as ComboBoxItem;
                            if (cmbi == null)
                            {
                                return;
                            }
                            if (cmbi.Visibility == Visibility.Collapsed)
                            {
                                cmb.Items.MoveCurrentToNext();
                            }
                            else
                            {
                                cmb.Items.MoveCurrentToPosition(i);
                                cmb.SelectedIndex = cmb.Items.CurrentPosition;
                                break;
                            }
                        }
                    }
                }
                else if (e.Key == Key.Up)
                {
                    // Up mirrors Down, including the switch from editable to list mode and the
                    // IsEditable tag on the cell.
                    int cp = cmb.Items.CurrentPosition != -1 ? cmb.Items.CurrentPosition : 0;
                    if (cmb.IsEditable)
                    {
                        cmb.IsEditable = false;
                        DataGridRow dgr1 = dgNew.ContainerFromElement(cmb) as DataGridRow;
                        DataGridCell currDgc = new midaVo.Method.CtrlsOper().GetDataGridCell(dgNew, dgr1.GetIndex(), dgNew.Columns.IndexOf(dgNew.CurrentColumn));
                        currDgc.Tag = "IsEditable";
                        Console.WriteLine(currDgc.Column.Header.ToString());
                    }
                    // Walks backwards from cp - 1 while i stays above 0. Example: current 3, item
                    // 2 collapsed, item 1 visible, so 1 becomes selected.
                    if (cmb.Items.CurrentPosition > 0)
                    {
                        for (int i = cp - 1; i > 0; i--)
                        {
                            ComboBoxItem cmbi = cmb.ItemContainerGenerator.ContainerFromIndex(i) as ComboBoxItem;
                            if (cmbi == null)
                            {
                                return;
                            }
                            if (cmbi.Visibility == Visibility.Collapsed)
                            {
                                cmb.Items.MoveCurrentToPrevious();
                            }
                            else
                            {
                                cmb.Items.MoveCurrentToPosition(i);
                                cmb.SelectedIndex = cmb.Items.CurrentPosition;
                                Console.WriteLine(cmb.Items.CurrentPosition.ToString() + ": " + cmbi.Content.ToString());
                                break;
                            }
                        }
                    }
                    else
                    {
                        // When the current position is 0 or less, the search wraps to the last
                        // item and walks backwards from there.
                        for (int i = cmb.Items.Count - 1; i > 0; i--)
                        {
                            ComboBoxItem cmbi = cmb.ItemContainerGenerator.ContainerFromIndex(i) as ComboBoxItem;
                            if (cmbi == null)
                            {
                                return;
                            }
                            if (cmbi.Visibility == Visibility.Collapsed)
                            {
                                cmb.Items.MoveCurrentToPrevious();
                            }
                            else
                            {
                                cmb.Items.MoveCurrentToPosition(i);
                                cmb.SelectedIndex = cmb.Items.CurrentPosition;
                                Console.WriteLine(cmb.Items.CurrentPosition.ToString() + ": " + cmbi.Content.ToString());
                                break;
                            }
                        }
                    }
                }
                else if (e.Key == Key.Right || e.Key == Key.Left)
                {
                    // Left and Right re-focus the ComboBox's own cell, pulling focus out of the
                    // ComboBox onto the cell without changing columns, because the key stays
                    // handled.
                    int targetColumn = dgNew.Columns.IndexOf(dgNew.CurrentCell.Column);
                    int targetRowIndex = dgNew.Items.IndexOf(dgNew.CurrentCell.Item);
                    DataGridCell newCmm = midaVo.Method.DataGridPlus.GetCell(dgNew, targetRowIndex, targetColumn);
                    if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                    {
                        newCmm.IsSelected = true;
                    }
                    newCmm.Focus();
                    try
                    {
                        dgNew.CurrentCell = new DataGridCellInfo(newCmm);
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    // A non-editable ComboBox swallows typed keys. An editable one lets them reach
                    // its text box and raises KeyInputEvent.
                    if (!cmb.IsEditable)
                    {
                        e.Handled = true;
                    }
                    else
                    {
                        e.Handled = false;
                        if (KeyInputEvent != null)
                        {
                            KeyInputEvent(sender, e);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:cmbYardType_PreviewKeyDown\r\n" + err.Message, true);
            }
        }

        private void cmbYardType_DropDownOpened(object sender, EventArgs e)
        {
            // Opening the drop-down selects the first item when nothing is chosen yet. It then
            // resets the Items current position to the first item, which the arrow-key walk reads.
            ComboBox cmb = sender as ComboBox;
            cmb.SelectedIndex = cmb.SelectedIndex == -1 ? 0 : cmb.SelectedIndex;
            cmb.Items.MoveCurrentToFirst();
        }

        private void cmbYardType_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Focuses the ComboBox on any mouse press and restores editability for cells that
            // arrow keys had marked IsEditable. It records a click on an already open drop-down so
            // the next key press resyncs the current position.
            try
            {
                ComboBox cmb = sender as ComboBox;
                cmb.Focus();
                if (cmb.ItemsSource == null)
                {
                    return;
                }
                DataGridRow dgr = dgNew.ContainerFromElement(cmb) as DataGridRow;
                DataGridCell currDgc = new midaVo.Method.CtrlsOper().GetDataGridCell(dgNew, dgr.GetIndex(), dgNew.Columns.IndexOf(dgNew.CurrentColumn));
                if (currDgc != null && currDgc.Tag != null && currDgc.Tag.ToString() == "IsEditable")
                {
                    cmb.IsEditable = true;
                }
                if (cmb.IsDropDownOpen)
                {
                    mouseSelect = true;
                }
            }
            catch (Exception err)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:cmbYardType_PreviewMouseDown\r\n" + err.Message, true);
            }
        }

        private void cmbYardType_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                ComboBox cmb = sender as ComboBox;
                // Up and Down are excluded because they only move through the list in
                // PreviewKeyDown and do not change typed text.
                if (e.Key != Key.Down && e.Key != Key.Up)
                {
                    if (cmb.IsEditable)
                    {
                        if (KeyInputEvent != null)
                        {
                            KeyInputEvent(sender, e);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:cmbYardType_PreviewKeyUp\r\n" + err.Message, true);
            }
        }

        private void cmbYardType_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                ComboBox cmb = sender as ComboBox;
                // Non-editable ComboBoxes never raise this event.
                if (cmb.IsEditable && GetBaseDataSourceEvent != null)
                {
                    GetBaseDataSourceEvent(sender);
                }
            }
            catch (Exception err)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:getComboBoxValue\r\n" + err.Message, true);
            }
        }

        private void cmbYardType_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                ComboBox cmb = sender as ComboBox;
                // Pairs with the GotFocus event: only editable ComboBoxes raise it, letting a
                // subscriber check typed text against its source.
                if (cmb.IsEditable && CheckMatchingDataSourceEvent != null)
                {
                    CheckMatchingDataSourceEvent(sender);
                }
            }
            catch (Exception err)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:cmbYardType_LostFocus\r\n" + err.Message, true);
            }
        }

        private void dgNew_CurrentCellChanged(object sender, EventArgs e)
        {
            // Runs after every current-cell move and does several jobs in order: it switches the
            // selection mode by column and restores ComboBox editing or focus. It removes the
            // spare placeholder row and finishes a pending row add by checking required cells.
            // Finally it opens ComboBox drop-downs and focuses DatePickers in the new cell.
            try
            {
                DataGridCell dgcFirst;
                try
                {
                    // Column index 1 switches the grid to whole-row selection and sets
                    // SelectedIndex to 0. Any other column uses single-cell selection with no
                    // selected row. Errors while the current item is missing are ignored.
                    dgcFirst = midaVo.Method.DataGridPlus.GetCell(dgNew, dgNew.Items.IndexOf(dgNew.CurrentCell.Item), 1);
                    if (dgNew.CurrentCell.Column == dgcFirst.Column)
                    {
                        dgNew.SelectionUnit = DataGridSelectionUnit.FullRow;
                        dgNew.SelectedIndex = 0;
                    }
                    else
                    {
                        dgNew.SelectionUnit = DataGridSelectionUnit.Cell;
                        dgNew.SelectedIndex = -1;
                    }
                }
                catch (Exception)
                {
                }

                DataGridCellInfo dgci = dgNew.CurrentCell;
                DataGridCell dgc = new midaVo.Method.CtrlsOper().GetDataGridCellFromCurrentCellInfo(dgNew);
                // A cell tagged IsEditable gets its ComboBox made editable again and focused,
                // undoing the list mode that arrow keys set.
                if (dgc != null && dgc.Tag != null && dgc.Tag.ToString() == "IsEditable")
                {
                    List<ComboBox> lstCmb = new midaVo.Method.CtrlsOper().GetChildObjects<ComboBox>(dgc, typeof(ComboBox));
                    if (lstCmb.Count != 0)
                    {
                        lstCmb[0].IsEditable = true;
                        lstCmb[0].Focus();
                    }
                }
                else if (dgc != null && dgc.Tag == null)
                {
                    List<ComboBox> lstCmb = new midaVo.Method.CtrlsOper().GetChildObjects<ComboBox>(dgc, typeof(ComboBox));
                    if (lstCmb.Count != 0)
                    {
                        if (lstCmb[0].IsEditable)
                        {
                            lstCmb[0].Focus();
                        }
                    }
                }
                // While a real row is current, the trailing placeholder row is removed. New rows
                // therefore appear only through the Enter path that sets blnAddRow.
                if (dgNew.CurrentCell.Item.GetType().Name != "NamedObject")
                {
                    if (dgNew.Items[dgNew.Items.Count - 1].GetType().Name == "NamedObject")
                    {
                        try
                        {
                            dgNew.CanUserAddRows = false;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                // Runs only after Enter has opened a new row and the current cell has landed on a
                // last column. The flag is cleared first so the block runs once per add.
                if (blnAddRow && dgNew.CurrentCell != null && dgNew.CurrentCell.Column != null && dgNew.Columns.IndexOf(dgNew.CurrentCell.Column) == dgNew.Columns.Count - 1)
                {
                    blnAddRow = false;
                    DataGridRow drNew = midaVo.Method.DataGridPlus.GetRow(dgNew, dgNew.Items.CurrentPosition);
                    // Checks the row at Items.CurrentPosition. The first empty required cell is
                    // focused, edited if it is a text column, announced, and its drop-down opened
                    // if it holds a ComboBox.
                    List<DataGridCell> lstCheckCell = checkInputCln(drNew);
                    if (lstCheckCell.Count != 0)
                    {
                        blnAddRow = false;
                        try
                        {
                            // Turns adding back off so the blank row disappears until the missing
                            // value is entered and Enter is pressed again.
                            dgNew.CanUserAddRows = false;
                        }
                        catch (Exception)
                        {
                        }
                        lstCheckCell[0].IsSelected = true;
                        lstCheckCell[0].Focus();
                        if (lstCheckCell[0].Column.GetType().Name == "DataGridTextColumn")
                        {
                            dgNew.BeginEdit();
                        }
                        MessageBox.Show(lstCheckCell[0].Column.Header.ToString() + " 是必须要录入的项！");
                        if (lstCheckCell[0].Column.GetType().Name != "DataGridTextColumn")
                        {
                            List<ComboBox> lst = new midaVo.Method.CtrlsOper().GetChildObjects<ComboBox>(lstCheckCell[0], typeof(ComboBox));
                            if (lst.Count != 0)
                            {
                                lst[0].IsDropDownOpen = true;
                            }
                        }
                        return;
                    }
                    // When the row is complete, focus moves to column index 2 of the current row,
                    // the first entry column.
                    DataGridCell dgcFirstLineObject = midaVo.Method.DataGridPlus.GetCell(dgNew, dgNew.Items.IndexOf(dgNew.CurrentCell.Item), 2);
                    if (dgcFirstLineObject != null)
                    {
                        if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                        {
                            dgcFirstLineObject.IsSelected = true;
                        }
                        dgcFirstLineObject.Focus();
                        try
                        {
                            dgNew.CurrentCell = new DataGridCellInfo(dgcFirstLineObject);
                        }
                        catch (Exception)
                        {
                        }

                        // In isSpaceEdit mode, editing starts at once. A ComboBox in the last
                        // column has cmbCanStartEvent cleared so the selection change caused by
                        // starting the edit does not raise ComboBoxSelectChangeEvent.
                        if (isSpaceEdit)
                        {
                            DataGridCell currDgcFisrt = new midaVo.Method.CtrlsOper().GetDataGridCell(dgNew, dgNew.Items.IndexOf(dgNew.CurrentCell.Item), dgNew.Columns.Count - 1);
                            List<ComboBox> lstCmm = new midaVo.Method.CtrlsOper().GetChildObjects<ComboBox>(currDgcFisrt, typeof(ComboBox));
                            if (lstCmm.Count != 0)
                            {
                                cmbCanStartEvent = false;
                            }
                            dgNew.BeginEdit();
                        }
                    }
                }
                // Landing on a ComboBox column opens its drop-down with the current position on
                // the selected item, or on the first item when nothing is selected. Failures, such
                // as a cell without a ComboBox, are ignored.
                if (dgNew.CurrentCell.Item.GetType().Name != "NamedObject")
                {
                    string columnText = dgNew.CurrentCell.Column.Header.ToString();
                    int isCmbCln = lstCmbCln.IndexOf(columnText);
                    if (isCmbCln != -1)
                    {
                        DataGridCell currCellDgc = new midaVo.Method.CtrlsOper().GetDataGridCellFromCurrentCellInfo(dgNew);
                        List<ComboBox> lstControl = new midaVo.Method.CtrlsOper().GetChildObjects<ComboBox>(currCellDgc, typeof(ComboBox));
                        try
                        {
                            lstControl[0].Items.MoveCurrentToPosition(lstControl[0].SelectedIndex == -1 ? 0 : lstControl[0].SelectedIndex);
                            lstControl[0].IsDropDownOpen = true;
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                // Landing on a non-text column that holds a DatePicker focuses the picker so the
                // date can be typed at once.
                if (dgNew.CurrentCell.Item.GetType().Name != "NamedObject")
                {
                    if (dgNew.CurrentColumn.GetType().Name != "DataGridTextColumn")
                    {
                        DataGridCell currCellDgc = new midaVo.Method.CtrlsOper().GetDataGridCellFromCurrentCellInfo(dgNew);
                        List<DatePicker> lstControl = new midaVo.Method.CtrlsOper().GetChildObjects<DatePicker>(currCellDgc, typeof(DatePicker));
                        if (lstControl.Count != 0)
                        {
                            lstControl[0].Focus();
                        }
                    }
                }
            }
            catch (Exception err)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:dgNew_CurrentCellChanged\r\n" + err.Message, true);
            }
        }

        private void dgNew_RowEditEnding(object sender, DataGridRowEditEndingEventArgs e)
        {
        }

        private void dgNew_InitializingNewItem(object sender, InitializingNewItemEventArgs e)
        {
            // Prepares a row the DataGrid has just added. In isSpaceEdit mode it may move focus
            // back to the row above. It then copies the previous row's text, ComboBox display text
            // and dates into the new row.
            try
            {
                // Focus goes back only when the last column holds a ComboBox and the current item
                // is still the placeholder; it targets column 2 of the row just above.
                if (isSpaceEdit)
                {
                    DataGridCell dgcEdit = new midaVo.Method.CtrlsOper().GetDataGridCell(dgNew, dgNew.Items.IndexOf(dgNew.CurrentCell.Item), dgNew.Columns.Count - 1);
                    List<ComboBox> lstCmm = new midaVo.Method.CtrlsOper().GetChildObjects<ComboBox>(dgcEdit, typeof(ComboBox));
                    if (lstCmm.Count != 0)
                    {
                        if (dgNew.CurrentCell.Item.GetType().Name == "NamedObject")
                        {
                            dgcEdit = new midaVo.Method.CtrlsOper().GetDataGridCell(dgNew, dgNew.Items.IndexOf(dgNew.CurrentCell.Item) - 1, 2);
                            if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                            {
                                dgcEdit.IsSelected = true;
                            }
                            dgcEdit.Focus();
                            dgNew.CurrentCell = new DataGridCellInfo(dgcEdit);
                        }
                    }
                }

                // Taken from Items.CurrentPosition; a new first row has no previous row, so
                // nothing is copied.
                int prevRowIndex = dgNew.Items.CurrentPosition - 1;
                if (prevRowIndex < 0)
                {
                    return;
                }
                // Only text columns listed in lstInputCopyPre are copied here. ComboBox and
                // template columns are skipped because their controls are handled below.
                for (int i = 0; i < dgNew.Columns.Count; i++)
                {
                    string columnText = dgNew.Columns[i].Header.ToString();
                    if (lstInputCopyPre.IndexOf(columnText) == -1)
                    {
                        continue;
                    }
                    if (lstCmbCln.IndexOf(columnText) != -1 || dgNew.Columns[i].GetType().Name == "DataGridTemplateColumn")
                    {
                        continue;
                    }
                    string preRowText = new midaVo.Method.CtrlsOper().GetDataGridCellText(dgNew, prevRowIndex, i);
                    new midaVo.Method.CtrlsOper().SetDataGridCellText(dgNew, prevRowIndex + 1, i, preRowText);

                }
                DataGridRow dgrNew = midaVo.Method.DataGridPlus.GetRow(dgNew, dgNew.Items.CurrentPosition);
                DataGridRow dgrPre = midaVo.Method.DataGridPlus.GetRow(dgNew, prevRowIndex);
                List<ComboBox> lstCtrlNew = new midaVo.Method.CtrlsOper().GetChildObjects<ComboBox>(dgrNew, typeof(ComboBox));
                List<ComboBox> lstCtrlPre = new midaVo.Method.CtrlsOper().GetChildObjects<ComboBox>(dgrPre, typeof(ComboBox));
                // The i-th ComboBox is paired with header lstCmbCln[i], so ComboBox order must
                // match that list. The display text goes into Tag, and cmbYardType_Loaded turns it
                // into a selection when the new ComboBox loads.
                for (int i = 0; i < lstCtrlNew.Count; i++)
                {
                    string clnName = lstCmbCln[i];
                    if (lstInputCopyPre.IndexOf(clnName) == -1)
                    {
                        continue;
                    }
                    lstCtrlNew[i].Tag = lstCtrlPre[i].Text;
                }
                List<DatePicker> lstDtpNew = new midaVo.Method.CtrlsOper().GetChildObjects<DatePicker>(dgrNew, typeof(DatePicker));
                List<DatePicker> lstDtpPre = new midaVo.Method.CtrlsOper().GetChildObjects<DatePicker>(dgrPre, typeof(DatePicker));
                // Every DatePicker is copied by position, whether or not its column is in
                // lstInputCopyPre.
                for (int i = 0; i < lstDtpNew.Count; i++)
                {
                    lstDtpNew[i].SelectedDate = lstDtpPre[i].SelectedDate;
                    lstDtpNew[i].Text = lstDtpPre[i].Text;
                }
            }
            catch (Exception err)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:dgNew_InitializingNewItem\r\n" + err.Message, true);
            }
        }

        private void dgNew_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            // Row headers are 1-based; the item at index 0 shows 1.
            e.Row.Header = e.Row.GetIndex() + 1;
        }

        private void dgNew_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
        }

        private void dgNew_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // Validates a TextBox edit as it ends. It upper-cases listed columns, turns blank
            // numeric input into 0, and runs the two numeric checks, stopping at the first
            // failure. Last, it marks blank required columns with a red border. Template-column
            // editors are not checked here.
            try
            {
                int targetColumn = dgNew.Columns.IndexOf(e.Column);
                {
                    if (e.EditingElement is TextBox)
                    {
                        if (lstToUperCln.IndexOf(e.Column.Header.ToString()) != -1)
                        {
                            (e.EditingElement as TextBox).Text = (e.EditingElement as TextBox).Text.ToUpper();//转换大写
                        }
                        // Spaces are removed for checking only; the TextBox keeps them. Example: "
                        // 1 2" is checked as "12".
                        string editContent = (e.EditingElement as TextBox).Text.Replace(" ", "");
                        // The editing TextBox sits directly in its DataGridCell, so the cell is
                        // reached through Parent.
                        DataGridCell dgc = (e.EditingElement as TextBox).Parent as DataGridCell;
                        Dictionary<string, int> dicMatchClnName = dicClnDecimal.Where(c => c.Key == dgc.Column.Header.ToString()).ToDictionary(k => k.Key, v => v.Value);
                        // Example: a blank number column becomes "0", so it passes both checks and
                        // commits as zero instead of failing.
                        if ((dicMatchClnName.Count > 0 || lstClnNumber.IndexOf(dgc.Column.Header.ToString()) != -1) && editContent == "")//数字类型的输入不能为NULL，这里设为0
                        {
                            (e.EditingElement as TextBox).Text = "0";//设为0
                            editContent = "0";
                        }
                        // Each check returns an error message, or "" when the value passes.
                        string blnToFolat = checkNumbericFormat(dgc.Column.Header.ToString(), editContent);
                        if (blnToFolat != "")
                        {
                            if (lstCellFormatErr.IndexOf(dgc) == -1)
                            {
                                lstCellFormatErr.Add(dgc);
                                dgc.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                            }
                            // e.Cancel is not set, so the value still commits. The cell stays in
                            // lstCellFormatErr and stays red until a later edit passes, and the
                            // required-field check is skipped for this edit.
                            MessageBox.Show(blnToFolat);
                            return;
                        }
                        else
                        {
                            if (lstCellFormatErr.IndexOf(dgc) != -1)
                            {
                                lstCellFormatErr.RemoveAt(lstCellFormatErr.IndexOf(dgc));
                                dgc.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                            }
                        }
                        // The decimal-place rule runs only after the plain number rule passed.
                        // Passing it also clears any earlier error for this cell.
                        blnToFolat = checkNumbericWidthDotFormat(dgc.Column.Header.ToString(), editContent);
                        if (blnToFolat != "")
                        {
                            if (lstCellFormatErr.IndexOf(dgc) == -1)
                            {
                                lstCellFormatErr.Add(dgc);
                                dgc.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                            }
                            MessageBox.Show(blnToFolat);
                            return;
                        }
                        else
                        {
                            if (lstCellFormatErr.IndexOf(dgc) != -1)
                            {
                                lstCellFormatErr.RemoveAt(lstCellFormatErr.IndexOf(dgc));
                                dgc.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                            }
                        }
                        // A blank required text column gets a red border and a message. Any other
                        // value clears the border, including one left by an earlier failure.
                        if (editContent == "" && lstInputCln.IndexOf(e.Column.Header.ToString()) != -1)
                        {
                            dgc.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                            MessageBox.Show("\"" + e.Column.Header.ToString() + "\"" + "必须要输入！");
                        }
                        else
                        {
                            dgc.BorderBrush = null;
                        }
                    }
                }
            }
            catch (Exception err)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:dgNew_CellEditEnding\r\n" + err.Message, true);
            }
        }
        /// <summary>
        /// 指定列数据校验
        /// </summary>
        /// <param name="dgc"></param>
        /// <returns></returns>
        bool excNumberCheck(DataGridCell dgc)
        {
            // Repeats the two numeric checks on a cell's committed text, updating lstCellFormatErr
            // and colors the same way. It returns false on the first failure. Cells whose content
            // is neither a TextBox nor a TextBlock always pass.
            if (!(dgc.Content is TextBox) && !(dgc.Content is TextBlock))
            {
                return true;
            }
            string clnName = dgc.Column.Header.ToString();
            string content = (new midaVo.Method.CtrlsOper()).GetDataGridCellText(this, dgc);
            string blnToFolat = checkNumbericFormat(dgc.Column.Header.ToString(), content);
            if (blnToFolat != "")
            {
                if (lstCellFormatErr.IndexOf(dgc) == -1)
                {
                    lstCellFormatErr.Add(dgc);
                    dgc.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                }
                return false;
            }
            else
            {
                if (lstCellFormatErr.IndexOf(dgc) != -1)
                {
                    lstCellFormatErr.RemoveAt(lstCellFormatErr.IndexOf(dgc));
                    dgc.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                }
            }
            blnToFolat = checkNumbericWidthDotFormat(dgc.Column.Header.ToString(), content);
            if (blnToFolat != "")
            {
                if (lstCellFormatErr.IndexOf(dgc) == -1)
                {
                    lstCellFormatErr.Add(dgc);
                    dgc.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#FF0000"));
                }
                return false;
            }
            else
            {
                if (lstCellFormatErr.IndexOf(dgc) != -1)
                {
                    lstCellFormatErr.RemoveAt(lstCellFormatErr.IndexOf(dgc));
                    dgc.Foreground = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#000000"));
                }
            }
            return true;
        }

        /// <summary>
        /// 判断单元格内容是否符合数字的条件
        /// </summary>
        /// <param name="clnName"></param>
        /// <param name="txt"></param>
        /// <returns></returns>
        public string checkNumbericFormat(string clnName, string txt)
        {
            if (lstClnNumber.IndexOf(clnName) == -1)
            {
                return "";
            }
            else
            {
                if (txt.Replace(" ", "") == "")
                {
                    return "\"" + clnName + "\"" + "无法识别的数字！";
                }
                else
                {
                    // Text without a point gives LastIndexOf -1, which cannot equal Length - 1
                    // here because blank text was already rejected.
                    if (txt.LastIndexOf(".") == txt.Length - 1)
                    {
                        return "\"" + clnName + "\"" + "不能以小数点结尾！";
                    }
                    try
                    {
                        // Parsing uses Convert.ToDecimal with the current culture; any failure
                        // becomes the unrecognised-number message.
                        decimal dTst = Convert.ToDecimal(txt);
                    }
                    catch (Exception)
                    {
                        return "\"" + clnName + "\"" + "无法识别的数字！";
                    }
                    if (Convert.ToDecimal(txt) < 0)
                    {
                        return "\"" + clnName + "\"" + "不能为负！";
                    }
                }
            }
            return "";
        }
        /// <summary>
        /// 判断单元格内容是否符合数字的条件
        /// </summary>
        /// <param name="clnName"></param>
        /// <param name="txt"></param>
        /// <returns></returns>
        public string checkNumbericWidthDotFormat(string clnName, string txt)
        {
            // Returns "" for columns without a decimal setting. Otherwise it applies the same
            // blank and trailing-point rules, then the place rule, then the sign rule. Example:
            // with setting 2, "1.234" fails on three places; with setting 0, "5.0" fails as not a
            // whole number.
            Dictionary<string, int> dicMatchClnName = dicClnDecimal.Where(c => c.Key == clnName).ToDictionary(k => k.Key, v => v.Value);
            if (dicMatchClnName.Count == 0)
            {
                return "";
            }
            else
            {
                if (txt.Replace(" ", "") == "")
                {
                    return "\"" + clnName + "\"" + "无法识别的数字！";
                }
                else
                {
                    if (txt.LastIndexOf(".") == txt.Length - 1)
                    {
                        return "\"" + clnName + "\"" + "不能以小数点结尾！";
                    }
                    try
                    {
                        decimal dTst = Convert.ToDecimal(txt);
                        int dotIdx = txt.LastIndexOf(".");
                        if (dicMatchClnName[clnName] > 0)
                        {
                            // Counts digits after the last point. Any positive setting allows two,
                            // so "1.23" passes and "1.234" fails.
                            if (dotIdx != -1 && txt.Substring(dotIdx + 1).Length > 2)
                            {
                                return "\"" + clnName + "\"" + "不能超过两位小数！";
                            }
                        }
                        else
                        {
                            if (dotIdx != -1)
                            {
                                return "\"" + clnName + "\"" + "必须是整数！";
                            }
                        }
                    }
                    catch (Exception)
                    {
                        return "\"" + clnName + "\"" + "无法识别的数字！";
                    }
                    // The sign is checked last, so "-1.234" reports the decimal-place error first.
                    if (Convert.ToDecimal(txt) < 0)
                    {
                        return "\"" + clnName + "\"" + "不能为负！";
                    }
                }
            }
            return "";
        }

        private List<DataGridCell> checkInputCln(DataGridRow dgr)
        {
            // Collects the empty required cells of one row in column order, starting at column
            // index 2, and callers use the first entry. Text columns read the TextBlock or TextBox
            // text. Template columns are sorted by the root type of their CellTemplate, and only a
            // DatePicker or ComboBox root is checked.
            List<DataGridCell> lstBadDgc = new List<DataGridCell>();
            int rowIndx = dgr.GetIndex();
            for (int i = 2; i < dgNew.Columns.Count; i++)
            {
                string cln = dgNew.Columns[i].Header.ToString();
                if (lstInputCln.IndexOf(cln) == -1)
                {
                    continue;
                }
                else
                {
                    DataGridCell tmm = midaVo.Method.DataGridPlus.GetCell(dgNew, rowIndx, i);
                    if (dgNew.Columns[i].GetType().Name == "DataGridTextColumn")
                    {
                        string content = "";
                        // A text cell shows a TextBlock normally and a TextBox while editing, so
                        // both are read; any other content counts as empty.
                        if (tmm.Content is TextBlock)
                        {
                            content = (tmm.Content as TextBlock).Text.Replace(" ", "");
                        }
                        else if (tmm.Content is TextBox)
                        {
                            content = (tmm.Content as TextBox).Text.Replace(" ", "");
                        }
                        if (content == "")
                        {
                            lstBadDgc.Add(tmm);
                        }
                        continue;
                    }
                    ContentPresenter cp = tmm.Content as ContentPresenter;
                    DataGridTemplateColumn dgc = dgNew.Columns[i] as DataGridTemplateColumn;
                    // LoadContent builds a fresh copy of the template just to read its root type.
                    // A DatePicker or ComboBox wrapped inside a panel lands in default and is
                    // never reported.
                    switch (dgc.CellTemplate.LoadContent().GetType().Name)
                    {
                        case "DatePicker":
                            // Uses the first control of the expected type found in the cell, and
                            // checks its visible Text rather than the bound value.
                            DatePicker dp = new midaVo.Method.CtrlsOper().GetChildObjects<DatePicker>(tmm, typeof(DatePicker))[0];
                            if (dp.Text.Replace(" ", "") == "")
                            {
                                lstBadDgc.Add(tmm);
                            }
                            break;
                        case "ComboBox":
                            ComboBox cmb = new midaVo.Method.CtrlsOper().GetChildObjects<ComboBox>(tmm, typeof(ComboBox))[0];
                            if (cmb.Text.Replace(" ", "") == "")
                            {
                                lstBadDgc.Add(tmm);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return lstBadDgc;
        }
        private bool checkColumn()
        {
            // Returns true when it has just committed an editing text cell in a lstDataCheckCln
            // column, telling dgNew_PreviewKeyDown to stop. One Enter commits, and the next Enter
            // moves on.
            bool async = false;
            if (lstDataCheckCln.IndexOf(dgNew.CurrentCell.Column.Header.ToString()) != -1)
            {
                DataGridCell dgc = new midaVo.Method.CtrlsOper().GetDataGridCell(dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), dgNew.Columns.IndexOf(dgNew.CurrentColumn));
                if (dgc.IsEditing && dgc.Column.GetType().Name == "DataGridTextColumn")
                {
                    dgNew.CommitEdit(DataGridEditingUnit.Cell, true);
                    dgc.IsEditing = false;
                    async = true;
                }
            }
            return async;
        }

        private void dgNew_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Routes every key in the grid. It blocks edits in read-only cells, handles Delete and
            // Backspace on the 序号 column as row deletion, and checks and moves on or adds rows for
            // Enter. It also steers Tab and the arrow keys across row ends and forwards arrow keys
            // to ComboBox columns.
            try
            {
                // Keys pass through with default grid handling until a current item, column and
                // cell all exist.
                if (dgNew.CurrentItem == null)
                {
                    return;
                }
                if (dgNew.CurrentColumn == null)
                {
                    return;
                }
                if (dgNew.CurrentCell.Column == null)
                {
                    return;
                }
                // A cell counts as read-only when its header is listed or its Tag is the string
                // ReadOnly. Only Enter, Tab and the arrow keys get through.
                if (lstReadOnlyCln.IndexOf(dgNew.CurrentCell.Column.Header.ToString()) != -1 ||
                    (new midaVo.Method.CtrlsOper().GetDataGridCellFromCurrentCellInfo(dgNew)) != null && (new midaVo.Method.CtrlsOper().GetDataGridCellFromCurrentCellInfo(dgNew)).Tag != null &&
                    (new midaVo.Method.CtrlsOper().GetDataGridCellFromCurrentCellInfo(dgNew)).Tag.ToString() == "ReadOnly")
                {
                    if (
                             e.Key != Key.Return
                          && e.Key != Key.Return
                          && e.Key != Key.Tab
                          && e.Key != Key.Left
                          && e.Key != Key.Right
                          && e.Key != Key.Down
                          && e.Key != Key.Up)
                    {
                        e.Handled = true;
                        return;
                    }
                }
                // Delete and Backspace in a listed read-only column are blocked here as well,
                // ahead of the clearing logic below.
                if ((e.Key == Key.Delete || e.Key == Key.Back) && lstReadOnlyCln.IndexOf(dgNew.CurrentCell.Column.Header.ToString()) != -1)
                {
                    e.Handled = true;
                    return;
                }
                // Delete or Backspace on a non-editing text cell clears the shown text and opens
                // the cell for editing, instead of letting the grid treat the key as a row delete.
                if (dgNew.CurrentCell.Column.Header.ToString() != "序号" && (e.Key == Key.Delete || e.Key == Key.Back))
                {
                    if (dgNew.CurrentCell.Item.GetType().Name != "NamedObject")
                    {
                        DataGridCell dgc = new midaVo.Method.CtrlsOper().GetDataGridCellFromCurrentCellInfo(dgNew);
                        if (dgc != null && dgc.Content.GetType().Name == "TextBlock")
                        {
                            (dgc.Content as TextBlock).Text = "";
                            dgNew.BeginEdit();
                            e.Handled = true;
                            return;
                        }
                    }
                }
                // The 序号 column with only one data row, alone or followed by the placeholder,
                // resets the table rather than removing a row.
                if (dgNew.CurrentCell.Column.Header.ToString() == "序号" && (e.Key == Key.Delete || e.Key == Key.Back))
                {
                    if (dgNew.CurrentCell.Item.GetType().Name != "NamedObject")
                    {
                        // Example: two items where the second is the placeholder counts as a
                        // single data row.
                        if ((dgNew.Items.Count == 1) || (dgNew.Items.Count == 2 && dgNew.Items[1].GetType().Name == "NamedObject"))
                        {
                            e.Handled = true;
                            if (RowDeleteEvent != null)
                            {
                                RowDeleteEvent(sender, e);
                            }
                            dgNew.CommitEdit(DataGridEditingUnit.Row, true);
                            DataTable dt = ((DataView)dgNew.ItemsSource).Table;
                            // The source is detached, emptied and reattached with adding enabled,
                            // so a fresh placeholder row exists for startEditLastRow to focus.
                            dgNew.CanUserAddRows = true;
                            dgNew.ItemsSource = null;
                            midaVo.Method.Method.removeTableAllRow(dt);
                            dgNew.ItemsSource = dt.DefaultView;
                            startEditLastRow();
                            return;
                        }
                    }
                }
                // Before any Enter handling, text in the current cell's DatePicker that does not
                // parse as a date is cleared, so a bad entry never stays half-typed.
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    try
                    {
                        DataGridCell dgcFirstLineUcn = midaVo.Method.DataGridPlus.GetCell(dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), dgNew.Columns.IndexOf(dgNew.CurrentColumn));
                        if (dgcFirstLineUcn != null)
                        {
                            List<DatePicker> lstCtrl = new midaVo.Method.CtrlsOper().GetChildObjects<DatePicker>(dgcFirstLineUcn, typeof(DatePicker));
                            if (lstCtrl.Count != 0)
                            {
                                DateTime dt;
                                string txt = lstCtrl[0].Text.Trim();
                                if (!DateTime.TryParse(txt, out dt))
                                {
                                    lstCtrl[0].Text = "";
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                    // A lstDataCheckCln column consumes this Enter to commit its edit; nothing
                    // else happens on this press.
                    if (checkColumn())
                    {
                        e.Handled = true;
                        return;
                    }

                    // Enter on the last column validates the row and then either moves to the next
                    // row or opens a new one.
                    if (dgNew.Columns.IndexOf(dgNew.CurrentColumn) == dgNew.Columns.Count - 1)
                    {
                        // On the placeholder row, Enter just moves to column 2 of that same row.
                        if (dgNew.CurrentCell.Item.GetType().Name == "NamedObject")
                        {
                            e.Handled = true;
                            int rowIndex = dgNew.Items.IndexOf(dgNew.CurrentItem);
                            int columnIndex = 2;
                            DataGridCell dgc = midaVo.Method.DataGridPlus.GetCell(dgNew, rowIndex, columnIndex);
                            if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                            {
                                dgc.IsSelected = true;
                            }
                            dgc.Focus();
                            try
                            {
                                dgNew.CurrentCell = new DataGridCellInfo(dgc);
                            }
                            catch (Exception)
                            {
                            }
                            return;
                        }
                        // The current cell is rechecked, but lstCellFormatErr also holds cells
                        // from earlier edits, so any outstanding error anywhere blocks the move
                        // and is focused first.
                        excNumberCheck(midaVo.Method.DataGridPlus.GetCell(dgNew, dgNew.Items.IndexOf(dgNew.CurrentItem), dgNew.Columns.IndexOf(dgNew.CurrentColumn)));
                        if (lstCellFormatErr.Count != 0)
                        {
                            e.Handled = true;
                            if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                            {
                                lstCellFormatErr[0].IsSelected = true;
                            }
                            lstCellFormatErr[0].Focus();
                            try
                            {
                                dgNew.CurrentCell = new DataGridCellInfo(lstCellFormatErr[0]);
                            }
                            catch (Exception)
                            {
                            }
                            if (lstCellFormatErr[0].Column.GetType().Name == "DataGridTextColumn")
                            {
                                dgNew.BeginEdit();
                            }
                            MessageBox.Show("\"" + lstCellFormatErr[0].Column.Header.ToString() + "\"数字有误，请更正！");
                            return;
                        }
                        /*
                         * 用户自定义回车事件
                         */
                        if (EnterEvent != null)
                        {
                            // A subscriber returning false keeps the user on this cell.
                            if (!EnterEvent(sender, e))
                            {
                                e.Handled = true;
                                return;
                            }
                        }
                        // Checked after the subscriber, which can set the flag during EnterEvent.
                        if (!repeatCheckOk)
                        {
                            e.Handled = true;
                            MessageBox.Show("数据有重复！");
                            return;
                        }
                        // Example: with App.iMaxInputRowCount at 50, Enter on the last column of
                        // row index 49, the 50th row, stops with the limit message.
                        if (dgNew.Items.IndexOf(dgNew.CurrentCell.Item) == App.iMaxInputRowCount - 1)
                        {
                            e.Handled = true;
                            MessageBox.Show("一次最多只能录入 "+App.iMaxInputRowCount.ToString()+" 条数据，请保存后再录入！");
                            return;
                        }
                        else
                        {
                            // When the placeholder already ends the list, only the last real row,
                            // second from the end, opens a new row.
                            if (dgNew.Items[dgNew.Items.Count - 1].GetType().Name == "NamedObject")
                            {
                                if (dgNew.CurrentItem.GetType().Name != "NamedObject")
                                {
                                    if (dgNew.Items.Count >= 2 && dgNew.CurrentItem == dgNew.Items[dgNew.Items.Count - 2])
                                    {
                                        if (allowNewRow)
                                        {
                                            // The row is committed first so its values reach the
                                            // table. Then adding is enabled and blnAddRow is set;
                                            // e.Handled stays false, so the DataGrid's own Enter
                                            // handling moves the current cell, which
                                            // dgNew_CurrentCellChanged picks up.
                                            dgNew.CommitEdit(DataGridEditingUnit.Row, true);
                                            dgNew.CanUserAddRows = true;
                                            blnAddRow = true;
                                        }                                        
                                    }
                                }
                            }
                            else
                            {
                                // Without a placeholder, the final item opens a new row, and any
                                // earlier row is sent to its own first entry column.
                                if (dgNew.Items.IndexOf(dgNew.CurrentItem) == dgNew.Items.Count - 1)
                                {
                                    if (allowNewRow)
                                    {
                                        dgNew.CommitEdit(DataGridEditingUnit.Row, true);
                                        dgNew.CanUserAddRows = true;
                                        blnAddRow = true;
                                    }
                                }
                                else
                                {
                                    int rowIndex = dgNew.Items.IndexOf(dgNew.CurrentItem);
                                    int columnIndex = 2;
                                    DataGridCell dgc = midaVo.Method.DataGridPlus.GetCell(dgNew, rowIndex, columnIndex);
                                    // A disabled column 2 falls back to column 3, as in
                                    // startEditLastRow. e.Handled stays false, so the DataGrid's
                                    // own Enter handling still runs after this focus change.
                                    if (!dgc.IsEnabled)
                                    {
                                        dgc = midaVo.Method.DataGridPlus.GetCell(dgNew, rowIndex, columnIndex + 1);
                                    }
                                    if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                                    {
                                        dgc.IsSelected = true;
                                    }
                                    dgc.Focus();
                                    try
                                    {
                                        dgNew.CurrentCell = new DataGridCellInfo(dgc);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // Enter on a ComboBox column with items goes to
                        // cmbYardType_PreviewKeyDown. That handler moves to the next column by
                        // header and marks the key handled.
                        if (dgNew.CurrentCell.Item.GetType().Name != "NamedObject")
                        {
                            string columnText = dgNew.CurrentCell.Column.Header.ToString();
                            int isCmbCln = lstCmbCln.IndexOf(columnText);
                            if (isCmbCln != -1)
                            {
                                DataGridCell currCellDgc = new midaVo.Method.CtrlsOper().GetDataGridCellFromCurrentCellInfo(dgNew);
                                List<ComboBox> lstControl = new midaVo.Method.CtrlsOper().GetChildObjects<ComboBox>(currCellDgc, typeof(ComboBox));
                                if (lstControl.Count != 0 && lstControl[0].Items.Count != 0)
                                {
                                    cmbYardType_PreviewKeyDown(lstControl[0], e);
                                    return;
                                }
                            }
                        }
                        // Any other column moves one cell to the right in the same row and handles
                        // the key, so Enter never moves down before the last column.
                        int targetColumn = dgNew.Columns.IndexOf(dgNew.CurrentColumn);
                        e.Handled = true;
                        if (targetColumn + 1 < dgNew.Columns.Count)
                        {
                            int targetRowIndex = dgNew.Items.IndexOf(dgNew.CurrentItem);
                            DataGridCell newCmm = midaVo.Method.DataGridPlus.GetCell(dgNew, targetRowIndex, targetColumn + 1);
                            if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                            {
                                newCmm.IsSelected = true;
                            }
                            newCmm.Focus();
                            try
                            {
                                dgNew.CurrentCell = new DataGridCellInfo(newCmm);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                else if (e.Key == Key.Delete || e.Key == Key.Back)
                {
                    // Reached for the 序号 column only when more than one data row exists; the
                    // single-row case was handled above.
                    if (dgNew.CurrentCell.Column.Header.ToString() == "序号")
                    {
                        int targetRowIndex = dgNew.Items.IndexOf(dgNew.CurrentCell.Item);
                        if (dgNew.Items.Count == 1)
                        {
                            e.Handled = true;
                            return;
                        }
                        if (RowDeleteEvent != null)
                        {
                            RowDeleteEvent(sender, e);
                        }
                        // Commits pending edits, then removes the DataTable row at the item's
                        // index. This relies on Items order matching Rows order, and removal
                        // errors are ignored.
                        dgNew.CommitEdit(DataGridEditingUnit.Row, true);
                        try
                        {
                            ((DataView)dgNew.ItemsSource).Table.Rows.RemoveAt(targetRowIndex);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else if (!Keyboard.IsKeyDown(Key.LeftShift) && !Keyboard.IsKeyDown(Key.RightShift) && Keyboard.IsKeyDown(Key.Tab))
                {
                    // Tab without Shift: on the last column it moves to column 1 of the next row
                    // when one exists and the list does not end with the placeholder. Otherwise it
                    // goes to column 1 of row 0.
                    if (dgNew.Columns.IndexOf(dgNew.CurrentColumn) == dgNew.Columns.Count - 1)
                    {
                        //跳过第一列，原因如下
                        //因为键盘操作会导致tab键跳转到第一行的第一列，从而达到第第二行的空列的首空列进行输入
                        //但是由于总有一个空行被绑定为NamedObject，那么这个时候tab将焦点转移到第一行的第一列进行输入
                        //这不符合tab的设计意图。所以补此行代码。
                        int targetRowIndex = dgNew.Items.IndexOf(dgNew.CurrentCell.Item);
                        if (targetRowIndex < dgNew.Items.Count - 1 && dgNew.Items[dgNew.Items.Count - 1].GetType().Name != "NamedObject")
                        {
                            DataGridCell newCmm = midaVo.Method.DataGridPlus.GetCell(dgNew, targetRowIndex + 1, 1);
                            if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                            {
                                newCmm.IsSelected = true;
                            }
                            newCmm.Focus();
                            try
                            {
                                dgNew.CurrentCell = new DataGridCellInfo(newCmm);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        {
                            DataGridCell newCmm = midaVo.Method.DataGridPlus.GetCell(dgNew, 0, 1);
                            if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                            {
                                newCmm.IsSelected = true;
                            }
                            newCmm.Focus();
                            try
                            {
                                dgNew.CurrentCell = new DataGridCellInfo(newCmm);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                    else
                    {
                        // Before the last column, Tab always moves one cell to the right and
                        // handles the key, whether or not the column holds a ComboBox.
                        string columnText = dgNew.CurrentCell.Column.Header.ToString();
                        int isCmbCln = lstCmbCln.IndexOf(columnText);
                        if (isCmbCln != -1)
                        {//不可编辑的combox列直接用tab移动
                            e.Handled = true;
                            int targetRowIndex = dgNew.Items.IndexOf(dgNew.CurrentCell.Item);
                            int targetColumn = dgNew.Columns.IndexOf(dgNew.CurrentCell.Column);
                            DataGridCell newCmm = midaVo.Method.DataGridPlus.GetCell(dgNew, targetRowIndex, targetColumn + 1);
                            if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                            {
                                newCmm.IsSelected = true;
                            }
                            newCmm.Focus();
                            try
                            {
                                dgNew.CurrentCell = new DataGridCellInfo(newCmm);
                            }
                            catch (Exception)
                            {
                            }
                        }
                        else
                        {
                            e.Handled = true;
                            int targetRowIndex = dgNew.Items.IndexOf(dgNew.CurrentCell.Item);
                            int targetColumn = dgNew.Columns.IndexOf(dgNew.CurrentCell.Column);
                            DataGridCell newCmm = midaVo.Method.DataGridPlus.GetCell(dgNew, targetRowIndex, targetColumn + 1);
                            if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                            {
                                newCmm.IsSelected = true;
                            }
                            newCmm.Focus();
                            try
                            {
                                dgNew.CurrentCell = new DataGridCellInfo(newCmm);
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                else if ((Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) && Keyboard.IsKeyDown(Key.Tab))
                {
                    // Shift+Tab only re-focuses the current cell and leaves the key unhandled, so
                    // the grid's own backward Tab runs afterwards from a focused cell.
                    int targetRowIndex = dgNew.Items.IndexOf(dgNew.CurrentCell.Item);
                    int targetColumn = dgNew.Columns.IndexOf(dgNew.CurrentCell.Column);
                    DataGridCell newCmm = midaVo.Method.DataGridPlus.GetCell(dgNew, targetRowIndex, targetColumn);
                    if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                    {
                        newCmm.IsSelected = true;
                    }
                    newCmm.Focus();
                    try
                    {
                        dgNew.CurrentCell = new DataGridCellInfo(newCmm);
                    }
                    catch (Exception)
                    {
                    }
                }
                else if (e.Key == Key.Left)
                {
                    // Left from column 2, the first entry column, on any row but the first jumps
                    // to the last column of the row above. Other Left presses use the grid's
                    // default handling.
                    int currColumn = dgNew.Columns.IndexOf(dgNew.CurrentCell.Column);
                    int currRow = dgNew.Items.IndexOf(dgNew.CurrentCell.Item);
                    if (currColumn == 2 && currRow != 0)
                    {
                        e.Handled = true;
                        DataGridCell newDGC = (midaVo.Method.DataGridPlus.GetCell(dgNew, currRow - 1, (dgNew.Columns.Count - 1)));
                        if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                        {
                            newDGC.IsSelected = true;
                        }
                        newDGC.Focus();
                        try
                        {
                            dgNew.CurrentCell = new DataGridCellInfo(newDGC);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else if (e.Key == Key.Right)
                {
                    // Right from the last column jumps to column 2 of the next row, only when that
                    // row exists and is not the placeholder.
                    int currColumn = dgNew.Columns.IndexOf(dgNew.CurrentCell.Column);
                    int currRow = dgNew.Items.IndexOf(dgNew.CurrentCell.Item);
                    if (currColumn == dgNew.Columns.Count - 1 && (currRow < dgNew.Items.Count - 1 && dgNew.Items[currRow + 1].GetType().Name != "NamedObject"))
                    {
                        e.Handled = true;
                        DataGridCell newDGC = (midaVo.Method.DataGridPlus.GetCell(dgNew, currRow + 1, 2));
                        if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                        {
                            newDGC.IsSelected = true;
                        }
                        newDGC.Focus();
                        try
                        {
                            dgNew.CurrentCell = new DataGridCellInfo(newDGC);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else if (e.Key == Key.Down || e.Key == Key.Up)
                {
                    // On ComboBox columns, Up and Down step through the items instead of changing
                    // rows.
                    if (lstCmbCln.IndexOf(dgNew.CurrentCell.Column.Header.ToString()) != -1)
                    {
                        DataGridCell currCellDgc = new midaVo.Method.CtrlsOper().GetDataGridCellFromCurrentCellInfo(dgNew);
                        List<ComboBox> lstControl = new midaVo.Method.CtrlsOper().GetChildObjects<ComboBox>(currCellDgc, typeof(ComboBox));
                        if (lstControl.Count != 0)
                        {
                            cmbYardType_PreviewKeyDown(lstControl[0], e);
                            return;
                        }
                    }
                }
                else if (e.Key == Key.Escape)
                {
                    // Escape is swallowed, so the grid never cancels an edit or row add through
                    // it.
                    e.Handled = true;
                    return;
                }
            }
            catch (Exception err)
            {
                // The pressed key is included in the log entry to help trace which branch failed.
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:dgNew_PreviewKeyDown\r\n按下的键：" + e.Key + "\r\n" + err.Message, true);
            }
        }


        public DataGridRow GetRow(DataGrid dataGrid, int rowIndex)
        {
            // Returns the row container at rowIndex. If it is not generated yet, which happens
            // with virtualized rows, it forces a layout pass and asks once more. It gives null
            // when the row still does not exist or the lookup throws.
            try
            {
                var row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
                if (row == null)
                {
                    dataGrid.UpdateLayout();
                    row = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
                }
                return row;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void dgNew_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            // Renumbers every realized data row after a row is unloaded so headers stay
            // contiguous. Example: removing the second of four rows leaves headers 1, 2, 3.
            for (int i = 0; i < dgNew.Items.Count; i++)
            {
                if (dgNew.Items[i].GetType().Name == "NamedObject")
                {
                    continue;
                }
                DataGridRow row = GetRow(dgNew, i);
                if (row != null)
                {
                    row.Header = row.GetIndex() + 1;
                }
            }
        }

        private void dtp_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            // Forwards the change unmodified.
            try
            {
                if (DatePickerSelectChangeEvent != null)
                {
                    DatePickerSelectChangeEvent(sender, e);
                }
            }
            catch (Exception err)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:dtp_SelectedDateChanged\r\n" + err.Message, true);
            }
        }

        private void dtp_Loaded(object sender, RoutedEventArgs e)
        {
            // Prepares a DatePicker as it loads. It caps the selectable date and adds 8-digit text
            // parsing. It then binds SelectedDate to the path at the picker's position in its row,
            // copies the previous row's dates into a new row, defaults the first row to today, and
            // notifies subscribers.
            try
            {
                DatePicker dtp = sender as DatePicker;
                List<DatePicker> lstDp = new List<DatePicker>();
                if (limitDisplayDate)
                {
                    dtp.DisplayDateEnd = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                }
                // The DatePicker's inner text box gets dpBox_TextChanged so compact 8-digit input
                // can be reformatted while typing.
                List<DatePickerTextBox> l = new midaVo.Method.CtrlsOper().GetChildObjects<DatePickerTextBox>(dtp, typeof(DatePickerTextBox));
                if (l.Count != 0)
                {
                    DatePickerTextBox dpBox = l[0];
                    dpBox.TextChanged += new TextChangedEventHandler(dpBox_TextChanged);
                }
                // Finds the row to search: the current item's row, or the rotating targetRowIndex
                // when allowNewRow is false. It is skipped entirely when rowIsFromDataSoure is
                // true.
                if (dgNew.CurrentItem != null && dgNew.Items.IndexOf(dgNew.CurrentItem) != -1 && rowIsFromDataSoure == false)
                {
                    int targetRowIndx = dgNew.Items.IndexOf(dgNew.CurrentItem);
                    if (allowNewRow == false)
                    {
                        if (targetRowIndex > dgNew.Items.Count - 1)
                        {
                            targetRowIndex = 0;
                        }
                        targetRowIndx = targetRowIndex;
                        targetRowIndex++;
                    }
                    DataGridRow dgr = midaVo.Method.DataGridPlus.GetRow(dgNew, targetRowIndx);
                    lstDp = new midaVo.Method.CtrlsOper().GetChildObjects<DatePicker>(dgr, typeof(DatePicker));
                }
                // When no row pickers were found, this picker is treated as the only one and takes
                // the first binding path.
                if (lstDp.Count == 0)
                {
                    lstDp.Add(dtp);
                }
                for (int i = 0; i < lstDp.Count; i++)
                {
                    if (dtp == lstDp[i])
                    {
                        // A picker that already has a binding, for example on a second Loaded, is
                        // left as is, including the copying step below.
                        if (BindingOperations.GetBinding(dtp, DatePicker.SelectedDateProperty) != null)
                        {
                            continue;
                        }
                        // The shown date and text are saved before binding and restored after,
                        // because the new binding pushes the row's value into SelectedDate, and
                        // that value may be empty.
                        DateTime? dt = null;
                        if (dtp.SelectedDate.HasValue)
                        {
                            dt = dtp.SelectedDate;
                        }
                        string txt = dtp.Text;
                        Binding bd = new Binding(lstDateClnBind[i]);
                        bd.Mode = BindingMode.TwoWay;
                        bd.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
                        BindingOperations.SetBinding(dtp, DatePicker.SelectedDateProperty, bd);
                        if (dt.HasValue)
                        {
                            dtp.SelectedDate = dt;
                            dtp.Text = txt;
                        }
                        DataGridRow dgr = dgNew.ContainerFromElement(dtp) as DataGridRow;
                        if (dgr != null)
                        {
                            int idx = dgNew.Items.IndexOf(dgr.Item);
                            // Only rows after the first copy dates, and only when this picker sits
                            // in the cell at column index 2. All pickers of the row then take the
                            // previous row's values. Example: row index 3 loading its column-2
                            // picker copies every date from row index 2.
                            if (idx > 0)
                            {
                                // Find the DataGridCellsPresenter in row.
                                DataGridCellsPresenter presenter = midaVo.Method.DataGridPlus.GetVisualChild<DataGridCellsPresenter>(dgr);
                                if (presenter != null)
                                {

                                    // Try to get the cell but it may possibly be virtualized.
                                    DataGridCell cell =  (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(2);
                                    if (cell != null)
                                    {
                                        List<DatePicker> listControl = new midaVo.Method.CtrlsOper().GetChildObjects<DatePicker>(cell, typeof(DatePicker));
                                        if (listControl.IndexOf(dtp) != -1)
                                        {
                                            DataGridRow dgrPre = midaVo.Method.DataGridPlus.GetRow(dgNew, idx - 1);
                                            DataGridRow dgrCurr = midaVo.Method.DataGridPlus.GetRow(dgNew, idx);
                                            List<DatePicker> lstDpPre = new midaVo.Method.CtrlsOper().GetChildObjects<DatePicker>(dgrPre, typeof(DatePicker));
                                            List<DatePicker> lstDpCurr = new midaVo.Method.CtrlsOper().GetChildObjects<DatePicker>(dgrCurr, typeof(DatePicker));
                                            for (int k = 0; k < lstDpCurr.Count; k++)
                                            {
                                                lstDpCurr[k].SelectedDate = lstDpPre[k].SelectedDate;
                                                lstDpCurr[k].Text = lstDpPre[k].Text;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    }
                }
                // The first row with no date yet defaults to now, shown as yyyy-MM-dd.
                if(dgNew.CurrentItem != null && dtp.SelectedDate == null)
                {
                    if(dgNew.Items.IndexOf(dgNew.CurrentItem)==0)
                    { 
                        dtp.SelectedDate = DateTime.Now;
                        dtp.Text = dtp.SelectedDate.Value.ToString("yyyy-MM-dd");
                    }
                }
                if (DatePickerLoadedEvent != null)
                {
                    if (dgNew.CurrentItem != null && dgNew.CurrentItem.GetType().Name != "NamedObject" && dgNew.Items.IndexOf(dgNew.CurrentItem)!=-1)
                    {
                        DatePickerLoadedEvent(sender, e);
                    }
                }
            }
            catch (Exception err)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:dtp_Loaded\r\n" + err.Message, true);
            }
        }

        private void dtp_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Enter on a DatePicker is always handled, so the picker never acts on it itself. On
            // the last column, focus moves down only when the next row is the final item: first to
            // the same column, then to column 2 of that row.
            try
            {
                if (e.Key == Key.Return || e.Key == Key.Return)
                {
                    int targetColumn = dgNew.Columns.IndexOf(dgNew.CurrentCell.Column);
                    if (targetColumn + 1 == dgNew.Columns.Count)
                    {
                        int targetRowIndex1 = dgNew.Items.IndexOf(dgNew.CurrentCell.Item);
                        DataGridCell dgc = null;
                        if (dgNew.Items.Count - 1 == targetRowIndex1 + 1)
                        {
                            dgc = midaVo.Method.DataGridPlus.GetCell(dgNew, targetRowIndex1 + 1, targetColumn);
                            if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                            {
                                dgc.IsSelected = true;
                            }
                            dgc.Focus();
                            try
                            {
                                dgNew.CurrentCell = new DataGridCellInfo(dgc);
                            }
                            catch (Exception)
                            {
                            }
                            try
                            {
                                dgc = midaVo.Method.DataGridPlus.GetCell(dgNew, targetRowIndex1 + 1, 2);
                                if (dgNew.SelectionUnit != DataGridSelectionUnit.FullRow)
                                {
                                    dgc.IsSelected = true;
                                }
                                dgc.Focus();
                                try
                                {
                                    dgNew.CurrentCell = new DataGridCellInfo(dgc);
                                }
                                catch (Exception)
                                {
                                }
                            }
                            catch (Exception)
                            {
                            }

                        }
                    }
                    // Enter on other columns is swallowed here, leaving the move to
                    // dgNew_PreviewKeyDown.
                    e.Handled = true;
                }
            }
            catch (Exception err)
            {
                App.tcpClient.writeErrLog("模块：" + sourceClassName + "\r\n方法:dtp_PreviewKeyDown\r\n" + err.Message, true);
            }
        }
        /// <summary>
        /// 当输入内容过程中出现了符合要求的输入，系统就会自动转化为标准格式
        /// 要求输入长度8位，且能转化为日期
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void dpBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Example: eight characters in yyyyMMdd form get a dash inserted at position 4 and
            // then at position 7, which the first insert shifted by one. The result replaces the
            // text only if it parses as a date.
            TextBox txtBox = e.OriginalSource as TextBox;
            if (txtBox.Text.Trim().Length == 8)
            {
                DateTime dt;
                string txt = txtBox.Text.Trim();
                txt = txt.Insert(4, "-");
                txt = txt.Insert(7, "-");
                if (DateTime.TryParse(txt, out dt))
                {
                    (sender as DatePickerTextBox).Text = txt;
                }
            }
        }

        private void dgNew_Loaded(object sender, RoutedEventArgs e)
        {
            // Required-column headers get the ClientInputColumnHeaderStyle resource. If that
            // resource is not found, the header style is set to null.
            for (int i = 0; i < dgNew.Columns.Count; i++)
            {
                string txt = dgNew.Columns[i].Header.ToString();
                if (lstInputCln.IndexOf(txt) != -1)
                {
                    dgNew.Columns[i].HeaderStyle = Application.Current.TryFindResource("ClientInputColumnHeaderStyle") as Style;
                }
            }
        }

        private void dgNew_PreviewMouseDoubleClick_1(object sender, MouseButtonEventArgs e)
        {

        }
    }
}
