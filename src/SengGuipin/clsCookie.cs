/*
 * Stores visitor values in the current ASP.NET session: AddCkeSession writes a string and the
 * CkeSession indexer reads it back, giving null when it is absent or not a string.
 */
using System.Web;

namespace SengGuipin
{
    /// <summary>
    /// 访客状态：存于会话，同一请求内写入后即可读出
    /// </summary>
    public class clsCookie
    {
        public class clsCkeSession
        {
            public string this[string strName]
            {
                get { return HttpContext.Current.Session[strName] as string; }
            }
        }

        public clsCkeSession CkeSession = new clsCkeSession();

        public void AddCkeSession(string strName, string strValue)
        {
            HttpContext.Current.Session[strName] = strValue;
        }
    }
}
