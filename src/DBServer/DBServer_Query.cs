/*
 * Read-only lookups for the record views: a paged note list, the export list, one note by id, the
 * file entries of a note, and the stored bytes of one file. Each call creates its own
 * SealDataAccess and passes the result through unchanged. On any exception it logs and returns
 * null, so a null result can mean either no data or a failure.
 */
using SealManamer.Helper;
using SqliteData;
using SqliteData.Model;
using System;

namespace SealManamer.DBServer
{
    public class DBServer_Query
    {
        /// <summary>
        /// 获取Notelist
        /// </summary>
        /// <param name="model"></param>
        public static SealNotePagingDataModel[] GetNoteList(SealPagingModel model)
        {
            try
            {
                SealDataAccess dataAccess = new SealDataAccess();
                // The same SealPagingModel drives both this paged query and the export query
                // below; which of its fields each one honours is decided in SealDataAccess.
                return dataAccess.SealNotePaging(model);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }
        public static SealNotePagingDataModel[] GetExportList(SealPagingModel model)
        {
            try
            {
                SealDataAccess dataAccess = new SealDataAccess();
                return dataAccess.GetSealRecords(model);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }
        public static SealNoteModel GetSealNoteModelByNoteId(string noteid)
        {
            try
            {
                SealDataAccess dataAccess = new SealDataAccess();
                return dataAccess.GetSealNote(noteid);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }
        public static SealFileModel[] GetSealFileModelByNoteId(string noteid)
        {
            try
            {
                SealDataAccess dataAccess = new SealDataAccess();
                return dataAccess.GetSealFile(noteid);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }

        /// <summary>
        /// The argument is a file id, which DeatilInfo supplies from SealFileDoc.FileId; the result
        /// carries the raw bytes in FileData.
        /// </summary>
        public static SealFileDataModel GetSealFileDataModelByNoteId(string fid)
        {
            try
            {
                SealDataAccess dataAccess = new SealDataAccess();
                return dataAccess.GetFile(fid);
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }

    }
}
