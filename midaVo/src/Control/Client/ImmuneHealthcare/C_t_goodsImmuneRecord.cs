/*
 * Renders a batch-by-vaccine injection grid into a FlowDocument table on the goods immune record
 * page, and applies the reply for recording one injection. Select receives three DataTables
 * (batches, vaccine schedule, recorded injections), rebuilds the table and stores the page in
 * source. Each grid cell holds a CheckBox whose name encodes its row and column. chk_Click, wired
 * up by Select, reads that name and passes the position to the page's input window. Insert then
 * writes the chosen date into the CheckBox held in bdInputWindow.Tag, so Select must run before
 * any click because chk_Click relies on source.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataModule;
using System.Data;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace midaVo.Control.Client.ImmuneHealthcare
{
    public class C_t_goodsImmuneRecord
    {
        /// <summary>
        /// Set by Select and read by chk_Click; it stays null until a Select reply has been
        /// handled.
        /// </summary>
        midaVo.Pages.PagesClient.ImmuneHealthcare.PageGoodsImmuneRecord source = null;

        #region 增删改操作---

        /// <summary>
        /// 增加名称前，判断名称是否有重复
        /// </summary>
        /// <param name="ob"></param>
        /// <param name="cmRecv"></param>
        public void CheckRepeat(Object ob, ClassMsg cmRecv)
        {
        }

        public void Select(Object ob, ClassMsg cmRecv)
        {
            // An empty aryList means the request failed, so only msgRlt is shown and the table is
            // left as it was.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            source = ob as midaVo.Pages.PagesClient.ImmuneHealthcare.PageGoodsImmuneRecord;
            // The three tables arrive in a fixed order: batches, then the vaccine schedule (name
            // plus feedDays), then recorded injections.
            DataTable dtBatchNo = cmRecv.aryList[0] as DataTable;
            DataTable dtImmune = cmRecv.aryList[1] as DataTable;
            DataTable dtGoodsImmune = cmRecv.aryList[2] as DataTable;
            this.source.fdScroll.Visibility = Visibility.Visible;

            TableRowGroup tableHeadrows = source.table.RowGroups[0];
            TableRowGroup tableRows = source.table.RowGroups[1];
            // The table is cleared before the emptiness check below, so a reply with no batches or
            // no vaccines leaves an empty table instead of stale rows.
            tableHeadrows.Rows.Clear();
            tableRows.Rows.Clear();
            source.table.Columns.Clear();

            if (dtBatchNo.Rows.Count == 0 || dtImmune.Rows.Count == 0)
            {
                App.PageMessageBox("未找到批次或者疫苗名称！","");
                return;     
            }
            // Recorded injections are copied into plain objects so each cell can be matched by
            // LINQ on batchNo, immuneName and feedDays, all compared as strings.
            List<GoodsImmuneRecords> list = new List<GoodsImmuneRecords>();
            for (int i = 0; i < dtGoodsImmune.Rows.Count; i++)
            {
                GoodsImmuneRecords immune = new GoodsImmuneRecords();
                immune.batchNo = dtGoodsImmune.Rows[i]["batchNo"].ToString();
                immune.immuneName = dtGoodsImmune.Rows[i]["immuneName"].ToString();
                immune.feedDays = dtGoodsImmune.Rows[i]["feedDays"].ToString();
                immune.injectionDate = dtGoodsImmune.Rows[i]["injectionDate"].ToString();

                list.Add(immune);
            }
            //表格内容的栏数 为三个固定栏加上疫苗栏
            source.table.Columns.Add(new TableColumn());
            source.table.Columns.Add(new TableColumn());
            source.table.Columns.Add(new TableColumn());
            //设置宽度
            source.table.Columns[0].Width = new GridLength(100);
            source.table.Columns[1].Width = new GridLength(80);
            source.table.Columns[2].Width = new GridLength(100);
            // The width starts at 280, the sum of the three fixed columns, then grows by 300 per
            // vaccine and a final 100; with two vaccines that is 280 + 600 + 100 = 980.
            source.fd.PageWidth = 280;



            //添加栏名
            TableRow headRow = new TableRow();//第一行
            TableCell TBheadcell = new TableCell();
            // This cell spans the three fixed columns and both header rows, so the second header
            // row holds only vaccine cells and its cell count equals the number of vaccines.
            TBheadcell.ColumnSpan = 3;
            TBheadcell.RowSpan = 2;
            Paragraph headPara = new Paragraph();
            headPara.Margin = new Thickness(0,15,0,0);

            TextRange headRange = new TextRange(headPara.ContentStart, headPara.ContentEnd);
            headRange.Text = "批次号";

            TBheadcell.Blocks.Add(headPara);
            headRow.Cells.Add(TBheadcell);
            tableHeadrows.Rows.Add(headRow);

            TableRow rheadRowInner = new TableRow();//第二行;
            tableHeadrows.Rows.Add(rheadRowInner);
            
            // Each vaccine adds one column, with its name in header row one and its feedDays in
            // header row two.
            for (int i = 0; i < dtImmune.Rows.Count; i++)
            {
                TableColumn tableColumn = new TableColumn();
                tableColumn.Width = new GridLength(300);
                TableCell TBheadcellImmune = new TableCell();
                source.table.Columns.Add(tableColumn);
                tableHeadrows.Rows[0].Cells.Add(TBheadcellImmune);//第一行

                Paragraph p = new Paragraph();
                TextRange headImmune = new TextRange(p.ContentStart, p.ContentEnd);
                headImmune.Text = dtImmune.Rows[i]["immuneName"].ToString();
                TBheadcellImmune.Blocks.Add(p);

                TableCell TBheadcellFeedDay = new TableCell();
                tableHeadrows.Rows[1].Cells.Add(TBheadcellFeedDay);//第二行

                Paragraph p2 = new Paragraph();
                TextRange feedDay = new TextRange(p2.ContentStart, p2.ContentEnd);
                feedDay.Text = dtImmune.Rows[i]["feedDays"].ToString();
                TBheadcellFeedDay.Blocks.Add(p2);

                source.fd.PageWidth += tableColumn.Width.Value;
            }
            source.fd.PageWidth += 100;
            //添加剩余表格
            for (int i = 0; i < dtBatchNo.Rows.Count; i++)
            {
               
                TableRow tableRow = new TableRow();
                TableCell cell = new TableCell();
                tableRow.Cells.Add(cell);
                Paragraph par = new Paragraph();
                TextRange tagRange = new TextRange(par.ContentStart, par.ContentEnd);
                tagRange.Text = dtBatchNo.Rows[i]["batchNo"].ToString();
                cell.Blocks.Add(par);

                TableCell cell2 = new TableCell();
                tableRow.Cells.Add(cell2);
                Paragraph par2 = new Paragraph();
                TextRange tagRange2 = new TextRange(par2.ContentStart, par2.ContentEnd);
                tagRange2.Text = dtBatchNo.Rows[i]["batchDate"].ToString();
                cell2.Blocks.Add(par2);

                TableCell cell3 = new TableCell();
                tableRow.Cells.Add(cell3);
                Paragraph par3 = new Paragraph();
                TextRange tagRange3 = new TextRange(par3.ContentStart, par3.ContentEnd);
                tagRange3.Text = midaVo.Method.Method.getYardNameFromRoomNumber(dtBatchNo.Rows[i]["roomNumber"].ToString());
                cell3.Blocks.Add(par3);
                //疫苗接种日期
                for (int j = 0; j < rheadRowInner.Cells.Count; j++)
                {
                    TableCell tablecell = new TableCell();
                    Paragraph para = new Paragraph();
                    CheckBox chk = new CheckBox();//接种疫苗标志
                    var result = from dx in list where dx.batchNo == dtBatchNo.Rows[i]["batchNo"].ToString() && dx.immuneName == dtImmune.Rows[j]["immuneName"].ToString() && dx.feedDays == dtImmune.Rows[j]["feedDays"].ToString() select dx;
                    // A matching record means the injection is done: the box is checked, shows the
                    // recorded date, and gets a Tag, which chk_Click uses to lock it. If several
                    // records match, the first one is used.
                    if (result.Count() != 0)
                    {
                        chk.IsChecked = true;
                        chk.Content = result.ElementAt(0).injectionDate;
                        chk.Foreground = App.scbImmuneedBackGround;
                        chk.Tag = chk.Content;
                    }
                    else
                    {
                        //非表中备注字段冗余数据 数据来源immune表
                        DateTime d1 = Convert.ToDateTime(dtBatchNo.Rows[i]["batchDate"].ToString());
                        int d2 = int.Parse(dtImmune.Rows[j]["feedDays"].ToString());
                        chk.Content = d1.AddDays(d2).ToString("yyyy-MM-dd");
                        chk.Foreground = App.scbImmuneBackGround;
                    }
                    // The name chk_i_j carries the batch row and the vaccine column so chk_Click
                    // can recover them.
                    chk.Name = "chk_" + i.ToString() + "_" + j.ToString();
                    chk.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#C0C0C0"));
                    chk.BorderThickness = new Thickness(1);
                    chk.Click += new RoutedEventHandler(chk_Click);
                    // Passing para.ContentEnd inserts the container, and with it the CheckBox,
                    // into para.
                    InlineUIContainer inlineControl = new InlineUIContainer(chk, para.ContentEnd);
                    tablecell.Blocks.Add(para);
                    tableRow.Cells.Add(tablecell);
                }

                tableRows.Rows.Add(tableRow);


            }


        }

        void chk_Click(object sender, RoutedEventArgs e)
        {
            //如果已注射 则不可填写注射日期
            CheckBox chk = sender as CheckBox;
            // A non-null Tag marks a recorded injection; the click has already toggled the box, so
            // it is checked again and no input window opens.
            if (chk.Tag != null)
            {
                chk.IsChecked = true;
                return;
            }
            // For example, chk_3_1 splits into row 3 and column 1.
            string[] arr = chk.Name.Split('_');//chk_i_j  :chk_ 行号 列号
            source.openInputWindow(int.Parse(arr[1]), int.Parse(arr[2]), chk);
        }

        public void Insert(Object ob, ClassMsg cmRecv)
        {
            midaVo.Pages.PagesClient.ImmuneHealthcare.PageGoodsImmuneRecord obj = ob as midaVo.Pages.PagesClient.ImmuneHealthcare.PageGoodsImmuneRecord;
            // The input overlay is hidden before the result is checked, so it also closes when the
            // request fails.
            obj.spBG.Visibility = Visibility.Collapsed;
            obj.bdInputWindow.Visibility = Visibility.Collapsed;
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
                return;
            }
            DataTable dt = cmRecv.aryList[0] as DataTable;
            // The CheckBox being edited is read from bdInputWindow.Tag, and the date comes from
            // the date picker, which must have a value.
            CheckBox chk = obj.bdInputWindow.Tag as CheckBox;
            string date = obj.dpInjectionDate.SelectedDate.Value.ToString("yyyy-MM-dd");
            chk.Content = date;
            // Setting Tag makes later clicks check the box again instead of reopening the input
            // window.
            chk.Tag = chk.Content;
            chk.Foreground = App.scbImmuneedBackGround;
        }

        public void Edit(Object ob, ClassMsg cmRecv)
        {
        }

        //批次疫苗-删除
        public void Delete(Object ob, ClassMsg cmRecv)
        {

        }
        #endregion

    }
}
