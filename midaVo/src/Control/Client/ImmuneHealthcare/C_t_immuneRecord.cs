/*
 * Builds an injection matrix in a FlowDocument table on the immune record page. Each row is a pig,
 * and each column after the five fixed ones is one vaccine and period. A cell checkbox is
 * pre-checked, with the injection date as its content, when a matching record exists. Select
 * stores the page in the source field, and the header checkbox and button handlers use it
 * afterwards, so Select must run before any clicks. A non-null checkbox Content marks an injection
 * that is already recorded. The handlers leave those boxes alone, and Insert stamps the chosen
 * date onto checked undated boxes after a save.
 */
namespace midaVo.Control.Client.ImmuneHealthcare {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Sockets;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using DataModule;
    using midaVo;
    using midaVo.Method;
    using midaVo.Pages.PagesClient;
    using midaVo.Pages.PagesClient.ImmuneHealthcare;
    
    
    public class C_t_immuneRecord {
        
        /// <summary>
        /// Set by Select and read by the click handlers. It stays null until a successful reply
        /// reaches Select.
        /// </summary>
        private PageImmuneRecord source = null;
        
        public void CheckRepeat(object ob, ClassMsg cmRecv) {
            
        }
        
        /// <summary>
        /// aryList[0] holds the pigs (ear codes), aryList[1] the vaccines with immuneName and
        /// periodDate, and aryList[2] the existing injection records.
        /// </summary>
        public void Select(object ob, ClassMsg cmRecv) {
            if ((cmRecv.aryList.Count == 0)) {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            this.source = ((PageImmuneRecord)(ob));
            System.Data.DataTable dtEarCode = ((System.Data.DataTable)(cmRecv.aryList[0]));
            System.Data.DataTable dtImmune = ((System.Data.DataTable)(cmRecv.aryList[1]));
            System.Data.DataTable dt = ((System.Data.DataTable)(cmRecv.aryList[2]));
            bool b = true;
            // b is true when the pig table has a parity column. When it is false, the parity and
            // days columns get width 0 and blank text.
            if ((dtEarCode.Columns.IndexOf("parity") == -1)) {
                b = false;
            }
            // The table is cleared before the empty check, so a reply with no pigs or no vaccines
            // leaves an empty table behind its message.
            this.source.fdScroll.Visibility = System.Windows.Visibility.Visible;
            System.Windows.Documents.TableRowGroup grp0 = this.source.table.RowGroups[0];
            System.Windows.Documents.TableRowGroup grp1 = this.source.table.RowGroups[1];
            grp0.Rows.Clear();
            grp1.Rows.Clear();
            this.source.table.Columns.Clear();
            if (((dtEarCode.Rows.Count == 0) 
                        || (dtImmune.Rows.Count == 0))) {
                App.PageMessageBox("未找到耳号或者疫苗名称！", "");
                return;
            }
            this.source.txtEarCount.Text = ("耳号数量：" + dtEarCode.Rows.Count.ToString());
            // Holds one entry for each existing injection record, as strings, for the per-cell
            // match below.
            System.Collections.Generic.List<ImmuneRecords> lstEarCode = new System.Collections.Generic.List<ImmuneRecords>();
            for (int j = 0; (j < dt.Rows.Count); j++) {
                ImmuneRecords record = new ImmuneRecords();
                record.earCode = dt.Rows[j]["earCode"].ToString();
                record.immuneName = dt.Rows[j]["immuneName"].ToString();
                record.periodDate = dt.Rows[j]["periodDate"].ToString();
                record.injectionDate = dt.Rows[j]["injectionDate"].ToString();
                lstEarCode.Add(record);
            }
            // Five fixed columns: ear code, parity, stage, house and days. Their widths are 100,
            // 80 or 0, 100, 150, and 80 or 0.
            source.table.Columns.Add(new System.Windows.Documents.TableColumn());
            source.table.Columns.Add(new System.Windows.Documents.TableColumn());
            source.table.Columns.Add(new System.Windows.Documents.TableColumn());
            source.table.Columns.Add(new System.Windows.Documents.TableColumn());
            source.table.Columns.Add(new System.Windows.Documents.TableColumn());
            source.table.Columns[0].Width = new System.Windows.GridLength(100);
            source.table.Columns[1].Width = new System.Windows.GridLength(((b ? 80 : 0)));
            source.table.Columns[2].Width = new System.Windows.GridLength(100);
            source.table.Columns[3].Width = new System.Windows.GridLength(150);
            source.table.Columns[4].Width = new System.Windows.GridLength(((b ? 80 : 0)));
            // The base width 510 equals 100+80+100+150+80. Each vaccine adds 300 and a final 100
            // is added, so 3 vaccines give 510+900+100 = 1510.
            this.source.fd.PageWidth = 510;
            // Header row 0 starts with a title cell spanning the five fixed columns. Each
            // vaccine's checkbox and button cell is appended after it, so vaccine i sits at cell
            // index i+1.
            System.Windows.Documents.TableRow rowm1 = new System.Windows.Documents.TableRow();
            System.Windows.Documents.TableCell cellm1 = new System.Windows.Documents.TableCell();
            cellm1.ColumnSpan = 5;
            System.Windows.Documents.Paragraph parm1 = new System.Windows.Documents.Paragraph();
            System.Windows.Documents.TextRange txtRangem1 = new System.Windows.Documents.TextRange(parm1.ContentStart, parm1.ContentEnd);
            txtRangem1.Text = "基本信息";
            cellm1.Blocks.Add(parm1);
            rowm1.Cells.Add(cellm1);
            grp0.Rows.Add(rowm1);
            // Header row 1 holds the labels of the fixed columns. Each vaccine's period text is
            // appended to it in the loop below.
            System.Windows.Documents.TableRow row0 = new System.Windows.Documents.TableRow();
            System.Windows.Documents.TableCell cell0 = new System.Windows.Documents.TableCell();
            row0.Cells.Add(cell0);
            System.Windows.Documents.Paragraph par0 = new System.Windows.Documents.Paragraph();
            System.Windows.Documents.TextRange txtRange0 = new System.Windows.Documents.TextRange(par0.ContentStart, par0.ContentEnd);
            txtRange0.Text = "耳号";
            cell0.Blocks.Add(par0);
            System.Windows.Documents.TableCell cell1 = new System.Windows.Documents.TableCell();
            row0.Cells.Add(cell1);
            System.Windows.Documents.Paragraph par1 = new System.Windows.Documents.Paragraph();
            System.Windows.Documents.TextRange txtRange1 = new System.Windows.Documents.TextRange(par1.ContentStart, par1.ContentEnd);
            txtRange1.Text = ((b ? "胎次" : ""));
            cell1.Blocks.Add(par1);
            System.Windows.Documents.TableCell cell2 = new System.Windows.Documents.TableCell();
            row0.Cells.Add(cell2);
            System.Windows.Documents.Paragraph par2 = new System.Windows.Documents.Paragraph();
            System.Windows.Documents.TextRange txtRange2 = new System.Windows.Documents.TextRange(par2.ContentStart, par2.ContentEnd);
            txtRange2.Text = "阶段";
            cell2.Blocks.Add(par2);
            System.Windows.Documents.TableCell cell4 = new System.Windows.Documents.TableCell();
            row0.Cells.Add(cell4);
            System.Windows.Documents.Paragraph par4 = new System.Windows.Documents.Paragraph();
            System.Windows.Documents.TextRange txtRange4 = new System.Windows.Documents.TextRange(par4.ContentStart, par4.ContentEnd);
            txtRange4.Text = "栋舍";
            cell4.Blocks.Add(par4);
            System.Windows.Documents.TableCell cell5 = new System.Windows.Documents.TableCell();
            row0.Cells.Add(cell5);
            System.Windows.Documents.Paragraph par5 = new System.Windows.Documents.Paragraph();
            System.Windows.Documents.TextRange txtRange5 = new System.Windows.Documents.TextRange(par5.ContentStart, par5.ContentEnd);
            txtRange5.Text = ((b ? "对应天数" : ""));
            cell5.Blocks.Add(par5);
            grp0.Rows.Add(row0);
            for (int i = 0; (i < dtImmune.Rows.Count); i++) {
                System.Windows.Documents.TableColumn col0_0 = new System.Windows.Documents.TableColumn();
                col0_0.Width = new System.Windows.GridLength(300);
                System.Windows.Documents.TableCell cell0_0 = new System.Windows.Documents.TableCell();
                System.Windows.Controls.StackPanel sp = new System.Windows.Controls.StackPanel();
                sp.Orientation = System.Windows.Controls.Orientation.Horizontal;
                this.source.table.Columns.Add(col0_0);
                grp0.Rows[0].Cells.Add(cell0_0);
                System.Windows.Documents.Paragraph par0_0 = new System.Windows.Documents.Paragraph();
                CheckBox chkIMMUNE = new CheckBox();
                chkIMMUNE.Style = ((Style)(this.source.TryFindResource("chkRgtStyle")));
                chkIMMUNE.Content = dtImmune.Rows[i]["immuneName"].ToString();
                chkIMMUNE.Click += new RoutedEventHandler(this.chkTitle_Click);
                System.Windows.Controls.Button btnInjection = new System.Windows.Controls.Button();
                btnInjection.Style = ((System.Windows.Style)(System.Windows.Application.Current.TryFindResource("InjectionBtnStyle")));
                btnInjection.Click += new System.Windows.RoutedEventHandler(this.btn_Click);
                sp.Children.Add(chkIMMUNE);
                sp.Children.Add(btnInjection);
                // Creating the container at par0_0.ContentEnd places the panel inside the
                // paragraph. The handlers depend on this chain: CheckBox or Button, then
                // StackPanel, InlineUIContainer, Paragraph and TableCell.
                System.Windows.Documents.InlineUIContainer iuiContainer = new System.Windows.Documents.InlineUIContainer(sp, par0_0.ContentEnd);
                cell0_0.Blocks.Add(par0_0);
                System.Windows.Documents.TableCell cell1_0 = new System.Windows.Documents.TableCell();
                grp0.Rows[1].Cells.Add(cell1_0);
                System.Windows.Documents.Paragraph par1_0 = new System.Windows.Documents.Paragraph();
                System.Windows.Documents.TextRange txtRange1_0 = new System.Windows.Documents.TextRange(par1_0.ContentStart, par1_0.ContentEnd);
                txtRange1_0.Text = dtImmune.Rows[i]["periodDate"].ToString();
                cell1_0.Blocks.Add(par1_0);
                this.source.fd.PageWidth += col0_0.Width.Value;
            }
            this.source.fd.PageWidth += 100;
            // Each body row has five fixed cells followed by one checkbox cell per vaccine, so
            // vaccine x is at cell index x+5.
            for (int r = 0; (r < dtEarCode.Rows.Count); r++) {
                System.Windows.Documents.TableRow row1 = new System.Windows.Documents.TableRow();
                System.Windows.Documents.TableCell cell1_1 = new System.Windows.Documents.TableCell();
                row1.Cells.Add(cell1_1);
                System.Windows.Documents.Paragraph par1_1 = new System.Windows.Documents.Paragraph();
                System.Windows.Documents.TextRange txtRange1_1 = new System.Windows.Documents.TextRange(par1_1.ContentStart, par1_1.ContentEnd);
                txtRange1_1.Text = dtEarCode.Rows[r]["earCode"].ToString();
                cell1_1.Blocks.Add(par1_1);
                System.Windows.Documents.TableCell cell1_2 = new System.Windows.Documents.TableCell();
                row1.Cells.Add(cell1_2);
                System.Windows.Documents.Paragraph par1_2 = new System.Windows.Documents.Paragraph();
                System.Windows.Documents.TextRange txtRange1_2 = new System.Windows.Documents.TextRange(par1_2.ContentStart, par1_2.ContentEnd);
                txtRange1_2.Text = ((b ? dtEarCode.Rows[r]["parity"].ToString() : ""));
                cell1_2.Blocks.Add(par1_2);
                System.Windows.Documents.TableCell cell1_3 = new System.Windows.Documents.TableCell();
                row1.Cells.Add(cell1_3);
                System.Windows.Documents.Paragraph par1_3 = new System.Windows.Documents.Paragraph();
                System.Windows.Documents.TextRange txtRange1_3 = new System.Windows.Documents.TextRange(par1_3.ContentStart, par1_3.ContentEnd);
                txtRange1_3.Text = dtEarCode.Rows[r]["pigStatus"].ToString();
                cell1_3.Blocks.Add(par1_3);
                System.Windows.Documents.TableCell cell1_5 = new System.Windows.Documents.TableCell();
                row1.Cells.Add(cell1_5);
                System.Windows.Documents.Paragraph par1_5 = new System.Windows.Documents.Paragraph();
                System.Windows.Documents.TextRange txtRange1_5 = new System.Windows.Documents.TextRange(par1_5.ContentStart, par1_5.ContentEnd);
                txtRange1_5.Text = Method.getYardNameFromRoomNumber(dtEarCode.Rows[r]["roomNumber"].ToString());
                cell1_5.Blocks.Add(par1_5);
                System.Windows.Documents.TableCell cell1_6 = new System.Windows.Documents.TableCell();
                row1.Cells.Add(cell1_6);
                System.Windows.Documents.Paragraph par1_6 = new System.Windows.Documents.Paragraph();
                System.Windows.Documents.TextRange txtRange1_6 = new System.Windows.Documents.TextRange(par1_6.ContentStart, par1_6.ContentEnd);
                txtRange1_6.Text = ((b ? dtEarCode.Rows[r]["days"].ToString() : ""));
                cell1_6.Blocks.Add(par1_6);
                for (int x = 0; (x < dtImmune.Rows.Count); x++) {
                    System.Windows.Documents.TableCell cell1_7_0 = new System.Windows.Documents.TableCell();
                    System.Windows.Documents.Paragraph par1_7_0 = new System.Windows.Documents.Paragraph();
                    System.Windows.Controls.CheckBox chk = new System.Windows.Controls.CheckBox();
                    // A cell matches a record when the ear code, vaccine name and period date all
                    // match. The first match's injectionDate becomes the checkbox content.
                    IEnumerable<ImmuneRecords> enabledEarCode = from d in lstEarCode
                                where ((d.earCode == dtEarCode.Rows[r]["earCode"].ToString())
                                            && ((d.immuneName == dtImmune.Rows[x]["immuneName"].ToString())
                                            && (d.periodDate == dtImmune.Rows[x]["periodDate"].ToString())))
                                select d;
                    if ((enabledEarCode.Count() != 0)) {
                        chk.IsChecked = true;
                        chk.Content = enabledEarCode.ElementAt(0).injectionDate;
                        chk.Foreground = App.scbImmuneedBackGround;
                    }
                    else {
                        chk.Foreground = App.scbImmuneBackGround;
                    }
                    // Names follow chk_row_vaccine. For example, pig 2 and vaccine 0 give chk_2_0.
                    chk.Name = "chk_" + (r.ToString() + ("_" + x.ToString()));
                    chk.BorderBrush = new System.Windows.Media.SolidColorBrush(((System.Windows.Media.Color)(System.Windows.Media.ColorConverter.ConvertFromString("#C0C0C0"))));
                    chk.BorderThickness = new System.Windows.Thickness(1);
                    chk.Click += new System.Windows.RoutedEventHandler(this.chk_Click);
                    System.Windows.Documents.InlineUIContainer iuiChk = new System.Windows.Documents.InlineUIContainer(chk, par1_7_0.ContentEnd);
                    cell1_7_0.Blocks.Add(par1_7_0);
                    row1.Cells.Add(cell1_7_0);
                }
                grp1.Rows.Add(row1);
            }
        }
        
        private void chkTitle_Click(object sender, System.Windows.RoutedEventArgs e) {
            // The header cell index minus one recovers the vaccine index, because cell 0 is the
            // title cell. Adding 5 then gives that vaccine's cell in each body row.
            int colIndex = (source.table.RowGroups[0].Rows[0].Cells.IndexOf((System.Windows.Documents.TableCell)((System.Windows.Documents.Paragraph)((System.Windows.Documents.InlineUIContainer)((System.Windows.Controls.StackPanel)((System.Windows.Controls.CheckBox)(sender)).Parent).Parent).Parent).Parent) - 1);
            int cellIndex = (colIndex + 5);
            for (int j = 0; (j < source.table.RowGroups[1].Rows.Count); j++) {
                System.Windows.Documents.Paragraph par1_7 = (System.Windows.Documents.Paragraph)(source.table.RowGroups[1].Rows[j].Cells[cellIndex].Blocks.ElementAt(0));
                System.Windows.Documents.InlineUIContainer inline = (System.Windows.Documents.InlineUIContainer)(par1_7.Inlines.ElementAt(0));
                CheckBox chk = (CheckBox)(inline.Child);
                // Only undated boxes follow the header checkbox; boxes with a recorded date keep
                // their state.
                if ((chk.Content == null)) {
                    chk.IsChecked = ((System.Windows.Controls.CheckBox)(sender)).IsChecked.Value;
                }
            }
        }
        
        private void btn_Click(object sender, System.Windows.RoutedEventArgs e) {
            // The column is located the same way as in chkTitle_Click, using the header cell index
            // minus one.
            int colIndex = (source.table.RowGroups[0].Rows[0].Cells.IndexOf((System.Windows.Documents.TableCell)((System.Windows.Documents.Paragraph)((System.Windows.Documents.InlineUIContainer)((System.Windows.Controls.StackPanel)((System.Windows.Controls.Button)(sender)).Parent).Parent).Parent).Parent) - 1);
            bool isSel = false;
            int cellIndex = (colIndex + 5);
            for (int j = 0; (j < source.table.RowGroups[1].Rows.Count); j++) {
                System.Windows.Documents.Paragraph par1_7 = (System.Windows.Documents.Paragraph)(source.table.RowGroups[1].Rows[j].Cells[cellIndex].Blocks.ElementAt(0));
                System.Windows.Documents.InlineUIContainer inline = (System.Windows.Documents.InlineUIContainer)(par1_7.Inlines.ElementAt(0));
                CheckBox chk = (CheckBox)(inline.Child);
                // The input window opens only if at least one box in this column is checked and
                // has no injection date yet.
                if (((chk.IsChecked.Value == true) 
                            && (chk.Content == null))) {
                    isSel = true;
                    break;
                }
            }
            if ((isSel == false)) {
                System.Windows.MessageBox.Show("没有选择任何未注射耳号！");
                return;
            }
            // The vaccine index is passed to the page for its input window.
            this.source.openInputWindow(colIndex);
        }
        
        /// <summary>
        /// A box with a recorded date is forced back to checked on every click. Undated boxes
        /// toggle freely.
        /// </summary>
        private void chk_Click(object sender, System.Windows.RoutedEventArgs e) {
            CheckBox chk = ((CheckBox)(sender));
            if ((chk.Content != null)) {
                chk.IsChecked = true;
                return;
            }
        }
        
        public void Insert(object ob, ClassMsg cmRecv) {
            PageImmuneRecord source = ((PageImmuneRecord)(ob));
            // The overlay and input window are hidden first, so they close whether the save
            // succeeded or failed.
            source.spBG.Visibility = Visibility.Collapsed;
            source.bdInputWindow.Visibility = Visibility.Collapsed;
            if ((cmRecv.aryList.Count == 0)) {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            System.Data.DataTable dt = ((System.Data.DataTable)(cmRecv.aryList[0]));
            // The input window's Tag is parsed and used directly as the cell index inside each
            // body row.
            int colIndex = int.Parse(source.bdInputWindow.Tag.ToString());
            // The date picker must have a selected date here, since its Value is read without a
            // check. The date is formatted as yyyy-MM-dd.
            string injectionDate = source.dpInjectionDate.SelectedDate.Value.ToString("yyyy-MM-dd");
            for (int j = 0; (j < source.table.RowGroups[1].Rows.Count); j++) {
                System.Windows.Documents.Paragraph par1_7 = (System.Windows.Documents.Paragraph)(source.table.RowGroups[1].Rows[j].Cells[colIndex].Blocks.ElementAt(0));
                System.Windows.Documents.InlineUIContainer inline = (System.Windows.Documents.InlineUIContainer)(par1_7.Inlines.ElementAt(0));
                CheckBox chk = (CheckBox)(inline.Child);
                // Only checked boxes without a date receive the new date and the injected colour.
                // Boxes already dated keep their original date.
                if (((chk.IsChecked.Value == true) 
                            && (chk.Content == null))) {
                    chk.Content = injectionDate;
                    chk.Foreground = App.scbImmuneedBackGround;
                }
            }
        }
        
        public void Edit(object ob, ClassMsg cmRecv) {
            
        }
        
        public void Delete(object ob, ClassMsg cmRecv) {
            
        }
    }
}
