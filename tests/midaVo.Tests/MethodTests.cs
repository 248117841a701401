/*
 * Checks midaVo's Method helpers: the page count for a row count, the messages for typed numbers,
 * putting an edited table's columns into the stored order, and turning menu rows into M_sys_menu
 * models.
 */
using System.Data;
using DataModule.Model;
using Xunit;
using M = midaVo.Method.Method;

namespace midaVo.Tests
{
    public class MethodTests
    {
        [Fact]
        public void PagesHoldTwentyRows()
        {
            // Pages hold 20 rows, rounded up: 0 gives 0, 40 gives 2, and 45 gives 3 because the
            // last 5 rows need their own page.
            Assert.Equal(0, M.GetPageCount(0));
            Assert.Equal(2, M.GetPageCount(40));
            Assert.Equal(3, M.GetPageCount(45));
        }

        [Fact]
        public void NumberInputRejectsEmptyTrailingPointAndNegative()
        {
            // An empty string means the input is accepted. Each rejected input gets its own
            // message text.
            Assert.Equal("", M.checkNumbericFormat("12.5"));
            Assert.Equal("无法识别的数字！", M.checkNumbericFormat(" "));
            Assert.Equal("不能以小数点结尾！", M.checkNumbericFormat("12."));
            Assert.Equal("不能为负！", M.checkNumbericFormat("-3"));
        }

        [Fact]
        public void EditedRowTakesTheStoredColumnOrder()
        {
            var stored = new DataTable();
            stored.Columns.Add("id"); stored.Columns.Add("name"); stored.Columns.Add("mark");
            var edited = new DataTable();
            edited.Columns.Add("mark"); edited.Columns.Add("id"); edited.Columns.Add("name");

            // edited's columns are rearranged in place, from mark, id, name to stored's id, name,
            // mark.
            M.OrderColumn(stored, edited);

            Assert.Equal(new[] { "id", "name", "mark" }, new[] { edited.Columns[0].ColumnName, edited.Columns[1].ColumnName, edited.Columns[2].ColumnName });
        }

        [Fact]
        public void MenuRowsBecomeModelsWithEmptyParentName()
        {
            var dt = new DataTable();
            foreach (var p in typeof(M_sys_menu).GetProperties())
            {
                // Children and Level are skipped, so the table holds only plain text columns.
                // pName is never set below, so it stays DBNull.
                if (p.Name != "Children" && p.Name != "Level") dt.Columns.Add(p.Name);
            }
            var row = dt.NewRow();
            row["id"] = "m1";
            row["menuName"] = "公猪档案";
            row["windowName"] = "Pages/PagesClient/BoarPigManager/PageBoarPig.xaml";
            dt.Rows.Add(row);

            // The DBNull pName turns into "" both in the model and in the table cell itself, so
            // the conversion also changes the table it reads.
            var menus = new M().GetModelFromTableUseProperty<M_sys_menu>(dt);

            Assert.Equal("Pages/PagesClient/BoarPigManager/PageBoarPig.xaml", menus[0].windowName);
            Assert.Equal("", menus[0].pName);
            Assert.Equal("", dt.Rows[0]["pName"]);
        }
    }
}
