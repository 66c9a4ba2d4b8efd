/*
 * Runs the DBServer calls of DBServerTests against a MySQL-protocol server with DBLinkType "1",
 * reusing that class's Hash, Note and File helpers. The constructor drops the Seal, File and Other
 * databases through MySqlConnector, saves the connection settings into the executable's config
 * file and clears SealDataAccess.isInit. Dispose saves link type "0" with empty connection fields,
 * so later runs use the local files again. The config file and the static flag are shared with
 * DBServerTests.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Reflection;
using MySqlConnector;
using Origin.Cryptography;
using SealManamer.DBServer;
using SqliteData;
using SqliteData.Model;
using Xunit;

namespace SealManamer.Tests
{
    /// <summary>
    /// DBLinkType "1": the MariaDB that .ci/run starts on 127.0.0.1, user seal, password seal.
    /// The settings are written as the login windows write them, and set back afterwards.
    /// </summary>
    public class RemoteDatabaseTests : IDisposable
    {
        public RemoteDatabaseTests()
        {
            // The connection string names no database, so it can drop all three; IF EXISTS lets
            // this work on a server where they were never created.
            using (MySqlConnection conn = new MySqlConnection("Server=127.0.0.1;User ID=seal;Password=seal"))
            {
                conn.Open();
                new MySqlCommand("DROP DATABASE IF EXISTS `Seal`; DROP DATABASE IF EXISTS `File`; DROP DATABASE IF EXISTS `Other`", conn).ExecuteNonQuery();
            }
            // DBPwd receives the password encrypted with AESSymmetricProvider, not the plain text.
            Save("1", "127.0.0.1", "seal", new AESSymmetricProvider().Encrypt("seal"));
            SealDataAccess.isInit = false;
        }

        /// <summary>
        /// xUnit calls this after each test, whether it passed or failed.
        /// </summary>
        public void Dispose()
        {
            Save("0", "", "", "");
        }

        /// <summary>
        /// The indexer returns null for a missing key, so the config file must already hold all
        /// four keys or the assignment throws; RefreshSection makes the next read take the saved
        /// values.
        /// </summary>
        private static void Save(string linkType, string ip, string user, string pwd)
        {
            Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            config.AppSettings.Settings["DBLinkType"].Value = linkType;
            config.AppSettings.Settings["DBIP"].Value = ip;
            config.AppSettings.Settings["DBUser"].Value = user;
            config.AppSettings.Settings["DBPwd"].Value = pwd;
            config.Save();
            ConfigurationManager.RefreshSection("appSettings");
            // Mono keeps the file it read first, and its RefreshSection does nothing: drop that copy.
            object system = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static)?.GetValue(null);
            // GetField returns null when a runtime has no such field, and the null-conditional
            // operators then turn this step into nothing.
            system?.GetType().GetField("cfg", BindingFlags.NonPublic | BindingFlags.Instance)?.SetValue(system, null);
        }

        [Fact]
        public void RegistrationAndRecordOnTheRemoteDatabase()
        {
            // The first call on the emptied server is expected to return null and set isInit; the
            // flag is cleared again before the remaining calls.
            Assert.Null(DBServer_Login.GetLoginInfo());
            Assert.True(SealDataAccess.isInit);
            SealDataAccess.isInit = false;

            Assert.True(DBServer_Login.Regist(new SealUserModel() { UserName = "某某公司", UserPwd = DBServerTests.Hash("123"), UserRemark = "0" }));
            // No UserName is given here: the test expects the remote login to succeed on the
            // password hash alone and to fail on a different one.
            Assert.True(DBServer_Login.Login(new SealUserModel() { UserPwd = DBServerTests.Hash("123") }));
            Assert.False(DBServer_Login.Login(new SealUserModel() { UserPwd = DBServerTests.Hash("321") }));
            Assert.Equal("某某公司", DBServer_Login.GetLoginInfo().UserName);

            DBServer_Dictionary.AddSealPerson("2", "李四");
            Assert.Equal(new[] { "李四" }, DBServer_Dictionary.GetSealPerson("2"));
            DBServer_Note.InsertCodeTempModel(new CodeTempModel() { CodeKey = "1", CodeValue = "公章" });
            DBServer_Note.InsertCodeTempModel(new CodeTempModel() { CodeKey = "1", CodeValue = "合同章" });
            // Single requires exactly one row after two inserts under key "1", and it must hold
            // the later value.
            Assert.Equal("合同章", DBServer_Note.GetCodeTempModels().Single().CodeValue);

            SealNoteModel note = DBServerTests.Note("公章", "财务部", "合同盖章", "2024-03-01T00:00:00");
            // The same 70000-byte photo as in the local test must read back unchanged from the
            // remote database.
            byte[] photo = Enumerable.Range(0, 70000).Select(i => (byte)i).ToArray();
            note.SetSealFiles(new[] { DBServerTests.File(note, "20240301.png", "2", photo) });
            Assert.True(DBServer_Note.InsertNote(note));
            Assert.Equal("合同盖章", DBServer_Query.GetSealNoteModelByNoteId(note.NoteId).SignReason);
            SealFileModel file = DBServer_Query.GetSealFileModelByNoteId(note.NoteId).Single();
            Assert.Equal(photo, DBServer_Query.GetSealFileDataModelByNoteId(file.FileId).FileData);

            // The date window is the single day 03-01, from midnight to 23:59:59, which holds the
            // note's sign time; page 2 of a ten-row page is therefore empty.
            SealPagingModel spm = new SealPagingModel()
            {
                CurrentIndex = 1, PageSize = 10, SealType = "公章", SealDepartment = "", SignApplyer = "", SignApprover = "", SealOperator = "",
                SignReason = "合同", SignTimeBeginDate = new DateTime(2024, 3, 1), SignTimeEndDate = DateTime.Parse("2024-03-01 23:59:59")
            };
            Assert.Equal(new[] { note.NoteId }, DBServer_Query.GetNoteList(spm).Select(n => n.NoteId));
            spm.CurrentIndex = 2;
            Assert.Empty(DBServer_Query.GetNoteList(spm));
        }
    }
}
