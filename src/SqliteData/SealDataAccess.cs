/*
 * Creates any missing database when it is constructed, then serves every read and write of seal
 * records, dictionaries, files, the single user and remembered choices. Each public method opens a
 * connection to one database through Open, runs parameterized SQL built by Command, and disposes
 * the connection before returning. The Seal database holds dictionaries, records and file
 * metadata, File holds file contents by FileId, and Other holds the user and CodeTemp rows. Times
 * are stored as text in the sortable "s" form, so FindNotes can filter and order them by string
 * comparison.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Common;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using MySqlConnector;
using Origin.Cryptography;
using SqliteData.Model;

namespace SqliteData
{
    /// <summary>
    /// 数据访问。DBLinkType "0": one SQLite file per DataBaseName in the program's folder; "1": one
    /// database per DataBaseName on the MySQL/MariaDB server at DBIP. The settings are read each time
    /// the class is made, and the same SQL serves both.
    /// </summary>
    public class SealDataAccess
    {
        /// <summary>
        /// True once the databases had to be created (first run). The login windows set it back
        /// after registration.
        /// </summary>
        public static bool isInit = false;

        /// <summary>
        /// The schema of each database, run as one script when that database is created; its keys
        /// are also the full list that the constructor checks. The column types are MySQL names,
        /// which SQLite accepts under its type-affinity rules.
        /// </summary>
        private static readonly Dictionary<DataBaseName, string> tables = new Dictionary<DataBaseName, string>()
        {
            { DataBaseName.Seal,
                "CREATE TABLE Seal (SealId VARCHAR(32) PRIMARY KEY, SealType VARCHAR(255));" +
                "CREATE TABLE Department (DepartmentName VARCHAR(255));" +
                "CREATE TABLE Person (PersonId VARCHAR(32) PRIMARY KEY, PersonName VARCHAR(255), PersonType VARCHAR(8));" +
                "CREATE TABLE SealNote (NoteId VARCHAR(32) PRIMARY KEY, SealType VARCHAR(255), SealDepartment VARCHAR(255), " +
                "SignApplyer VARCHAR(255), SignApprover VARCHAR(255), SealOperator VARCHAR(255), SignNumber INT, " +
                "SignFileName VARCHAR(255), SignReason TEXT, SignTime VARCHAR(19), CreateTime VARCHAR(19));" +
                "CREATE TABLE SealFile (FileId VARCHAR(32) PRIMARY KEY, NoteId VARCHAR(32), FileName VARCHAR(255), " +
                "FileSize INT, FileSuffix VARCHAR(32), FileType VARCHAR(8), CreateTime VARCHAR(19));" },
            { DataBaseName.File, "CREATE TABLE SealFileData (FileId VARCHAR(32) PRIMARY KEY, FileData LONGBLOB);" },
            { DataBaseName.Other,
                "CREATE TABLE SealUser (UserName VARCHAR(255), UserPwd VARCHAR(64), UserRemark VARCHAR(8));" +
                "CREATE TABLE CodeTemp (CodeKey VARCHAR(8) PRIMARY KEY, CodeValue VARCHAR(255));" }
        };

        /// <summary>
        /// This order fixes the reader indexes 0 to 8 in GetSealNote and FindNotes; GetSealNote
        /// reads SignFileName and CreateTime after them as 9 and 10.
        /// </summary>
        private const string NoteColumns = "NoteId, SealType, SealDepartment, SignApplyer, SignApprover, SealOperator, SignNumber, SignReason, SignTime";

        private readonly bool remote;
        /// <summary>
        /// A MySQL connection string that names no database, so Open can append one per call; it
        /// stays null in SQLite mode.
        /// </summary>
        private readonly string server;

        public SealDataAccess()
        {
            remote = ConfigurationManager.AppSettings["DBLinkType"].Equals("1");
            if (remote)
            {
                server = new MySqlConnectionStringBuilder()
                {
                    Server = ConfigurationManager.AppSettings["DBIP"],
                    UserID = ConfigurationManager.AppSettings["DBUser"],
                    Password = new AESSymmetricProvider().Decrypt(ConfigurationManager.AppSettings["DBPwd"]),
                    CharacterSet = "utf8mb4"
                }.ConnectionString;
            }
            // On MySQL this is every schema on the server, system ones included; only the names
            // that match a DataBaseName affect the loop.
            List<string> existing = Existing();
            foreach (DataBaseName name in tables.Keys)
            {
                if (!existing.Contains(name.ToString()))
                {
                    Create(name);
                    // A single missing database is enough to set the flag, even when the others
                    // already held data.
                    isInit = true;
                }
            }
        }

        #region 连接
        /// <summary>
        /// The names of the databases that are already there.
        /// </summary>
        private List<string> Existing()
        {
            // SQLite mode looks for the .db files instead of connecting, because opening a
            // SqliteConnection on a missing file creates an empty one.
            if (!remote)
                return tables.Keys.Where(n => File.Exists(SqlitePath(n))).Select(n => n.ToString()).ToList();
            using (MySqlConnection conn = new MySqlConnection(server))
            {
                // The connection names no database, since none may exist yet.
                conn.Open();
                return Query(conn, "SELECT SCHEMA_NAME FROM information_schema.SCHEMATA", r => r.GetString(0));
            }
        }

        private void Create(DataBaseName name)
        {
            // MySQL needs the schema to exist before Open can name it; in SQLite mode, Open itself
            // creates the file.
            if (remote)
            {
                using (MySqlConnection conn = new MySqlConnection(server))
                {
                    conn.Open();
                    // A database name cannot be a parameter, so the enum name goes into the text
                    // between backquotes.
                    Execute(conn, "CREATE DATABASE `" + name + "` CHARACTER SET utf8mb4");
                }
            }
            using (DbConnection conn = Open(name))
            {
                Execute(conn, tables[name]);
            }
        }

        private static string SqlitePath(DataBaseName name)
        {
            // The files sit in the program's base folder as Seal.db, File.db and Other.db.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name + ".db");
        }

        /// <summary>
        /// Returns an open connection that the caller must dispose; every call makes a new one.
        /// </summary>
        private DbConnection Open(DataBaseName name)
        {
            DbConnection conn;
            if (remote)
                conn = new MySqlConnection(server + ";Database=" + name);
            else
                conn = new SqliteConnection("Data Source=" + SqlitePath(name) + ";Pooling=False");
            conn.Open();
            return conn;
        }

        /// <summary>
        /// The values are the parameters @p0, @p1, ... in their order.
        /// </summary>
        private static DbCommand Command(DbConnection conn, string sql, object[] values)
        {
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                DbParameter p = cmd.CreateParameter();
                // Both SQLite and MySqlConnector accept the @ prefix, so one SQL text works in
                // both modes.
                p.ParameterName = "@p" + i;
                // A null becomes DBNull.Value so that it reaches the SQL as NULL; FindNotes relies
                // on this to leave a date bound open.
                p.Value = values[i] ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }
            return cmd;
        }

        private static void Execute(DbConnection conn, string sql, params object[] values)
        {
            using (DbCommand cmd = Command(conn, sql, values))
            {
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Every row is read into the list before the reader and command are disposed, so the
        /// result outlives the connection.
        /// </summary>
        private static List<T> Query<T>(DbConnection conn, string sql, Func<DbDataReader, T> read, params object[] values)
        {
            List<T> list = new List<T>();
            using (DbCommand cmd = Command(conn, sql, values))
            using (DbDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                    list.Add(read(reader));
            }
            return list;
        }

        private void Execute(DataBaseName name, string sql, params object[] values)
        {
            using (DbConnection conn = Open(name))
            {
                Execute(conn, sql, values);
            }
        }

        private List<T> Query<T>(DataBaseName name, string sql, Func<DbDataReader, T> read, params object[] values)
        {
            using (DbConnection conn = Open(name))
            {
                return Query(conn, sql, read, values);
            }
        }

        private static string Text(DbDataReader reader, int i)
        {
            // SQL NULL maps to null, because GetString alone throws on a NULL column.
            return reader.IsDBNull(i) ? null : reader.GetString(i);
        }
        #endregion

        #region 字典
        public SealModel[] GetSeal()
        {
            return Query(DataBaseName.Seal, "SELECT SealId, SealType FROM Seal",
                r => new SealModel() { SealId = Text(r, 0), SealType = Text(r, 1) }).ToArray();
        }

        public void AddSeal(SealModel model)
        {
            // SealId is the primary key, so adding the same id twice makes the insert fail.
            Execute(DataBaseName.Seal, "INSERT INTO Seal (SealId, SealType) VALUES (@p0, @p1)", model.SealId, model.SealType);
        }

        public SealDepartmentModel[] GetDepartment()
        {
            return Query(DataBaseName.Seal, "SELECT DepartmentName FROM Department",
                r => new SealDepartmentModel() { DepartmentName = Text(r, 0) }).ToArray();
        }

        public void AddDepartment(SealDepartmentModel model)
        {
            Execute(DataBaseName.Seal, "INSERT INTO Department (DepartmentName) VALUES (@p0)", model.DepartmentName);
        }

        public SealPersonModel[] GetPerson()
        {
            return Query(DataBaseName.Seal, "SELECT PersonId, PersonName, PersonType FROM Person",
                r => new SealPersonModel() { PersonId = Text(r, 0), PersonName = Text(r, 1), PersonType = Text(r, 2) }).ToArray();
        }

        public void AddPerson(SealPersonModel model)
        {
            // PersonId is the primary key, so a repeated id makes the insert fail.
            Execute(DataBaseName.Seal, "INSERT INTO Person (PersonId, PersonName, PersonType) VALUES (@p0, @p1, @p2)",
                model.PersonId, model.PersonName, model.PersonType);
        }
        #endregion

        #region 用户与记忆
        /// <summary>
        /// The one user, or null before registration.
        /// </summary>
        public SealUserModel GetUser()
        {
            return Query(DataBaseName.Other, "SELECT UserName, UserPwd, UserRemark FROM SealUser",
                r => new SealUserModel() { UserName = Text(r, 0), UserPwd = Text(r, 1), UserRemark = Text(r, 2) }).FirstOrDefault();
        }

        /// <summary>
        /// Replaces the one user.
        /// </summary>
        public void AddUser(SealUserModel model)
        {
            // Deleting first keeps the table at one row at most, holding the last user added.
            Execute(DataBaseName.Other, "DELETE FROM SealUser; INSERT INTO SealUser (UserName, UserPwd, UserRemark) VALUES (@p0, @p1, @p2)",
                model.UserName, model.UserPwd, model.UserRemark);
        }

        public CodeTempModel[] GetCodeTemp()
        {
            return Query(DataBaseName.Other, "SELECT CodeKey, CodeValue FROM CodeTemp",
                r => new CodeTempModel() { CodeKey = Text(r, 0), CodeValue = Text(r, 1) }).ToArray();
        }

        /// <summary>
        /// Keeps one value per key.
        /// </summary>
        public void AddCodeTemp(CodeTempModel model)
        {
            // REPLACE, which both MySQL and SQLite accept, deletes any row with the same CodeKey
            // and inserts the new one; saving key A with value 2 over A with 1 leaves only A, 2.
            Execute(DataBaseName.Other, "REPLACE INTO CodeTemp (CodeKey, CodeValue) VALUES (@p0, @p1)", model.CodeKey, model.CodeValue);
        }
        #endregion

        #region 记录
        /// <summary>
        /// Stores the record, its files and their contents.
        /// </summary>
        public void AddSealNote(SealNoteModel model)
        {
            // A record whose SetSealFiles was never called gets no file rows.
            SealFileModel[] files = model.SealFiles ?? new SealFileModel[0];
            // Record and file rows go to Seal on this connection and contents go to File on a
            // second; if the second part fails, the rows already written stay.
            using (DbConnection conn = Open(DataBaseName.Seal))
            {
                Execute(conn, "INSERT INTO SealNote (NoteId, SealType, SealDepartment, SignApplyer, SignApprover, SealOperator, SignNumber, " +
                    "SignFileName, SignReason, SignTime, CreateTime) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, @p10)",
                    model.NoteId, model.SealType, model.SealDepartment, model.SignApplyer, model.SignApprover, model.SealOperator,
                    model.SignNumber, model.SignFileName, model.SignReason, model.SignTime, model.CreateTime);
                foreach (SealFileModel f in files)
                {
                    // Each file's NoteId is stored as given, not taken from the record, so it must
                    // match for GetSealFile to find the file.
                    Execute(conn, "INSERT INTO SealFile (FileId, NoteId, FileName, FileSize, FileSuffix, FileType, CreateTime) " +
                        "VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)", f.FileId, f.NoteId, f.FileName, f.FileSize, f.FileSuffix, f.FileType, f.CreateTime);
                }
            }
            using (DbConnection conn = Open(DataBaseName.File))
            {
                // A file without FileContent gets only its metadata row, and GetFile returns null
                // for it; the bytes are stored under FileContent.FileId.
                foreach (SealFileModel f in files.Where(f => f.FileContent != null))
                {
                    Execute(conn, "INSERT INTO SealFileData (FileId, FileData) VALUES (@p0, @p1)", f.FileContent.FileId, f.FileContent.FileData);
                }
            }
        }

        public SealNoteModel GetSealNote(string noteId)
        {
            // Returns null when no record has the id; SealFiles is left unset and comes from
            // GetSealFile, and GetInt32 throws if SignNumber is NULL.
            return Query(DataBaseName.Seal, "SELECT " + NoteColumns + ", SignFileName, CreateTime FROM SealNote WHERE NoteId = @p0",
                r => new SealNoteModel()
                {
                    NoteId = Text(r, 0), SealType = Text(r, 1), SealDepartment = Text(r, 2), SignApplyer = Text(r, 3),
                    SignApprover = Text(r, 4), SealOperator = Text(r, 5), SignNumber = r.GetInt32(6), SignReason = Text(r, 7),
                    SignTime = Text(r, 8), SignFileName = Text(r, 9), CreateTime = Text(r, 10)
                }, noteId).FirstOrDefault();
        }

        /// <summary>
        /// The record's files, without their contents.
        /// </summary>
        public SealFileModel[] GetSealFile(string noteId)
        {
            return Query(DataBaseName.Seal, "SELECT FileId, NoteId, FileName, FileSize, FileSuffix, FileType, CreateTime FROM SealFile WHERE NoteId = @p0",
                r => new SealFileModel()
                {
                    FileId = Text(r, 0), NoteId = Text(r, 1), FileName = Text(r, 2), FileSize = r.GetInt32(3),
                    FileSuffix = Text(r, 4), FileType = Text(r, 5), CreateTime = Text(r, 6)
                }, noteId).ToArray();
        }

        public SealFileDataModel GetFile(string fileId)
        {
            return Query(DataBaseName.File, "SELECT FileId, FileData FROM SealFileData WHERE FileId = @p0",
                r => new SealFileDataModel() { FileId = Text(r, 0), FileData = (byte[])r.GetValue(1) }, fileId).FirstOrDefault();
        }
        #endregion

        #region 查询
        /// <summary>
        /// Page CurrentIndex (from 1) of PageSize rows, newest first.
        /// </summary>
        public SealNotePagingDataModel[] SealNotePaging(SealPagingModel model)
        {
            // CurrentIndex 3 with PageSize 20 gives LIMIT 20 OFFSET 40, which is rows 41 to 60;
            // the two page values follow the eight filters as @p8 and @p9.
            return FindNotes(model, " LIMIT @p8 OFFSET @p9", model.PageSize, (model.CurrentIndex - 1) * model.PageSize);
        }

        /// <summary>
        /// Every row that the query's filters match, newest first.
        /// </summary>
        public SealNotePagingDataModel[] GetSealRecords(SealPagingModel model)
        {
            return FindNotes(model, "");
        }

        /// <summary>
        /// One SQL text serves every mix of filters: an unused filter is bound as '' or NULL, which
        /// makes its WHERE term true for every row.
        /// </summary>
        private SealNotePagingDataModel[] FindNotes(SealPagingModel model, string page, params object[] pageValues)
        {
            // SealType "" makes (@p0 = '' OR SealType = @p0) true for each row, while "A" keeps
            // only rows of type A. A null SignReason binds "%%", which matches any reason, but a
            // row whose SignReason is NULL never matches LIKE.
            string sql = "SELECT " + NoteColumns + " FROM SealNote WHERE (@p0 = '' OR SealType = @p0) AND (@p1 = '' OR SealDepartment = @p1) " +
                "AND (@p2 = '' OR SignApplyer = @p2) AND (@p3 = '' OR SignApprover = @p3) AND (@p4 = '' OR SealOperator = @p4) " +
                "AND SignReason LIKE @p5 AND (@p6 IS NULL OR SignTime >= @p6) AND (@p7 IS NULL OR SignTime <= @p7) " +
                "ORDER BY SignTime DESC, CreateTime DESC" + page;
            // The order must match @p0 to @p7. ToString("s") gives the fixed-width form stored in
            // SignTime, so text comparison orders them as times; an end date at midnight therefore
            // leaves out records later that day.
            object[] values = new object[]
            {
                model.SealType ?? "", model.SealDepartment ?? "", model.SignApplyer ?? "", model.SignApprover ?? "", model.SealOperator ?? "",
                "%" + model.SignReason + "%",
                model.SignTimeBeginDate.HasValue ? model.SignTimeBeginDate.Value.ToString("s") : null,
                model.SignTimeEndDate.HasValue ? model.SignTimeEndDate.Value.ToString("s") : null
            }.Concat(pageValues).ToArray();
            return Query(DataBaseName.Seal, sql, r => new SealNotePagingDataModel()
            {
                NoteId = Text(r, 0), SealType = Text(r, 1), SealDepartment = Text(r, 2), SignApplyer = Text(r, 3),
                SignApprover = Text(r, 4), SealOperator = Text(r, 5), SignNumber = r.GetInt32(6), SignReason = Text(r, 7),
                SignTime = r.IsDBNull(8) ? DateTime.MinValue : DateTime.Parse(r.GetString(8))
            }, values).ToArray();
        }
        #endregion
    }
}
