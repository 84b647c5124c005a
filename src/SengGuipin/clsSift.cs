/*
 * Template tag helpers that work on plain text: clsLable splits out each strStart…strEnd span, and
 * GetStrPublic and GetPublic build on its result. getAtt reads a quoted attribute by regex, and
 * siftHTML drops everything from < to >.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace SengGuipin
{
    /// <summary>
    /// 模板标签分析类
    /// </summary>
    public class clsSift
    {
        /// <summary>
        /// 取出所有 strStart…strEnd 标签（含首尾），最后一项为余下的内容
        /// </summary>
        public static string[] clsLable(string str, string strStart, string strEnd)
        {
            List<string> list = new List<string>();
            int intPos = 0;
            while (true)
            {
                int intStart = str.IndexOf(strStart, intPos, System.StringComparison.Ordinal);
                if (intStart < 0) { break; }
                int intEnd = str.IndexOf(strEnd, intStart + strStart.Length, System.StringComparison.Ordinal);
                if (intEnd < 0) { break; }
                // Searching resumes after this end marker, so spans never overlap.
                intPos = intEnd + strEnd.Length;
                list.Add(str.Substring(intStart, intPos - intStart));
            }
            // Text before and between spans is dropped, and the rest is always added: "x[a]y[b]z"
            // with [ and ] gives {"[a]","[b]","z"}. A start marker with no matching end stays in
            // that rest.
            list.Add(str.Substring(intPos));
            return list.ToArray();
        }

        /// <summary>
        /// 取标签属性值，没有返回空
        /// </summary>
        public static string getAtt(string str, string strAtt)
        {
            // The lookbehind keeps id from matching inside data-id. Only one of groups 2 and 3 is
            // filled, so joining them gives the value, or an empty string when there is no match.
            Match m = Regex.Match(str, @"(?<![\w-])" + Regex.Escape(strAtt) + @"\s*=\s*(""([^""]*)""|'([^']*)')", RegexOptions.IgnoreCase);
            return m.Groups[2].Value + m.Groups[3].Value;
        }

        /// <summary>
        /// 取第一个 strStart…strEnd（含首尾）
        /// </summary>
        public static string GetStrPublic(string str, string strStart, string strEnd)
        {
            string[] strArr = clsLable(str, strStart, strEnd);
            return strArr.Length > 1 ? strArr[0] : "";
        }

        /// <summary>
        /// 取每个标签的内容（开始标签的 &gt; 之后，结束标签之前）
        /// </summary>
        public static string[] GetPublic(string str, string strStart, string strEnd)
        {
            string[] strArr = clsLable(str, strStart, strEnd);
            string[] strR = new string[strArr.Length - 1];
            for (int i = 0; i < strR.Length; i++)
            {
                string strTemp = strArr[i].Substring(0, strArr[i].Length - strEnd.Length);
                // Cuts off the end marker, then everything up to and including the first >, which
                // is the rest of the opening tag.
                strR[i] = strTemp.Substring(strTemp.IndexOf('>') + 1);
            }
            return strR;
        }

        /// <summary>
        /// 去掉HTML标签
        /// </summary>
        public static string siftHTML(string str)
        {
            return Regex.Replace(str, "<[^>]*>", "");
        }
    }
}
