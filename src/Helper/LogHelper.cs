/*
 * Holds two temporary folder paths under the application base directory and shows exceptions to
 * the user in an error dialog.
 */
using System;
using SqliteData;
using System.Windows;

namespace SealManamer.Helper
{
    public class LogHelper
    {
        public static string tmpPath = AppDomain.CurrentDomain.BaseDirectory + "/Tmp";
        public static string tmpSpacePath = AppDomain.CurrentDomain.BaseDirectory + "/TmpSpace";

        public static void Log(string msg)
        {     
                    
        }

        public static void Log(Exception en)
        {
            // The dialog appears only while SealDataAccess.isInit is false; otherwise the
            // exception is dropped.
            if (!SealDataAccess.isInit)
            {
                System.Windows.Forms.MessageBox.Show(en.Message, "出错啦", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
    }
}
