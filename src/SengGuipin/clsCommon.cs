/*
 * Static helpers: an uppercase hex MD5 digest, row counting and next-number generation that
 * concatenate SQL text and run it through clsSqlConn.SQLReturnDataSet, string truncation, date
 * formatting, and the nested clsFenYe pager that renders page links as HTML. The SQL helpers keep
 * no state between calls. clsFenYe reads only its public fields, so all of them must be set before
 * ToString is called.
 */
using System;
using System.Data;
using System.Security.Cryptography;
using System.Text;

namespace SengGuipin
{
    /// <summary>
    /// 常用函数
    /// </summary>
    public class clsCommon
    {
        /// <summary>
        /// MD5加密（32位大写）
        /// </summary>
        public static string strMd5(string str)
        {
            using (MD5 md5 = MD5.Create())
            {
                // BitConverter yields pairs like "A1-0F-…", and dropping the dashes leaves 32
                // uppercase hex characters.
                return BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(str))).Replace("-", "");
            }
        }

        /// <summary>
        /// 记录数
        /// </summary>
        /// <param name="tableName">数据表名称</param>
        /// <param name="strWhere">条件</param>
        /// <param name="strField">统计字段，空为*</param>
        /// <param name="strTable">表名</param>
        public static int CountTable(string tableName, string strWhere, string strField, string strTable)
        {
            // Empty means count(*). tableName only names the returned DataTable, while strTable
            // goes into the from clause.
            if (strField == "") { strField = "*"; }
            DataTable dtb = clsSqlConn.SQLReturnDataSet("select count(" + strField + ") from " + strTable + " " + strWhere, tableName).Tables[0];
            return Convert.ToInt32(dtb.Rows[0][0]);
        }

        /// <summary>
        /// 截取字符串
        /// </summary>
        public static string SubString(string str, int intLength)
        {
            return str.Length > intLength ? str.Substring(0, intLength) : str;
        }

        /// <summary>
        /// 当天日期 yyyy-MM-dd
        /// </summary>
        public static string strDate()
        {
            return strDate(DateTime.Now);
        }

        public static string strDate(DateTime dt)
        {
            return dt.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// 自动编号：以 strHead 开头、总长 intLength 的下一个编号
        /// </summary>
        /// <param name="strTable">表名</param>
        /// <param name="strField">编号字段</param>
        /// <param name="strHead">编号前缀</param>
        /// <param name="intLength">编号长度</param>
        /// <param name="strWhere">条件</param>
        /// <param name="intStep">步长</param>
        public static string RtnAutoId(string strTable, string strField, string strHead, int intLength, string strWhere, int intStep)
        {
            string strSql = "select max(" + strField + ") from " + strTable + " where " + strField + " like '" + strHead + "%'";
            if (strWhere.Trim() != "") { strSql += " and (" + strWhere + ")"; }
            string strMax = clsSqlConn.SQLReturnDataSet(strSql, "AutoIdTn").Tables[0].Rows[0][0].ToString();
            // max() over no matching rows gives DBNull, whose text is empty, so numbering starts
            // at 0. Otherwise the prefix is cut off, so head "SP" and max "SP0041" give 41.
            long intNo = strMax == "" ? 0 : Convert.ToInt64(strMax.Substring(strHead.Length));
            // With intLength 6 and step 1 that becomes "SP" + "0042". A number wider than the
            // padding is kept whole, so the id can grow past intLength.
            return strHead + (intNo + intStep).ToString().PadLeft(intLength - strHead.Length, '0');
        }

        /// <summary>
        /// 分页类
        /// </summary>
        public class clsFenYe
        {
            /// <summary>记录总数</summary>
            public int Count;
            /// <summary>页码参数名</summary>
            public string CsName;
            /// <summary>页面文件名</summary>
            public string FileName;
            /// <summary>当前页</summary>
            public int intNow;
            /// <summary>每页条数</summary>
            public int PageCount;
            /// <summary>附加参数</summary>
            public string strList;
            /// <summary>后缀</summary>
            public string Suffix;
            /// <summary>样式类型</summary>
            public int Type;

            private string Link(int intPage, string strText)
            {
                // strList and Suffix follow the page number directly, so extra parameters in
                // strList need their own leading &.
                return "<a href=\"" + FileName + "?" + CsName + "=" + intPage + strList + Suffix + "\">" + strText + "</a> ";
            }

            public override string ToString()
            {
                // Ceiling division: 45 records at 10 per page gives 54/10 = 5 pages, and 0 records
                // gives 0 pages.
                int intPages = (Count + PageCount - 1) / PageCount;
                StringBuilder sb = new StringBuilder("<div class=\"fy\">共" + Count + "条 " + intNow + "/" + intPages + "页 ");
                // First/previous links appear only after page 1 and next/last only before the
                // final page; every page number is linked except the current one, which is shown
                // in bold.
                if (intNow > 1) { sb.Append(Link(1, "首页") + Link(intNow - 1, "上一页")); }
                for (int i = 1; i <= intPages; i++)
                {
                    sb.Append(i == intNow ? "<b>" + i + "</b> " : Link(i, i.ToString()));
                }
                if (intNow < intPages) { sb.Append(Link(intNow + 1, "下一页") + Link(intPages, "尾页")); }
                return sb.Append("</div>").ToString();
            }
        }
    }
}
