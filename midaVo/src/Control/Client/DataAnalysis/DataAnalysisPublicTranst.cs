
/*
 * Maps the caption of a clicked data-analysis button to a page and asks the main window to show
 * it. The caption picks a group by position in App.dicRelationPages and a page by index in that
 * group's Value list. That entry's Value[index] and its Key go to App.mainWin.changePageSource,
 * followed by false, false and an empty string. A caption that matches no case does nothing.
 */
using System.Windows.Controls;
using System.Linq;

namespace midaVo.Control.Client.DataAnalysis
{
    /// <summary>
    /// 数据分析跳转公共类
    /// </summary>
    public class DataAnalysisPublicTranst
    {
        /// <summary>
        /// 带参数 第三个为false第四个为False 跳转  配种分娩率
        /// </summary>
        /// <param name="sender"></param>
        public void TranstAction(object sender)
        {
            // The sender must be a Button. Any other sender leaves bu null, and the next line then
            // throws.
            Button bu = sender as Button;

            // Content is matched through ToString, so the caption must equal a case label exactly.
            // Each case reads a group by position with ElementAt, so every mapping relies on the
            // enumeration order of App.dicRelationPages. For example, "孕检表" takes entry 1,
            // Value[0], and passes entry 1's Key as the second argument. An index past the end of
            // a group's list throws when that button is clicked.
            switch (bu.Content.ToString())
            {
                // Group position 0: these five captions map in order to Value[0] through Value[4].
                case "配种分娩率":
                    // Every case passes the same entry's Key together with its page, and the same
                    // trailing false, false, "" arguments. Only the group position and list index
                    // differ between cases.
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(0).Value[0], App.dicRelationPages.ElementAt(0).Key, false, false, "");
                    break;
                case "配种到分娩梯形图":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(0).Value[1], App.dicRelationPages.ElementAt(0).Key, false, false, "");
                    break;
                case "断奶到配种梯形图":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(0).Value[2], App.dicRelationPages.ElementAt(0).Key, false, false, "");
                    break;
                case "不同查询类型的配种分娩率":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(0).Value[3], App.dicRelationPages.ElementAt(0).Key, false, false, "");
                    break;
                case "不同母猪配种情况表":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(0).Value[4], App.dicRelationPages.ElementAt(0).Key, false, false, "");
                    break;

                // Group position 1 holds six pages, Value[0] through Value[5], so that group's
                // list needs at least six items.
                case "孕检表":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(1).Value[0], App.dicRelationPages.ElementAt(1).Key, false, false, "");
                    break;
                case "按孕检月份计算失配表":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(1).Value[1], App.dicRelationPages.ElementAt(1).Key, false, false, "");
                    break;
                case "按配种月份计算失配表":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(1).Value[2], App.dicRelationPages.ElementAt(1).Key, false, false, "");
                    break;
                case "配种到失配间隔、失配时间表":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(1).Value[3], App.dicRelationPages.ElementAt(1).Key, false, false, "");
                    break;
                case "失配分类表":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(1).Value[4], App.dicRelationPages.ElementAt(1).Key, false, false, "");
                    break;
                case "某一时间段内不同因素失配表":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(1).Value[5], App.dicRelationPages.ElementAt(1).Key, false, false, "");
                    break;

                // Group position 2: five captions map to Value[0] through Value[4].
                case "产仔基本情况表":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(2).Value[0], App.dicRelationPages.ElementAt(2).Key, false, false, "");
                    break;
                case "查询条件对产仔的影响":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(2).Value[1], App.dicRelationPages.ElementAt(2).Key, false, false, "");
                    break;
                case "总仔和健仔优良中差分析":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(2).Value[2], App.dicRelationPages.ElementAt(2).Key, false, false, "");
                    break;
                case "时间段查询条件对总仔健仔优良中差的影响":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(2).Value[3], App.dicRelationPages.ElementAt(2).Key, false, false, "");
                    break;
                case "时间段查询条件对配种及产仔影响":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(2).Value[4], App.dicRelationPages.ElementAt(2).Key, false, false, "");
                    break;

                // Group position 3: three captions map to Value[0] through Value[2].
                case "断奶发情基本表":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(3).Value[0], App.dicRelationPages.ElementAt(3).Key, false, false, "");
                    break;
                case "一定时间内不同产房断奶后配种表":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(3).Value[1], App.dicRelationPages.ElementAt(3).Key, false, false, "");
                    break;
                case "哺乳天数与发情间隔表":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(3).Value[2], App.dicRelationPages.ElementAt(3).Key, false, false, "");
                    break;

                // Group position 4 is the largest group here. Its seven captions map to Value[0]
                // through Value[6].
                case "死淘基本表":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(4).Value[0], App.dicRelationPages.ElementAt(4).Key, false, false, "");
                    break;
                case "时间段不同阶段母猪死淘表":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(4).Value[1], App.dicRelationPages.ElementAt(4).Key, false, false, "");
                    break;
                case "时间段母猪死淘时间分析":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(4).Value[2], App.dicRelationPages.ElementAt(4).Key, false, false, "");
                    break;
                case "时间段不同因素的死淘分析表":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(4).Value[3], App.dicRelationPages.ElementAt(4).Key, false, false, "");
                    break;
                case "时间段死淘原因分析":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(4).Value[4], App.dicRelationPages.ElementAt(4).Key, false, false, "");
                    break;
                case "时间段胎次与死淘原因的关系表":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(4).Value[5], App.dicRelationPages.ElementAt(4).Key, false, false, "");
                    break;
                case "时间段胎次死淘原因占比":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(4).Value[6], App.dicRelationPages.ElementAt(4).Key, false, false, "");
                    break;

                // Group position 5: three captions map to Value[0] through Value[2].
                case "按批次统计断奶成活率":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(5).Value[0], App.dicRelationPages.ElementAt(5).Key, false, false, "");
                    break;
                case "死淘日期分布表":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(5).Value[1], App.dicRelationPages.ElementAt(5).Key, false, false, "");
                    break;
                case "死亡原因分析表":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(5).Value[2], App.dicRelationPages.ElementAt(5).Key, false, false, "");
                    break;

                // Group position 6: five captions map to Value[0] through Value[4].
                case "分娩前背膘厚":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(6).Value[0], App.dicRelationPages.ElementAt(6).Key, false, false, "");
                    break;
                case "断奶时背膘厚":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(6).Value[1], App.dicRelationPages.ElementAt(6).Key, false, false, "");
                    break;
                case "配种时背膘厚":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(6).Value[2], App.dicRelationPages.ElementAt(6).Key, false, false, "");
                    break;
                case "调膘前背膘厚":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(6).Value[3], App.dicRelationPages.ElementAt(6).Key, false, false, "");
                    break;
                case "哺乳期背膘损失":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(6).Value[4], App.dicRelationPages.ElementAt(6).Key, false, false, "");
                    break;

                // These two captions jump to group position 8, and no case in this switch reads
                // position 7. Inserting or reordering entries in App.dicRelationPages shifts every
                // position-based mapping after the change.
                case "根据日期区间查询非生产天数":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(8).Value[0], App.dicRelationPages.ElementAt(8).Key, false, false, "");
                    break;
                case "根据年份查询非生产天数":
                    App.mainWin.changePageSource(App.dicRelationPages.ElementAt(8).Value[1], App.dicRelationPages.ElementAt(8).Key, false, false, "");
                    break;
            }
        }
    }
}
