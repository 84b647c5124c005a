/*
 * Reads a whole file as text in the named encoding; any failure, such as a missing file or an
 * unknown encoding, comes back as "NO" plus the exception message instead of being thrown.
 */
using System;
using System.IO;
using System.Text;

namespace SengGuipin
{
    /// <summary>
    /// 文件操作
    /// </summary>
    public class clsFileOperations
    {
        /// <summary>
        /// 读取文件内容，读不到时返回以 NO 开头的说明
        /// </summary>
        public static string writeFile(string strPath, string strEncoding)
        {
            try
            {
                return File.ReadAllText(strPath, Encoding.GetEncoding(strEncoding));
            }
            catch (Exception ex)
            {
                return "NO" + ex.Message;
            }
        }
    }
}
