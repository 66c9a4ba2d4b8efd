/*
 * Works on the single stored user record: reading it, checking a password against it, and writing
 * it back through AddUser. Failures are logged and reported as null or false.
 */
using SealManamer.Helper;
using SqliteData;
using SqliteData.Model;
using System;

namespace SealManamer.DBServer
{
    public class DBServer_Login
    {
        /// <summary>
        /// 获取Login数据
        /// </summary>
        /// <returns></returns>
        public static SealUserModel GetLoginInfo()
        {
            try
            {
                SealDataAccess dataAccess = new SealDataAccess();
                return dataAccess.GetUser();
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return null;
            }
        }

        public static bool Login(SealUserModel um)
        {
            try
            {
                SealDataAccess dataAccess = new SealDataAccess();

                SealUserModel info = dataAccess.GetUser();
                // Only the password is compared, by exact string equality; if GetUser returns
                // null, the dereference throws and the catch yields false.
                return info.UserPwd == um.UserPwd;
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return false;
            }
        }

        public static bool Update(SealUserModel user)
        {
            try
            {
                SealDataAccess dataAccess = new SealDataAccess();
                // Reports true whenever AddUser returns without throwing; nothing here inspects
                // what it changed.
                dataAccess.AddUser(user);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Log(ex);
                return false;
            }
        }

        public static bool Regist(SealUserModel u)
        {
            try
            {
                SealDataAccess dataAccess = new SealDataAccess();
                // The same call as Update, so at this level registering and updating do not
                // differ.
                dataAccess.AddUser(u);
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
