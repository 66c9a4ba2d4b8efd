/*
 * Exercises the DBServer calls on the local SQLite files: login and password change, dictionaries,
 * remembered choices, records with attached files, and filtered, paged queries. The constructor
 * deletes the three database files and clears the static SealDataAccess.isInit flag, so every test
 * begins as a first run. The static helpers Hash, Note and File build the inputs, and
 * RemoteDatabaseTests reuses them against the remote database. All tests share the files in the
 * base directory and the static flag.
 */
using System;
using System.IO;
using System.Linq;
using Origin.Cryptography;
using SealManamer.DBServer;
using SqliteData;
using SqliteData.Model;
using Xunit;

namespace SealManamer.Tests
{
    /// <summary>
    /// The DBServer calls as the screens make them, on the local SQLite files (DBLinkType "0").
    /// Each test starts from a first run with no database files.
    /// </summary>
    public class DBServerTests
    {
        /// <summary>
        /// xUnit creates a new instance for each test, so this reset runs before every test;
        /// File.Delete does not throw when a file is absent.
        /// </summary>
        public DBServerTests()
        {
            // System.IO.File is written out because inside this class the name File resolves to
            // the static File method below.
            foreach (string name in new[] { "Seal", "File", "Other" })
                System.IO.File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".db"));
            SealDataAccess.isInit = false;
        }

        /// <summary>
        /// Hashes the text, then hashes that hash string; equal input gives an equal string, so
        /// Login can succeed only when the plain text matches.
        /// </summary>
        public static string Hash(string text)
        {
            SHA1HashProvider provider = new SHA1HashProvider();
            return provider.GetHashString(provider.GetHashString(text));
        }

        /// <summary>
        /// Each call gets a fresh NoteId from ObjectId.NewId, so records never collide; applier,
        /// approver, operator and count are fixed, leaving type, department, reason and sign time
        /// as the fields the query tests filter on.
        /// </summary>
        public static SealNoteModel Note(string type, string department, string reason, string signTime)
        {
            return new SealNoteModel()
            {
                NoteId = Origin.Threading.ObjectId.NewId().ToString(), SealType = type, SealDepartment = department,
                SignApplyer = "张三", SignApprover = "李四", SealOperator = "王五", SignNumber = 2, SignFileName = "",
                SignReason = reason, SignTime = signTime, CreateTime = DateTime.Now.ToString("s")
            };
        }

        public static SealFileModel File(SealNoteModel note, string name, string type, byte[] data)
        {
            // FileSize comes from the data length and FileSuffix from Path.GetExtension, so
            // "合同.pdf" gives ".pdf".
            SealFileModel file = new SealFileModel()
            {
                FileId = Origin.Threading.ObjectId.NewId().ToString(), NoteId = note.NoteId, FileName = name, FileSize = data.Length,
                FileSuffix = Path.GetExtension(name), FileType = type, CreateTime = DateTime.Now.ToString("s")
            };
            // The content carries the same FileId as the file row, and that id is what
            // GetSealFileDataModelByNoteId is later called with.
            file.SetFileContent(new SealFileDataModel() { FileId = file.FileId, FileData = data });
            return file;
        }

        [Fact]
        public void FirstRunCreatesTheDatabasesAndSetsIsInitOnce()
        {
            // With no database yet, the test expects GetLoginInfo to return null and, as a side
            // effect, set isInit and create Seal.db.
            Assert.Null(DBServer_Login.GetLoginInfo());
            Assert.True(SealDataAccess.isInit);
            Assert.True(System.IO.File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Seal.db")));
            // No user yet: the login fails, and LogHelper stays silent while isInit is true.
            Assert.False(DBServer_Login.Login(new SealUserModel() { UserName = "某某公司", UserPwd = Hash("123") }));

            // With the files now present, a second call is expected to leave a cleared flag false,
            // so the flag marks only the run that created the databases.
            SealDataAccess.isInit = false;
            Assert.Null(DBServer_Login.GetLoginInfo());
            Assert.False(SealDataAccess.isInit);
        }

        [Fact]
        public void RegistrationLoginAndPasswordChange()
        {
            // A wrong hash ("124") must fail while the registered one succeeds, and GetLoginInfo
            // returns the registered name and remark.
            Assert.True(DBServer_Login.Regist(new SealUserModel() { UserName = "某某公司", UserPwd = Hash("123"), UserRemark = "0" }));
            SealUserModel user = DBServer_Login.GetLoginInfo();
            Assert.Equal("某某公司", user.UserName);
            Assert.Equal("0", user.UserRemark);
            Assert.True(DBServer_Login.Login(new SealUserModel() { UserName = "某某公司", UserPwd = Hash("123") }));
            Assert.False(DBServer_Login.Login(new SealUserModel() { UserName = "某某公司", UserPwd = Hash("124") }));

            // Update replaces both the password hash and the remark, so the old password "123" no
            // longer logs in.
            Assert.True(DBServer_Login.Update(new SealUserModel() { UserName = "某某公司", UserPwd = Hash("456"), UserRemark = "1" }));
            Assert.False(DBServer_Login.Login(new SealUserModel() { UserName = "某某公司", UserPwd = Hash("123") }));
            Assert.True(DBServer_Login.Login(new SealUserModel() { UserName = "某某公司", UserPwd = Hash("456") }));
            Assert.Equal("1", DBServer_Login.GetLoginInfo().UserRemark);
        }

        [Fact]
        public void DictionariesKeepTheirValuesAndPersonsByType()
        {
            // Persons are stored under a type key; key "2" receives two names, and the results are
            // sorted before comparing so the test does not depend on the returned order.
            DBServer_Dictionary.AddSealType("公章");
            DBServer_Dictionary.AddSealType("合同章");
            DBServer_Dictionary.AddDepartment("财务部");
            DBServer_Dictionary.AddSealPerson("1", "张三");
            DBServer_Dictionary.AddSealPerson("2", "李四");
            DBServer_Dictionary.AddSealPerson("2", "赵六");
            DBServer_Dictionary.AddSealPerson("3", "王五");

            Assert.Equal(new[] { "公章", "合同章" }, DBServer_Dictionary.GetSealType().OrderBy(s => s));
            Assert.Equal(new[] { "财务部" }, DBServer_Dictionary.GetDepartment());
            Assert.Equal(new[] { "张三" }, DBServer_Dictionary.GetSealPerson("1"));
            Assert.Equal(new[] { "李四", "赵六" }, DBServer_Dictionary.GetSealPerson("2").OrderBy(s => s));
            Assert.Equal(new[] { "王五" }, DBServer_Dictionary.GetSealPerson("3"));
        }

        [Fact]
        public void RememberedChoicesKeepTheLastValuePerKey()
        {
            // Key "1" is inserted twice; two entries remain, with "合同章", so a repeated key
            // replaces the value instead of adding a row.
            DBServer_Note.InsertCodeTempModel(new CodeTempModel() { CodeKey = "1", CodeValue = "公章" });
            DBServer_Note.InsertCodeTempModel(new CodeTempModel() { CodeKey = "2", CodeValue = "财务部" });
            DBServer_Note.InsertCodeTempModel(new CodeTempModel() { CodeKey = "1", CodeValue = "合同章" });

            var values = DBServer_Note.GetCodeTempModels().OrderBy(c => c.CodeKey).Select(c => c.CodeKey + "=" + c.CodeValue);
            Assert.Equal(new[] { "1=合同章", "2=财务部" }, values);
        }

        [Fact]
        public void RecordWithDocumentAndPhotoReadsBackInTheDetails()
        {
            SealNoteModel note = Note("公章", "财务部", "合同盖章", "2024-03-01T00:00:00");
            // The document includes the bytes 0 and 255; both files must read back byte for byte.
            byte[] doc = { 1, 2, 3, 0, 255 };
            // 70000 bytes, with the cast wrapping i modulo 256, so the content cycles 0 to 255.
            byte[] photo = Enumerable.Range(0, 70000).Select(i => (byte)i).ToArray();
            note.SetSealFiles(new[] { File(note, "合同.pdf", "1", doc), File(note, "20240301.png", "2", photo) });
            Assert.True(DBServer_Note.InsertNote(note));

            SealNoteModel read = DBServer_Query.GetSealNoteModelByNoteId(note.NoteId);
            Assert.Equal("财务部", read.SealDepartment);
            Assert.Equal("王五", read.SealOperator);
            Assert.Equal(2, read.SignNumber);
            Assert.Equal("2024-03-01T00:00:00", read.SignTime);

            // Ordering by FileType puts the type "1" document at index 0 and the type "2" photo at
            // index 1.
            SealFileModel[] files = DBServer_Query.GetSealFileModelByNoteId(note.NoteId).OrderBy(f => f.FileType).ToArray();
            Assert.Equal(new[] { "合同.pdf", "20240301.png" }, files.Select(f => f.FileName));
            Assert.Equal(".pdf", files[0].FileSuffix);
            Assert.Equal(doc, DBServer_Query.GetSealFileDataModelByNoteId(files[0].FileId).FileData);
            Assert.Equal(photo, DBServer_Query.GetSealFileDataModelByNoteId(files[1].FileId).FileData);
            // An unknown note id gives an empty collection, not null.
            Assert.Empty(DBServer_Query.GetSealFileModelByNoteId("none"));
        }

        [Fact]
        public void QueryFiltersDatesAndPages()
        {
            SealNoteModel n1 = Note("公章", "财务部", "合同盖章", "2024-03-01T00:00:00");
            SealNoteModel n2 = Note("公章", "财务部二", "合同", "2024-03-05T00:00:00");
            SealNoteModel n3 = Note("合同章", "财务部", "采购合同", "2024-03-31T00:00:00");
            SealNoteModel n4 = Note("公章", "财务部", "合同", "2024-04-01T00:00:00");
            SealNoteModel n5 = Note("公章", "财务部", "报销", "2024-03-02T00:00:00");
            foreach (SealNoteModel n in new[] { n1, n2, n3, n4, n5 })
                DBServer_Note.InsertNote(n);

            // As UCQuery sets it: empty names match all, the end date moved to 23:59:59.
            SealPagingModel spm = new SealPagingModel()
            {
                CurrentIndex = 1, PageSize = 10, SealType = "", SealDepartment = "财务部", SignApplyer = "", SignApprover = "李四",
                SealOperator = "", SignReason = "合同",
                SignTimeBeginDate = new DateTime(2024, 3, 1), SignTimeEndDate = DateTime.Parse("2024-03-31 23:59:59")
            };
            // Trace: n2 passes every filter except department "财务部二", so department must match
            // exactly, while reason "合同" matches "合同盖章" and "采购合同" as a substring; n4 falls after
            // the end date and n5 has reason "报销". The matches come back newest sign time first:
            // n3 (03-31), then n1 (03-01).
            Assert.Equal(new[] { n3.NoteId, n1.NoteId }, DBServer_Query.GetNoteList(spm).Select(n => n.NoteId));
            // SignTime is inserted as a string and read back in the list as a DateTime.
            Assert.Equal(new DateTime(2024, 3, 31), DBServer_Query.GetNoteList(spm)[0].SignTime);

            // With one row per page, page 2 holds the second match, n1; GetExportList ignores
            // paging and returns both matches; page 3 is past the end and empty.
            spm.PageSize = 1;
            spm.CurrentIndex = 2;
            Assert.Equal(new[] { n1.NoteId }, DBServer_Query.GetNoteList(spm).Select(n => n.NoteId));
            Assert.Equal(new[] { n3.NoteId, n1.NoteId }, DBServer_Query.GetExportList(spm).Select(n => n.NoteId));
            spm.CurrentIndex = 3;
            Assert.Empty(DBServer_Query.GetNoteList(spm));

            spm.SealType = "公章";
            // Adding type "公章" drops n3, whose type is "合同章".
            Assert.Equal(new[] { n1.NoteId }, DBServer_Query.GetExportList(spm).Select(n => n.NoteId));

            // Only SignReason is set; the other filters stay null and the dates default, yet all
            // five come back, newest first: n4 04-01, n3 03-31, n2 03-05, n5 03-02, n1 03-01.
            SealPagingModel all = new SealPagingModel() { CurrentIndex = 1, PageSize = 10, SignReason = "" };
            Assert.Equal(new[] { n4.NoteId, n3.NoteId, n2.NoteId, n5.NoteId, n1.NoteId }, DBServer_Query.GetNoteList(all).Select(n => n.NoteId));
        }
    }
}
