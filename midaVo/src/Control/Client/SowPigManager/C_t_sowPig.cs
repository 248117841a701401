/*
 * Applies server replies for the sow record page (PageSowPig) to its controls. Select routes by
 * methodName: nine history queries for one ear code each bind to their own grid. The paged sow
 * list, the sow ear code check and the boar ear code check share a path that reads the first
 * DataTable. Insert keeps a running board of entered ear codes, ten per row, and adds the form's
 * values to the inputed grid. Edit applies ear code and ear gap code changes to dgFind in place,
 * and Delete drops the row with the returned id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using DataModule;
using midaVo.Method;
using midaVo.Pages.PagesClient.SowPigManager;

namespace midaVo.Control.Client.SowPigManager
{
    public class C_t_sowPig
    {
        public C_t_sowPig()
        {
        }
        #region 母猪信息表 t_sowPig
        public void CheckRepeat(object ob, ClassMsg cmRecv)
        {
            PageSowPig page = ob as PageSowPig;
        }

        /// <summary>
        /// Sorting the view by parity descending before binding puts the highest parity first. As
        /// in each history handler below, an empty reply list shows msgRlt and leaves the target
        /// grid unchanged.
        /// </summary>
        private void earCodeDetails(object ob, ClassMsg cmRecv)
        {
            if (((ArrayList)cmRecv.aryList).Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                DataTable dt = ((ArrayList)cmRecv.aryList)[0] as DataTable;
                PageSowPig page = ob as PageSowPig;
                dt.DefaultView.Sort = "parity desc";   //倒序排序
                page.dgFindDetails.ItemsSource = dt.DefaultView;
            }
        }
        /// <summary>
        /// Event rows are bound as returned, with no column conversion.
        /// </summary>
        private void earCodeEvent(object ob, ClassMsg cmRecv)
        {
            if (((ArrayList)cmRecv.aryList).Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                DataTable dt = ((ArrayList)cmRecv.aryList)[0] as DataTable;
                PageSowPig page = ob as PageSowPig;
                page.dgFindEvent.ItemsSource = dt.DefaultView;
            }
        }
        /// <summary>
        /// Follows the same pattern as earCodeEvent, binding unconverted rows to dgFindBackdart.
        /// </summary>
        private void backdart(object ob, ClassMsg cmRecv)
        {
            if (((ArrayList)cmRecv.aryList).Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                DataTable dt = ((ArrayList)cmRecv.aryList)[0] as DataTable;
                PageSowPig page = ob as PageSowPig;
                page.dgFindBackdart.ItemsSource = dt.DefaultView;
            }
        }
        /// <summary>
        /// Besides turning roomNumber into a yard room name, mating rewrites the gestationAbnormal,
        /// delivery and dieout columns with replaceStringFromZoneOrOne before binding to
        /// dgFindMating.
        /// </summary>
        private void mating(object ob, ClassMsg cmRecv)
        {
            if (((ArrayList)cmRecv.aryList).Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                DataTable dt = ((ArrayList)cmRecv.aryList)[0] as DataTable;
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                dt = Method.Method.replaceStringFromZoneOrOne(dt, "gestationAbnormal");
                dt = Method.Method.replaceStringFromZoneOrOne(dt, "delivery");
                dt = Method.Method.replaceStringFromZoneOrOne(dt, "dieout");
                PageSowPig page = ob as PageSowPig;

                page.dgFindMating.ItemsSource = dt.DefaultView;
            }
        }
        /// <summary>
        /// Gestation abnormality rows convert only roomNumber before binding.
        /// </summary>
        private void gestationAbnormal(object ob, ClassMsg cmRecv)
        {
            if (((ArrayList)cmRecv.aryList).Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                DataTable dt = ((ArrayList)cmRecv.aryList)[0] as DataTable;
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                PageSowPig page = ob as PageSowPig;
                page.dgFindGestationAbnormal.ItemsSource = dt.DefaultView;
            }
        }
        /// <summary>
        /// Farrowing rows also convert only roomNumber.
        /// </summary>
        private void farrowing(object ob, ClassMsg cmRecv)
        {
            if (((ArrayList)cmRecv.aryList).Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                DataTable dt = ((ArrayList)cmRecv.aryList)[0] as DataTable;
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                PageSowPig page = ob as PageSowPig;
                page.dgFindFarrowing.ItemsSource = dt.DefaultView;
            }
        }
        /// <summary>
        /// Ablactation rows carry both the current roomNumber and inRoomNumber, and both are
        /// converted.
        /// </summary>
        private void ablactation(object ob, ClassMsg cmRecv)
        {
            if (((ArrayList)cmRecv.aryList).Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                DataTable dt = ((ArrayList)cmRecv.aryList)[0] as DataTable;
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                dt = Method.Method.replaceYardRoomNumber(dt, "inRoomNumber", "id");
                PageSowPig page = ob as PageSowPig;
                page.dgFindAblactation.ItemsSource = dt.DefaultView;
            }
        }
        /// <summary>
        /// Estrus rows bind unconverted, like event and backdart rows.
        /// </summary>
        private void estrus(object ob, ClassMsg cmRecv)
        {
            if (((ArrayList)cmRecv.aryList).Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                DataTable dt = ((ArrayList)cmRecv.aryList)[0] as DataTable;
                PageSowPig page = ob as PageSowPig;
                page.dgFindEstrus.ItemsSource = dt.DefaultView;
            }
        }
        /// <summary>
        /// Pregnancy test rows convert roomNumber only, like farrowing rows.
        /// </summary>
        private void pregnancyTest(object ob, ClassMsg cmRecv)
        {
            if (((ArrayList)cmRecv.aryList).Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                DataTable dt = ((ArrayList)cmRecv.aryList)[0] as DataTable;
                dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                PageSowPig page = ob as PageSowPig;
                page.dgFindPregnancyTest.ItemsSource = dt.DefaultView;
            }
        }

        /// <summary>
        /// The names of the nine history handlers are matched first, and each of those handlers
        /// does its own empty check. Every other methodName falls to the shared branch. There, a
        /// reply that has rows but a name other than findListByCondition, checkEarCode or
        /// checkBoarEarCode changes nothing.
        /// </summary>
        public void Select(object ob, ClassMsg cmRecv)
        {
            if (cmRecv.methodName == "earCodeEvent")
            {
                earCodeEvent(ob, cmRecv);
            }
            else if (cmRecv.methodName == "earCodeDetails")
            {
                earCodeDetails(ob, cmRecv);
            }
            else if (cmRecv.methodName == "backdart")
            {
                backdart(ob, cmRecv);
            }
            else if (cmRecv.methodName == "mating")
            {
                mating(ob, cmRecv);
            }
            else if (cmRecv.methodName == "gestationAbnormal")
            {
                gestationAbnormal(ob, cmRecv);
            }
            else if (cmRecv.methodName == "farrowing")
            {
                farrowing(ob, cmRecv);
            }
            else if (cmRecv.methodName == "ablactation")
            {
                ablactation(ob, cmRecv);
            }
            else if (cmRecv.methodName == "estrus")
            {
                estrus(ob, cmRecv);
            }
            else if (cmRecv.methodName == "pregnancyTest")
            {
                pregnancyTest(ob, cmRecv);
            }
            else
            {
                if (((ArrayList)cmRecv.aryList).Count == 0)
                {
                    App.PageMessageBox(cmRecv.msgRlt);
                }
                else
                {
                    DataTable dt = ((ArrayList)cmRecv.aryList)[0] as DataTable;
                    PageSowPig page = ob as PageSowPig;
                    if (cmRecv.methodName == "findListByCondition")
                    {
                        //分页设置
                        if (cmRecv.isExport == false)
                        {
                            // As on the move page, paging is refreshed only when the query is not
                            // an export. The bar shows only when the total exceeds
                            // App.iRowsPerPage, and the combo index is the 1-based target page
                            // minus one.
                            page.iMaxPageCount = Method.Method.GetPageCount(cmRecv.iAllDataCount);
                            page.iCurrent = cmRecv.iTargetPageIndex; ;

                            if (cmRecv.iAllDataCount > App.iRowsPerPage)
                            {
                                page.NavigationBar.Visibility = Visibility.Visible;
                                page.tbTotalPages.Text = "共 " + page.iMaxPageCount.ToString() + "页";
                                page.tbTotalData.Text = cmRecv.iAllDataCount.ToString() + " 条数据";
                                page.tbCurrent.Text = "当前在第 " + cmRecv.iTargetPageIndex.ToString() + " 页";
                            }
                            else
                            {
                                page.NavigationBar.Visibility = Visibility.Collapsed;
                            }

                            page.cmbPageGoTo.Items.Clear();
                            for (int i = 0; i < page.iMaxPageCount; i++)
                            {
                                page.cmbPageGoTo.Items.Add(i + 1);
                            }
                            page.cmbPageGoTo.SelectedIndex = cmRecv.iTargetPageIndex - 1;
                            page.isSelectClick = true;
                        }

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            // mark "1" becomes 在场 and any other value becomes 离场, so later code
                            // sees text in this column.
                            dt.Rows[i]["mark"] = dt.Rows[i]["mark"].ToString() == "1" ? "在场" : "离场";
                        }
                        // breed and breeds are rewritten through replaceType with the type names
                        // 品种 and 品系, then roomNumber becomes a yard room name. These conversions
                        // apply to exports as well as to the grid.
                        dt = Method.Method.replaceType(dt, "breed", "品种", "");
                        dt = Method.Method.replaceType(dt, "breeds", "品系", "");
                        dt = Method.Method.replaceYardRoomNumber(dt, "roomNumber", "id");
                        // An export hands the converted table, dgFind and the title 母猪档案 to
                        // App.mothedNPOIExportDataGrid through the dispatcher instead of binding
                        // the table.
                        if (cmRecv.isExport == false)
                        {
                            page.dgFind.ItemsSource = dt.DefaultView;

                        }
                        else
                        {
                            //导出Excel到文件  mothedNPOIExportDataGrid
                            Application.Current.Dispatcher.BeginInvoke(App.mothedNPOIExportDataGrid, dt, page.dgFind, "母猪档案", null, null);
                        }
                    }
                    else if (cmRecv.methodName == "checkEarCode")
                    {
                        // Here a returned row means the ear code already exists. Both the ear code
                        // input and the ear gap code input are cleared so the code cannot be
                        // assigned twice.
                        if (dt.Rows.Count != 0)
                        {
                            App.PageMessageBox("系统已存在此母猪耳号，不能重复分配");
                            page.inEarCode.Text = "";
                            page.inEarGapCode.Text = "";
                        }
                        else
                        {
                            // For a new ear code, the gap code field defaults to the same text.
                            page.inEarGapCode.Text = page.inEarCode.Text;
                        }
                    }
                    else if (cmRecv.methodName == "checkBoarEarCode")
                    {
                        // The boar check works the other way round: the boar must exist and its
                        // mark must not be "0" (dead or culled), or else the boar ear code input
                        // is cleared.
                        if (dt.Rows.Count == 0)
                        {
                            App.PageMessageBox("系统不存在此公猪耳号");
                            page.inBoarEarCode.Text = "";
                        }
                        else
                        {
                            if (dt.Rows[0]["mark"].ToString() == "0")
                            {
                                App.PageMessageBox("此耳号的公猪已死亡或淘汰");
                                page.inBoarEarCode.Text = "";
                            }
                        }
                    }
                }
            }
        }

        public void Insert(object ob, ClassMsg cmRecv)
        {
            PageSowPig page = ob as PageSowPig;
            // An empty reply list is ignored without a message, and only initSowPig replies are
            // handled.
            if (((ArrayList)cmRecv.aryList).Count == 0)
            {
            }
            else if (cmRecv.methodName == "initSowPig")
            {
                // The reply's first element is a string dictionary, and its earCode is written
                // onto the ear code board held in page.lstDicEar.
                Dictionary<String, String> result = cmRecv.aryList[0] as Dictionary<string, string>;
                //添加耳号                      
                String earCode = result["earCode"].ToString();
                // lstDicEar holds one dictionary per board row, with ten keys ear00 to ear09; an
                // empty string marks a free slot. Only the last row is searched, because rows are
                // filled in order.
                Int32 liCount = page.lstDicEar.Count;
                int totalCount = 0;
                Dictionary<String, String> dicTemp = null;
                if (liCount != 0)
                {
                    dicTemp = page.lstDicEar[liCount - 1];

                    bool isNew = false;
                    for (int i = 0; i < dicTemp.Count; i++)
                    {
                        // ElementAt(i) is read as slot ear0i. This holds because each row's keys
                        // are added from ear00 to ear09 in order and are never removed here.
                        if (((KeyValuePair<string, string>)dicTemp.ElementAt(i)).Value == "")
                        {
                            dicTemp["ear0" + i.ToString()] = earCode;
                            // Setting ItemsSource to null and back makes dgEar rebind and show the
                            // changed dictionary.
                            page.dgEar.ItemsSource = null;
                            page.dgEar.ItemsSource = page.lstDicEar;
                            // totalCount counts the filled slots across all rows. With three rows
                            // and slot 4 of the last row free, it is 10 × 2 + 4 + 1 = 25.
                            totalCount = 10 * (liCount - 1) + i + 1;
                            isNew = true;
                            break;
                        }
                    }
                    // When the last row is full, a new row is started with the code in ear00. With
                    // three full rows, the total becomes 10 × 3 + 1 = 31.
                    if (isNew == false)
                    {
                        dicTemp = new Dictionary<string, string>();
                        for (int i = 0; i < 10; i++)
                        {
                            dicTemp.Add("ear0" + i.ToString(), "");
                        }
                        dicTemp["ear00"] = earCode;
                        page.lstDicEar.Add(dicTemp);
                        totalCount = 10 * liCount + 1;
                    }
                }
                else
                {
                    // With no rows yet, the first row is created and the count is 1.
                    dicTemp = new Dictionary<string, string>();
                    for (int i = 0; i < 10; i++)
                    {
                        dicTemp.Add("ear0" + i.ToString(), "");
                    }
                    dicTemp["ear00"] = earCode;
                    page.lstDicEar.Add(dicTemp);
                    totalCount = 1;
                }
                page.txtTotalCount.Text = totalCount.ToString() + "头";

                // dgInputed must already be bound to a DataView whose table has every column set
                // below, or else the row indexer throws.
                DataTable dtInputed = (page.dgInputed.ItemsSource as DataView).Table;
                DataRow newRow = dtInputed.NewRow();
                // Ear codes and parent ear codes are stored upper-case; the other fields are only
                // trimmed.
                newRow["earCode"] = page.inEarCode.Text.Trim().ToUpper();
                newRow["earGapCode"] = page.inEarGapCode.Text.Trim().ToUpper();
                newRow["fatherEarCode"] = page.txtFatherEarCode.Text.Trim().ToUpper();
                newRow["motherEarCode"] = page.txtMotherEarCode.Text.Trim().ToUpper();
                newRow["breed"] = page.cmbinBreed.Text.Trim();
                newRow["breeds"] = page.cmbinBreeds.Text.Trim();
                newRow["roomNumber"] = page.cmbinRoomNumber.Text.Trim();
                newRow["parity"] = page.inparity.Text.Trim();
                newRow["preAblactationDate"] = page.dpinpreAblactationDate.Text.Trim();
                newRow["matingDate"] = page.dpinmatingDate.Text.Trim();
                newRow["boarEarCode"] = page.inBoarEarCode.Text.Trim();
                // The column x takes the pre-production date text, and the column y takes the
                // TotalCount text.
                newRow["x"] = page.txtPreProductionDate.Text.Trim();
                newRow["checkDate"] = page.dpincheckDate.Text.Trim();
                newRow["abnormalType"] = page.cmbinabnormalType.Text.Trim();
                newRow["moveDate"] = page.dpinmoveDate.Text.Trim();
                newRow["farrowingroomNumber"] = page.cmbinfarrowingroomNumber.Text.Trim();
                newRow["farrowingDate"] = page.dpinfarrowingDate.Text.Trim();
                newRow["healthCount"] = page.inhealthCount.Text.Trim();
                newRow["weakCount"] = page.inweakCount.Text.Trim();
                newRow["abnormalCount"] = page.inabnormalCount.Text.Trim();
                newRow["stillbirthCount"] = page.instillbirthCount.Text.Trim();
                newRow["mummyCount"] = page.inmummyCount.Text.Trim();
                newRow["y"] = page.TotalCount.Text.Trim();

                newRow["ablactationDate"] = page.inablactationDate.Text.Trim();
                // The new row goes in at index 0, so the latest entry shows at the top of
                // dgInputed.
                dtInputed.Rows.InsertAt(newRow, 0);
            }
        }
        /// <summary>
        /// aryList[0] is the id of the updated sow, and its dgFind row takes the new ear gap code
        /// from txtNewEarGapCode. Then the box is cleared and the spBG overlay and the edit window
        /// are hidden. An empty reply shows msgRlt and leaves the window open.
        /// </summary>
        public void updateEarGapCode(object ob, ClassMsg cmRecv)
        {
            if (((ArrayList)cmRecv.aryList).Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                PageSowPig page = ob as PageSowPig;
                String id = cmRecv.aryList[0].ToString();
                DataTable dtGrid = (page.dgFind.ItemsSource as DataView).Table;
                for (int i = 0; i < dtGrid.Rows.Count; i++)
                {
                    if (dtGrid.Rows[i]["id"].ToString() == id)
                    {
                        dtGrid.Rows[i]["earGapCode"] = page.txtNewEarGapCode.Text.Trim();
                        break;
                    }
                }
                page.txtNewEarGapCode.Text = "";
                page.spBG.Visibility = Visibility.Collapsed;
                page.bdEditEarGapCodeWindow.Visibility = Visibility.Collapsed;
                return;
            }
        }
        public void Edit(object ob, ClassMsg cmRecv)
        {
            // updateEarGapCode replies are routed before the ear code edit logic.
            if (cmRecv.methodName == "updateEarGapCode")
            {
                updateEarGapCode(ob, cmRecv);
            }
            else
            {
                PageSowPig page = ob as PageSowPig;
                // Success is known only by msgRlt being exactly 修改成功！. Any other text is shown,
                // and the edit window stays open with its input kept.
                if (cmRecv.msgRlt == "修改成功！")
                {
                    DataTable dtGrid = (page.dgFind.ItemsSource as DataView).Table;
                    for (int i = 0; i < dtGrid.Rows.Count; i++)
                    {
                        // bdEditWindow.Tag holds the old ear code, so the first dgFind row with
                        // that code takes the new one.
                        if (dtGrid.Rows[i]["earCode"].ToString() == page.bdEditWindow.Tag.ToString())
                        {
                            dtGrid.Rows[i]["earCode"] = page.txtNewEarCode.Text.Trim();
                            break;
                        }
                    }
                    page.txtNewEarCode.Text = "";
                    page.spBG.Visibility = Visibility.Collapsed;
                    page.bdEditWindow.Visibility = Visibility.Collapsed;
                    // The message is shown only after the grid is updated and the window is
                    // hidden.
                    App.PageMessageBox(cmRecv.msgRlt);
                }
                else
                {
                    App.PageMessageBox(cmRecv.msgRlt);
                }
            }
        }
        /// <summary>
        /// Removes the first dgFind row whose id matches aryList[0]. Unlike on the move page, an
        /// empty reply here shows msgRlt.
        /// </summary>
        public void Delete(object ob, ClassMsg cmRecv)
        {
            if (((ArrayList)cmRecv.aryList).Count == 0)
            {
                App.PageMessageBox(cmRecv.msgRlt);
            }
            else
            {
                PageSowPig page = ob as PageSowPig;
                String id = cmRecv.aryList[0].ToString();
                DataTable dtGrid = (page.dgFind.ItemsSource as DataView).Table;
                for (int i = 0; i < dtGrid.Rows.Count; i++)
                {
                    if (dtGrid.Rows[i]["id"].ToString() == id)
                    {
                        dtGrid.Rows.RemoveAt(i);
                        break;
                    }
                }
            }

        }
        #endregion


    }
}
