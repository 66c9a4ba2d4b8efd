/*
 * Writes seal usage notes, and reads and writes code template rows, through a new SealDataAccess
 * per call. Inserts report success as true and any logged exception as false; the template getter
 * returns null on failure.
 */
using SealManamer.Helper;
using SqliteData;
using SqliteData.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SealManamer.DBServer
{
    public class DBServer_Note
    {
        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="modelNote"></param>
        public static bool InsertNote(SealNoteModel modelNote )
        {
            try
            {
                SealDataAccess dataAccess = new SealDataAccess();
                dataAccess.AddSealNote(modelNote);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return false;
            }
        }


        public static List<CodeTempModel> GetCodeTempModels()
        {
            try
            {
                SealDataAccess dataAccess = new SealDataAccess();
                // ToList gives callers a List built from the array; a null array from GetCodeTemp
                // makes ToList throw, and the catch turns that into null.
                return dataAccess.GetCodeTemp().ToList();
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
           
        }

        public static bool InsertCodeTempModel(CodeTempModel model)
        {
            try
            {
                SealDataAccess dataAccess = new SealDataAccess();
                // True as long as AddCodeTemp does not throw.
                dataAccess.AddCodeTemp(model);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return false;
            }
           
        }
    }
}
