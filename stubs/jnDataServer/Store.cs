// Rows and request handling of the jnDataServer stand-in (see Program.cs).
// One DataTable per table, text columns unless _types says otherwise. A request's target class names its table:
// "jnDataServer.Control.Client.PigFarmSet.C_t_yard" -> "t_yard" ("qualeRen." reads as "jnDataServer."); a table
// "Area.name" (Area = the namespace part before the class, e.g. "LargeDataAnalysis.ProductionIndex") wins.
// A table has the columns data.tsv names, then those of the DataModule model of the same name
// (M_t_yard) if there is one, and takes on the columns that inserted rows bring.
// Reports and analyses are plain tables named after their class, answered like any Select.
// Tables starting with "_" in data.tsv are rules, not rows:
//   _joins: columns a reply's copy takes from another table; _types: column types (and "label" columns);
//   _keys: tables saved as a set, a row found by its key; _defaults: values of new rows (of "Area.table": also the
//   rows that area's pages see); _sets: what a stored row changes on itself or on its pig (see Sets);
//   _views: targets (table or table.methodName) answered from other tables, one aryList item per slot (see View);
//   _idAnswers: tables whose Edit answers the id; _answers: edits answered by a dictionary of the row;
//   _batchCounts: the records that move pigs into or out of a commercial batch (see BatchChanges);
//   _totals: a column of a report's rows that holds the sum of another over the rows answered (a multi-farm 合计).
// A Select with a methodName M on table X answers from a table "X.M" when data.tsv has one.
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
    public string Ip = "", Mac = "";
    public Action<ClassMsg> Push; // writes a message to this session's client
}

class Store
{
    // Every farm's licence (sys_copyright.endTime) has run out, whatever data.tsv says; the client's WinSelect refuses such farms.
    const string LicenceEnd = "1900-01-01 00:00:00";
    static readonly string[] DeletedAsRows = { "sys_user", "sys_menu", "sys_organization", "sys_pigFarm" };
    // Columns an edit keeps: DialogMenu always writes useType "0", while the menus are split by it (see Menu).
    static readonly string[] KeptOnEdit = { "sys_menu.useType" };
    // Records entered again and again (backfat): the batch check also matches these columns of the entered row.
    static readonly string[] BatchAlso = { "t_backDart.checkDate" };
    static readonly string[] UiOnly = { "Children", "Level", "visible", "fontSize", "height", "borderBrush", "visible_sj", "CurrenItemForeground" };
    // Text items that only come back; any other text item of a Select names a row (see Select).
    static readonly string[] Markers = { "PageLoad", "organization" };
    readonly DataSet data = new DataSet("data");
    public readonly List<Session> Sessions = new List<Session>(); // the open connections (Program.cs)
    string area = ""; // of the request being handled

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
            else if (columns == null) Need(Need(t, columns = cells), ModelColumns(t.TableName));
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
                    AddRow("sys_exceptionLog", "description", Convert.ToString(q.aryList.Count > 0 ? q.aryList[0] : ""),
                           "ip", session.Ip, "creator", S(session.User, "account"));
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
            // The namespace part before the class is the area (BoarPigManager, ReportCenter…); a table "Area.name" wins over "name".
            string[] parts = target.Split('.');
            area = parts.Length > 1 ? parts[parts.Length - 2] : "";
            string name = cls.StartsWith("C_") ? cls.Substring(2) : cls;
            DataTable t = Table(data.Tables.Contains(area + "." + name) ? area + "." + name : name);
            if (t.TableName == "sys_copyright" && q.cmd != msgCommand.SelectData) return Fail(r, "sys_copyright 只读");
            string key = string.IsNullOrEmpty(q.methodName) ? t.TableName : t.TableName + "." + q.methodName;
            switch (q.cmd)
            {
                case msgCommand.SelectData:
                    if (Item(q, 0) == "GetBaseUserPigFarmInfo") return BaseUserFarmInfo(r);
                    if (q.methodName == "getStockCount") { r.aryList.Add(StockTable(Filters(q))); return r; }
                    if (key == "t_materielStockCount" || key == "t_materialsInventory.select_view_materiel_stockCount") return Receipts(q, r, key != "t_materielStockCount");
                    if (key == "semenFrequency") return SemenFrequency(q, r);
                    if (key == "t_pregnancyTest.CheckEarCode") return PregnancyCheckSow(q, r);
                    if (key.StartsWith("t_batchHistory.batchNo")) return BatchDetails(q, r);
                    if (key == "t_commercialMove.fn_calculate_feedDaysAndAgeDays") return FeedAndAgeDays(q, r);
                    if (key.StartsWith("t_breedSaleTag.getDataBy")) return RegistryPiglets(q, r);
                    List<DataRow> views = Views(key);
                    // PageMove's 天数 (days): how long the sow has been in her stage, from her event date to today.
                    if (key == "t_move.checkEarCode") { View(q, r, views, Filters(q, views)); foreach (DataRow x in ((DataTable)r.aryList[0]).Rows) x["days"] = Days(S(x, "eventDate"), ""); return r; }
                    if (views.Count > 0) return View(q, r, views, Filters(q, views));
                    return Select(q, r, key != t.TableName && data.Tables.Contains(key) ? Table(key) : t);
                case msgCommand.InsertData: return Insert(q, r, t, session);
                case msgCommand.EditData:
                    if (q.methodName == "updateMaterialBySettlement" || q.methodName == "deleteMaterielBySettlement") return Settle(q, r, session);
                    return Edit(q, r, t, session);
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
        // An account live in another session: the farm login (methodName "login") is asked to confirm, and its
        // AlertLogin takes the account over, the older session being told to exit.
        Session older = Sessions.FirstOrDefault(x => x != session && S(x.User, "account") == S(user, "account"));
        if (older != null && q.cmd == msgCommand.Login && q.methodName == "login")
        {
            r.cmd = msgCommand.AlertLogin;
            r.aryList.AddRange(q.aryList);
            return r;
        }
        if (older != null && q.cmd == msgCommand.AlertLogin)
        {
            older.User = null;
            older.Push(new ClassMsg { mtype = msgType.SendResult, cmd = msgCommand.Exit, msgRlt = "该用户已在其它地点登录，本机退出！" });
        }
        session.User = user;
        AddRow("sys_LoginLog", "account", S(user, "account"), "ip", session.Ip, "mac", session.Mac);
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
        // province, city and country are names: the multi-farm pages pick farms by them.
        DataTable t = Need(new DataTable("PigFarm"), "farmCode", "farmName", "shortName", "roleName", "province", "city", "country");
        bool all = S(user, "userType") == "总管理员" || S(user, "clientLevel") == "admin";
        foreach (DataRow farm in Rows(Table("sys_pigFarm")))
        {
            var roles = Links(user).Where(x => S(x, "fId") == FarmCode(farm)).Select(x => S(ById("sys_role", S(x, "rId")), "roleName")).ToList();
            foreach (string role in all ? new List<string> { string.Join(",", roles) } : roles)
                t.Rows.Add(FarmCode(farm), S(farm, "farmName"), S(farm, "shortName"), role, S(farm, "province"), S(farm, "city"), S(farm, "country"));
        }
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

    IEnumerable<DataRow> Links(DataRow user) => Rows(Table("sys_user_farm_role")).Where(x => S(x, "uId") == S(user, "id") && IsOn(S(x, "mark")));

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
        foreach (string name in new[] { "t_codeValue", "t_yard", "t_employee", "t_department", "t_batchHistory",
                                        "t_supplier", "t_materiel", "t_feedMateriel" })
            dic.Add(name, ByFarm(Table(name), farm, true));
        // The farm's latest farrowing and mating dates, one row each (the home message reads Rows[0][0]).
        foreach (string last in new[] { "t_farrowing.farrowingDate", "t_mating.matingDate" })
        {
            string[] p = last.Split('.');
            DataTable t = Need(new DataTable(p[0] + "_last"), p[1]);
            t.Rows.Add(Rows(Table(p[0])).Where(x => Same(x, "farmCode", farm)).Select(x => S(x, p[1])).DefaultIfEmpty("").Max());
            dic.Add(t.TableName, t);
        }
        DataTable remind = ByFarm(Need(Table("find_warningRemind"), "farmCode", "barrenCount", "waitingFarrowingCount",
                                       "superPregnancyCount", "weaningPeriodCount", "eliminateCount"), farm);
        if (remind.Rows.Count == 0) remind.Rows.Add(remind.Columns.Cast<DataColumn>().Select(c => c.ColumnName == "farmCode" ? farm : "0").ToArray());
        dic.Add("find_warningRemind", remind);
        dic.Add("find_DaysLivestockOfRoomNumber", Livestock(farm, "t_sowPig", "t_boarPig"));
        dic.Add("find_DaysLivestockOfGoodPigOfRoomNumber", Livestock(farm, "t_batchHistory"));
        return dic;
    }

    // Head count per pen (an enabled row is one pig, an unsettled batch its live count); the client reads pigCount as an int.
    DataTable Livestock(string farm, params string[] tables)
    {
        var t = new DataTable("livestock");
        t.Columns.Add("roomNumber");
        t.Columns.Add("pigCount", typeof(int));
        foreach (var room in tables.SelectMany(n => Rows(Table(n))).Where(x => Same(x, "farmCode", farm) && S(x, "roomNumber") != "" && (!x.Table.Columns.Contains("mark") || IsOn(S(x, "mark")))).GroupBy(x => S(x, "roomNumber")))
            t.Rows.Add(room.Key, room.Sum(x => !x.Table.Columns.Contains("batchNo") ? 1 : S(x, "status") == "已结算" ? 0 : Live(S(x, "farmCode"), S(x, "batchNo"))));
        return t;
    }

    // ---- rows ----

    ClassMsg Select(ClassMsg q, ClassMsg r, DataTable table)
    {
        Dictionary<string, string> f = Filters(q);
        DataTable t = Copy(table); // filters also see the _joins columns
        var rows = Picked(t, f, q.displayDisabled);
        // A text item that is not a marker is a name or an id: PagePigFarm's search, a role's or user's rights.
        string text = Item(q, 0);
        var named = t.Columns.Cast<DataColumn>().Select(c => c.ColumnName).Where(n => n.EndsWith("Name") || n.EndsWith("Id")).ToList();
        if (text != null && !Markers.Contains(text) && named.Count > 0) rows = rows.Where(x => named.Any(c => S(x, c) == text));
        var list = rows.ToList();
        // The batch list: a batch not yet settled shows its live count (see Live).
        if (t.TableName == "t_batchHistory") foreach (DataRow x in list.Where(x => S(x, "status") != "已结算")) x["pigCount"] = Live(S(x, "farmCode"), S(x, "batchNo")).ToString();
        foreach (DataRow total in Rows(Table("_totals")).Where(x => S(x, "table") == t.TableName))
        {
            string sum = list.Sum(x => Num(S(x, S(total, "of")))).ToString(CultureInfo.InvariantCulture);
            foreach (DataRow x in list) x[S(total, "column")] = sum;
        }
        Page(r, t, list, q.orderByField, q.orderDirection, q.iTargetPageIndex, !q.isExport && Paged(t));
        if (text != null) r.aryList.Add(text); // markers such as "PageLoad" come back
        return r;
    }

    // Rows matching every filter and the area's fixed _defaults (a boar page sees gender 公 only); enabled rows unless all.
    IEnumerable<DataRow> Picked(DataTable t, Dictionary<string, string> f, bool all)
    {
        var fixedValues = Rows(Table("_defaults")).Where(d => S(d, "table") == area + "." + t.TableName && !f.ContainsKey(S(d, "column")) && !S(d, "value").StartsWith("@")).ToList();
        return Rows(t).Where(x => f.All(kv => Match(x, kv.Key, kv.Value)) && fixedValues.All(d => Same(x, S(d, "column"), S(d, "value")))
                                  && (all || !t.Columns.Contains("mark") || IsOn(S(x, "mark"))));
    }

    // A filter: empty or unknown fields and _types "label" columns match all; "a,b" is any of; a date column also
    // matches by prefix (a year); startX/XStart and endX/XEnd bound column X (XTime for a missing XDate).
    bool Match(DataRow x, string key, string value)
    {
        DataTable t = x.Table;
        if (value == "" || Rows(Table("_types")).Any(y => S(y, "table") == t.TableName && S(y, "column") == key && S(y, "type") == "label")) return true;
        if (t.Columns.Contains(key)) return value.Split(',').Contains(S(x, key)) || key.EndsWith("Date") && S(x, key).StartsWith(value);
        bool start = key.StartsWith("start") || key.EndsWith("Start"), end = key.StartsWith("end") || key.EndsWith("End");
        if (!start && !end) return true;
        string c = key.StartsWith("start") ? key.Substring(5) : key.StartsWith("end") ? key.Substring(3) : key.Substring(0, key.Length - (start ? 5 : 3));
        c = c == "" ? c : char.ToLower(c[0]) + c.Substring(1);
        if (!t.Columns.Contains(c) && c.EndsWith("Date")) c = c.Substring(0, c.Length - 4) + "Time";
        if (!t.Columns.Contains(c)) return true;
        string v = S(x, c).Length > 10 ? S(x, c).Substring(0, 10) : S(x, c);
        return v != "" && (start ? string.CompareOrdinal(v, value) >= 0 : string.CompareOrdinal(v, value) <= 0);
    }

    // Meets: "col=v" rows whose column holds v, "col<=v" rows whose column is at most v; "@field" is the request's value ("@#n" its text item n; no
    // such field, or empty: no condition).
    static bool Meets(DataRow x, string where, Dictionary<string, string> f) => Pairs(where).All(p =>
    {
        string v = p.Value.StartsWith("@") ? Get(f, p.Value.Substring(1)) : p.Value;
        return string.IsNullOrEmpty(v) || (p.Key.EndsWith("<") ? string.CompareOrdinal(S(x, p.Key.TrimEnd('<')), v) <= 0 : S(x, p.Key) == v);
    });

    List<DataRow> Views(string key) => Rows(Table("_views")).Where(v => S(v, "target") == key).ToList();

    // A view, one aryList item per slot. Slot 0 holds the rows of its "from" tables that match the request (a "when"
    // part is used only when the request holds that value); later slots hold their tables' rows of the farm.
    // where: see Meets. by: "key>column" a dictionary (each slot-0 row's key -> the rows whose column holds it),
    // "key=column" the rows whose column holds a slot-0 row's key. cols: the columns kept ("rowNum" numbers the rows,
    // "*" the rest, "#" a row count). as: "list" the first column's texts, "echo" the request's item of that slot (not a filter),
    // "set" all slots go in one DataSet.
    ClassMsg View(ClassMsg q, ClassMsg r, List<DataRow> views, Dictionary<string, string> f)
    {
        DataTable first = null;
        foreach (var slot in views.GroupBy(v => S(v, "slot")).OrderBy(g => g.Key))
        {
            DataRow head = slot.First();
            string by = S(head, "by"), cols = S(head, "cols"), kind = S(head, "as");
            if (kind == "echo") { r.aryList.Add(q.aryList[int.Parse(slot.Key)]); continue; }
            var result = new DataTable(S(head, "from"));
            var rows = new List<DataRow>();
            foreach (DataRow v in slot)
            {
                var when = Pairs(S(v, "when"));
                if (!when.All(p => Get(f, p.Key) == p.Value)) continue;
                DataTable src = S(v, "from") == "liveCount" ? LiveCounts(f) : Table(S(v, "from"));
                var got = Rows(src).Where(x => (!f.ContainsKey("farmCode") || Same(x, "farmCode", f["farmCode"])) && Meets(x, S(v, "where"), f));
                if (first == null) got = got.Intersect(Picked(src, f.Where(kv => !when.ContainsKey(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value), q.displayDisabled));
                else if (by.Contains("=")) got = got.Where(x => Rows(first).Any(y => S(y, by.Split('=')[0]) == S(x, by.Split('=')[1])));
                DataTable part = Copy(src, got);
                Need(result, part.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
                foreach (DataRow x in part.Rows) rows.Add(result.Rows.Add(result.Columns.Cast<DataColumn>().Select(c => (object)S(x, c.ColumnName)).ToArray()));
            }
            if (first == null)
            {
                Page(r, result, rows, q.orderByField, q.orderDirection, q.iTargetPageIndex, !q.isExport && result.TableName.StartsWith("t_"));
                first = (DataTable)r.aryList[0];
                int skip = !q.isExport && result.TableName.StartsWith("t_") ? (Math.Max(q.iTargetPageIndex, 1) - 1) * ServerClientParms.iPageDataCount : 0;
                if (cols != "") r.aryList[0] = first = Project(first, Rows(first).ToList(), cols, skip, r.iAllDataCount);
            }
            else if (by.Contains(">"))
            {
                string[] k = by.Split('>');
                r.aryList.Add(first.Rows.Cast<DataRow>().Select(x => S(x, k[0])).Distinct()
                    .ToDictionary(x => x, x => Copy(result, rows.Where(y => S(y, k[1]) == x))));
            }
            else if (kind == "list") r.aryList.Add(rows.Select(x => S(x, result.Columns[0].ColumnName)).ToList());
            else r.aryList.Add(cols == "" ? Copy(result, rows) : Project(result, rows, cols, 0, rows.Count));
        }
        if (views.Any(v => S(v, "as") == "set"))
        {
            var ds = new DataSet();
            foreach (DataTable x in r.aryList.OfType<DataTable>().ToList()) { x.TableName = "Table" + ds.Tables.Count; ds.Tables.Add(x); }
            r.aryList.Clear();
            r.aryList.Add(ds);
        }
        return r;
    }

    // The listed columns of rows (see View); rowNum counts on from skip.
    static DataTable Project(DataTable t, List<DataRow> rows, string cols, int skip, int count)
    {
        var p = new DataTable(t.TableName);
        if (cols == "#") { p.Columns.Add("count"); p.Rows.Add(count.ToString()); return p; }
        var names = cols.Split(',').SelectMany(c => c == "*" ? t.Columns.Cast<DataColumn>().Select(x => x.ColumnName).Where(n => !cols.Split(',').Contains(n)) : new[] { c }).ToList();
        Need(p, names.ToArray());
        for (int i = 0; i < rows.Count; i++)
            p.Rows.Add(names.Select(n => (object)(n == "rowNum" ? (skip + i + 1).ToString() : S(rows[i], n))).ToArray());
        return p;
    }

    // A batch's head-count changes, one row per record of _batchCounts: a row of its "table" whose "batch" column names
    // the batch moves its "count" pigs (one when no count is named) on its "date"; column "moveIn" adds, the others
    // (moveOut, deathCount, salesCount) take off. Up to a day (yyyy-MM-dd) when one is given.
    DataTable BatchChanges(string farm, string batch, string upTo = "")
    {
        DataTable t = Need(new DataTable("batchChanges"), "changeDate", "changeType", "pigCount", "column");
        foreach (DataRow c in Rows(Table("_batchCounts")))
            foreach (DataRow x in Rows(Table(S(c, "table"))).Where(x => batch != "" && Same(x, "farmCode", farm) && S(x, S(c, "batch")) == batch))
            {
                string day = S(x, S(c, "date")).Length > 10 ? S(x, S(c, "date")).Substring(0, 10) : S(x, S(c, "date"));
                int count = S(c, "count") == "" ? 1 : (int)Num(S(x, S(c, "count")));
                if (upTo == "" || string.CompareOrdinal(day, upTo) <= 0)
                    t.Rows.Add(day, S(c, "name"), (S(c, "column") == "moveIn" ? count : -count).ToString(), S(c, "column"));
            }
        return t;
    }

    // The live count of each batch of the request's farm, up to the request's date (moveDate, inventoryDate…) if it has
    // one: the view source "liveCount".
    DataTable LiveCounts(Dictionary<string, string> f)
    {
        string upTo = f.Where(kv => kv.Key.EndsWith("Date")).Select(kv => kv.Value).FirstOrDefault() ?? "";
        DataTable t = Need(new DataTable("liveCount"), "farmCode", "batchNo", "pigCount");
        foreach (DataRow b in Rows(Table("t_batchHistory")).Where(x => Same(x, "farmCode", Get(f, "farmCode"))))
            t.Rows.Add(S(b, "farmCode"), S(b, "batchNo"), Live(S(b, "farmCode"), S(b, "batchNo"), upTo).ToString());
        return t;
    }

    // A batch's live count: the sum of its changes (see BatchChanges).
    int Live(string farm, string batch, string upTo = "") => Rows(BatchChanges(farm, batch, upTo)).Sum(x => (int)Num(S(x, "pigCount")));

    // A batch's details from its records: each change (batchNoDetails); per day the pigs moved in and out, dead and
    // sold, and the live count after them (batchNoPigCountChange); per day the materials used, a column each (batchNoUseMaterielChange).
    ClassMsg BatchDetails(ClassMsg q, ClassMsg r)
    {
        Dictionary<string, string> f = Filters(q);
        string farm = Get(f, "farmCode"), batch = Get(f, "batchNo") ?? "";
        DataTable t = BatchChanges(farm, batch), changes = t;
        if (q.methodName == "batchNoDetails") t.Columns.Remove("column");
        else if (q.methodName == "batchNoPigCountChange")
        {
            t = Need(new DataTable(q.methodName), "changeDate", "moveIn", "moveOut", "deathCount", "salesCount", "pigCount");
            int live = 0;
            foreach (var day in Rows(changes).GroupBy(x => S(x, "changeDate")).OrderBy(g => g.Key))
            {
                DataRow n = t.Rows.Add(day.Key, "0", "0", "0", "0");
                foreach (var c in day.GroupBy(x => S(x, "column"))) n[c.Key] = Math.Abs(c.Sum(x => (int)Num(S(x, "pigCount")))).ToString();
                n["pigCount"] = (live += day.Sum(x => (int)Num(S(x, "pigCount")))).ToString();
            }
        }
        else
        {
            t = Need(new DataTable(q.methodName), "日期");
            foreach (var day in Rows(Table("t_consume")).Where(x => batch != "" && Same(x, "farmCode", farm) && S(x, "batchNo") == batch).GroupBy(x => S(x, "consumeDate")))
            {
                DataRow n = t.Rows.Add(day.Key);
                foreach (var m in day.GroupBy(x => S(x, "materielName")))
                {
                    Need(t, m.Key);
                    n[m.Key] = m.Sum(x => Num(S(x, "consumeCount"))).ToString(CultureInfo.InvariantCulture);
                }
            }
        }
        r.aryList.Add(t);
        return r;
    }

    // Stock of a receipt (orderCode): bought, less used, drawn into feed mixes (with their loss) and returned.
    int Stock(string farm, string order)
    {
        Func<string, string, int> sum = (table, column) => (int)Rows(Table(table))
            .Where(x => Same(x, "farmCode", farm) && S(x, "orderCode") == order).Sum(x => Num(S(x, column)));
        return sum("t_feedMateriel", "buyCount") - sum("t_consume", "consumeCount") - sum("t_ingredientConsume", "totalCount") - sum("t_returnMateriel", "returnCount");
    }

    DataTable StockTable(Dictionary<string, string> f)
    {
        var t = Need(new DataTable("t_stockCount"), "stockCount");
        t.Rows.Add(Stock(Get(f, "farmCode"), Get(f, "orderCode")).ToString());
        return t;
    }

    // One row per receipt with its stock (PageMaterielStockCount), or per unsettled receipt ready for a stock-take.
    ClassMsg Receipts(ClassMsg q, ClassMsg r, bool forStockTake)
    {
        Dictionary<string, string> f = Filters(q);
        DataTable t = Copy(Table("t_feedMateriel"), Rows(Table("t_feedMateriel"))
            .Where(x => f.All(kv => Match(x, kv.Key, kv.Value)) && (!forStockTake || S(x, "status") != "已结算")));
        Need(t, "stockCount", "warehouseName", "inventoryCount", "differenceCount", "inventoryDate");
        foreach (DataRow x in t.Rows)
        {
            x["stockCount"] = x["inventoryCount"] = Stock(S(x, "farmCode"), S(x, "orderCode")).ToString();
            x["warehouseName"] = x["warehouse"];
            x["differenceCount"] = "0";
            if (forStockTake) x["amount"] = "0"; // a stock-take's amount is its difference times the price
            x["inventoryDate"] = DateTime.Now.ToString("yyyy-MM-dd");
        }
        Page(r, t, t.Rows.Cast<DataRow>().ToList(), q.orderByField, q.orderDirection, q.iTargetPageIndex, !q.isExport && !forStockTake);
        return r;
    }

    // Settling a receipt sets its status and balanceDate; the answer tells the page what changed.
    ClassMsg Settle(ClassMsg q, ClassMsg r, Session session)
    {
        Dictionary<string, string> f = Filters(q);
        bool undo = q.methodName == "deleteMaterielBySettlement";
        DataTable receipts = Table("t_feedMateriel");
        var rows = Rows(receipts).Where(x => Same(x, "farmCode", Get(f, "farmCode")) && S(x, "orderCode") == Get(f, "orderCode")).ToList();
        if (rows.Count == 0) return Fail(r, "入库单 " + Get(f, "orderCode") + " 不存在！");
        Need(receipts, "status", "balanceDate");
        foreach (DataRow x in rows)
        {
            x["status"] = undo ? "未结算" : "已结算";
            x["balanceDate"] = undo ? "" : Get(f, "balanceDate") ?? "";
            Stamp(x, true, session);
        }
        var dic = new Dictionary<string, object> { { "t_stockCount", StockTable(f) }, { "t_feedMateriel", ByFarm(receipts, Get(f, "farmCode"), true) } };
        if (undo) dic["selIndex"] = Convert.ToString(q.aryList.Count > 1 ? q.aryList[1] : "0");
        else dic["balanceDate"] = Get(f, "balanceDate") ?? "";
        r.aryList.Add(dic);
        Log(session, "修改", receipts, rows);
        return r;
    }

    // PageUserPigFarm's lists: users and farms, without mark (the page adds its own).
    ClassMsg BaseUserFarmInfo(ClassMsg r)
    {
        var ds = new DataSet();
        foreach (string name in new[] { "sys_user", "sys_pigFarm" })
        {
            DataTable t = Copy(Table(name));
            foreach (string c in new[] { "mark", "password", "decryptPassWord" }) if (t.Columns.Contains(c)) t.Columns.Remove(c);
            ds.Tables.Add(t);
        }
        r.aryList.Add(ds);
        return r;
    }

    ClassMsg Insert(ClassMsg q, ClassMsg r, DataTable t, Session session)
    {
        var tables = q.tables.Concat(q.aryList.OfType<DataTable>()).ToList();
        DataTable sent = tables.FirstOrDefault();
        // The save buttons' checks come as InsertData: on a conflict nothing is stored and the answer is CheckRepeat.
        r.cmd = msgCommand.CheckRepeat;
        if (q.aryList.Contains("batch"))
        {
            List<int[]> cells = Conflicts(t, q.aryList.OfType<IDictionary>().FirstOrDefault(), sent);
            if (cells.Count > 0) { r.aryList.Add(cells); r.aryList.Add("batch"); r.msgRlt = "数据有重复！"; return r; }
        }
        else if (q.methodName == "checkBatch" || q.methodName == "checkEarCode")
        {
            string conflict = EarCodeConflict(t, sent);
            if (conflict != null) return Fail(r, conflict);
        }
        r.cmd = msgCommand.InsertData;
        var dic = q.aryList.OfType<Dictionary<string, string>>().FirstOrDefault();
        if (sent == null && dic != null && !q.aryList.Contains("batch"))
        {
            // A record sent as one dictionary (PageSowPig's initSowPig) is stored in the table's columns and comes back.
            var fields = dic.Where(kv => t.Columns.Contains(kv.Key)).ToDictionary(kv => kv.Key, kv => kv.Value);
            if (q.methodName == "initSowPig") SetUpStage(fields, dic);
            Put(t, new List<Dictionary<string, string>> { fields }, session, true, q.methodName);
            r.aryList.Add(dic);
            return r;
        }
        if (sent == null || sent.Rows.Count == 0) return Fail(r, "没有要保存的数据");
        // A text "('a','b')" (PageEstrus) names by ear notch the farm's rows that the sent rows replace.
        string notches = q.aryList.OfType<string>().FirstOrDefault(x => x.StartsWith("("));
        if (notches != null)
        {
            var names = notches.Trim('(', ')').Split(',').Select(x => x.Trim('\'').Replace("''", "'")).ToList();
            var replaced = Rows(t).Where(x => Same(x, "farmCode", S(sent.Rows[0], "farmCode")) && names.Contains(S(x, "earGapCode"))).ToList();
            Log(session, "删除", t, replaced);
            foreach (DataRow x in replaced) t.Rows.Remove(x);
        }
        if (Keyed(t)) return Saved(r, Put(t, Changes(sent), session, true).Count);
        // The answer holds the stored rows; a second table (materials of a batch, piglets of a litter) goes to slot 1
        // of the target's view, linked to the first row by the view's "by".
        List<DataRow> stored = Put(t, Changes(sent), session, true, q.methodName);
        // In the shape of the table's query when its view lists columns (t_breedSale: rowNum first).
        DataRow shape = Views(t.TableName).FirstOrDefault(v => S(v, "slot") == "0" && S(v, "cols") != "");
        DataTable answer = Copy(t, stored);
        r.aryList.Add(shape == null ? answer : Project(answer, Rows(answer).ToList(), S(shape, "cols"), 0, stored.Count));
        DataRow detail = Views(t.TableName).FirstOrDefault(v => S(v, "slot") == "1");
        if (tables.Count > 1 && detail != null && stored.Count > 0)
        {
            DataTable d = Table(S(detail, "from"));
            var rows = Changes(tables[1]);
            string[] link = S(detail, "by").Split('=', '>');
            if (link.Length == 2) foreach (var x in rows.Where(x => Get(x, link[1]) == null)) x[link[1]] = S(stored[0], link[0]);
            r.aryList.Add(Copy(d, Put(d, rows, session, true)));
        }
        r.iAllDataCount = ((DataTable)r.aryList[0]).Rows.Count;
        return r;
    }

    ClassMsg Edit(ClassMsg q, ClassMsg r, DataTable t, Session session)
    {
        // Either a DataTable of rows, or a dictionary {id, field: value…}; the answer holds the rows in the stored column order.
        DataTable sent = q.aryList.OfType<DataTable>().FirstOrDefault() ?? q.tables.FirstOrDefault();
        var changes = sent != null ? Changes(sent) : new List<Dictionary<string, string>> { Filters(q) };
        if (Keyed(t)) return Saved(r, Put(t, changes, session, true).Count);
        var olds = changes.Count == 1 ? changes[0].Keys.Where(k => k.StartsWith("old") && k.Length > 3).ToList() : new List<string>();
        if (sent == null && !changes[0].ContainsKey("id") && olds.Count > 0)
        {
            // {farmCode, oldX, X}: X changes from the old value in every table of the farm (a pig's new ear code).
            int n = 0;
            foreach (string old in olds)
            {
                string col = char.ToLower(old[3]) + old.Substring(4);
                foreach (DataTable x in data.Tables.Cast<DataTable>().Where(x => !x.TableName.StartsWith("_") && x.Columns.Contains(col)))
                    foreach (DataRow row in Rows(x).Where(y => S(y, col) == changes[0][old] && Same(y, "farmCode", Get(changes[0], "farmCode"))))
                    { row[col] = Get(changes[0], col) ?? ""; Stamp(row, true, session); n++; }
            }
            return Fail(r, n == 0 ? "要修改的记录不存在" : "修改成功！");
        }
        List<DataRow> rows = Put(t, changes, session, false, q.methodName);
        if (rows.Count == 0) return Fail(r, "要修改的记录不存在");
        if (q.methodName == "returnGoods_feedMateriel")
            foreach (var c in changes)
            {
                // A return is kept as a t_returnMateriel row: the receipt's values and the returned count and date.
                DataRow receipt = Find(t, Get(c, "id"));
                var back = t.Columns.Cast<DataColumn>().Select(col => col.ColumnName).Where(n => n != "id" && n != "createTime").ToDictionary(n => n, n => S(receipt, n));
                foreach (var kv in c.Where(kv => kv.Key != "id")) back[kv.Key] = kv.Value;
                Put(Table("t_returnMateriel"), new List<Dictionary<string, string>> { back }, session, true);
            }
        string key = t.TableName + "." + q.methodName;
        DataRow answer = Rows(Table("_answers")).FirstOrDefault(x => S(x, "target") == key);
        if (answer != null)
        {
            // _answers: the listed columns of the row as a dictionary; "name=#n" is the request's item n.
            r.aryList.Add(S(answer, "columns").Split(',').ToDictionary(c => c.Split('=')[0],
                c => c.Contains("=#") ? Convert.ToString(q.aryList[int.Parse(c.Substring(c.IndexOf('#') + 1))]) : S(rows[0], c)));
            return r;
        }
        // Most pages take the rows back; those of _idAnswers (table or table.method) take the id.
        if (Rows(Table("_idAnswers")).Any(x => S(x, "table") == t.TableName || S(x, "table") == key)) r.aryList.Add(S(rows[0], "id"));
        else r.aryList.Add(Copy(t, rows));
        return r;
    }

    // Rows of a DataTable as field -> text; empty (DBNull) cells and row numbers are left out, so an edit keeps what they don't name.
    static List<Dictionary<string, string>> Changes(DataTable sent) => sent.Rows.Cast<DataRow>().Where(x => x.RowState != DataRowState.Deleted)
        .Select(x => sent.Columns.Cast<DataColumn>().Where(c => !(x[c] is DBNull) && !UiOnly.Contains(c.ColumnName) && c.ColumnName != "rowNum").ToDictionary(c => c.ColumnName, c => Convert.ToString(x[c]))).ToList();

    // Stores changes: a row is found by id, else (tables of _keys) by its key; unknown rows are added when add is set.
    // New rows get the _defaults of the table and of "Area.table"; then the target's _sets apply (see Sets).
    List<DataRow> Put(DataTable t, List<Dictionary<string, string>> changes, Session session, bool add, string method = "")
    {
        var done = new List<DataRow>();
        string[] keys = KeyColumns(t);
        var defaults = Rows(Table("_defaults")).Where(d => S(d, "table") == t.TableName || S(d, "table") == area + "." + t.TableName).ToList();
        Need(t, defaults.Select(d => S(d, "column")).Concat(new[] { "id" }).ToArray());
        var given = new List<Dictionary<string, string>>();
        foreach (var change in changes)
        {
            DataRow row = Find(t, Get(change, "id")) ?? (keys.Length == 0 ? null : Rows(t).FirstOrDefault(x => keys.All(k => S(x, k) == Get(change, k))));
            bool isNew = row == null;
            if (isNew && !add) continue;
            if (isNew) row = Need(t, change.Keys.ToArray()).NewRow();
            // A new row takes every field; an edit only the table's columns, keeping the id, KeptOnEdit and, when sent empty, creator and createTime.
            foreach (var kv in change.Where(kv => isNew || t.Columns.Contains(kv.Key) && kv.Key != "id" && !KeptOnEdit.Contains(t.TableName + "." + kv.Key)
                                                  && (kv.Value != "" || kv.Key != "creator" && kv.Key != "createTime")))
                row[kv.Key] = Day(kv.Value);
            string id = Guid.NewGuid().ToString();
            if (S(row, "id") == "") row["id"] = id;
            if (isNew)
                foreach (DataRow d in defaults.Where(d => S(row, S(d, "column")) == ""))
                    row[S(d, "column")] = Value(row, S(d, "value"));
            // A new row gets its own id, after the defaults ("@id" reads a sent one, PageFamily sending its farrowing's, else
            // this one); a sent id may be another table's row (a stock-take sends its receipts'), and the material ledger lists both.
            if (isNew) row["id"] = id;
            Stamp(row, !isNew, session);
            if (isNew) t.Rows.Add(row);
            done.Add(row);
            given.Add(change);
        }
        Sets(t, done, given, method, session);
        Log(session, add ? "新增" : "修改", t, done);
        return done;
    }

    // _sets: what a stored row of the target (table, table.method or Area.table) sets on itself (empty "to") or on
    // the rows of table "to" with its farmCode and earCode (its pig's room, stage, mark); "add" makes that row if none.
    void Sets(DataTable t, List<DataRow> rows, List<Dictionary<string, string>> given, string method, Session session)
    {
        var targets = new[] { t.TableName, t.TableName + "." + method, area + "." + t.TableName };
        foreach (var g in Rows(Table("_sets")).Where(x => targets.Contains(S(x, "target"))).GroupBy(x => S(x, "to")))
            for (int i = 0; i < rows.Count; i++)
            {
                DataRow row = rows[i];
                DataTable to = g.Key == "" ? t : Table(g.Key);
                var hits = g.Key == "" ? new List<DataRow> { row } : Rows(to).Where(x => Same(x, "farmCode", S(row, "farmCode")) && S(x, "earCode") == S(row, "earCode")).ToList();
                if (hits.Count == 0 && g.Any(x => S(x, "add") != ""))
                {
                    DataRow n = Need(to, "id", "farmCode", "earCode").NewRow();
                    n["id"] = Guid.NewGuid().ToString(); n["farmCode"] = S(row, "farmCode"); n["earCode"] = S(row, "earCode");
                    Stamp(n, false, session);
                    to.Rows.Add(n);
                    hits.Add(n);
                }
                foreach (DataRow hit in hits)
                    foreach (DataRow x in g) { Need(to, S(x, "column")); hit[S(x, "column")] = Value(row, S(x, "value"), given[i]); }
            }
    }

    // A rule value: text; "@col" the row's column (or the field sent with it); "@table.col" that column of the table's
    // row with the row's farmCode and earCode (its pig); "@…+N" a date N days later; "@live" the live count of the row's batch.
    string Value(DataRow row, string spec, Dictionary<string, string> sent = null)
    {
        if (!spec.StartsWith("@")) return spec;
        string s = spec.Substring(1);
        if (s == "live") return Live(S(row, "farmCode"), S(row, "batchNo")).ToString();
        int days = s.Contains("+") ? int.Parse(s.Substring(s.IndexOf('+') + 1)) : 0;
        if (days != 0) s = s.Substring(0, s.IndexOf('+'));
        string[] p = s.Split('.');
        string v = p.Length == 1 ? (row.Table.Columns.Contains(s) || sent == null ? S(row, s) : Get(sent, s) ?? "") : S(Rows(Table(p[0])).FirstOrDefault(x => Same(x, "farmCode", S(row, "farmCode")) && S(x, "earCode") == S(row, "earCode")), p[1]);
        DateTime d;
        return days != 0 && DateTime.TryParse(v, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d.AddDays(days).ToString("yyyy-MM-dd") : v;
    }

    // A sow set up with her history (建档) is at the stage of the latest event her form gives, on its date: mated 妊娠,
    // farrowed 哺乳, weaned or found abnormal 空怀; with none a gilt (parity 0) is 后备, an older sow 空怀.
    static void SetUpStage(Dictionary<string, string> sow, Dictionary<string, string> form)
    {
        sow["pigStatus"] = Get(form, "parity") == "0" ? "后备" : "空怀";
        foreach (string[] e in new[] { "matingDate:妊娠", "farrowingDate:哺乳", "ablactationDate:空怀", "checkDate:空怀" }.Select(x => x.Split(':')))
            if ((Get(form, e[0]) ?? "") != "") { sow["pigStatus"] = e[1]; sow["eventDate"] = form[e[0]]; }
    }

    // Collections per boar and day of a month: a column per day "1".."31" with that day's volumes.
    ClassMsg SemenFrequency(ClassMsg q, ClassMsg r)
    {
        Dictionary<string, string> f = Filters(q);
        DataTable t = Need(new DataTable("semenFrequency"), new[] { "earCode" }.Concat(Enumerable.Range(1, 31).Select(i => i.ToString())).ToArray());
        DateTime d;
        foreach (var boar in Rows(Table("t_semen")).Where(x => Same(x, "farmCode", Get(f, "farmCode")) && DateTime.TryParse(S(x, "collectDate"), out d)
            && d.Year.ToString() == Get(f, "year") && d.Month.ToString() == Get(f, "month")).GroupBy(x => S(x, "earCode")))
        {
            DataRow n = t.Rows.Add(boar.Key);
            foreach (var day in boar.GroupBy(x => DateTime.Parse(S(x, "collectDate")).Day))
                n[day.Key.ToString()] = string.Join(",", day.Select(x => S(x, "collectVolume")));
        }
        r.aryList.Add(t);
        return r;
    }

    // The pregnancy check's sow: her parity and pen, her latest mating and its days to the test date sent (else today);
    // with no mating record, a sow set up as mated (妊娠, see SetUpStage) was mated on her event date.
    ClassMsg PregnancyCheckSow(ClassMsg q, ClassMsg r)
    {
        Dictionary<string, string> f = Filters(q);
        DataTable t = Need(new DataTable("t_pregnancyTest"), "farmCode", "earCode", "parity", "roomNumber", "matingDate", "gestationDays");
        DataRow sow = Rows(Table("t_sowPig")).FirstOrDefault(x => Same(x, "farmCode", Get(f, "farmCode")) && S(x, "earCode") == Get(f, "earCode"));
        if (sow != null)
        {
            string mated = Rows(Table("t_mating")).Where(x => Same(x, "farmCode", S(sow, "farmCode")) && S(x, "earCode") == S(sow, "earCode"))
                .Select(x => S(x, "matingDate")).DefaultIfEmpty(S(sow, "pigStatus") == "妊娠" ? S(sow, "eventDate") : "").Max();
            t.Rows.Add(S(sow, "farmCode"), S(sow, "earCode"), S(sow, "parity"), S(sow, "roomNumber"), mated, Days(mated, Get(f, "testDate")));
        }
        r.aryList.Add(t);
        return r;
    }

    // A batch's age and feeding days on a move: from its pigs' birth (the earliest birth date of its intake or
    // farrowing, else its batchDate) and from its batchDate to the move date sent.
    ClassMsg FeedAndAgeDays(ClassMsg q, ClassMsg r)
    {
        Dictionary<string, string> f = Filters(q);
        Func<DataRow, bool> ofBatch = x => Same(x, "farmCode", Get(f, "farmCode")) && S(x, "batchNo") == Get(f, "batchNo");
        string start = S(Rows(Table("t_batchHistory")).FirstOrDefault(ofBatch), "batchDate");
        string born = Rows(Table("t_order")).Where(ofBatch).Select(x => S(x, "birthDate")).Concat(Rows(Table("t_farrowing")).Where(ofBatch)
            .Select(x => S(x, "farrowingDate"))).Where(x => x != "").DefaultIfEmpty(start).Min();
        DataTable t = Need(new DataTable("feedDaysAndAgeDays"), "ageDays", "feedDays");
        t.Rows.Add(Days(born, Get(f, "moveDate")), Days(start, Get(f, "moveDate")));
        r.aryList.Add(t);
        return r;
    }

    // PageBreedSalesTag's look-ups of a registry piglet (t_familyPig, its litter in t_family) that is on no sale order yet:
    // by ear tag (getDataByEartag); by ear notch, the tag's last six characters (getDataByEarGapCode, sent as earTag) or by
    // order number (getDataByorderNo), born in the year and of the breed (the name of the litter's breed code) sent.
    ClassMsg RegistryPiglets(ClassMsg q, ClassMsg r)
    {
        Dictionary<string, string> f = Filters(q);
        DataTable t = Need(new DataTable("t_breedSaleTag"), "pigId", "earTag", "orderNo", "roomNumber", "columnNumber", "pigCode", "birthDate",
                           "fatherPigCode", "motherPigCode", "breed", "gender");
        var sold = Rows(Table("t_breedSaleTag")).Select(x => S(x, "pigId")).ToList();
        foreach (DataRow pig in Rows(Table("t_familyPig")).Where(x => !sold.Contains(S(x, "id"))))
        {
            DataRow litter = Rows(Table("t_family")).FirstOrDefault(x => S(x, "farrowId") == S(pig, "farrowId"));
            DataRow code = Rows(Table("t_codeValue")).Concat(Rows(Table("sys_codeValueTemplate"))).FirstOrDefault(x => S(x, "typeKey") == "pz" && S(x, "valueCode") == S(litter, "breed"));
            string breed = code == null ? S(litter, "breed") : S(code, "valueName");
            bool found = q.methodName == "getDataByEartag" ? S(pig, "earTag") == Get(f, "earTag")
                       : (q.methodName == "getDataByEarGapCode" ? S(pig, "earTag").EndsWith(Get(f, "earTag") ?? "") : S(pig, "orderNo") == Get(f, "orderNo"))
                         && S(litter, "farrowingDate").StartsWith(Get(f, "birthYear") ?? "") && (Get(f, "breed") ?? "") == breed;
            if (found)
                t.Rows.Add(S(pig, "id"), S(pig, "earTag"), S(pig, "orderNo"), S(litter, "roomNumber"), "", S(pig, "pigCode"), S(litter, "farrowingDate"),
                           S(litter, "boarEarCode"), S(litter, "earCode"), breed, S(pig, "gender"));
        }
        r.aryList.Add(t);
        return r;
    }

    string[] KeyColumns(DataTable t) => Rows(Table("_keys")).Where(k => S(k, "table") == t.TableName).SelectMany(k => S(k, "columns").Split(',')).ToArray();
    bool Keyed(DataTable t) => KeyColumns(t).Length > 0;

    // A keyed table is saved as a whole set (a role's or a user's rights): the answer is a message only.
    static ClassMsg Saved(ClassMsg r, int count) => Fail(r, "保存成功！（" + count + " 条）");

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
            Log(session, flag == "True" ? "启用" : "禁用", t, new[] { row });
            r.aryList.Add(first);
            r.aryList.Add(flag);
            if (t.TableName == "sys_user_pigFarm") { r.aryList.Add(S(row, "updateBy")); r.aryList.Add(S(row, "updateTime")); }
            return r;
        }
        var ids = first is string ? new List<string> { (string)first }
                : first is IDictionary ? new List<string> { Convert.ToString(((IDictionary)first)["id"]) }
                : (first as IEnumerable)?.OfType<string>().ToList() ?? new List<string>();
        // A view's rows are deleted from the table that holds them.
        var tables = new[] { t }.Concat(Views(t.TableName).Select(v => Table(S(v, "from")))).ToList();
        DataTable removed = t.Clone();
        foreach (string id in ids)
        {
            DataTable from = tables.FirstOrDefault(x => Find(x, id) != null);
            if (from == null) continue;
            DataRow row = Find(from, id);
            Need(removed, from.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray());
            removed.ImportRow(row);
            Log(session, "删除", from, new[] { row });
            from.Rows.Remove(row);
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
        var views = Views(t.TableName + "." + q.methodName);
        if (views.Count > 0)
        {
            // A look-up by ear code (views of table.method): [farmCode, earCode] may come as plain texts.
            if (!q.aryList.OfType<IDictionary>().Any()) { f["farmCode"] = Item(q, 0) ?? ""; f["earCode"] = Item(q, 1) ?? ""; }
            // A sow's or boar's 调入耳号 (checkEarCodeIn, checkEarCodeForSingleDR) that one of the target farm already has is refused; else its pens are listed.
            if ((q.methodName == "checkEarCodeIn" || q.methodName == "checkEarCodeForSingleDR") && Rows(Table(q.methodName == "checkEarCodeIn" ? "t_sowPig" : "t_boarPig")).Any(x => Same(x, "farmCode", Get(f, "farmCode")) && S(x, "earCode") == Get(f, "earCode") && IsOn(S(x, "mark"))))
                return Fail(r, "耳号 " + Get(f, "earCode") + " 在调入猪场已存在！");
            View(q, r, views, f);
            if (((DataTable)r.aryList[0]).Rows.Count == 0 && views.Any(v => Table(S(v, "from")).Columns.Contains("earCode")))
            {
                // Not found: the single-cell checks read a text item, the others msgRlt.
                string message = "耳号 " + Get(f, "earCode") + " 不存在！";
                if (q.methodName.StartsWith("checkEarCodeForSingle")) r.aryList[0] = message; else Fail(r, message);
            }
        }
        else if (q.aryList.Contains("batch"))
        {
            r.aryList.Add(Conflicts(t, q.aryList.OfType<IDictionary>().FirstOrDefault()));
            r.aryList.Add("batch");
        }
        else
        {
            // Rows holding every given value; "id" names the row being edited, which is no repeat of itself.
            var keys = f.Keys.Where(k => k != "id" && t.Columns.Contains(k)).ToList();
            string id = Get(f, "id") ?? "";
            int count = keys.Count == 0 ? 0 : Rows(t).Count(x => keys.All(k => S(x, k) == f[k]) && (id == "" || S(x, "id") != id));
            r.aryList.Add(count);
            // Pages that ask for no message (msgRltDisplay=false) show the text of a repeat themselves.
            if (count > 0 && !q.msgRltDisplay) r.msgRlt = string.Join(" ", keys.Where(k => k != "farmCode").Select(k => f[k])) + " 已存在！";
        }
        return r;
    }

    // The "batch" check: dicRoute["farmCode"] and, per entered row, List<int[]> cells -> {field: value}.
    // Gives the cells of the entered rows whose values (and BatchAlso columns of the sent row) a stored row of the farm already has.
    List<int[]> Conflicts(DataTable t, IDictionary route, DataTable sent = null)
    {
        var cells = new List<int[]>();
        string farm = route != null && route.Contains("farmCode") ? Convert.ToString(route["farmCode"]) : null;
        foreach (DictionaryEntry e in route ?? new Hashtable())
        {
            var fields = e.Value as IDictionary;
            if (!(e.Key is List<int[]>) || fields == null || fields.Count == 0) continue;
            var pairs = fields.Keys.Cast<object>().ToDictionary(k => k.ToString(), k => Day(Convert.ToString(fields[k])));
            if (pairs.Values.All(v => v == "") || !pairs.Keys.All(t.Columns.Contains)) continue;
            foreach (string c in BatchAlso.Where(x => x.StartsWith(t.TableName + ".")).Select(x => x.Substring(t.TableName.Length + 1)))
                if (sent != null && sent.Columns.Contains(c)) pairs[c] = Day(S(sent.Rows[((List<int[]>)e.Key)[0][0]], c));
            if (Rows(t).Any(x => (farm == null || Same(x, "farmCode", farm)) && pairs.All(p => S(x, p.Key) == p.Value))) cells.AddRange((List<int[]>)e.Key);
        }
        return cells;
    }

    // checkBatch / checkEarCode: an entered row whose ear code and the dates it gives (a stored row may have more,
    // filled by _defaults) a stored row already has.
    string EarCodeConflict(DataTable t, DataTable sent)
    {
        if (sent == null || !sent.Columns.Contains("earCode") || !t.Columns.Contains("earCode")) return null;
        foreach (DataRow src in sent.Rows)
        {
            var dates = sent.Columns.Cast<DataColumn>().Select(c => c.ColumnName).Where(n => n.EndsWith("Date") && t.Columns.Contains(n) && S(src, n) != "").ToList();
            if (dates.Count > 0 && S(src, "earCode") != "" && Rows(t).Any(x => S(x, "earCode") == S(src, "earCode")
                && Same(x, "farmCode", S(src, "farmCode")) && dates.All(d => S(x, d) == Day(S(src, d)))))
                return "耳号 " + S(src, "earCode") + " 的记录已存在！";
        }
        return null;
    }

    // Record tables (t_*) and logs (*Log) are read in pages of 20; trees, lists and reports whole.
    static bool Paged(DataTable t) => t.TableName.StartsWith("t_") || t.TableName.EndsWith("Log");

    // Sorts (by the given column, else createTime newest first), counts and pages the rows into the reply.
    // Rows without either keep their order (reports ship theirs sorted).
    void Page(ClassMsg r, DataTable t, List<DataRow> rows, string field, string direction, int pageIndex, bool paged)
    {
        string key = !string.IsNullOrEmpty(field) && t.Columns.Contains(field) ? field : t.Columns.Contains("createTime") ? "createTime" : null;
        bool desc = key != field || direction != "asc";
        var numbered = rows.Select((x, i) => new { x, i, v = key == null ? "" : S(x, key) });
        var sorted = key == null ? numbered : desc ? numbered.OrderByDescending(a => a.v, TextOrNumber.Instance).ThenByDescending(a => a.i)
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
        t = Need(new DataTable(name), ModelColumns(name));
        data.Tables.Add(t);
        return t;
    }

    static string[] ModelColumns(string name)
    {
        Type model = typeof(ClassMsg).Assembly.GetTypes().FirstOrDefault(x => x.Name == "M_" + name && x.IsClass);
        return model == null ? new string[0]
             : model.GetProperties().Where(p => p.PropertyType == typeof(string) && !UiOnly.Contains(p.Name)).Select(p => p.Name).ToArray();
    }

    // A new row of a log table (sys_LoginLog, sys_operateLog, sys_exceptionLog): field, value, field, value…
    void AddRow(string table, params string[] cells)
    {
        DataTable t = Need(Table(table), "id", "createTime");
        for (int i = 0; i + 1 < cells.Length; i += 2) Need(t, cells[i]);
        DataRow row = t.NewRow();
        for (int i = 0; i + 1 < cells.Length; i += 2) row[cells[i]] = cells[i + 1] ?? "";
        row["id"] = Guid.NewGuid().ToString();
        row["createTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        t.Rows.Add(row);
    }

    // Every stored change is written to sys_operateLog (the admin log page and the home calendar read it).
    void Log(Session session, string type, DataTable t, ICollection<DataRow> rows)
    {
        if (rows.Count == 0 || t.TableName.EndsWith("Log")) return;
        AddRow("sys_operateLog", "operateType", type, "description", t.TableName + " " + rows.Count + " 条: " + string.Join(",", rows.Select(x => S(x, "id")).Take(5)),
               "farmCode", rows.Select(x => S(x, "farmCode")).FirstOrDefault() ?? "", "creator", S(session.User, "account"));
    }

    DataRow ById(string table, string id) => Find(Table(table), id);

    static DataTable Need(DataTable t, params string[] columns)
    {
        foreach (string c in columns)
            if (!t.Columns.Contains(c)) t.Columns.Add(c, typeof(string)); // no DefaultValue: a handler may retype a reply's column
        return t;
    }

    // A reply's copy of rows, with the _joins columns taken from other tables; _types columns are typed (those of scope
    // "cache" only in a farm cache; type "label": a text column that a same-named request field does not filter).
    DataTable Copy(DataTable t, IEnumerable<DataRow> rows = null, bool cache = false)
    {
        DataTable copy = t.Clone();
        var joins = Rows(Table("_joins")).Where(j => S(j, "table") == t.TableName && t.Columns.Contains(S(j, "key"))).ToList();
        Need(copy, joins.Select(j => S(j, "as")).ToArray());
        foreach (DataRow ty in Rows(Table("_types")).Where(x => (cache || S(x, "scope") != "cache") && S(x, "type") != "label" && S(x, "table") == t.TableName && copy.Columns.Contains(S(x, "column"))))
        {
            DataColumn c = copy.Columns[S(ty, "column")];
            c.DefaultValue = DBNull.Value;
            c.DataType = Type.GetType(S(ty, "type"));
        }
        foreach (DataRow row in (rows ?? Rows(t)).ToList())
        {
            DataRow n = copy.NewRow();
            foreach (DataColumn c in copy.Columns)
            {
                DataRow j = joins.FirstOrDefault(x => S(x, "as") == c.ColumnName);
                string v = j == null ? S(row, c.ColumnName)
                         : S(Rows(Table(S(j, "from"))).FirstOrDefault(x => S(x, S(j, "fromKey")) == S(row, S(j, "key"))), S(j, "fromColumn"));
                n[c] = c.DataType == typeof(string) ? v : v == "" ? (object)DBNull.Value : Convert.ChangeType(v, c.DataType, CultureInfo.InvariantCulture);
            }
            copy.Rows.Add(n);
        }
        copy.AcceptChanges();
        return copy;
    }

    DataTable ByFarm(DataTable t, string farm, bool cache = false) => Copy(t, Rows(t).Where(x => Same(x, "farmCode", farm)), cache);
    // Whole days from a date to another (empty: today); empty when the first is no date.
    static string Days(string from, string to)
    {
        DateTime a, b;
        if (!DateTime.TryParse(to, CultureInfo.InvariantCulture, DateTimeStyles.None, out b)) b = DateTime.Today;
        return DateTime.TryParse(from, CultureInfo.InvariantCulture, DateTimeStyles.None, out a) ? (b.Date - a.Date).Days.ToString() : "";
    }
    // A date as a grid's picker or a picker's text sends it (12/15/2026 12:00:00 AM, 12/15/2026, 2026/12/15) in the stored
    // form yyyy-MM-dd, with its time when not midnight; other text as it is.
    static readonly string[] SentDates = { "M/d/yyyy h:mm:ss tt", "M/d/yyyy", "yyyy/M/d H:mm:ss", "yyyy/M/d" };
    static string Day(string text)
    {
        DateTime d;
        return DateTime.TryParseExact(text, SentDates, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d.ToString(d.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss") : text;
    }
    static double Num(string text) { double v; return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? v : 0; }
    // "a=b;c=d" -> {a: b, c: d}
    static Dictionary<string, string> Pairs(string text) => text.Split(';').Where(x => x.Contains("=")).ToDictionary(x => x.Split('=')[0], x => x.Substring(x.IndexOf('=') + 1));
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

    // The request's dictionaries merged into one: field -> value. A farm's short name as farmCode (PageFamily) means the farm.
    // An item that a view only echoes filters nothing.
    Dictionary<string, string> Filters(ClassMsg q, List<DataRow> views = null)
    {
        var f = new Dictionary<string, string>();
        foreach (IDictionary d in q.aryList.OfType<IDictionary>().Where(d => views == null || !views.Any(v => S(v, "as") == "echo" && q.aryList.IndexOf(d) == int.Parse(S(v, "slot")))))
            foreach (DictionaryEntry e in d)
                if (e.Key is string) f[(string)e.Key] = Day(Convert.ToString(e.Value));
        for (int i = 0; i < q.aryList.Count; i++) if (q.aryList[i] is string) f["#" + i] = (string)q.aryList[i]; // "@#n" in a view's where
        DataRow farm = Get(f, "farmCode") != null && f["farmCode"] != "" ? Rows(Table("sys_pigFarm")).FirstOrDefault(x => S(x, "shortName") == f["farmCode"]) : null;
        if (farm != null) f["farmCode"] = FarmCode(farm);
        return f;
    }

    static ClassMsg Fail(ClassMsg r, string message)
    {
        r.aryList.Clear();
        r.msgRlt = message;
        return r;
    }
}
