using System.IO;
using Xunit;

namespace midaVo.Tests
{
    // The farm login's remembered accounts, as LogimivaLia keeps them: a login with 记住密码 writes,
    // the login window reads, a password change updates, a login without it deletes.
    public class UserRecordTests
    {
        [Fact]
        public void RememberedPasswordIsWrittenReadUpdatedAndForgotten()
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, "<Users></Users>");
            var record = new UserRecord();

            record.WriteXML(file, "farm", "farm", "true");
            record.WriteXML(file, "farm", "farm2", "true");
            Assert.Single(record.ReadAllUser(file));
            Assert.Equal(new[] { "farm2", "true" }, record.ReadPwdFromUser(file, "farm"));

            record.UpdateXML(file, "farm", "new");
            Assert.Equal("new", record.ReadPwdFromUser(file, "farm")[0]);

            record.DeleteNode(file, "farm");
            Assert.Null(record.ReadPwdFromUser(file, "farm")[0]);
            File.Delete(file);
        }
    }
}
