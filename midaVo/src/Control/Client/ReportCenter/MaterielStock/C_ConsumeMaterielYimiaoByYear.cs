/*
 * Fills the PageConsumeMaterielYimiaoByYear report's FlowDocument tables from server replies and
 * lets the user drill into one month. Select renders each reply row of a yearly query as a
 * TableRow in source.table and hooks hover and click handlers on it. Clicking a row highlights it,
 * parses the date in its first cell and sends a ConsumeMaterielYimiaoByDay request over
 * App.tcpClient for that whole month. A reply carrying that methodName is routed by Select to
 * ConsumeMaterielYimiaoByDay, which fills source.tableDay. The fields source, scb, trPreMove and
 * trPreSel are shared by these handlers, so a Select call must set source before any click.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using DataModule;
using DataModule.Method;
using midaVo.Method;
using midaVo.Pages.PagesClient.ReportCenter.MaterielStock;

namespace midaVo.Control.Client.ReportCenter.MaterielStock
{
    /// <summary>
    /// 操作单日总用药量
    /// </summary>
    public class C_ConsumeMaterielYimiaoByYear
    {
        /// <summary>
        /// 单日无序号总用药量
        /// </summary>
        /// <param name="ob"></param>
        /// <param name="cmRecv"></param>
        private void ConsumeMaterielYimiaoByDay(object ob, ClassMsg cmRecv)
        {
            source = ob as PageConsumeMaterielYimiaoByYear;

            // Only the group at index 1 is removed and group 0 is kept, so each reply replaces the
            // single previous data group.
            if (source.tableDay.RowGroups.Count > 1)
            {
                source.tableDay.RowGroups.RemoveAt(1);
            }

            // The old rows are cleared before this check, so an empty reply leaves the day table
            // with only its first group.
            if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                DataTable dtData = cmRecv.aryList[0] as DataTable;

                // Each DataTable value becomes one TableCell holding a Paragraph with the value's
                // ToString text, in column order. These day rows get no mouse handlers.
                TableRowGroup trg = new TableRowGroup();
                source.tableDay.RowGroups.Add(trg);
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow dr = dtData.Rows[i];
                    TableRow tr = new TableRow();

                    for (int j = 0; j < dtData.Columns.Count; j++)
                    {
                        TableCell tc = new TableCell();
                        Paragraph paragraph = new Paragraph();
                        TextRange textRange = new TextRange(paragraph.ContentStart, paragraph.ContentEnd);
                        textRange.Text = dr[j].ToString();
                        tc.Blocks.Add(paragraph);
                        tr.Cells.Add(tc);
                    }

                    trg.Rows.Add(tr);
                }
            }
        }

        /// <summary>
        /// Row currently painted with the hover color, or the clicked row right after a click.
        /// </summary>
        private TableRow trPreMove = null;
        /// <summary>
        /// Row last clicked; hover handling leaves its highlight in place.
        /// </summary>
        private TableRow trPreSel = null;
        /// <summary>
        /// Brush saved from a row before it was recolored and put back when the highlight moves on.
        /// It is one shared brush, so every restored row gets the same background.
        /// </summary>
        private SolidColorBrush scb = null;
        /// <summary>
        /// 持有报表父窗口
        /// </summary>
        private PageConsumeMaterielYimiaoByYear source = null;
        public void Select(object ob, ClassMsg cmRecv)
        {
            source = ob as PageConsumeMaterielYimiaoByYear;
            // Day replies are routed before the empty check because ConsumeMaterielYimiaoByDay
            // does its own clearing and empty handling.
            if (cmRecv.methodName == "ConsumeMaterielYimiaoByDay")
            {
                ConsumeMaterielYimiaoByDay(ob, cmRecv);
            }
            else if (cmRecv.aryList.Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt, "");
            }
            else
            {
                // Unlike the day table, old yearly rows are removed only after a non-empty reply,
                // so a failed query keeps the previous rows.
                if (source.table.RowGroups.Count > 1)
                {
                    source.table.RowGroups.RemoveAt(1);
                }

                DataTable dtData = cmRecv.aryList[0] as DataTable;
                
                TableRowGroup trg = new TableRowGroup();
                source.table.RowGroups.Add(trg);
                for (int i = 0; i < dtData.Rows.Count; i++)
                {
                    DataRow dr = dtData.Rows[i];
                    TableRow tr = new TableRow();

                    for (int j = 0; j < dtData.Columns.Count; j++)
                    {
                        TableCell tc = new TableCell();
                        Paragraph paragraph = new Paragraph();
                        TextRange textRange = new TextRange(paragraph.ContentStart, paragraph.ContentEnd);
                        textRange.Text = dr[j].ToString();
                        tc.Blocks.Add(paragraph);
                        tr.Cells.Add(tc);
                    }

                    // Only yearly rows are wired for hover and click, which drive the monthly
                    // drill-down.
                    tr.PreviewMouseMove += tr_PreviewMouseMove;
                    tr.PreviewMouseLeftButtonDown += tr_PreviewMouseLeftButtonDown;

                    trg.Rows.Add(tr);
                }

            }

        }
        private void tr_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            TableRow trSel = (TableRow)sender;
            // First restores the saved brush on the hovered row and on the previously selected
            // row. It then saves the clicked row's current brush and paints every cell with
            // App.scbMouseSelectRowBackColor. Both trackers end up pointing at the clicked row.
            if (trPreMove != null)
            {
                for (int i = 0; i < trPreMove.Cells.Count; i++)
                {
                    trPreMove.Cells[i].Background = scb;
                }
            }
            if (trPreSel != null)
            {
                for (int i = 0; i < trPreSel.Cells.Count; i++)
                {
                    trPreSel.Cells[i].Background = scb;
                }
            }

            scb = trSel.Cells[0].Background as SolidColorBrush;

            for (int i = 0; i < trSel.Cells.Count; i++)
            {
                trSel.Cells[i].Background = App.scbMouseSelectRowBackColor;
            }
            trPreMove = trSel;
            trPreSel = trSel;

            // The first cell's text must parse with Convert.ToDateTime. The range runs from day 01
            // to the day count from Method.GetDays; for month 3 with GetDays returning 31, the
            // range covers day 01 through day 31 of that month.
            Paragraph p = (Paragraph)(trSel.Cells[0]).Blocks.ElementAt(0);
            TextRange textRange = new TextRange(p.ContentStart, p.ContentEnd);
            DateTime date = Convert.ToDateTime(textRange.Text);

            int days = Method.Method.GetDays(date);
            string startDate = date.Year + "-" + date.Month.ToString().PadLeft(2, '0') + "-01";
            string endDate = date.Year + "-" + date.Month.ToString().PadLeft(2, '0') + "-" + days;

            // The request targets the server-side class of the same name. It carries the farmCode
            // of the first row of App.dt_PigFarm and the two dates in a dictionary as aryList[0].
            ClassMsg cm = new ClassMsg();
            cm.cmd = msgCommand.SelectData;
            cm.mtype = msgType.SendRequest;
            cm.msgRltDisplay = false;
            cm.displayDisabled = true;
            cm.isManualQuery = true;
            cm.source = source.GetType().Name;
            cm.methodName = "ConsumeMaterielYimiaoByDay";
            cm.target = "jnDataServer.Control.Client.ReportCenter.MaterielStock.C_ConsumeMaterielYimiaoByYear";
            Dictionary<string, string> dicKV = new Dictionary<string, string> { };
            dicKV.Add("farmCode", App.dt_PigFarm.Rows[0]["farmCode"].ToString());
            dicKV.Add("queryStartDate", startDate);
            dicKV.Add("queryEndDate", endDate);
            cm.aryList.Add(dicKV);
            byte[] byteSend = DataModule.Method.Method.GetBinaryFormatData(cm);
            try
            {
                // Exceptions from Send are caught and shown in a MessageBox instead of leaving the
                // click handler.
                App.tcpClient.Send(byteSend, true);
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// 鼠标经过表格处理
        /// </summary>
        /// <param name="sender">当前表格行</param>
        /// <param name="e"></param>
        private void tr_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            TableRow trSel = (TableRow)sender;
            if (trPreMove != null)
            {
                // The previously hovered row is restored unless it is the selected row. In that
                // case the break leaves on the first cell, so none of its cells lose the selection
                // color.
                for (int i = 0; i < trPreMove.Cells.Count; i++)
                {
                    if (trPreSel != null)
                    {
                        //当前行是否为选中行
                        if (trPreSel == trPreMove)
                        {
                            break;
                        }
                    }
                    trPreMove.Cells[i].Background = scb;
                }

            }
            if (trPreSel != null)
            {
                // Hovering the selected row changes nothing, and trPreMove keeps its old value.
                if (trPreSel == trSel)
                {
                    return;
                }
            }

            // The hovered row's first-cell brush is saved into scb before all its cells are
            // painted with App.scbMouseRowBackColor. The row is then recorded in trPreMove so the
            // next move or click can restore it.
            scb = trSel.Cells[0].Background as SolidColorBrush;

            for (int i = 0; i < trSel.Cells.Count; i++)
            {
                trSel.Cells[i].Background = App.scbMouseRowBackColor;
            }


            trPreMove = trSel;
        }

    }
}
