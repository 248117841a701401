// Rows and request handling of the jnDataServer stand-in (see Program.cs).
// One DataTable per table, every column text. A request's target class names its table:
// "jnDataServer.Control.Client.PigFarmSet.C_t_yard" -> "t_yard" ("qualeRen." reads as "jnDataServer.").
// A table that data.tsv does not hold starts empty, with the columns of the DataModule model of the
// same name (M_t_yard) if there is one, and takes on the columns that inserted rows bring.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DataModule;

class Session
{
    public DataRow User;
}

class Store
{
    // Every farm's licence (sys_copyright.endTime) has run out, whatever data.tsv says; the client's WinSelect refuses such farms.
    const string LicenceEnd = "1900-01-01 00:00:00";
    static readonly string[] DeletedAsRows = { "sys_user", "sys_menu", "sys_organization", "sys_pigFarm" };
    static readonly string[] UiOnly = { "Children", "Level", "visible", "fontSize", "height", "borderBrush", "visible_sj", "CurrenItemForeground" };
    readonly DataSet data = new DataSet("data");

    // data.tsv: "[table]", then a line of column names, then one line per row; cells are tab-separated text.
    public void Load(string file)
    {
        DataTable t = null;
        string[] columns = null;
        foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
        {
            if (line.Trim() == "" || line.StartsWith("#")) continue;
            string[] cells = line.Split('\t');
            if (line.StartsWith("[")) { t = data.Tables.Add(line.Trim().Trim('[', ']')); columns = null; }
            else if (columns == null) Need(t, columns = cells);
            else
            {
                DataRow row = t.NewRow();
                for (int i = 0; i < cells.Length && i < columns.Length; i++) row[columns[i]] = cells[i];
                t.Rows.Add(row);
            }
        }
        EnforceLicence();
        Console.WriteLine("loaded " + data.Tables.Count + " tables from " + file);
    }

    public ClassMsg Handle(ClassMsg q, Session session)
    {
        string target = q.target ?? "";
        if (target.StartsWith("qualeRen.")) target = "jnDataServer." + target.Substring("qualeRen.".Length);
        var r = new ClassMsg
        {
            mtype = msgType.SendResult, cmd = q.cmd, target = q.source, source = target, methodName = q.methodName,
            targetRecvedDoAction = q.sourceRecvedDoAction, msgRltDisplay = q.msgRltDisplay, isExport = q.isExport,
            iTargetPageIndex = q.iTargetPageIndex, orderByField = q.orderByField, orderDirection = q.orderDirection,
            displayDisabled = q.displayDisabled, isManualQuery = q.isManualQuery, user = q.user
        };
        try
        {
            EnforceLicence();
            switch (q.cmd)
            {
                case msgCommand.UserPost:
                    Console.WriteLine("client error report: " + (q.aryList.Count > 0 ? q.aryList[0] : ""));
                    return null;
                case msgCommand.Login:
                case msgCommand.AlertLogin:
                    r.cmd = msgCommand.Login;
                    return Login(q, r, session);
                case msgCommand.ReConnect:
                    string account = q.aryList.Count > 0 ? q.aryList[0] as string : null;
                    session.User = Rows(Table("sys_user")).FirstOrDefault(x => S(x, "account") == account) ?? session.User;
                    return r;
            }
            if (target == "") return Fail(r, "请求没有 target");
            string cls = target.Substring(target.LastIndexOf('.') + 1);
            if (cls == "GetFunction") return GetFunction(q, r);
            if (cls == "C_sys_menu" && q.cmd == msgCommand.SelectData && (q.source == "MainWindow" || q.source == "MainWindowClient"))
                return Menu(q, r, session);
            DataTable t = Table(cls.StartsWith("C_") ? cls.Substring(2) : cls);
            if (t.TableName == "sys_copyright" && q.cmd != msgCommand.SelectData) return Fail(r, "sys_copyright 只读");
            switch (q.cmd)
            {
                case msgCommand.SelectData: return Select(q, r, t);
                case msgCommand.InsertData: return Insert(q, r, t, session);
                case msgCommand.EditData: return Edit(q, r, t, session);
                case msgCommand.DeleteData: return Delete(q, r, t, session);
                case msgCommand.CheckRepeat: return CheckRepeat(q, r, t);
                default: return Fail(r, "不支持的命令 " + q.cmd);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
            return Fail(r, "jnDataServer: " + ex.Message);
        }
    }

    // ---- sessions ----

    ClassMsg Login(ClassMsg q, ClassMsg r, Session session)
    {
        DataTable users = Table("sys_user");
        DataRow user = Rows(users).FirstOrDefault(x => S(x, "account") == Item(q, 0) && S(x, "password") == Item(q, 1));
        string error = user == null ? "用户名或密码错误！" : !IsOn(S(user, "mark")) ? "该用户已被禁用！" : null;
        if (error != null)
        {
            r.msgRlt = error;
            r.aryList.Add(error); // the login windows read aryList[0]: a text is an error
            return r;
        }
        session.User = user;
        r.aryList.Add(Copy(users, new[] { user }));
        return r;
    }

    ClassMsg Menu(ClassMsg q, ClassMsg r, Session session)
    {
        if (session.User == null) return Fail(r, "请先登录");
        bool client = q.source == "MainWindowClient";
        DataTable menu = Table("sys_menu"), values = Table("sys_codeValueTemplate");
        // useType "0": pages of the farm client (MainWindowClient); "1": back-office pages (MainWindow).
        var dic = new Dictionary<string, DataTable>
        {
            { "menu", Copy(menu, Rows(menu).Where(x => S(x, "useType") == (client ? "0" : "1") && IsOn(S(x, "mark")))) },
            { "PigFarm", client ? UserFarms(session.User) : Copy(Table("sys_pigFarm")) },
            { "Province", Copy(Table("Province")) }, { "City", Copy(Table("City")) }, { "District", Copy(Table("District")) },
            { "RoleMenuButton", RoleMenuButton(session.User) },
        };
        if (client)
            foreach (string name in new[] { "sys_codeTypeTemplate", "sys_codeValueTemplate", "sys_copyright" }) dic.Add(name, Copy(Table(name)));
        else
        {
            dic.Add("allMenu", Copy(menu));
            dic.Add("button", Copy(Table("sys_button")));
            dic.Add("RoleType", Copy(values, Rows(values).Where(x => S(x, "typeKey") == "roleType")));
            dic.Add("UserType", Copy(values, Rows(values).Where(x => S(x, "typeKey") == "userType")));
        }
        r.aryList.Add(dic);
        return r;
    }

    // The farms a user may enter: all for 总管理员 and clientLevel admin, else those of sys_user_farm_role.
    DataTable UserFarms(DataRow user)
    {
        DataTable t = Need(new DataTable("PigFarm"), "farmCode", "farmName", "shortName", "roleName");
        bool all = S(user, "userType") == "总管理员" || S(user, "clientLevel") == "admin";
        foreach (DataRow farm in Rows(Table("sys_pigFarm")))
            if (all) t.Rows.Add(FarmCode(farm), S(farm, "farmName"), S(farm, "shortName"), "");
            else
                foreach (DataRow link in Links(user).Where(x => S(x, "fId") == FarmCode(farm)))
                    t.Rows.Add(FarmCode(farm), S(farm, "farmName"), S(farm, "shortName"), S(ById("sys_role", S(link, "rId")), "roleName"));
        return t;
    }

    DataTable RoleMenuButton(DataRow user)
    {
        DataTable t = Need(new DataTable("RoleMenuButton"), "mId", "roleName", "btnName", "mark", "farmCode");
        foreach (DataRow link in Links(user))
            foreach (DataRow grant in Rows(Table("sys_role_menu_btn")).Where(x => S(x, "rId") == S(link, "rId")))
                t.Rows.Add(S(grant, "mId"), S(ById("sys_role", S(link, "rId")), "roleName"), S(ById("sys_button", S(grant, "bId")), "btnName"),
                           S(grant, "mark"), S(link, "fId"));
        return t;
    }

    IEnumerable<DataRow> Links(DataRow user) => Rows(Table("sys_user_farm_role")).Where(x => S(x, "uId") == S(user, "id"));

    ClassMsg GetFunction(ClassMsg q, ClassMsg r)
    {
        Dictionary<string, string> f = Filters(q);
        string farm = Get(f, "farmCode");
        switch (q.methodName)
        {
            case "AtWinSelect":
            case "RefreshData":
                r.aryList.Add(FarmTables(farm, q.methodName == "AtWinSelect"));
                return r;
            case "PSYDataRequest":
                r.aryList.Add(ByFarm(Need(Table("calculatePSYByYear"), "farmCode", "psy"), Item(q, 0) ?? farm));
                return r;
            case "UpdatePwd":
                DataRow user = Find(Table("sys_user"), Get(f, "id"));
                if (user == null || !f.ContainsKey("password")) return Fail(r, "用户不存在");
                user["password"] = f["password"];
                if (user.Table.Columns.Contains("decryptPassWord")) user["decryptPassWord"] = f["password"];
                r.aryList.Add(f["id"]);
                return r;
            case "GetYardFromFarmCode":
                var yards = new Dictionary<string, DataTable>();
                foreach (object code in (q.aryList.Count > 0 ? q.aryList[0] as IDictionary : null)?.Values ?? new object[0])
                    yards[code.ToString()] = ByFarm(Table("t_yard"), code.ToString());
                r.aryList.Add(yards);
                return r;
            case "GetPigDataFromRoomNumber":
                DataTable pigs = Table(Get(f, "gender") == "公" ? "t_boarPig" : "t_sowPig");
                var found = Rows(pigs).Where(x => Same(x, "farmCode", farm) && Same(x, "roomNumber", Get(f, "roomNumber"))).ToList();
                if (found.Count == 0) return Fail(r, "栋舍内没有种猪！");
                r.aryList.Add(Copy(pigs, found));
                return r;
            case "LogDataRequest":
                DataTable log = Need(Table("sys_operateLog"), "id", "operateType", "description", "farmCode", "creator", "createTime");
                Page(r, log, Rows(log).Where(x => Same(x, "farmCode", farm) && S(x, "createTime").StartsWith(Get(f, "createTime") ?? "")).ToList(),
                     "createTime", "desc", q.iTargetPageIndex, true);
                return r;
            default:
                return Fail(r, "GetFunction 不支持 " + q.methodName);
        }
    }

    // The farm's tables that WinSelect (AtWinSelect) and MainWindowClient (RefreshData) cache.
    Dictionary<string, DataTable> FarmTables(string farm, bool withFarm)
    {
        var dic = new Dictionary<string, DataTable>();
        if (withFarm) dic.Add("PigFarm", Copy(Table("sys_pigFarm"), Rows(Table("sys_pigFarm")).Where(x => FarmCode(x) == farm)));
        foreach (string name in new[] { "t_codeValue", "t_yard", "t_employee", "t_department", "t_batchHistory", "t_farrowing_last",
                                        "t_mating_last", "t_supplier", "t_materiel", "t_feedMateriel" })
            dic.Add(name, ByFarm(Table(name), farm));
        DataTable remind = ByFarm(Need(Table("find_warningRemind"), "farmCode", "barrenCount", "waitingFarrowingCount",
                                       "superPregnancyCount", "weaningPeriodCount", "eliminateCount"), farm);
        if (remind.Rows.Count == 0) remind.Rows.Add(remind.Columns.Cast<DataColumn>().Select(c => c.ColumnName == "farmCode" ? farm : "0").ToArray());
        dic.Add("find_warningRemind", remind);
        dic.Add("find_DaysLivestockOfRoomNumber", Livestock(farm, "t_sowPig", "t_boarPig"));
        dic.Add("find_DaysLivestockOfGoodPigOfRoomNumber", Livestock(farm));
        return dic;
    }

    // Head count per pen; the client reads pigCount as an int.
    DataTable Livestock(string farm, params string[] tables)
    {
        var t = new DataTable("livestock");
        t.Columns.Add("roomNumber");
        t.Columns.Add("pigCount", typeof(int));
        foreach (var room in tables.SelectMany(n => Rows(Table(n))).Where(x => Same(x, "farmCode", farm) && S(x, "roomNumber") != "").GroupBy(x => S(x, "roomNumber")))
            t.Rows.Add(room.Key, room.Count());
        return t;
    }

    // ---- rows ----

    ClassMsg Select(ClassMsg q, ClassMsg r, DataTable t)
    {
        Dictionary<string, string> f = Filters(q);
        var rows = Rows(t).Where(x => f.All(kv => kv.Value == "" || Same(x, kv.Key, kv.Value)));
        if (!q.displayDisabled && t.Columns.Contains("mark")) rows = rows.Where(x => IsOn(S(x, "mark")));
        Page(r, t, rows.ToList(), q.orderByField, q.orderDirection, q.iTargetPageIndex, !q.isExport && Paged(t));
        if (q.aryList.Count > 0 && q.aryList[0] is string) r.aryList.Add(q.aryList[0]); // markers such as "PageLoad" come back
        return r;
    }

    ClassMsg Insert(ClassMsg q, ClassMsg r, DataTable t, Session session)
    {
        DataTable sent = q.tables.Count > 0 ? q.tables[0] : q.aryList.OfType<DataTable>().FirstOrDefault();
        // The save buttons' checks come as InsertData: on a conflict nothing is stored and the answer is CheckRepeat.
        r.cmd = msgCommand.CheckRepeat;
        if (q.aryList.Contains("batch"))
        {
            List<int[]> cells = Conflicts(t, q.aryList.OfType<IDictionary>().FirstOrDefault());
            if (cells.Count > 0) { r.aryList.Add(cells); r.aryList.Add("batch"); return r; }
        }
        else if (q.methodName == "checkBatch" || q.methodName == "checkEarCode")
        {
            string conflict = EarCodeConflict(t, sent);
            if (conflict != null) return Fail(r, conflict);
        }
        r.cmd = msgCommand.InsertData;
        if (sent == null || sent.Rows.Count == 0) return Fail(r, "没有要保存的数据");
        Need(t, "id");
        string farm = null;
        foreach (DataRow src in sent.Rows)
        {
            if (src.RowState == DataRowState.Deleted) continue;
            Need(t, sent.Columns.Cast<DataColumn>().Select(c => c.ColumnName).Where(n => !UiOnly.Contains(n)).ToArray());
            DataRow row = Find(t, S(src, "id"));
            bool isNew = row == null;
            if (isNew) row = t.NewRow();
            foreach (DataColumn c in sent.Columns)
                if (t.Columns.Contains(c.ColumnName)) row[c.ColumnName] = Convert.ToString(src[c]);
            if (S(row, "id") == "") row["id"] = Guid.NewGuid().ToString();
            Stamp(row, !isNew, session);
            if (isNew) t.Rows.Add(row);
            farm = farm ?? S(row, "farmCode");
        }
        r.iTargetPageIndex = 1;
        Page(r, t, Rows(t).Where(x => string.IsNullOrEmpty(farm) || Same(x, "farmCode", farm)).ToList(), "", "desc", 1, Paged(t));
        return r;
    }

    ClassMsg Edit(ClassMsg q, ClassMsg r, DataTable t, Session session)
    {
        // Either a DataTable of rows, or a dictionary {id, field: value…}; the answer holds the rows in the stored column order.
        DataTable result = t.Clone();
        DataTable sent = q.aryList.Count > 0 ? q.aryList[0] as DataTable : null;
        var changes = sent != null
            ? sent.Rows.Cast<DataRow>().Select(x => sent.Columns.Cast<DataColumn>().ToDictionary(c => c.ColumnName, c => Convert.ToString(x[c])))
            : new[] { Filters(q) };
        foreach (var change in changes)
        {
            DataRow row = Find(t, Get(change, "id"));
            if (row == null) continue;
            foreach (var kv in change)
                if (t.Columns.Contains(kv.Key) && kv.Key != "id") row[kv.Key] = kv.Value;
            Stamp(row, true, session);
            result.ImportRow(row);
        }
        if (result.Rows.Count == 0) return Fail(r, "要修改的记录不存在");
        r.aryList.Add(result);
        return r;
    }

    ClassMsg Delete(ClassMsg q, ClassMsg r, DataTable t, Session session)
    {
        object first = q.aryList.Count > 0 ? q.aryList[0] : null;
        string flag = Item(q, 1);
        if (first is string && (flag == "True" || flag == "False"))
        {
            // Soft delete: [id, "True"/"False"] sets mark.
            DataRow row = Find(t, (string)first);
            if (row == null) return Fail(r, "记录不存在");
            Need(t, "mark");
            row["mark"] = flag;
            Stamp(row, true, session);
            r.aryList.Add(first);
            r.aryList.Add(flag);
            if (t.TableName == "sys_user_pigFarm") { r.aryList.Add(S(row, "updateBy")); r.aryList.Add(S(row, "updateTime")); }
            return r;
        }
        var ids = first is string ? new List<string> { (string)first }
                : first is IDictionary ? new List<string> { Convert.ToString(((IDictionary)first)["id"]) }
                : (first as IEnumerable)?.OfType<string>().ToList() ?? new List<string>();
        DataTable removed = t.Clone();
        foreach (DataRow row in ids.Select(id => Find(t, id)).Where(x => x != null).ToList())
        {
            removed.ImportRow(row);
            t.Rows.Remove(row);
        }
        if (removed.Rows.Count == 0) return Fail(r, "要删除的记录不存在");
        // Most pages take the id back; the sys user/menu/organization/farm pages and id lists take the removed rows.
        if (first is string && !DeletedAsRows.Contains(t.TableName) || first is IDictionary) r.aryList.Add(ids[0]);
        else r.aryList.Add(removed);
        return r;
    }

    ClassMsg CheckRepeat(ClassMsg q, ClassMsg r, DataTable t)
    {
        Dictionary<string, string> f = Filters(q);
        if ((q.methodName ?? "").StartsWith("checkEarCodeForSingle"))
        {
            // Look-up of a pig by ear code: its rows, or a message.
            foreach (string name in new[] { "t_sowPig", "t_boarPig" })
            {
                var found = Rows(Table(name)).Where(x => Same(x, "earCode", Get(f, "earCode")) && (!f.ContainsKey("farmCode") || Same(x, "farmCode", f["farmCode"]))).ToList();
                if (found.Count > 0) { r.aryList.Add(Copy(Table(name), found)); return r; }
            }
            r.aryList.Add("耳号 " + Get(f, "earCode") + " 不存在！");
        }
        else if (q.aryList.Contains("batch"))
        {
            r.aryList.Add(Conflicts(t, q.aryList.OfType<IDictionary>().FirstOrDefault()));
            r.aryList.Add("batch");
        }
        else
        {
            var keys = f.Keys.Where(t.Columns.Contains).ToList();
            r.aryList.Add(keys.Count == 0 ? 0 : Rows(t).Count(x => keys.All(k => S(x, k) == f[k])));
        }
        return r;
    }

    // The "batch" check: dicRoute["farmCode"] and, per entered row, List<int[]> cells -> {field: value}.
    // Gives the cells of the entered rows whose values a stored row of the farm already has.
    List<int[]> Conflicts(DataTable t, IDictionary route)
    {
        var cells = new List<int[]>();
        string farm = route != null && route.Contains("farmCode") ? Convert.ToString(route["farmCode"]) : null;
        foreach (DictionaryEntry e in route ?? new Hashtable())
        {
            var fields = e.Value as IDictionary;
            if (!(e.Key is List<int[]>) || fields == null || fields.Count == 0) continue;
            var pairs = fields.Keys.Cast<object>().ToDictionary(k => k.ToString(), k => Convert.ToString(fields[k]));
            if (pairs.Values.All(v => v == "") || !pairs.Keys.All(t.Columns.Contains)) continue;
            if (Rows(t).Any(x => (farm == null || Same(x, "farmCode", farm)) && pairs.All(p => S(x, p.Key) == p.Value))) cells.AddRange((List<int[]>)e.Key);
        }
        return cells;
    }

    // checkBatch / checkEarCode: an entered row whose ear code and dates a stored row already has.
    string EarCodeConflict(DataTable t, DataTable sent)
    {
        if (sent == null || !sent.Columns.Contains("earCode") || !t.Columns.Contains("earCode")) return null;
        var dates = sent.Columns.Cast<DataColumn>().Select(c => c.ColumnName).Where(n => n.EndsWith("Date") && t.Columns.Contains(n)).ToList();
        foreach (DataRow src in sent.Rows)
            if (dates.Count > 0 && S(src, "earCode") != "" && Rows(t).Any(x => S(x, "earCode") == S(src, "earCode")
                && Same(x, "farmCode", S(src, "farmCode")) && dates.All(d => S(x, d) == S(src, d))))
                return "耳号 " + S(src, "earCode") + " 的记录已存在！";
        return null;
    }

    // Record tables (t_*) and logs (*Log) are read in pages of 20; trees, lists and reports whole.
    static bool Paged(DataTable t) => t.TableName.StartsWith("t_") || t.TableName.EndsWith("Log");

    // Sorts (by the given column, else createTime newest first), counts and pages the rows into the reply.
    static void Page(ClassMsg r, DataTable t, List<DataRow> rows, string field, string direction, int pageIndex, bool paged)
    {
        string key = !string.IsNullOrEmpty(field) && t.Columns.Contains(field) ? field : t.Columns.Contains("createTime") ? "createTime" : null;
        bool desc = key != field || direction != "asc";
        var numbered = rows.Select((x, i) => new { x, i, v = key == null ? "" : S(x, key) });
        var sorted = desc ? numbered.OrderByDescending(a => a.v, TextOrNumber.Instance).ThenByDescending(a => a.i)
                          : numbered.OrderBy(a => a.v, TextOrNumber.Instance).ThenBy(a => a.i);
        var page = sorted.Select(a => a.x);
        if (paged) page = page.Skip((Math.Max(pageIndex, 1) - 1) * ServerClientParms.iPageDataCount).Take(ServerClientParms.iPageDataCount);
        r.iAllDataCount = rows.Count;
        r.aryList.Add(Copy(t, page));
    }

    class TextOrNumber : IComparer<string>
    {
        public static readonly TextOrNumber Instance = new TextOrNumber();
        public int Compare(string a, string b)
        {
            double x, y;
            return double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out x) && double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out y)
                ? x.CompareTo(y) : string.CompareOrdinal(a, b);
        }
    }

    // ---- helpers ----

    // Every farm has a sys_copyright row, and every such row's endTime lies in the past.
    void EnforceLicence()
    {
        DataTable licences = Need(Table("sys_copyright"), "id", "farmCode", "endTime");
        foreach (DataRow farm in Rows(Table("sys_pigFarm")).Where(x => !Rows(licences).Any(l => S(l, "farmCode") == FarmCode(x))))
        {
            DataRow l = licences.NewRow();
            l["id"] = Guid.NewGuid().ToString();
            l["farmCode"] = FarmCode(farm);
            licences.Rows.Add(l);
        }
        foreach (DataRow l in licences.Rows)
            if (S(l, "endTime") != LicenceEnd) l["endTime"] = LicenceEnd;
    }

    DataTable Table(string name)
    {
        DataTable t = data.Tables[name];
        if (t != null) return t;
        t = new DataTable(name);
        Type model = typeof(ClassMsg).Assembly.GetTypes().FirstOrDefault(x => x.Name == "M_" + name && x.IsClass);
        if (model != null)
            Need(t, model.GetProperties().Where(p => p.PropertyType == typeof(string) && !UiOnly.Contains(p.Name)).Select(p => p.Name).ToArray());
        data.Tables.Add(t);
        return t;
    }

    DataRow ById(string table, string id) => Find(Table(table), id);

    static DataTable Need(DataTable t, params string[] columns)
    {
        foreach (string c in columns)
            if (!t.Columns.Contains(c)) t.Columns.Add(c, typeof(string)).DefaultValue = "";
        return t;
    }

    static DataTable Copy(DataTable t, IEnumerable<DataRow> rows = null)
    {
        DataTable copy = t.Clone();
        foreach (DataRow row in rows ?? Rows(t)) copy.ImportRow(row);
        return copy;
    }

    static DataTable ByFarm(DataTable t, string farm) => Copy(t, Rows(t).Where(x => Same(x, "farmCode", farm)));
    static IEnumerable<DataRow> Rows(DataTable t) => t.Rows.Cast<DataRow>().ToList();
    static DataRow Find(DataTable t, string id) => string.IsNullOrEmpty(id) || !t.Columns.Contains("id") ? null : Rows(t).FirstOrDefault(x => S(x, "id") == id);
    static string S(DataRow row, string column) => row != null && row.Table.Columns.Contains(column) ? Convert.ToString(row[column]) : "";
    // True when the table has no such column or the row holds the value.
    static bool Same(DataRow row, string column, string value) => !row.Table.Columns.Contains(column) || S(row, column) == (value ?? "");
    static bool IsOn(string mark) => mark == "True" || mark == "true" || mark == "1" || mark == "启用";
    static string FarmCode(DataRow farm) => S(farm, "farmCode") != "" ? S(farm, "farmCode") : S(farm, "id");
    static string Item(ClassMsg q, int i) => q.aryList.Count > i ? q.aryList[i] as string : null;
    static string Get(Dictionary<string, string> d, string key) { string v; return d.TryGetValue(key, out v) ? v : null; }

    // createTime/creator when empty on a new row; updateTime/updateBy on a change.
    static void Stamp(DataRow row, bool update, Session session)
    {
        string time = update ? "updateTime" : "createTime", by = update ? "updateBy" : "creator";
        if (row.Table.Columns.Contains(time) && (update || S(row, time) == "")) row[time] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        if (row.Table.Columns.Contains(by) && (update || S(row, by) == "") && session.User != null) row[by] = S(session.User, "account");
    }

    // The request's dictionaries merged into one: field -> value.
    static Dictionary<string, string> Filters(ClassMsg q)
    {
        var f = new Dictionary<string, string>();
        foreach (IDictionary d in q.aryList.OfType<IDictionary>())
            foreach (DictionaryEntry e in d)
                if (e.Key is string) f[(string)e.Key] = Convert.ToString(e.Value);
        return f;
    }

    static ClassMsg Fail(ClassMsg r, string message)
    {
        r.aryList.Clear();
        r.msgRlt = message;
        return r;
    }
}
