/*
 * Builds feedback messages for a page in two ways: as an HTML block of class mttdialog holding the
 * HTML-encoded message plus optional link markup, or as a script alert written straight into the
 * response of the page stored for the current request. The page property must be set during the
 * request before Show is called.
 */
using System.Web;
using System.Web.UI;

namespace SengGuipin
{
    /// <summary>
    /// 对话框
    /// </summary>
    public class clsJavaScript
    {
        /// <summary>
        /// 当前页面，存于本次请求
        /// </summary>
        public static Page page
        {
            // Kept in HttpContext.Items rather than a static field, so each request sees only its
            // own page; it reads as null if nothing was set during this request.
            get { return (Page)HttpContext.Current.Items["clsJavaScript.page"]; }
            set { HttpContext.Current.Items["clsJavaScript.page"] = value; }
        }

        /// <summary>
        /// HTML对话框
        /// </summary>
        public static string htmlShow(string strMsg)
        {
            return htmlShow(strMsg, "");
        }

        private static string htmlShow(string strMsg, string strLink)
        {
            return "<div class=\"mttdialog\"><p>" + HttpUtility.HtmlEncode(strMsg) + "</p>" + strLink + "</div>";
        }

        /// <summary>
        /// HTML对话框，带返回上一页
        /// </summary>
        public static string HtmlShowGoHistory(string strMsg)
        {
            return htmlShow(strMsg, "<a href=\"javascript:history.go(-1)\">返回</a>");
        }

        /// <summary>
        /// HTML对话框，然后转到 strUrl
        /// </summary>
        public static string HtmlShowAndRedirect(string strMsg, string strUrl)
        {
            return htmlShow(strMsg, "<a href=\"" + strUrl + "\">确定</a><script>setTimeout(function(){location.href='" + strUrl + "';},3000);</script>");
        }

        /// <summary>
        /// js对话框
        /// </summary>
        public static void Show(string strMsg)
        {
            page.Response.Write("<script>alert('" + HttpUtility.JavaScriptStringEncode(strMsg) + "');</script>");
        }
    }
}
