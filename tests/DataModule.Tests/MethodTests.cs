/*
 * Checks DataModule's Method helpers by round trips. A ClassMsg holding tables and nested
 * dictionaries goes to bytes through GetBinaryFormatData and back through RetrieveObject. Models
 * become DataTables and come back as models. DateDiff is checked for whole seconds. Each test
 * builds its own inputs, so the tests share no state and can run in any order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using DataModule;
using DataModule.Model;
using Xunit;
using M = DataModule.Method.Method;

namespace DataModule.Tests
{
    public class MethodTests
    {
        [Fact]
        public void ClassMsgWithTableAndDictionaryRoundTrips()
        {
            var dt = new DataTable("t_yard");
            dt.Columns.Add("id");
            dt.Columns.Add("name");
            dt.Rows.Add("1", "A栋");
            var msg = new ClassMsg { cmd = msgCommand.SelectData, mtype = msgType.SendRequest, target = ServerClientParms.jnDataServer_Control_Client_PigFarmSet_C_t_yard, iTargetPageIndex = 3 };
            msg.tables.Add(dt);
            msg.aryList.Add(new Dictionary<string, string> { { "farmCode", "F01" } });
            var cells = new List<int[]> { new[] { 0, 1 } };
            // The key here is a List<int[]>, which compares by reference. After the round trip it
            // can only be found again by taking the deserialized key from batch.Keys, as the
            // assertions below do.
            msg.aryList.Add(new Dictionary<object, object> { { "farmCode", "1001" }, { cells, new Dictionary<string, string> { { "name", "配怀9" } } } });

            var back = (ClassMsg)M.RetrieveObject(M.GetBinaryFormatData(msg));

            Assert.Equal(msgCommand.SelectData, back.cmd);
            Assert.Equal(msg.target, back.target);
            Assert.Equal(3, back.iTargetPageIndex);
            Assert.Equal("A栋", back.tables[0].Rows[0]["name"]);
            Assert.Equal("F01", ((Dictionary<string, string>)back.aryList[0])["farmCode"]);
            var batch = (Dictionary<object, object>)back.aryList[1];
            Assert.Equal("1001", batch["farmCode"]);
            var backCells = Assert.IsType<List<int[]>>(new List<object>(batch.Keys)[1]);
            Assert.Equal(new[] { 0, 1 }, backCells[0]);
            Assert.Equal("配怀9", ((Dictionary<string, string>)batch[backCells])["name"]);

            // The table, the string dictionaries and the List<int[]> key pass the round trip
            // above. With a StringBuilder also in aryList, the same round trip is expected to
            // throw SerializationException.
            msg.aryList.Add(new System.Text.StringBuilder("F01"));
            Assert.Throws<System.Runtime.Serialization.SerializationException>(() => M.RetrieveObject(M.GetBinaryFormatData(msg)));
        }

        [Fact]
        public void PartOfAReplyDoesNotDeserializeUntilWhole()
        {
            var msg = new ClassMsg { cmd = msgCommand.InsertData, mtype = msgType.SendResult };
            msg.aryList.Add(new DataTable("t_yard"));
            byte[] whole = M.GetBinaryFormatData(msg);
            // The first half of the bytes stands for a reply that has not fully arrived. Only the
            // whole array may deserialize.
            byte[] part = new byte[whole.Length / 2];
            Array.Copy(whole, part, part.Length);

            Assert.ThrowsAny<Exception>(() => M.RetrieveObject(part));
            Assert.Equal(msgCommand.InsertData, ((ClassMsg)M.RetrieveObject(whole)).cmd);
        }

        [Fact]
        public void ModelToTableAndBackKeepsPropertiesAndReadsNullAsEmpty()
        {
            var dt = M.GetTableFromModel(new M_sys_button { id = "7", btnName = "新增" });
            Assert.Equal("7", dt.Rows[0]["id"]);
            // Clearing btnName to DBNull checks how an empty cell is read back, while id keeps its
            // value.
            dt.Rows[0]["btnName"] = DBNull.Value;

            var models = M.GetModelFromTableUsePropertyNotParentChild<M_sys_button>(dt);

            Assert.Single(models);
            Assert.Equal("7", models[0].id);
            Assert.Equal("", models[0].btnName);
        }

        [Fact]
        public void FieldModelsConvertByPublicFields()
        {
            // FieldModel declares its data as a public field, so the conversion is checked to map
            // fields as well. The list gives one row per item, in list order.
            var list = new List<FieldModel> { new FieldModel { code = "a" }, new FieldModel { code = "b" } };
            var dt = M.GetTableFromModel(list);
            Assert.Equal(new[] { "a", "b" }, new[] { dt.Rows[0]["code"], dt.Rows[1]["code"] });
            Assert.Equal("b", M.GetModelFromTable<FieldModel>(dt)[1].code);
        }

        [Fact]
        public void DateDiffIsWholeSecondsEitherWay()
        {
            var a = new DateTime(2020, 1, 1, 0, 0, 0);
            // 90.7 seconds gives "90": the fraction is dropped, not rounded. Swapping the
            // arguments gives the same text, so the difference carries no sign.
            Assert.Equal("90", M.DateDiff(a, a.AddSeconds(90.7)));
            Assert.Equal("90", M.DateDiff(a.AddSeconds(90.7), a));
        }

        public class FieldModel : GenericClass
        {
            public string code;
        }
    }
}
