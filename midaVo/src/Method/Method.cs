/*
 * Helpers for a WPF client that pages lists, fills drop-down dictionaries, swaps stored codes for
 * display names in DataTables, converts text, colours and dates, and maps DataTable rows to and
 * from DataModule.GenericClass models by reflection. Most lookups read shared in-memory tables on
 * App: a code type is resolved from its typeName to a typeKey through dt_sys_codeTypeTemplate, and
 * its values come from dt_sys_codeValueTemplate, often joined with dt_t_codeValue; yards,
 * employees, farms and suppliers come from their own App tables. The replace* methods build an
 * id-to-name dictionary first, then write the names back into the same DataTable they return, so
 * the code columns end up holding display text. Dictionary builders can add a leading ("", "")
 * pair to act as the blank choice. The reflection helpers are instance methods, while everything
 * else is static.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Reflection;
using DataModule;
using System.Globalization;
namespace midaVo.Method
{
    /// <summary>
    /// The class has no fields, so an instance carries no state; one is needed only to call the
    /// instance reflection helpers such as GetModelFromTable or copyPropertieValue.
    /// </summary>
    public class Method
    {
        /// <summary>
        /// 获取页数
        /// </summary>
        public static Int32 GetPageCount(Int32 iDataCount)
        {
            // Ceiling division by the shared page size. With iPageDataCount = 20, 45 rows give 45
            // / 20 + 1 = 3 pages, 40 rows give exactly 2, and 0 rows give 0, not the initial 1. A
            // page size of 0 throws DivideByZeroException.
            Int32 Pc = 1;
            if ((iDataCount % DataModule.ServerClientParms.iPageDataCount) == 0)
            {
                Pc = iDataCount / DataModule.ServerClientParms.iPageDataCount;
            }
            else
            {
                Pc = iDataCount / DataModule.ServerClientParms.iPageDataCount + 1;
            }
            return Pc;
        }
        /// <summary>
        /// 对两个列顺序不一致的DataTable 的的列进行顺序调整
        /// </summary>
        /// <param name="dtSource">顺序正确的列DataTable</param>
        /// <param name="dtTarget">顺序不正确的列DataTable</param>
        public static void OrderColumn(DataTable dtSource, DataTable dtTarget)
        {
            // Walks the source order and repairs the target one position at a time. The target
            // must contain every source column name and have at least as many columns, or the
            // lookups throw. Example: source [a,b,c], target [c,a,b]: at i=0, a moves to 0 giving
            // [a,c,b]; at i=1, b moves to 1 giving [a,b,c]; i=2 already matches.
            for (int i = 0; i < dtSource.Columns.Count; i++)
            {
                string RightColumnName = dtSource.Columns[i].ColumnName;
                string ErrorColumnName = dtTarget.Columns[i].ColumnName;
                if (ErrorColumnName != RightColumnName)
                {
                    // The ordinal is read before any move, because SetOrdinal shifts every column
                    // in between.
                    int ErrorIndex = dtTarget.Columns[RightColumnName].Ordinal;
                    dtTarget.Columns[RightColumnName].SetOrdinal(i);
                    // Sends the displaced column back to the slot the correct column left, so the
                    // swap touches only these two names; when SetOrdinal has already shifted it
                    // there, this call changes nothing.
                    dtTarget.Columns[ErrorColumnName].SetOrdinal(ErrorIndex);
                }
            }
        }

        /// <summary>
        /// 判断输入的文本是否是数字
        /// </summary>
        /// <returns></returns>
        public static string checkNumbericFormat(string txt)
        {
            //判断文本框是否为空
            if (txt.Replace(" ", "") == "")
            {
                // Reached for an empty string and for one made only of spaces. A null txt throws
                // at Replace before this check.
                return "无法识别的数字！";
            }
            //检验小数点结尾
            if (txt.LastIndexOf(".") == (txt.Length - 1))
            {
                // Rejects input such as "12." or a lone "." before parsing, since
                // Convert.ToDecimal would accept them. The empty case has already returned, so
                // Length - 1 is never negative here.
                return "不能以小数点结尾！";
            }
            //判断文本是否是数字格式
            try
            {
                // Parses with the current culture. Any format error or a value beyond decimal's
                // range falls into the catch and gives the same message as empty input.
                decimal result = Convert.ToDecimal(txt);
            }
            catch (Exception)
            {
                return "无法识别的数字！";
            }
            //判断 是否为负数
            if (Convert.ToDecimal(txt) < 0)
            {
                return "不能为负！";
            }
            // An empty string means the text passed every check, so callers test the result for ""
            // rather than a bool.
            return "";
        }

        /// <summary>
        /// Dictionary 第一个参数加入 "" "" 组合
        /// </summary>
        /// <param name="dicSource"></param>
        /// <returns></returns>
        public static Dictionary<string, string> getSpaceFirstAtDictionary(Dictionary<string, string> dicSource)
        {
            #region 检验是否已存在 "" "" 组合
            // Looks only for an existing empty key; its value does not matter.
            var txt0 = from c in dicSource
                       where c.Key == ""
                       select c;
            if (txt0.Count() != 0)
            {
                // Returns the very instance that was passed in, so the caller gets no copy in this
                // case.
                return dicSource;
            }
            #endregion
            #region 插入 "" ""
            Dictionary<string, string> dic000 = new Dictionary<string, string> { { "", "" } };
            Dictionary<string, string> dic001 = new Dictionary<string, string>();
            // The empty pair is added ahead of every source entry in a new dictionary. A duplicate
            // key cannot occur because the check above has ruled out an existing "" key.
            dic001 = (from k in dic000.Concat(dicSource) select k).ToDictionary(k => k.Key, v => v.Value);
            #endregion
            #region out
            return dic001;
            #endregion
        }

        /// <summary>
        /// 获取所有指定type的值(2字段的集合)    使用key（typeName）查询
        /// </summary>
        /// <param name="typeName"> sys_codeType表中的typeKey值，用来查询sys_code中的code值</param>
        /// <param name="isDisplayDisable">是否显示无效记录</param>
        /// <param name="isAddFirstEmpty">是否添加空头</param>
        /// <returns></returns>
        public static Dictionary<string, string> GetAllValueFromType(string typeName, bool isDisplayDisable = false, bool isAddFirstEmpty = false)
        {
            Dictionary<string, string> dicAllValue = null;
            // Takes the typeKey of the first row whose typeName matches. If there is none,
            // indexing [0] on the empty list throws ArgumentOutOfRangeException.
            string typeKey = (from c in App.dt_sys_codeTypeTemplate.AsEnumerable()
                              where c.Field<string>("typeName") == typeName
                              select c.Field<string>("typeKey")).ToList()[0].ToString();
            // Template values come before values from dt_t_codeValue, each group sorted by the
            // createTime text. Unless isDisplayDisable is set, only rows whose mark equals
            // true.ToString(), that is "True", are kept. The result maps valueCode to valueName,
            // and a code that appears twice across both tables makes ToDictionary throw
            // ArgumentException.
            dicAllValue = (from c in App.dt_sys_codeValueTemplate.AsEnumerable()
                           where c.Field<string>("typeKey") == typeKey
                              && (isDisplayDisable || c.Field<string>("mark") == true.ToString())
                           orderby c.Field<string>("createTime")
                           select new { name = c.Field<string>("valueName"), code = c.Field<string>("valueCode") })
                           .Concat(from c in App.dt_t_codeValue.AsEnumerable()
                                   where c.Field<string>("typeKey") == typeKey
                                      && (isDisplayDisable || c.Field<string>("mark") == true.ToString())
                                   orderby c.Field<string>("createTime")
                                   select new { name = c.Field<string>("valueName"), code = c.Field<string>("valueCode") })
                                    .ToDictionary(k => k.code, v => v.name);
            if (isAddFirstEmpty)
            {
                Dictionary<string, string> dic000 = new Dictionary<string, string> { { "", "" } };
                // Unlike insertEmptyHeaderInDictionary, nothing checks first, so an existing ""
                // code in the values would make ToDictionary throw on the duplicate key.
                dicAllValue = (from k in dic000.Concat(dicAllValue) select k).ToDictionary(k => k.Key, v => v.Value);
            }
            return dicAllValue;
        }

        /// <summary>
        /// 获取部门 只查询sys_codeValue
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> getDepartment()
        {
            Dictionary<string, string> dicDepartment = null;
            // Key and value are both deptName, so the dictionary serves as a plain name list. Two
            // active departments with the same name make ToDictionary throw.
            dicDepartment = (from c in App.dt_t_department.AsEnumerable()
                             where c.Field<string>("mark") == true.ToString()
                             select new { name = c.Field<string>("deptName"), value = c.Field<string>("deptName") })
                           .ToDictionary(k => k.name, v => v.value);
            return dicDepartment;
        }

        /// <summary>
        /// 返回指定列替换编码为对应名称的datatable
        /// </summary>
        /// <param name="dtSource"></param>
        /// <param name="strType"></param>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public static DataTable replaceType(DataTable dtSource, string strType, string typeName, string byField = "")
        {
            // An empty byField falls back to the "id" column, which must hold unique string values
            // per row.
            if (byField == "")
            {
                byField = "id";
            }
            string typeKey = (from c in App.dt_sys_codeTypeTemplate.AsEnumerable()
                              where c.Field<string>("typeName") == typeName
                              select c.Field<string>("typeKey")).ToList()[0].ToString();
            // Builds every code value from both value tables paired with its type name. The group
            // join followed by the null filter keeps only values whose typeKey exists in
            // dt_sys_codeTypeTemplate, so it works as an inner join.
            var dicSelect = from v in
                                (from c in App.dt_sys_codeValueTemplate.AsEnumerable()
                                 select new { _valueName = c.Field<string>("valueName"), _valueCode = c.Field<string>("valueCode"), _typeKey = c.Field<string>("typeKey") })
                                .Concat(from d in App.dt_t_codeValue.AsEnumerable()
                                        select new { _valueName = d.Field<string>("valueName"), _valueCode = d.Field<string>("valueCode"), _typeKey = d.Field<string>("typeKey") })
                            join tp in App.dt_sys_codeTypeTemplate.AsEnumerable()
                            on v._typeKey equals tp.Field<string>("typeKey") into tpRlt
                            from typeTable in tpRlt.DefaultIfEmpty()
                            where typeTable != null
                            select new { typeName = typeTable.Field<string>("typeName"), value = v };
            var lstTypeKey_CodeValue = dicSelect.Select(a => new { typeName = a.typeName, valueName = a.value._valueName, valueCode = a.value._valueCode });
            // Matches the strType cell of each source row against the codes and keeps only matches
            // under the requested typeName. The result maps the row's byField value to the display
            // name. A repeated byField value, or one code matching twice under that type, makes
            // ToDictionary throw.
            var dicValue = (from c in dtSource.AsEnumerable()
                            join Rlt in
                                lstTypeKey_CodeValue on
                                c.Field<string>(strType) equals Rlt.valueCode into
                                RltType
                            from rlt in RltType.DefaultIfEmpty()
                            where rlt != null && rlt.typeName == typeName
                            select new { id = c.Field<string>(byField), valueRlt = rlt.valueName })
                        .ToDictionary(k => k.id, v => v.valueRlt);
            // Writes the names into the strType column of the first row that has each key. Rows
            // with no matching code keep their original cell.
            for (int i = 0; i < dicValue.Count; i++)
            {
                var currDr = (from r in dtSource.AsEnumerable()
                              where r.Field<string>(byField) == dicValue.ElementAt(i).Key
                              select r).First();
                if (currDr != null)
                {
                    currDr[strType] = dicValue.ElementAt(i).Value;
                }
            }
            return dtSource;
        }

        /// <summary>
        /// 替换猪只流动类型中的rlt为相应的中文名称
        /// </summary>
        /// <param name="dtSource"></param>
        /// <param name="Header"></param>
        /// <returns></returns>
        public static DataTable replaceNameFromBoarDepartureCause(DataTable dtSource, string Header)
        {
            // Only dt_sys_codeValueTemplate is searched, limited to the two fixed typeKeys;
            // dt_t_codeValue is not used here.
            var dicValue = (from c in App.dt_sys_codeValueTemplate.AsEnumerable()
                            where
                                c.Field<string>("typeKey") == "gzttyy" || c.Field<string>("typeKey") == "gzswyy"
                            select new { name = c.Field<string>("valueName"), code = c.Field<string>("valueCode") });
            // Each row is searched in turn and the first matching code wins. A DBNull cell turns
            // into "" through ToString, and a cell with no matching code is left unchanged.
            for (int i = 0; i < dtSource.Rows.Count; i++)
            {
                var lstName = (from c in dicValue
                               where c.code == dtSource.Rows[i][Header].ToString()
                               select c.name);
                if (lstName.Count() != 0)
                {
                    dtSource.Rows[i][Header] = lstName.ToList()[0].ToString();
                }
            }
            return dtSource;
        }

        /// <summary>
        /// 替换猪只流动类型中的rlt为相应的中文名称
        /// </summary>
        /// <param name="dtSource"></param>
        /// <param name="Header"></param>
        /// <returns></returns>
        public static DataTable replaceNameFromSowDepartureCause(DataTable dtSource, string Header)
        {
            // Same procedure as replaceNameFromBoarDepartureCause, but with its own pair of fixed
            // typeKeys.
            var dicValue = (from c in App.dt_sys_codeValueTemplate.AsEnumerable()
                            where
                                c.Field<string>("typeKey") == "mzttyy" || c.Field<string>("typeKey") == "mzswyy"
                            select new { name = c.Field<string>("valueName"), code = c.Field<string>("valueCode") });
            for (int i = 0; i < dtSource.Rows.Count; i++)
            {
                var lstName = (from c in dicValue
                               where c.code == dtSource.Rows[i][Header].ToString()
                               select c.name);
                if (lstName.Count() != 0)
                {
                    dtSource.Rows[i][Header] = lstName.ToList()[0].ToString();
                }
            }
            return dtSource;
        }

        /// <summary>
        /// 将表中的  yard 转化为栋舍名称
        /// </summary>
        /// <param name="dtSource"></param>
        public static DataTable replaceYardRoomNumber(DataTable dtSource, string roomNumberHeader, string mainField = "id")
        {
            // Pairs the room-number cell of each row with the dt_t_yard row of the same
            // roomNumber; rows without a yard are dropped. The result maps mainField to the yard
            // name. If a roomNumber appears twice in dt_t_yard, or mainField repeats, a duplicate
            // key throws.
            var dicRoomNumber = (from c in dtSource.AsEnumerable()
                                 join Rlt in App.dt_t_yard.AsEnumerable() on c.Field<string>(roomNumberHeader) equals Rlt.Field<string>("roomNumber") into RltType
                                 from rlt in RltType.DefaultIfEmpty()
                                 where rlt != null
                                 select new { id = c.Field<string>(mainField), name = rlt.Field<string>("name") })
                        .ToDictionary(k => k.id, v => v.name);
            // Overwrites the room number with the yard name in the first row carrying each key.
            // The column must be able to hold text.
            for (int i = 0; i < dicRoomNumber.Count; i++)
            {
                var dr = (from r in dtSource.AsEnumerable()
                          where r.Field<string>(mainField) == dicRoomNumber.ElementAt(i).Key
                          select r).First();
                if (dr != null)
                {
                    dr[roomNumberHeader] = dicRoomNumber.ElementAt(i).Value;
                }
            }
            return dtSource;
        }

        /// <summary>
        /// 替换表中的人名，由岗位（role）获取人名
        /// </summary>
        /// <param name="dtSource"> 对象数据集datatable</param>
        /// <param name="postHeader">对象数据集表的岗位字段</param>
        /// <returns></returns>
        public static DataTable replaceEmployeeNameFromPost(DataTable dtSource, string postHeader)
        {
            // Joins the post column against template code values and keeps only typeKey "gwlx".
            // The source table must have a unique "id" column, because that column is used as the
            // key no matter what postHeader is.
            var dicEmployee = (from c in dtSource.AsEnumerable()
                               join Rlt in App.dt_sys_codeValueTemplate.AsEnumerable() on c.Field<string>(postHeader) equals Rlt.Field<string>("valueCode") into RltType
                               from rlt in RltType.DefaultIfEmpty()
                               where rlt != null && rlt.Field<string>("typeKey") == "gwlx"
                               select new { id = c.Field<string>("id"), name = rlt.Field<string>("valueName") })
                        .ToDictionary(k => k.id, v => v.name);
            for (int i = 0; i < dicEmployee.Count; i++)
            {
                var dr = (from r in dtSource.AsEnumerable()
                          where r.Field<string>("id") == dicEmployee.ElementAt(i).Key
                          select r).First();
                if (dr != null)
                {
                    dr[postHeader] = dicEmployee.ElementAt(i).Value;
                }
            }
            return dtSource;
        }

        /// <summary>
        /// 替换表中的人名，由字段（quaName）获取人名
        /// </summary>
        /// <param name="dtSource"></param>
        /// <param name="postHeader"></param>
        /// <returns></returns>
        public static DataTable replaceEmployeeNameFromEducation(DataTable dtSource, string postHeader)
        {
            // Same pattern as replaceEmployeeNameFromPost, filtered to typeKey "education".
            var dicEmployee = (from c in dtSource.AsEnumerable()
                               join Rlt in App.dt_sys_codeValueTemplate.AsEnumerable() on c.Field<string>(postHeader) equals Rlt.Field<string>("valueCode") into RltType
                               from rlt in RltType.DefaultIfEmpty()
                               where rlt != null && rlt.Field<string>("typeKey") == "education"
                               select new { id = c.Field<string>("id"), name = rlt.Field<string>("valueName") })
                        .ToDictionary(k => k.id, v => v.name);
            for (int i = 0; i < dicEmployee.Count; i++)
            {
                var dr = (from r in dtSource.AsEnumerable()
                          where r.Field<string>("id") == dicEmployee.ElementAt(i).Key
                          select r).First();
                if (dr != null)
                {
                    dr[postHeader] = dicEmployee.ElementAt(i).Value;
                }
            }
            return dtSource;
        }

        /// <summary>
        /// 由栋舍编号获取栋舍类型名称
        /// </summary>
        /// <param name="roomNumber"></param>
        /// <returns></returns>
        public static string getYardTypeNameFromRoomNumber(string roomNumber)
        {
            // Finds the yardType code of the first yard with this roomNumber. An unknown room
            // number throws ArgumentOutOfRangeException at [0].
            string typeValue = (from c in App.dt_t_yard.AsEnumerable()
                                where c.Field<string>("roomNumber") == roomNumber
                                select c.Field<string>("yardType")).ToList()[0];
            // Resolves the typeKey of the fixed yard-type type name. It throws in the same way if
            // that type row is missing.
            string typeKey = (from c in App.dt_sys_codeTypeTemplate.AsEnumerable()
                              where c.Field<string>("typeName") == "栋舍类型"
                              select c.Field<string>("typeKey")).ToList()[0].ToString();
            // Searches template values first and then dt_t_codeValue for the resolved typeKey and
            // code. The [0] below takes the first match and throws when there is none.
            var dicSelect = (from k in
                                 (from c in App.dt_sys_codeValueTemplate.AsEnumerable()
                                  select new { _valueName = c.Field<string>("valueName"), _valueCode = c.Field<string>("valueCode"), _typeKey = c.Field<string>("typeKey") })
                                .Concat(from d in App.dt_t_codeValue.AsEnumerable()
                                        select new { _valueName = d.Field<string>("valueName"), _valueCode = d.Field<string>("valueCode"), _typeKey = d.Field<string>("typeKey") })
                             where k._typeKey == typeKey
                             where k._valueCode == typeValue
                             select k._valueName);
            return dicSelect.ToList()[0];
        }

        /// <summary>
        /// 由栋舍编号获取栋舍类型
        /// </summary>
        /// <param name="roomNumber"></param>
        /// <returns></returns>
        public static string getYardTypeFromRoomNumber(string roomNumber)
        {
            // The query is lazy and gets evaluated twice, once by Count and once by ToList. It
            // returns the first yardType, or "" when the room number is unknown.
            var lstCond = from c in App.dt_t_yard.AsEnumerable()
                          where c.Field<string>("roomNumber") == roomNumber
                          select c.Field<string>("yardType");
            if (lstCond.Count() != 0)
            {
                return lstCond.ToList()[0];
            }
            else
                return "";
        }

        /// <summary>
        /// 由栋舍编号获取名称
        /// </summary>
        /// <param name="roomNumber"></param>
        /// <returns></returns>
        public static string getYardNameFromRoomNumber(string roomNumber)
        {
            // Same lookup as getYardTypeFromRoomNumber, but returns the yard's name, or "" when
            // there is no match.
            var lstCond = from c in App.dt_t_yard.AsEnumerable()
                          where c.Field<string>("roomNumber") == roomNumber
                          select c.Field<string>("name");
            if (lstCond.Count() != 0)
            {
                return lstCond.ToList()[0];
            }
            else
                return "";
        }

        /// <summary>
        /// 由编码获取名称
        /// </summary>
        /// <param name="code"></param>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public static string getNameFromCode(string code, string typeName)
        {
            // Resolving typeName throws ArgumentOutOfRangeException when no type has that name.
            string typeKey = (from c in App.dt_sys_codeTypeTemplate.AsEnumerable()
                              where c.Field<string>("typeName") == typeName
                              select c.Field<string>("typeKey")).ToList()[0].ToString();
            var dicSelect = from v in
                                (from c in App.dt_sys_codeValueTemplate.AsEnumerable()
                                 select new { _valueName = c.Field<string>("valueName"), _valueCode = c.Field<string>("valueCode"), _typeKey = c.Field<string>("typeKey") })
                                .Concat(from d in App.dt_t_codeValue.AsEnumerable()
                                        select new { _valueName = d.Field<string>("valueName"), _valueCode = d.Field<string>("valueCode"), _typeKey = d.Field<string>("typeKey") })
                            join tp in App.dt_sys_codeTypeTemplate.AsEnumerable()
                            on v._typeKey equals tp.Field<string>("typeKey") into tpRlt
                            from typeTable in tpRlt.DefaultIfEmpty()
                            where typeTable != null && v._valueCode == code
                            select new { typeName = typeTable.Field<string>("typeName"), valueName = v._valueName, valueCode = v._valueCode };
            // Returns the valueName of the first value whose code matches and whose typeKey exists
            // in the type table, taking template rows before dt_t_codeValue rows. It returns ""
            // when nothing matches.
            if (dicSelect.Count() != 0)
            {
                return dicSelect.ElementAt(0).valueName;
            }
            else
                return "";
        }

        /// <summary>
        /// 由类型编码获取类型
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static Dictionary<string, string> getChildTypeFromCode(string code)
        {
            Dictionary<string, string> dicReturn = new Dictionary<string, string>();
            // An empty code returns an empty dictionary without the blank entry and without any
            // lookup.
            if (code != "")
            {
                dicReturn.Add("", "");
                // Uses the id of the type whose typeKey equals code; the query throws when no such
                // type exists.
                string id = (from c in App.dt_sys_codeTypeTemplate.AsEnumerable()
                             where c.Field<string>("typeKey") == code
                             select c.Field<string>("id")).ToList()[0].ToString();
                // Child types are those whose pId equals that id. They map typeKey to typeName.
                var dicSelect = (from c in App.dt_sys_codeTypeTemplate.AsEnumerable()
                                 where c.Field<string>("pId") == id
                                 select new { _valueName = c.Field<string>("typeName"), _valueCode = c.Field<string>("typeKey") })
                                 .ToDictionary(k => k._valueCode, v => v._valueName);
                // Adds the children after the blank pair. A child whose typeKey is "" would clash
                // with it and throw.
                dicReturn = (from k in dicReturn.Concat(dicSelect) select k).ToDictionary(k => k.Key, v => v.Value);
            }
            return dicReturn;
        }

        /// <summary>
        /// 根据栋舍类型编码获取栋舍
        /// </summary>
        /// <param name="lstYardType"></param>
        /// <param name="addEmptyHeader"></param>
        /// <returns></returns>
        public static Dictionary<string, string> getYardNameFromType(List<string> lstYardType, bool addEmptyHeader = false)
        {
            Dictionary<string, string> dicReturn = null;
            // A null list returns every yard whose Mark is "True", keyed by roomNumber, and it
            // ignores addEmptyHeader.
            if (lstYardType == null)
            {
                dicReturn = (from c in App.dt_t_yard.AsEnumerable()
                             where c.Field<string>("Mark") == true.ToString()
                             select new { roomNumber = c.Field<string>("roomNumber"), name = c.Field<string>("name") })
                            .ToDictionary(k => k.roomNumber, v => v.name);
                return dicReturn;
            }
            List<Dictionary<string, string>> resultList = new List<Dictionary<string, string>>();
            //获取结果列表
            for (int i = 0; i < lstYardType.Count; i++)
            {
                // Builds one roomNumber-to-name dictionary for each requested yard type, kept in
                // the order of the list.
                Dictionary<string, string> tp = (from c in App.dt_t_yard.AsEnumerable()
                                                 where c.Field<string>("yardType") == lstYardType[i]
                                                    && c.Field<string>("Mark") == true.ToString()
                                                 select new { roomNumber = c.Field<string>("roomNumber"), name = c.Field<string>("name") })
                            .ToDictionary(k => k.roomNumber, v => v.name);
                resultList.Add(tp);
            }
            // The merged dictionary is rebuilt at each step. An empty, non-null list never enters
            // the loop, so the method returns null.
            for (int i = 0; i < resultList.Count; i++)
            {
                if (i == 0)
                {
                    if (addEmptyHeader)
                    {
                        dicReturn = new Dictionary<string, string>();
                        dicReturn.Add("", "");
                        dicReturn = (from k in dicReturn.Concat(resultList[0]) select k).ToDictionary(k => k.Key, v => v.Value);
                    }
                    else
                    {
                        dicReturn = (from k in resultList[0] select k).ToDictionary(k => k.Key, v => v.Value);
                    }
                }
                else
                {
                    // A room number that shows up under two of the requested types makes
                    // ToDictionary throw ArgumentException.
                    dicReturn = (from k in dicReturn.Concat(resultList[i]) select k).ToDictionary(k => k.Key, v => v.Value);
                }
            }
            return dicReturn;
        }

        /// <summary>
        /// 根据岗位获取人员
        /// </summary>
        /// <param name="lstPost"></param>
        /// <param name="addEmptyHeader"></param>
        /// <returns></returns>
        public static Dictionary<string, string> getEmployeeNameFromPost(List<string> lstPost, bool addEmptyHeader = false)
        {
            Dictionary<string, string> dicReturn = null;
            // A null list returns every employee whose mark equals the fixed status text, and it
            // ignores addEmptyHeader.
            if (lstPost == null)
            {
                dicReturn = (from c in App.dt_t_employee.AsEnumerable()
                             where c.Field<string>("mark") == "在职"
                             select new { id = c.Field<string>("trueName"), name = c.Field<string>("trueName") })
                            .ToDictionary(k => k.id, v => v.name);
                return dicReturn;
            }
            List<Dictionary<string, string>> resultList = new List<Dictionary<string, string>>();
            //获取结果列表
            for (int i = 0; i < lstPost.Count; i++)
            {
                // Key and value are both trueName. Two matching employees with the same name make
                // ToDictionary throw.
                Dictionary<string, string> tp = (from c in App.dt_t_employee.AsEnumerable()
                                                 where c.Field<string>("post") == lstPost[i]
                                                    && c.Field<string>("mark") == "在职"
                                                 select new { id = c.Field<string>("trueName"), name = c.Field<string>("trueName") })
                            .ToDictionary(k => k.id, v => v.name);
                resultList.Add(tp);
            }
            // Merges the per-post dictionaries the same way getYardNameFromType does. An empty
            // list returns null, and a name that appears under two posts throws.
            for (int i = 0; i < resultList.Count; i++)
            {
                if (i == 0)
                {
                    if (addEmptyHeader)
                    {
                        dicReturn = new Dictionary<string, string>();
                        dicReturn.Add("", "");
                        dicReturn = (from k in dicReturn.Concat(resultList[0]) select k).ToDictionary(k => k.Key, v => v.Value);
                    }
                    else
                    {
                        dicReturn = (from k in resultList[0] select k).ToDictionary(k => k.Key, v => v.Value);
                    }
                }
                else
                {
                    dicReturn = (from k in dicReturn.Concat(resultList[i]) select k).ToDictionary(k => k.Key, v => v.Value);
                }
            }
            return dicReturn;
        }

        /// <summary>
        /// 获取序列号
        /// </summary>
        /// <returns></returns>
        public static string getSerialNumber()
        {
            // A 17-digit local timestamp down to the millisecond, for example 20240131235959123
            // for that instant. Two calls within the same millisecond return the same string.
            return DateTime.Now.ToString("yyyyMMddHHmmssfff");
        }

        /// <summary>
        /// 从猪场代码获取猪场名称
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        public static string getFarmNameFromCode(string code)
        {
            // Searches only the farms in dt_CurrentUserAllPigFarm. A code that is not there throws
            // ArgumentOutOfRangeException.
            string cond = (from c in App.dt_CurrentUserAllPigFarm.AsEnumerable()
                           where c.Field<string>("farmCode") == code
                           select c.Field<string>("farmName")).ToList()[0];
            return cond;
        }

        /// <summary>
        /// 由栋舍名称获取编号
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string getRoomNumberFromName(string name)
        {
            // Reverse of getYardNameFromRoomNumber. Returns the first room number with this name,
            // or "" when there is none.
            var lstCond = from c in App.dt_t_yard.AsEnumerable()
                          where c.Field<string>("name") == name
                          select c.Field<string>("roomNumber");
            if (lstCond.Count() != 0)
            {
                return lstCond.ToList()[0];
            }
            else
                return "";
        }

        /// <summary>
        /// 从DataTable中获取所有指定猪场的栋舍字典
        /// </summary>
        /// <param name="dtSource"></param>    
        /// <returns></returns>
        public static Dictionary<string, string> getYardFromTable(DataTable dtSource, string farmCode)
        {
            // Reads whatever table is passed in, not App.dt_t_yard. Two rows with the same
            // roomNumber for one farm make ToDictionary throw.
            Dictionary<string, string> dicFarm = (from c in dtSource.AsEnumerable()
                                                  where c.Field<string>("farmCode") == farmCode
                                                  select new { roomNumber = c.Field<string>("roomNumber"), name = c.Field<string>("name") }).
                                                  ToDictionary(k => k.roomNumber, v => v.name);
            return dicFarm;
        }

        /// <summary>
        /// 字典插入空头
        /// </summary>
        /// <param name="dicSource"></param>
        /// <returns></returns>
        public static Dictionary<string, string> DicInsertEmptyHeader(Dictionary<string, string> dicSource)
        {
            Dictionary<string, string> dicAddEmptyHeader = new Dictionary<string, string> { { "", "" } };
            // No existence check is made here. If dicSource already has a "" key, ToDictionary
            // throws; insertEmptyHeaderInDictionary is the checked variant.
            dicSource = (from k in dicAddEmptyHeader.Concat(dicSource) select k).ToDictionary(k => k.Key, v => v.Value);
            return dicSource;
        }

        /// <summary>
        /// 获取配置的猪场批次类型
        /// 0.周批次，1月批次
        /// </summary>
        /// <returns></returns>
        public static int getBatchTypeFromFarmConfig()
        {
            return 1;
        }

        /// <summary>
        /// 求两个时间差的天数
        /// </summary>
        /// <param name="DateTime1"></param>
        /// <param name="DateTime2"></param>
        /// <returns></returns>
        public static string DateDiff(DateTime DateTime1, DateTime DateTime2)
        {
            string dateDiff = null;
            // Subtracts the tick counts and takes Duration(), so the argument order does not
            // matter. Days counts whole days only: a gap of 1 day 23 hours gives "1".
            TimeSpan ts1 = new TimeSpan(DateTime1.Ticks);
            TimeSpan ts2 = new TimeSpan(DateTime2.Ticks);
            TimeSpan ts = ts1.Subtract(ts2).Duration();
            dateDiff = ts.Days.ToString();
            return dateDiff;
        }

        /// <summary>
        /// 判断是否为整数
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool IsInteger(string value)
        {
            int val;
            // Accepts only text that fits in Int32, with optional sign and surrounding spaces.
            // Null, decimals and values beyond the int range return false.
            if (int.TryParse(value, out val))
            {
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Counts weeks starting on Monday, with week 1 being the week that holds January 1,
        /// however few days of it fall in January. Late December dates can therefore reach week 53.
        /// </summary>
        public static int GetWeekOfYear(DateTime dt)
        {
            GregorianCalendar gc = new GregorianCalendar();
            int weekOfYear = gc.GetWeekOfYear(dt, CalendarWeekRule.FirstDay, DayOfWeek.Monday);
            return weekOfYear;
        }

        /// <summary>
        /// 计算当前值的百分比
        /// </summary>
        /// <param name="value"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        public static string calcPercent(int value, int total)
        {
            // Rounds to two decimals. For example, 1 of 3 gives 33.33% and 1 of 2 gives 50.00%. A
            // total of 0 throws DivideByZeroException.
            return Convert.ToString(Decimal.Round((decimal)value / (decimal)total * 100, 2)) + "%";
        }

        /// <summary>
        /// 替换猪只流动类型中的rlt为相应的中文名称
        /// </summary>
        /// <param name="dtSource"></param>
        /// <param name="Header"></param>
        /// <returns></returns>
        public static DataTable replaceMoveType(DataTable dtSource, string Header)
        {
            // Keeps only code values of typeKey "commercialMoveType" from the template table. The
            // source needs a unique "id" column.
            var dicValue = (from c in dtSource.AsEnumerable()
                            join Rlt in App.dt_sys_codeValueTemplate.AsEnumerable() on c.Field<string>(Header) equals Rlt.Field<string>("valueCode") into RltType
                            from rlt in RltType.DefaultIfEmpty()
                            where rlt != null && rlt.Field<string>("typeKey") == "commercialMoveType"
                            select new { id = c.Field<string>("id"), name = rlt.Field<string>("valueName") })
                            .ToDictionary(k => k.id, v => v.name);
            for (int i = 0; i < dicValue.Count; i++)
            {
                var dr = (from r in dtSource.AsEnumerable()
                          where r.Field<string>("id") == dicValue.ElementAt(i).Key
                          select r).First();
                if (dr != null)
                {
                    dr[Header] = dicValue.ElementAt(i).Value;
                }
            }
            return dtSource;
        }

        /// <summary>
        /// 替换猪只状态中的rlt为相应的中文名称
        /// </summary>
        /// <param name="dtSource"></param>
        /// <param name="Header"></param>
        /// <returns></returns>
        public static DataTable replacePigStatus(DataTable dtSource, string Header)
        {
            // A plain inner join, so several code values across the three typeKeys can match one
            // row, and each match becomes its own id/name pair.
            var ie1 = (from c in dtSource.AsEnumerable()
                       join rlt in App.dt_sys_codeValueTemplate.AsEnumerable() 
                       on c.Field<string>(Header) equals rlt.Field<string>("valueCode") 
                       where rlt != null && (rlt.Field<string>("typeKey") == "GoodsPigBatchType"|| rlt.Field<string>("typeKey")=="gzjd" ||rlt.Field<string>("typeKey")=="pigStatus")
                       select new { id = c.Field<string>("id"), name = rlt.Field<string>("valueName") });

            // The query is lazy, and every Count or ElementAt reruns the join. Copying the pairs
            // into a list before the write-back loop means the join is never rerun after the
            // Header cells have been turned into names.
            List<inerClass> lstCla = new List<inerClass>();
            for (int i = 0; i < ie1.Count(); i++)
            {
                inerClass tp = new inerClass();
                tp.id = ie1.ElementAt(i).id;
                tp.name = ie1.ElementAt(i).name;
                lstCla.Add(tp);
            }


            // A list rather than a dictionary, so repeated ids are allowed here; when an id
            // appears more than once, the last pair written decides the cell.
            for (int i = 0; i < lstCla.Count; i++)
            {
                var dr = (from r in dtSource.AsEnumerable()
                          where r.Field<string>("id") == lstCla[i].id
                          select r).First();
                if (dr != null)
                {
                    dr[Header] = lstCla[i].name;
                }
            }
            return dtSource;
        }

        /// <summary>
        /// A holder for the id/name pairs that replacePigStatus copies out of its lazy join.
        /// </summary>
        private class inerClass
        {
            public string id;
            public string name;
        }

        /// <summary>
        /// 返回转出猪场名称，猪场代码，转出栋舍名称，栋舍编号
        /// </summary>
        /// <param name="dtSource"></param>
        /// <param name="fieldInFarmCode"></param>
        /// <param name="fieldInRoomNumber"></param>
        /// <param name="fieldOutFarmCode"></param>
        /// <param name="fieldOutRoomNumber"></param>
        public static DataTable replaceYardNameFromRoomNumber(DataTable dtSource, DataTable dtYard, string fieldInFarmCode, string fieldInRoomNumber, string fieldOutFarmCode, string fieldOutRoomNumber)
        {
            // Each row needs all four lookups to succeed. An in or out farm code, or a farm/room
            // pair, that is missing from its table throws ArgumentOutOfRangeException at [0].
            for (int n = 0; n < dtSource.Rows.Count; n++)
            {
                // All four codes are read before any cell is overwritten, so the lookups never see
                // a name that was written for the same row.
                string InFarmCode = dtSource.Rows[n][fieldInFarmCode].ToString();
                string InRoomNumber = dtSource.Rows[n][fieldInRoomNumber].ToString();
                string OutFarmCode = dtSource.Rows[n][fieldOutFarmCode].ToString();
                string OutRoomNumber = dtSource.Rows[n][fieldOutRoomNumber].ToString();
                string InFarmName = (from c in App.dt_CurrentUserAllPigFarm.AsEnumerable()
                                     where c.Field<string>("farmCode") == InFarmCode
                                     select c.Field<string>("farmName")).ToList()[0];
                // The yard is matched by farm and room number together, taken from the dtYard that
                // was passed in.
                string InYardName = (from c in dtYard.AsEnumerable()
                                     where c.Field<string>("farmCode") == InFarmCode
                                       && c.Field<string>("roomNumber") == InRoomNumber
                                     select c.Field<string>("name")).ToList()[0];
                string OutFarmName = (from c in App.dt_CurrentUserAllPigFarm.AsEnumerable()
                                      where c.Field<string>("farmCode") == OutFarmCode
                                      select c.Field<string>("farmName")).ToList()[0];
                string OutYardName = (from c in dtYard.AsEnumerable()
                                      where c.Field<string>("farmCode") == OutFarmCode
                                        && c.Field<string>("roomNumber") == OutRoomNumber
                                      select c.Field<string>("name")).ToList()[0];
                // Names replace the codes in place, so all four columns must be able to hold text.
                dtSource.Rows[n][fieldInFarmCode] = InFarmName;
                dtSource.Rows[n][fieldInRoomNumber] = InYardName;
                dtSource.Rows[n][fieldOutFarmCode] = OutFarmName;
                dtSource.Rows[n][fieldOutRoomNumber] = OutYardName;
            }
            return dtSource;
        }

        /// <summary>
        /// 替换工作组和是否一天工作为中文名称
        /// </summary>
        /// <param name="dtSource"></param>
        /// <param name="header"></param>
        /// <returns></returns>
        public static DataTable replaceStringFromZoneOrOne(DataTable dtSource, string header)
        {
            // Clone copies the schema only, with no rows. That is why the column type can still be
            // changed on the next line; it would fail once the table holds data.
            DataTable dtMain = dtSource.Clone();
            dtMain.Columns[header].DataType = System.Type.GetType("System.String");
            for (int i = 0; i < dtSource.Rows.Count; i++)
            {
                string valueReplace = dtSource.Rows[i][header].ToString();
                // Copying ItemArray into the cloned table turns the header cell into text before
                // it is overwritten below.
                dtMain.Rows.Add(dtSource.Rows[i].ItemArray);
                // Only the exact text "1" becomes 是; anything else, including empty or DBNull,
                // becomes 否. The source table is left untouched, and the new table is returned.
                dtMain.Rows[i][header] = valueReplace == "1" ? "是" : "否";
            }
            return dtMain;
        }

        /// <summary>
        /// 获取猪群批次字典数据
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> getGoodsPigBatchType()
        {
            // The inner join with the type table keeps the GoodsPigBatchType values only if that
            // typeKey also exists in dt_sys_codeTypeTemplate. A repeated valueCode throws.
            var dicGoodsPigBatchType = (from v in
                                            (from c in App.dt_sys_codeValueTemplate.AsEnumerable()
                                             select new { _valueCode = c.Field<string>("valueCode"), _valueName = c.Field<string>("valueName"), _typeKey = c.Field<string>("typeKey") })
                                        join tp in App.dt_sys_codeTypeTemplate.AsEnumerable()
                                        on v._typeKey equals tp.Field<string>("typeKey")
                                        where v._typeKey == "GoodsPigBatchType"
                                        select new { value = v._valueCode, name = v._valueName }).ToDictionary(v => v.value, n => n.name);
            return dicGoodsPigBatchType;
        }

        /// <summary>
        /// 字典中删除不相干的项目
        /// </summary>
        /// <param name="dicSource"></param>
        /// <param name="condition">根据什么删除的条件</param>
        /// <returns></returns>
        public static Dictionary<string, string> delConditionItemInDic(Dictionary<string, string> dicSource, string condition)
        {
            return dicSource;
        }

        /// <summary>
        /// 字典中删除不相干的项目
        /// </summary>
        /// <param name="dicSource"></param>
        /// <param name="condition"></param>
        /// <returns></returns>
        public static Dictionary<string, string> delUnconditionedItemInDic(Dictionary<string, string> dicSource, string condition)
        {
            return dicSource;
        }

        /// <summary>
        /// 获取猪群批次字典数据
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> getYardNameFromGoodsPigBatchType(string batchType)
        {
            var dicReturn = (from v in
                                 (from c in App.dt_sys_codeValueTemplate.AsEnumerable()
                                  select new { _valueCode = c.Field<string>("valueCode"), _valueName = c.Field<string>("valueName"), _typeKey = c.Field<string>("typeKey") })
                             join tp in App.dt_sys_codeTypeTemplate.AsEnumerable()
                             on v._typeKey equals tp.Field<string>("typeKey")
                             where v._typeKey == "GoodsPigBatchType"
                             select new { value = v._valueCode, name = v._valueName }).ToDictionary(v => v.value, n => n.name);
            return dicReturn;
        }

        /// <summary>
        /// 替换猪群批次字典为栋舍类型数据
        /// </summary>
        /// <param name="BatchTypeCodeHeader"></param>
        /// <returns></returns>
        public static DataTable replaceNameFromGoodsPigBatchTypeCode(DataTable dtSource, string BatchTypeCodeHeader, string fromField = "id")
        {
            // Spaces around the code are trimmed before matching, so " 01 " finds "01". A DBNull
            // code cell returns null, and Trim then throws NullReferenceException.
            var dicValue = (from c in dtSource.AsEnumerable()
                            join Rlt in App.dt_sys_codeValueTemplate.AsEnumerable() on c.Field<string>(BatchTypeCodeHeader).Trim() equals Rlt.Field<string>("valueCode") into RltType
                            from rlt in RltType.DefaultIfEmpty()
                            where rlt != null && rlt.Field<string>("typeKey") == "GoodsPigBatchType"
                            select new { id = c.Field<string>(fromField), name = rlt.Field<string>("valueName") })
                            .ToDictionary(k => k.id, v => v.name);
            for (int i = 0; i < dicValue.Count; i++)
            {
                var dr = (from r in dtSource.AsEnumerable()
                          where r.Field<string>(fromField) == dicValue.ElementAt(i).Key
                          select r).First();
                if (dr != null)
                {
                    // Overwrites the code with the batch type name in the first row whose
                    // fromField matches. Rows with no match keep their code.
                    dr[BatchTypeCodeHeader] = dicValue.ElementAt(i).Value;
                }
            }
            return dtSource;
        }

        /// <summary>
        /// 获取所有栋舍字段  
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> getAllYard()
        {
            Dictionary<string, string> dicYardName = new Dictionary<string, string> { { "", "" } };
            // Here mark is compared with the literal "True". Yards with a repeated roomNumber make
            // ToDictionary throw.
            Dictionary<string, string> dicYard = (from c in App.dt_t_yard.AsEnumerable()
                                                  where c.Field<string>("mark") == "True"
                                                  select new { roomNumber = c.Field<string>("roomNumber"), name = c.Field<string>("name") })
                                       .ToDictionary(k => k.roomNumber, v => v.name);
            // The blank pair comes first, and the result is a new dictionary.
            dicYardName = (from k in dicYardName.Concat(dicYard) select k).ToDictionary(k => k.Key, v => v.Value);
            return dicYardName;
        }

        /// <summary>
        /// 获取供应商
        /// </summary>
        /// <returns></returns>
        public static Dictionary<string, string> getAllSupplier()
        {
            Dictionary<string, string> dicYardName = new Dictionary<string, string> { { "", "" } };
            // Only suppliers whose mark is "1" are taken. The name is used as both key and value,
            // so a repeated name throws.
            Dictionary<string, string> dicYard = (from c in App.dt_t_supplier.AsEnumerable()
                                                  where c.Field<string>("mark") == "1"
                                                  select new { value = c.Field<string>("supplierName"), name = c.Field<string>("supplierName") })
                                       .ToDictionary(k => k.value, v => v.name);
            dicYardName = (from k in dicYardName.Concat(dicYard) select k).ToDictionary(k => k.Key, v => v.Value);
            return dicYardName;
        }

        /// <summary>
        /// 查询前检查Combobox是否含"",""
        /// 增加一个{"",""}组合
        /// </summary>
        /// <param name="dicSource"></param>
        /// <returns></returns>
        public static Dictionary<string, string> insertEmptyHeaderInDictionary(Dictionary<string, string> dicSource)
        {
            #region 检验是否已存在 "" "" 组合
            var txt0 = from c in dicSource
                       where c.Key == ""
                       select c;
            // If an empty key is already there, the same instance comes back unchanged, which
            // makes the method safe to call more than once before a query.
            if (txt0.Count() != 0)
            {
                return dicSource;
            }
            #endregion
            #region 插入 "" ""
            Dictionary<string, string> dic000 = new Dictionary<string, string> { { "", "" } };
            dicSource = (from k in dic000.Concat(dicSource) select k).ToDictionary(k => k.Key, v => v.Value);
            return dicSource;
            #endregion
        }

        /// <summary>
        /// 返回自然数
        /// </summary>
        /// <param name="str"></param>
        /// <returns></returns>
        public static int getNumbericFromText(string str)
        {
            int result = 0;
            try
            {
                // Any parse failure, whether null, non-numeric text or a value beyond the int
                // range, gives 0. So 0 is returned both for "0" and for bad input.
                result = int.Parse(str);
            }
            catch (Exception)
            {
                result = 0;
            }
            return result;
        }

        /// <summary>
        /// 对表中的数据排序
        /// </summary>
        /// <param name="dtSource"></param>
        /// <param name="sortString">中间不要用空格</param>
        /// <returns></returns>
        public static DataTable sortDataTable(DataTable dtSource, string sortString)
        {
            DataView dv = dtSource.DefaultView;
            // Setting Sort on DefaultView also leaves the source's default view sorted. A format
            // such as "createTime DESC,id ASC" is expected.
            dv.Sort = sortString;
            // ToTable returns a new table with the rows in sorted order; dtSource keeps its own
            // row order.
            return dv.ToTable();
        }

        /// <summary>
        /// 绝对路径变相对路径
        /// </summary>
        /// <param name="urlRelative"></param>
        /// <returns></returns>
        public static string UrlRelativeToUrlAbsolute(string urlRelative)
        {

            if (urlRelative.StartsWith("/"))
            {
                // Drops one leading slash so the path joins after the component prefix.
                urlRelative = urlRelative.Substring(1, urlRelative.Length - 1);
            }
            // Removes every "../", wherever it appears, not just at the start.
            urlRelative = urlRelative.Replace("../", "");

            return "Pack://application:,,,/midaVo;component/" + urlRelative;

        }

        /// <summary>
        /// RGB转16进制颜色码
        /// </summary>
        /// <param name="R"></param>
        /// <param name="G"></param>
        /// <param name="B"></param>
        /// <returns></returns>
        public static string colorRGBtoHx16(int R, int G, int B)
        {
            // A colour built by FromArgb has no name, so ToHtml gives "#RRGGBB"; for example, 255,
            // 128, 0 gives "#FF8000". A channel outside 0 to 255 throws ArgumentException.
            return System.Drawing.ColorTranslator.ToHtml(System.Drawing.Color.FromArgb(R, G, B));
        }

        /// <summary>
        /// 16进制的颜色码转为RGB值
        /// </summary>
        /// <param name="strHxColor">16进制的颜色码</param>
        /// <returns>RBG值</returns>
        public static System.Drawing.Color colorHx16toRGB(string strHxColor)
        {
            try
            {
                // A null string throws at Length and also ends in the catch below, so it returns
                // black as well.
                if (strHxColor.Length == 0)
                {
                    return System.Drawing.Color.FromArgb(0, 0, 0);//如果传进来的值为空，则返回黑色
                }
                else
                {
                    //按顺序把16进制的六位分成红绿蓝三部分，调用静态函数Color.FromArgb()将16进制的值转换为RGB值，并赋给strColor对应的各个部分
                    return System.Drawing.Color.FromArgb(
                    int.Parse(strHxColor.Substring(1, 2), System.Globalization.NumberStyles.AllowHexSpecifier),
                    int.Parse(strHxColor.Substring(3, 2), System.Globalization.NumberStyles.AllowHexSpecifier),
                    int.Parse(strHxColor.Substring(5, 2), System.Globalization.NumberStyles.AllowHexSpecifier)
                    );
                }
            }
            catch//发生异常则返回黑色
            {
                return System.Drawing.Color.FromArgb(0, 0, 0);
            }
        }

        /// <summary>
        /// 获取当月的天数
        /// </summary>
        public static int GetDays(DateTime dt)
        {
            // Leap years are taken into account: February 2024 gives 29 and February 2023 gives
            // 28.
            int days = System.DateTime.DaysInMonth(dt.Year, dt.Month);
            return days;
        }

        /// <summary>
        /// 获取本月结束日期
        /// </summary>
        /// <returns></returns>
        public static DateTime getEndMonth()
        {
            int int_day = System.Convert.ToInt32(DateTime.Now.Day);
            // The time of day is kept from DateTime.Now. Going back to day 1, one month ahead and
            // back one day lands on the last day of this month.
            DateTime endMonth = DateTime.Now.AddDays(1 - int_day).AddMonths(1).AddDays(-1);
            return endMonth;
        }

        /// <summary>
        /// 获取本月开始日期
        /// </summary>
        /// <returns></returns>
        public static DateTime getStartMonth()
        {
            int int_day = System.Convert.ToInt32(DateTime.Now.Day);
            int_day = int_day - 1;
            // Keeps the current time of day. On the 15th at 10:30, 14 days are subtracted, giving
            // the 1st at 10:30, not midnight.
            DateTime startMonth = DateTime.Now.AddDays(-int_day);
            return startMonth;
        }

        /// <summary>
        /// 获取汉字拼音
        /// </summary>
        /// <param name="strText"> 汉字 </param>
        /// <returns> 拼音 </returns>
        public static string GetChineseSpell(string strText)
        {
            int len = strText.Length;
            string myStr = "";
            for (int i = 0; i < len; i++)
            {
                // Each character is converted on its own, and the results are joined. Single-byte
                // characters pass through, so "A1" stays "A1".
                myStr += getSpell(strText.Substring(i, 1));
            }
            return myStr;
        }
        /// <summary>
        /// 把数组转换成拼音
        /// </summary>
        /// <param name="strText"></param>
        /// <returns></returns>
        public static string[] GetChineseSpell(string[] strText)
        {
            int len = strText.Length;
            string[] myStr = new string[len];
            for (int i = 0; i < len; i++)
            {
                // Each element goes to getSpell as a whole. For an element with several
                // characters, only its first two encoded bytes decide the letter.
                myStr[i] = getSpell(strText[i]);
            }
            return myStr;
        }
        /// <summary>
        /// 返回单个字符的拼音声母
        /// </summary>
        /// <param name="cnChar">单个汉字</param>
        /// <returns> 单个拼音 </returns>
        public static string getSpell(string cnChar)
        {
            // Depends on the machine's Encoding.Default. When a character encodes to a single
            // byte, it is returned as it is.
            byte[] arrCN = Encoding.Default.GetBytes(cnChar);
            if (arrCN.Length > 1)
            {
                int area = (short)arrCN[0];
                int pos = (short)arrCN[1];
                // The first byte becomes the high part and the second the low part of one number,
                // area * 256 + pos.
                int code = (area << 8) + pos;
                int[] areacode = new int[] { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52698, 52698, 52980, 53689, 54481 };
                // Finds the range that holds code. Entry i covers areacode[i] up to, but not
                // including, areacode[i + 1], and the last entry runs up to the fixed upper limit.
                // The first range that contains code wins.
                for (int i = 0; i < 26; i++)
                {
                    int max = 55290;//iso8859-1编码表中的汉字数已没有2500多个，当然此判断可省略 
                    if (i != 25) max = areacode[i + 1];
                    if (areacode[i] <= code && code < max)
                    {
                        // The range index i maps to the ASCII letter 65 + i, giving "A" for i = 0
                        // up to "Z" for i = 25.
                        return Encoding.Default.GetString(new byte[] { (byte)(65 + i) });
                    }
                }
                // Multi-byte characters that fall outside every range give "*".
                return "*";
            }
            else return cnChar;
        }

        /// <summary>
        /// 判断字符串是否是数字
        /// </summary>
        /// <param name="_string"></param>
        /// <returns></returns>
        public static Boolean isNumberic(String _string)
        {
            // Null and "" are not numbers.
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }
            foreach (Char c in _string)
            {
                // Only digit characters pass, so "-1", "1.5" and " 1" return false. Char.IsDigit
                // also accepts non-ASCII decimal digits.
                if (!Char.IsDigit(c)) return false;
            }
            return true;
        }
        /// <summary>
        /// 逐行删除表中的行
        /// </summary>
        /// <param name="dtSource"></param>
        public static void removeTableAllRow(DataTable dtSource)
        {
            // Removes rows from the end so the lower indexes stay valid while the loop runs. Any
            // exception on a row is swallowed, and the loop moves on.
            for (int i = dtSource.Rows.Count - 1; i >= 0; i--)
            {
                try
                {
                    dtSource.Rows.RemoveAt(i);
                }
                catch (Exception)
                {
                }
            }
        }
        /// <summary>
        /// 获取实体的字段信息数组
        /// </summary>
        /// <param name="tp"></param>
        /// <returns></returns>
        public FieldInfo[] GetFieldInfoArray(object tp)
        {
            FieldInfo[] fieldInfoArray = null;
            try
            {
                // A null tp throws here, so the method returns null instead of an array.
                Type type = tp.GetType();
                fieldInfoArray = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
            }
            catch (Exception)
            {
            }
            return fieldInfoArray;
        }

        /// <summary>
        /// 创建并且赋值一个实体类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dt"></param>
        /// <returns></returns>
        public List<T> GetModelFromTable<T>(DataTable dt) where T : DataModule.GenericClass, new()
        {
            List<T> lstRlt = new List<T>();
            // Only public instance fields are mapped. The table must have a column named after
            // each field.
            FieldInfo[] fieldInfoArray = this.GetFieldInfoArray<T>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                T tpInstance = new T();
                for (int k = 0; k < fieldInfoArray.Length; k++)
                {
                    // The cell object is assigned as it is, so its type must fit the field. A
                    // DBNull cell going into a string field makes SetValue throw.
                    fieldInfoArray[k].SetValue(tpInstance, dt.Rows[i][fieldInfoArray[k].Name]);
                }
                lstRlt.Add(tpInstance);
            }
            return lstRlt;
        }

        /// <summary>
        /// Maps rows to T through properties, converting every cell to string. Each mapped property
        /// must be a writable string, or SetValue throws.
        /// </summary>
        public List<T> GetModelFromTableUseProperty<T>(DataTable dt) where T : DataModule.GenericClass, new()
        {
            List<T> lstRlt = new List<T>();
            PropertyInfo[] propertyInfoArray = this.GetPropertieInfoArray<T>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                T tpInstance = new T();

                // The table must have a "pName" column. DBNull values there are replaced with ""
                // in the caller's own table, not in a copy.
                if (dt.Rows[i]["pName"] is DBNull)
                {
                    dt.Rows[i]["pName"] = "";
                }
                for (int k = 0; k < propertyInfoArray.Length; k++)
                {
                    // These named properties are left at their defaults, so the table needs no
                    // columns for them.
                    if ((propertyInfoArray[k].Name == "Children")
                        || (propertyInfoArray[k].Name == "Level")
                        || (propertyInfoArray[k].Name == "visible")
                         || (propertyInfoArray[k].Name == "fontSize")
                        || (propertyInfoArray[k].Name == "height")
                        || propertyInfoArray[k].Name == "borderBrush"
                        || propertyInfoArray[k].Name == "visible_sj"
                         || propertyInfoArray[k].Name == "CurrenItemForeground"
                        )
                    {
                        continue;
                    }
                    // DBNull becomes "", and any other value becomes its ToString text.
                    var s = dt.Rows[i][propertyInfoArray[k].Name] is DBNull ? "" : dt.Rows[i][propertyInfoArray[k].Name].ToString();
                    propertyInfoArray[k].SetValue(tpInstance, s, null);
                }
                lstRlt.Add(tpInstance);
            }
            return lstRlt;
        }

        /// <summary>
        /// Like GetModelFromTableUseProperty, but with no pName handling and no skip list, so every
        /// public property needs a matching column and must accept a string.
        /// </summary>
        public List<T> GetModelFromTableUsePropertyNotParentChild<T>(DataTable dt) where T : DataModule.GenericClass, new()
        {
            List<T> lstRlt = new List<T>();
            PropertyInfo[] propertyInfoArray = this.GetPropertieInfoArray<T>();
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                T tpInstance = new T();
                for (int k = 0; k < propertyInfoArray.Length; k++)
                {
                    var s = dt.Rows[i][propertyInfoArray[k].Name] is DBNull ? "" : dt.Rows[i][propertyInfoArray[k].Name].ToString();
                    propertyInfoArray[k].SetValue(tpInstance, s, null);
                }
                lstRlt.Add(tpInstance);
            }
            return lstRlt;
        }
        /// <summary>
        /// 由模型数据集获取datatable
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lstModel"></param>
        /// <returns></returns>
        public DataTable GetTableFromModel<T>(List<T> lstModel) where T : DataModule.GenericClass
        {
            DataTable dt = new DataTable();
            // Columns are added under the field names, with no type given, so every column is a
            // string column and values are stored as text.
            FieldInfo[] fieldInfoArray = this.GetFieldInfoArray<T>();
            for (int i = 0; i < fieldInfoArray.Length; i++)
            {
                dt.Columns.Add(fieldInfoArray[i].Name);
            }
            for (int i = 0; i < lstModel.Count; i++)
            {
                DataRow dr = dt.NewRow();
                for (int k = 0; k < fieldInfoArray.Length; k++)
                {
                    dr[fieldInfoArray[k].Name] = fieldInfoArray[k].GetValue(lstModel[i]);
                }
                // One row per model, in list order. An empty list gives a table with columns but
                // no rows.
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// 获取字段集 FieldInfo[]
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public FieldInfo[] GetFieldInfoArray<T>() where T : DataModule.GenericClass
        {
            FieldInfo[] fieldInfoArray = null;
            try
            {
                // typeof(T) cannot be null, so this path returns the public instance fields of T.
                Type type = typeof(T);
                fieldInfoArray = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
            }
            catch (Exception)
            {
            }
            return fieldInfoArray;
        }


        /// <summary>
        /// 获取属性集 PropertyInfo[]
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public PropertyInfo[] GetPropertieInfoArray<T>() where T : DataModule.GenericClass
        {
            PropertyInfo[] propertyInfoArray = null;
            try
            {
                Type type = typeof(T);
                // Includes read-only and indexed properties, which callers that set values would
                // have to handle.
                propertyInfoArray = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);
            }
            catch (Exception)
            {
            }
            return propertyInfoArray;
        }

        /// <summary>
        /// 复制模型对象
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="objSource"></param>
        /// <param name="objTarget"></param>
        public void copyPropertieValue<T>(T objSource, T objTarget) 
            where T : DataModule.GenericClass
        {
            // Copies every public instance property from objSource to objTarget; reference values
            // are assigned, not cloned.
            PropertyInfo[] propertyInfoArray = this.GetPropertieInfoArray<T>();
            try
            {
                for (int i = 0; i < propertyInfoArray.Length; i++)
                {
                    Type t = typeof(T);
                    // If any get or set throws, for example on a property without a setter, the
                    // catch ends the loop silently. The properties already copied stay copied, and
                    // the rest are skipped.
                    var o= t.GetProperty(propertyInfoArray[i].Name).GetValue(objSource,null);
                    t.GetProperty(propertyInfoArray[i].Name).SetValue(objTarget, o, null);
                }
            }
            catch (Exception)
            {
            }         
        }


        /// <summary>
        /// 由模型获取datatable
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="lstModel"></param>
        /// <returns></returns>
        public DataTable GetTableFromModel<T>(T lstModel) where T : DataModule.GenericClass
        {
            // Builds a one-row table with a string column per public property. The name lstModel
            // holds a single model here.
            DataTable dt = new DataTable();
            PropertyInfo[] propertyInfoArray = this.GetPropertieInfoArray<T>();
            for (int i = 0; i < propertyInfoArray.Length; i++)
            {
                dt.Columns.Add(propertyInfoArray[i].Name);
            }
            DataRow dr = dt.NewRow();
            for (int k = 0; k < propertyInfoArray.Length; k++)
            {
                dr[propertyInfoArray[k].Name] = propertyInfoArray[k].GetValue(lstModel, null);
            }
            dt.Rows.Add(dr);
            return dt;
        }
        /// <summary>
        /// 删除表中的指定行
        /// </summary>
        /// <param name="dtSource"></param>
        /// <param name="ColumnName"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public DataTable DeleteRowsFromTable(DataTable dtSource, string ColumnName, string value)
        {
            for (int i = 0; i < dtSource.Rows.Count; i++)
            {
                if (dtSource.Rows[i][ColumnName].ToString() == value)
                {
                    // Removing shifts the following rows up one place, so the index is stepped
                    // back to recheck the same position.
                    dtSource.Rows.RemoveAt(i);
                    // Without this step, two matching rows next to each other would leave the
                    // second in place. Example: values [x, x, y] with value "x" ends as [y].
                    i--;
                }
            }
            return dtSource;
        }
    }
}
