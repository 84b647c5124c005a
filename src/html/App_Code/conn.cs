/*
 * A base page that other pages inherit. It supplies member login and session checks, admin menu
 * permission checks, logging, database backup and restore, image upload, adding to the shopping
 * cart, and a text template engine. The constructor sets the shared JavaScript helper and the
 * connection string before any data call runs. tempSplit loads a template, inlines <include>
 * files, fills {/.../} variables through VarServer, and expands <mtt> data blocks through
 * TempCont, which reaches nested blocks through NextTemp. It then resolves m_indexof, system m_if
 * and m_count tags. litJs and JsType carry a message for the page to show, and litFy carries the
 * paging markup that tempSplit pastes over "mtt_fy".
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Configuration;
using SengGuipin;
using SengGuipin.image;
using image = SengGuipin.image;
using System.IO;
using System.Net.Mail;
using mttShopBL;

/// <summary>
/// conn 的摘要说明
/// </summary>
public class conn : System.Web.UI.Page
{
    /// <summary>
    /// Every member and cart value goes through this helper: CkeSession reads values and
    /// AddCkeSession writes them. The keys used here are the Ui* keys, BuyCar, ShopCartId and
    /// BuyProId.
    /// </summary>
    clsCookie cookie = new clsCookie();
    /// <summary>
    /// Filled only by a stype 2 &lt;mtt&gt; block that finds records. It stays empty otherwise, and
    /// then each "mtt_fy" marker becomes empty text.
    /// </summary>
    Literal litFy = new Literal();
    /// <summary>
    /// HTML表单控件
    /// </summary>
    protected static HtmlForm form = new HtmlForm();
    /// <summary>
    /// 字面文本控件
    /// </summary>
    protected Literal litJs = new Literal();
    /// <summary>
    /// js对话款类型
    /// 0为不显示
    /// 1为js对话框
    /// 2为html对话框
    /// </summary>
    protected int JsType = 1;

    /// <summary>
    /// 构造函数
    /// </summary>
    public conn()
    {
        // clsJavaScript is reached through its type name, so page is a static member. Each new
        // page instance overwrites it with itself.
        clsJavaScript.page = this;
        // The connection string comes from the appSettings key "ASPConn" and is stored statically
        // on every construction. The clsSqlConn calls in this class depend on it.
        clsSqlConn.SqlStr = WebConfigurationManager.AppSettings["ASPConn"];
    }

    /// <summary>
    /// Doubles each single quote so the value can sit inside a '...' SQL literal. For example,
    /// O'Neil becomes O''Neil. A null value is returned as null.
    /// </summary>
    private static string SqlText(string value)
    {
        return value == null ? null : value.Replace("'", "''");
    }

    /// <summary>
    /// Used for values placed unquoted into SQL. Input that parses as a long comes back as its
    /// canonical text, and anything else becomes "0". For example, "42" stays "42", while "12a", ""
    /// and null all give "0".
    /// </summary>
    private static string SqlNumber(string value)
    {
        long number;
        return long.TryParse(value, out number) ? number.ToString() : "0";
    }

    /// <summary>
    /// 图片类型
    /// </summary>
    /// <param name="hpf"></param>
    public bool ImgType(HttpPostedFile hpf)
    {
        // Passes the posted file straight to the image helper's type check and returns its answer.
        return image.UpLoadImg.ImgType(hpf);
    }

    /// <summary>
    /// Reads the compression size, switches on the watermark if the site enables it, then hands the
    /// file and the size to the image helper. Returns "" when the size query fails.
    /// </summary>
    public string updateImg(HttpPostedFile hpf, string strFileName)
    {
        string strCond = "proImgWidth,proImgHeight";
        // The first row of imgWidth holds width then height, which is why the two columns are read
        // by position below.
        DataTable dt = BLwebBase.getDtb("imgWidth", "", strCond);
        if (dt == null) { return ""; }
        string proImgWidth = "0"; // 图片压缩宽度
        string proImgHeight = "0"; //图片压缩高度
        // With no row, both sizes stay "0" and the helper receives {0, 0}.
        if (dt.Rows.Count > 0)
        {
            proImgWidth = dt.Rows[0][0].ToString(); // 图片压缩宽度
            proImgHeight = dt.Rows[0][1].ToString(); //图片压缩高度
        }

        // webBase reads Rows[0] itself, so a site settings row must exist before an upload can
        // work.
        DataTable dtb = webBase();
        if (dtb.Rows[0]["IsWate"].ToString() == "True")
        {
            // Both the watermark flag and the path are static. This method only ever sets them to
            // the on state.
            image.UpLoadImg.blWate = true;
            image.UpLoadImg.strWate = Server.MapPath("~/images/wate.png");
        }
        //开始上传
        return image.UpLoadImg.updateImg(hpf, strFileName,new int[] { Convert.ToInt32(proImgWidth),Convert.ToInt32(proImgHeight)});
    }

    /// <summary>
    /// Passes the file name and the posted file straight to the image helper.
    /// </summary>
    public string FileImg(string strFileName, HttpPostedFile hpf)
    {
        return image.UpLoadImg.FileImg(strFileName, hpf);
    }
    /// <summary>
    /// Overload without a file name. The image helper decides the name.
    /// </summary>
    public string FileImg(HttpPostedFile hpf)
    {
        return image.UpLoadImg.FileImg(hpf);
    }

    /// <summary>
    /// 会员登录
    /// </summary>
    /// <param name="Mail">邮箱或用户名</param>
    /// <param name="Upwd">密码</param>
    /// <returns></returns>
    public string TopLogin(string Mail, string Upwd)
    {
        // The same input is matched against both Mail and UserName, so either one logs in. The
        // join adds BaseMemo from BaseTable rows of type '02' whose BaseNo has no 'A', keyed on
        // the member's HeadFlag. buyCart later uses BaseMemo as a price multiplier.
        string strWhere = " as a left join (select * from BaseTable WHERE charIndex('A',BaseNo)<=0 and BaseType='02') as b on a.HeadFlag=b.BaseNo WHERE (a.Mail='" + SqlText(Mail) + "' or a.UserName='" + SqlText(Mail) + "') AND a.Upwd='" + SqlText(Upwd) + "'";
        // The order matters: columns 0 to 10 are copied into the session by position below.
        // Reordering this list shifts every session value.
        string strCond = "a.Uid,a.Mail,a.UserName,a.Mobile,a.Sex,a.Pic,a.Upwd,a.Isjifo,a.money,b.BaseMemo,a.Points,a.IsDet";//集分宝功能字段
        DataTable dtb = BLUserInfo.getDtb("UserLoginTn", strWhere, strCond);
        // Return codes are "0" when the query fails, "1" for no match or a locked account, and "2"
        // for success.
        if (dtb == null) { return "0"; };
        if (dtb.Rows.Count > 0)
        {
            // A locked account also returns "1", the same code as wrong credentials. Only the HTML
            // dialog placed in litJs with JsType 2 tells the two apart.
            if (dtb.Rows[0]["IsDet"].ToString() == "True")
            {
                litJs.Text += clsJavaScript.HtmlShowGoHistory("您的帐号已经被锁定，如有疑问请联系管理员！");
                JsType = 2;
                return "1";
            }
            else
            {
                // The stored password (UiUpwd) lets IsLogin check the account again on later
                // requests without asking the member.
                cookie.AddCkeSession("UiUid", dtb.Rows[0][0].ToString());
                cookie.AddCkeSession("UiUpwd", dtb.Rows[0][6].ToString());
                cookie.AddCkeSession("UiMail", dtb.Rows[0][1].ToString());
                cookie.AddCkeSession("UiUserName", dtb.Rows[0][2].ToString());
                cookie.AddCkeSession("UiMobile", dtb.Rows[0][3].ToString());
                cookie.AddCkeSession("UiSex", dtb.Rows[0][4].ToString());
                cookie.AddCkeSession("UiPic", dtb.Rows[0][5].ToString());
                cookie.AddCkeSession("UiIsJifo", dtb.Rows[0][7].ToString());
                cookie.AddCkeSession("UiMoney", dtb.Rows[0][8].ToString());
                cookie.AddCkeSession("UiBaseMemo", dtb.Rows[0][9].ToString());
                cookie.AddCkeSession("UiPoints", dtb.Rows[0][10].ToString());
                // The one-argument addLogs reads UiUid and UiUserName, so it must run after they
                // are stored above.
                addLogs(dtb.Rows[0][2].ToString() + " 在 " + DateTime.Now.ToString() + " 成功登录！");
                return "2";
            }
        }
        return "1";
    }

    /// <summary>
    /// 判断是否登录
    /// </summary>
    public bool IsLogin()
    {
        // A missing or empty UiUid returns false without a query. Otherwise the stored Uid and
        // password must still match a row, so changing the password ends older sessions.
        bool bl = false;
        string Uid = cookie.CkeSession["UiUid"];
        if (Uid != null && Uid != "")
        {
            string Upwd = cookie.CkeSession["UiUpwd"];
            string strWhere = " WHERE Uid=" + SqlNumber(Uid) + " AND Upwd='" + SqlText(Upwd) + "'";
            DataTable dtb = BLUserInfo.getDtb("IsLoginTn", strWhere, "Uid");
            if (dtb != null && dtb.Rows.Count > 0)
            {
                bl = true;
            }
        }
        return bl;
    }

    /// <summary>
    /// Returns false only when the site's IsJifo setting is true and this member's UiIsJifo is not
    /// "True". It returns true in every other case, including a null settings table.
    /// </summary>
    public bool IsMailJifo()
    {
        bool bl = true;
        DataTable dtb = webBase();
        if (dtb == null) { return true; }
        if (dtb.Rows.Count > 0)
        {
            if (cookie.CkeSession["UiIsJifo"] != "True")
            {
                // Convert.ToBoolean accepts "True" or "False" in any letter case. Any other text
                // throws.
                if (Convert.ToBoolean(dtb.Rows[0]["IsJifo"].ToString()))
                {
                    bl = false;
                }
            }
        }
        return bl;
    }

    /// <summary>
    /// 返回会员属性
    /// </summary>
    /// <param name="strUserId">会员ID</param>
    /// <param name="strUserField">属性字段</param>
    public string getUserField(string strUserId, string strUserField)
    {
        // strUserField is used as the select list, and only the first column of the first row is
        // returned. An unknown Uid or a failed query gives "".
        string strWhere = " WHERE Uid=" + SqlNumber(strUserId);
        DataTable dtb = BLUserInfo.getDtb("retUserFieldTn", strWhere, strUserField);
        string strR = "";
        if (dtb != null && dtb.Rows.Count > 0)
        {
            strR = dtb.Rows[0][0].ToString();
        }
        return strR;
    }

    /// <summary>
    /// 系统变量值
    /// </summary>
    public string VarValue(string strVarCode)
    {
        // Looks up one system variable by VarCode and returns "" when it is missing. A null result
        // from the query is not guarded here.
        string strWhere = " WHERE VarCode='" + SqlText(strVarCode) + "'";
        string strCond = "VarValue";
        DataTable dtb = BLSystem_Var.getDtb("returnsTn", strWhere, strCond);
        string strR = "";
        if (dtb.Rows.Count > 0)
        {
            strR = dtb.Rows[0][0].ToString();
        }
        return strR;
    }

    /// <summary>
    /// 检测页面权限
    /// </summary>
    /// <returns>true为存在</returns>
    public bool UserRight(string strPageUrl)
    {
        // LoginMemuRight is either "*", which grants every page, or a comma-wrapped list of menu
        // Uids such as ",3,8,".
        bool bl = false;
        string strMemuRight = Convert.ToString(Session["LoginMemuRight"]);
        if (strMemuRight == "*") { return true; }
        if (strMemuRight == null) { strMemuRight = ""; }
        // Fetches the row for this exact URL and also every top-level menu row, since those have
        // an empty MenuUrl.
        string strWhere = " WHERE MenuUrl='" + SqlText(strPageUrl) + "' OR MenuUrl=''";
        DataTable dtb = BLMenuInfo.getDtb("AdminRightTn", strWhere, "proId,MenuUrl,UId");
        if (dtb == null) { return bl; }
        for (int i = 0; i < dtb.Rows.Count; i++)
        {
            // Top-level menus are matched by the oneId query value against proId, not by URL.
            if (dtb.Rows[i]["MenuUrl"].ToString() == "") //1级菜单都为空的情况
            {
                //取值判断
                string[] strT = strPageUrl.ToLower().Replace("oneid=", "#").Split('#');
                // For example, "list.aspx?oneid=7&pn=2" becomes "list.aspx?#7&pn=2" and splits
                // into two parts. "7&pn=2" then cut at '&' gives "7", which must equal proId, and
                // ",<Uid>," must appear in the rights list.
                if (strT.Length > 1)
                {
                    if (strT[1].Split('&')[0] == dtb.Rows[i]["proId"].ToString()
                        && strMemuRight.IndexOf("," + dtb.Rows[i]["Uid"].ToString() + ",") > -1)
                    {
                        bl = true;
                    }
                }
            }
            else
            {
                // Only MenuUrl is lowercased here, so strPageUrl must already be lowercase to
                // match.
                if (dtb.Rows[i]["MenuUrl"].ToString().ToLower() == strPageUrl)
                {
                    // For example, rights ",3,8," and a row Uid of 8 give a search for ",8,",
                    // which is found. The commas stop 8 from matching 18.
                    if (strMemuRight.IndexOf("," + dtb.Rows[i]["Uid"].ToString() + ",") > -1)
                    {
                        bl = true;
                    }
                }
            }
        }
        // Every row is checked, and any single match leaves bl true.
        return bl;
    }

    /// <summary>
    /// 返回网站基础信息
    /// </summary>
    public DataTable webBase()
    {
        // Returns the single site settings row. Rows[0] is read without checking the count, so an
        // empty table throws.
        DataTable dtb = new DataTable();
        string strWhere = "";
        string strCond = "webTitle,IsQQ,webKey,webDescription,webBottom,webIcp,IsJifo,toMailFize,forgetPwdFize,IsMM,toMessageMail,FromEmailAddrdss,FromEMailUserName,FromEMailUserPsw,EMailServerAddress,MailServerPort,toMailFize,TempName,BuyNo,IsWate,webLogo,IsAss,webAnn";
        dtb = BLwebBase.getDtb("webNameTn", strWhere, strCond);
        // Blank mail settings get built-in defaults. The change is made only in this returned
        // in-memory table.
        if (dtb.Rows[0]["FromEmailAddrdss"].ToString() == "" || dtb.Rows[0]["FromEmailAddrdss"].ToString() == null)
        {
            dtb.Rows[0]["FromEmailAddrdss"] = "shopmailer@mail.example";
        }
        if (dtb.Rows[0]["FromEMailUserName"].ToString() == "" || dtb.Rows[0]["FromEMailUserName"].ToString() == null)
        {
            dtb.Rows[0]["FromEMailUserName"] = "shopmailer";
        }
        if (dtb.Rows[0]["FromEMailUserPsw"].ToString() == "" || dtb.Rows[0]["FromEMailUserPsw"].ToString() == null)
        {
            dtb.Rows[0]["FromEMailUserPsw"] = "YOUR_SMTP_PASSWORD";
        }
        if (dtb.Rows[0]["EMailServerAddress"].ToString() == "" || dtb.Rows[0]["EMailServerAddress"].ToString() == null)
        {
            dtb.Rows[0]["EMailServerAddress"] = "smtp.126.com";
        }
        if (dtb.Rows[0]["MailServerPort"].ToString() == "" || dtb.Rows[0]["MailServerPort"].ToString() == null)
        {
            dtb.Rows[0]["MailServerPort"] = "25";
        }

        return dtb;
    }

    /// <summary>
    /// 广告形式
    /// </summary>
    /// <param name="stradDim">广告维度</param>
    /// <returns></returns>
    public static string imgAd(string stradDim)
    {
        // Builds a link around an image for the first ad of this dimension, with "/" put in front
        // of imgUrl. Returns "" when there is no ad or the query fails.
        DataTable dtb = BLposter.getDtb("getAdDminTn", "WHERE AdDim='" + SqlText(stradDim) + "'", "imgUrl,LinkUrl");
        if (dtb == null) { return ""; }
        string strR = "";
        if (dtb.Rows.Count > 0)
        {
            strR = "<a href=\"" + dtb.Rows[0]["LinkUrl"].ToString() + "\" target=\"_blank\"><img src=\"/" + dtb.Rows[0]["imgUrl"].ToString() + "\" /></a>";

        }
        return strR;
    }

    /// <summary>
    /// Joins ten chunks, each formatted as "0000" from a value in [0, 10000). For example, 0.12344
    /// gives 1234.4, which becomes "1234". A value that rounds to 10000 gives a five-digit chunk,
    /// so the result is usually 40 characters long.
    /// </summary>
    public static string strRand()
    {
        string varTemp = "";
        Random random = new Random();
        for (int intTemp = 0; intTemp < 10; intTemp++)
        {
            varTemp = varTemp + (random.NextDouble() * 10000).ToString("0000");
        }
        return varTemp;
    }

    /// <summary>
    /// 随机数
    /// </summary>
    /// <param name="RandCount">位数</param>
    public static string strRand(int RandCount)
    {
        // Builds 10^n as text ("1" followed by n zeros) and a format of n zeros, where n is at
        // least 1. For example, with n = 6, 0.4321 × 1000000 gives "432100", and 0.0000123 ×
        // 1000000 gives "000012". At n ≥ 10, Convert.ToInt32 overflows and throws.
        string varTemp = "";
        Random random = new Random();
        if (RandCount < 1) { RandCount = 1; }
        string strR1 = "1";
        string strR2 = "";
        for (int i = 0; i < RandCount; i++)
        {
            strR1 += "0";
            strR2 += "0";
        }
        varTemp = (random.NextDouble() * Convert.ToInt32(strR1)).ToString(strR2);
        return varTemp;
    }

    /// <summary>
    /// 插入登录信息
    /// </summary>
    public void addLogs(string strLogsContent, int LogsType)
    {
        // The admin log uses the admin session keys LoginUid and LoginUserName, not the member
        // cookie. A missing LoginUserName makes ToString throw, so this needs a logged-in admin.
        Md_System_Log msl = new Md_System_Log();
        msl.LogContent = strLogsContent;
        // Strips "/admin/" from the request path, so the log shows only the page name under the
        // admin folder.
        msl.LogFileName = Request.Url.AbsolutePath.Replace("/admin/", "");
        msl.Logtype = LogsType; //1为登录日志;0为操作日志
        msl.UserId = Convert.ToInt32(Session["LoginUid"]);
        msl.UserName = Session["LoginUserName"].ToString();
        BLSystem_Log.Insert(msl);
    }
    /// <summary>
    /// 插入操作日志或消费日志
    /// </summary>
    public void addLogs(string strLogsContent)
    {
        // The member log takes the user from the cookie session. Convert.ToInt32 of a null UiUid
        // gives 0.
        Md_System_Log msl = new Md_System_Log();
        msl.LogContent = strLogsContent;
        msl.LogFileName = Request.Url.AbsolutePath;
        msl.Logtype = 0; //1为登录日志;0为操作日志
        msl.UserId = Convert.ToInt32(cookie.CkeSession["UiUid"]);
        msl.UserName = cookie.CkeSession["UiUserName"];
        BLSystem_Log.Insert(msl);
    }

    /// <summary>
    /// 数据备份
    /// </summary>
    /// <param name="dataBaseName">数据库名称</param>
    /// <param name="strPath">备份文件存放路径</param>
    public void BackUpData(string dataBaseName, string strPath)
    {
        // The file name is the current time as yyyyMMddHHmmss plus ".bak". It is appended directly
        // to strPath, so strPath must end with a path separator.
        string strDate = System.DateTime.Now.ToString("yyyyMMddHHmmss") + ".bak";
        StringBuilder sql = new StringBuilder();
        sql.Append("backup database " + dataBaseName + " ");
        sql.Append("to disk='" + SqlText(strPath + strDate) + "'");
        // Runs the whole BACKUP statement as one command that returns no rows.
        clsSqlConn.SQLNotReturn(sql.ToString());
    }

    /// <summary>
    /// 数据还原
    /// </summary>
    /// <param name="dataBaseName">数据库名称</param>
    /// <param name="File">需要还原的文件路径</param>
    public void RestoreData(string dataBaseName, string File)
    {
        StringBuilder sqlRestore = new StringBuilder();
        // Restores the named database from the given file in one command.
        sqlRestore.Append("restore database  " + dataBaseName + "  from disk='" + SqlText(File) + "'");
        clsSqlConn.SQLNotReturn(sqlRestore.ToString());
    }

    /// <summary>
    /// 分离模板文件
    /// </summary>
    /// <returns>返回页面模板</returns>
    public string tempSplit(string fileName)
    {
        // The steps run in a fixed order: includes, {/ /} variables, <mtt> blocks, m_indexof,
        // system m_if, m_count, then paging. Later steps see text produced by earlier ones.
        DataTable dtb = webBase();
        // Templates live under ~/templets/<TempName>/, and include paths are resolved against the
        // same folder.
        string saveFile = Server.MapPath("~/templets/") + dtb.Rows[0]["TempName"].ToString() + @"/";//静态页面路径
        // Despite its name, writeFile's result is used as the file's contents. A result starting
        // with "NO" is treated as a read failure. Content shorter than two characters makes
        // Substring throw.
        string strR = clsFileOperations.writeFile(saveFile + fileName, "utf-8");//读取根基模板
        if (strR.Substring(0, 2) == "NO")
        {
            litJs.Text = clsJavaScript.HtmlShowAndRedirect("参数错误！返回首页", "/");
            JsType = 2;
            return "参数错误！返回首页";
        }

        //分离include
        string[] includesArray = clsSift.clsLable(strR, "<include", "</include>");
        // Every loop over a clsLable result in this class stops at Length - 2, so the last entry
        // of each array is never processed.
        try
        {
            for (int j = 0; j <= includesArray.Length - 2; j++)
            {
                // The whole <include ...>...</include> text is replaced by the named file's
                // contents. Includes brought in by that file were not in the array found earlier,
                // so they stay unexpanded.
                string includeFile = clsSift.getAtt(includesArray[j], "file");
                string sFile = clsFileOperations.writeFile(saveFile + includeFile, "utf-8");
                strR = strR.Replace(includesArray[j], sFile);
            }
        }
        catch (Exception ex)
        {
            // On failure the message goes into litJs as an HTML dialog and also becomes the page
            // text that is returned.
            litJs.Text += clsJavaScript.htmlShow(ex.Message);
            JsType = 2;
            return ex.Message;
        }
        //替换系统变量
        string[] varArray = clsSift.clsLable(strR, "{/", "/}");
        // Variables use the form {/name/}. VarServer gives the replacement text for each one.
        try
        {
            for (int j = 0; j <= varArray.Length - 2; j++)
            {
                // For example, "{/webtitle/}" becomes "webtitle", which VarServer maps to the site
                // title.
                string varFile = varArray[j].Replace("{/", "").Replace("/}", "");
                string varValue = this.VarServer(varFile);
                strR = strR.Replace(varArray[j], varValue);
            }
        }
        catch (Exception ex)
        {
            litJs.Text += clsJavaScript.htmlShow(ex.Message);
            JsType = 2;
            return ex.Message;
        }
        //创建数据模板
        string[] TempArray = clsSift.clsLable(strR, "<mtt", "</mtt>");
        // Each top-level block runs with its own swhere (blZhu false). Its rendered rows replace
        // the whole block, tags included.
        for (int i = 0; i <= TempArray.Length - 2; i++)
        {
            string TempS = TempCont(TempArray[i], false, "");
            strR = strR.Replace(TempArray[i], TempS);
        }

        // These run after the data blocks, so their attributes can use values already filled in.
        // The one-argument m_if handles only stype 1 tags. Row tags with stype 0 were handled
        // inside TempCont.
        strR = m_indexof(strR);
        strR = m_if(strR);

        // Each <m_count> tag is evaluated on its own, and its query result replaces it.
        string[] countArray = clsSift.clsLable(strR, "<m_count", "</m_count>");
        try
        {
            for (int j = 0; j <= countArray.Length - 2; j++)
            {
                string countValue = m_count(countArray[j]);

                strR = strR.Replace(countArray[j], countValue);

            }
        }
        catch (Exception ex)
        {
            litJs.Text += clsJavaScript.htmlShow(ex.Message);
            JsType = 2;
            return ex.Message;
        }

        // Every "mtt_fy" marker receives the paging markup left in litFy by the last paged block.
        strR = strR.Replace("mtt_fy", litFy.Text);
        return strR;
    }



    /// <summary>
    /// 开始写每个处理数据内容的模板
    /// </summary>
    /// <param name="Temp_lable"></param>
    /// <param name="blZhu"></param>
    /// <param name="strWhere"></param>
    /// <returns></returns>
    public string TempCont(string Temp_lable, bool blZhu, string strWhere)
    {
        #region 参数初始化
        // Temp_lable is one full <mtt ...>...</mtt> block. When blZhu is true, strWhere replaces
        // the tag's own swhere.
        string clsR = "";

        try
        {
            // Attributes are read from the opening tag after lowercasing, so their values (swhere,
            // orderby, sfile) reach SQL in lowercase.
            string strSift = clsSift.GetStrPublic(Temp_lable, "<mtt ", ">");
            string stype = clsSift.getAtt(strSift.ToLower(), "stype");
            string stop = clsSift.getAtt(strSift.ToLower(), "stop");
            string pagecount = clsSift.getAtt(strSift.ToLower(), "pagecount");
            string orderby = clsSift.getAtt(strSift.ToLower(), "orderby");
            string swhere = clsSift.getAtt(strSift.ToLower(), "swhere");
            string sfile = clsSift.getAtt(strSift.ToLower(), "sfile");
            string snodb = clsSift.getAtt(strSift.ToLower(), "snodb");
            string sproatt = clsSift.getAtt(strSift.ToLower(), "sproatt");
            string mttNext = clsSift.getAtt(strSift.ToLower(), "mttnext");
            string[] NextTempArr = new string[1];
            string strNextLabel = "";
            string strNextCoo = "";
            // Hashing a fixed string gives a token unlikely to appear in templates. Nested block i
            // is swapped for token+i.
            string key = clsCommon.strMd5("m_t_t_R_epl_ace");

            // mttnext has the form "label,column". The nested tags are cut out before the row
            // template is taken, so row processing leaves them untouched. A value without a comma
            // throws at Split(',')[1], which is caught below.
            if (mttNext != "" && mttNext != null)
            {
                strNextLabel = mttNext.Split(',')[0];
                NextTempArr = clsSift.clsLable(Temp_lable, "<" + strNextLabel + " ", "</" + strNextLabel + ">");
                for (int i = 0; i <= NextTempArr.Length - 2; i++)
                {
                    Temp_lable = Temp_lable.Replace(NextTempArr[i], key + i.ToString());
                }
                strNextCoo = mttNext.Split(',')[1];
            }

            #endregion

            string strOne = "";
            string strRex = "";
            string strList = "";
            DataTable dt = new DataTable();

            // Only stype "1" (plain list) and "2" (paged list) render anything. Any other value
            // returns "".
            switch (stype)
            {
                case "1":
                    // The row template is the text between the block's opening and closing tags,
                    // used once for each row.
                    strRex = clsSift.GetPublic(Temp_lable, "<mtt", "</mtt>")[0];
                    if (blZhu)
                    {
                        strOne = strWhere;
                    }
                    else
                    {
                        strOne = swhere;
                    }
                    // "》" stands for ">" because a raw ">" would end the tag. stop and sfile form
                    // the select list, so "top 8" and "uid,protitle" give "top 8 uid,protitle"
                    // from proInfo.
                    dt = clsService.GetTable("proInfo", strOne.Replace("》", ">") + " " + orderby, stop + " " + sfile).Tables[0];
                    clsR = "";
                    if (dt != null)
                    {
                        for (int j = 0; j <= dt.Rows.Count - 1; j++)
                        {
                            // forindexnow becomes the 1-based row number. Then per-row m_if keeps
                            // or drops conditionals, m_field fills columns, and m_split cuts
                            // strings.
                            strList=m_if(strRex.Replace("forindexnow", (j + 1).ToString()), dt, j);
                            string strTemp = m_field(strList, dt, j);
                            strTemp = m_split(strTemp);
                            clsR += strTemp;
                            // clsR already holds earlier rows, whose nested tags were replaced by
                            // output. Restoring the token brings back this row's tag, NextTemp
                            // renders it with this row's mttnext column value, and the output
                            // takes the tag's place.
                            if (mttNext != "" && mttNext != null)
                            {
                                for (int i = 0; i <= NextTempArr.Length - 2; i++)
                                {
                                    clsR = clsR.Replace(key + i.ToString(), NextTempArr[i]);
                                    string strCooTemp = NextTemp(clsR, strNextLabel, dt.Rows[j][strNextCoo].ToString());
                                    clsR = clsR.Replace(NextTempArr[i], strCooTemp);
                                }
                            }
                        }
                    }
                    break;
                case "2":
                    // A paged list: it counts matching rows, fetches page pn, and builds the pager
                    // into litFy.
                    strRex = clsSift.GetPublic(Temp_lable, "<mtt", "</mtt>")[0];
                    if (blZhu)
                    {
                        strOne = strWhere;
                    }
                    else
                    {
                        strOne = swhere;
                    }
                    // In this branch "《" also stands for "<".
                    strOne = strOne.Replace("》", ">").Replace("《", "<");
                    // With sproatt="1", each comma-separated value of the att query adds a
                    // condition that ",value," appears in BrandAtt. For example, att=3,5 requires
                    // both ",3," and ",5,".
                    if( sproatt=="1"){
                        string att = Request.QueryString["att"];
                        string[] strAtt = new string[1];
                        if ( att != null && att != "")
                        {
                            strAtt = att.Split(',');
                            for ( int i=0; i<strAtt.Length; i++)
                            {
                                strOne += " and charindex('," + SqlText(strAtt[i]) + ",', BrandAtt) > 0";
                            }
                        }
                    }
                    // The row count uses the first sfile column. It sets both the empty-result
                    // text and the pager total.
                    int intCount = clsCommon.CountTable("shiCount", strOne, "", sfile.Split(',')[0]);
                    clsR = "";
                    // With no rows, a search request (the seach query present) shows a fixed
                    // no-results message. Otherwise the tag's snodb text is shown.
                    if (intCount == 0)
                    {
                        if ( Request.QueryString["seach"] != null )
                        {
                            clsR = "抱歉，搜索无结果！";
                        }else
                        {
                            clsR = snodb;
                        }
                    }
                    else
                    {
                        // The page size comes from pagecount. A non-numeric value or 0 falls back
                        // to 10.
                        int pageCount = 10;
                        try
                        {
                            pageCount = Convert.ToInt32(pagecount);
                            if (pageCount == 0) { pageCount = 10; }
                        }
                        catch { }

                        string[] sfileArray = sfile.Split(',');
                        dt = clsService.GetTable(strOne + " " + orderby, pageCount, pn, sfileArray);
                        string strTemp = "";
                        string strAddAll = "";
                        for (int j = 0; j <= dt.Rows.Count - 1; j++)
                        {
                            strList = m_if(strRex.Replace("forindexnow", (j + 1).ToString()), dt, j);
                            strTemp = m_field(strList, dt, j);
                            strTemp = m_split(strTemp);
                            strAddAll += strTemp;
                        }
                        clsR += strAddAll;
                        // The pager links carry fn, oneId, Uid, seach and att forward,
                        // URL-encoded, so each page keeps the same filters. The page number
                        // travels as "pn".
                        clsCommon.clsFenYe objClsPage = new clsCommon.clsFenYe();
                        objClsPage.Count = intCount;
                        objClsPage.CsName = "pn";
                        objClsPage.FileName = "";
                        objClsPage.intNow = pn;
                        objClsPage.PageCount = pageCount;
                        objClsPage.strList = "&fn=" + HttpUtility.UrlEncode(Request.QueryString["fn"]);
                        string One = Request.QueryString["oneId"];
                        // When oneId is absent, One stays null. Concatenating null is treated as
                        // empty text, so the other parameters still append.
                        if (One != null && One != "") { One = "&oneId=" + HttpUtility.UrlEncode(One); }
                        if (Request.QueryString["Uid"] != null && Request.QueryString["Uid"] != "") { One = One + "&Uid=" + HttpUtility.UrlEncode(Request.QueryString["Uid"]); }
                        if (Request.QueryString["seach"] != null && Request.QueryString["seach"] != "") { One = One + "&seach=" + HttpUtility.UrlEncode(Request.QueryString["seach"]); }
                        if (Request.QueryString["att"] != null && Request.QueryString["att"] != "") { One = One + "&att=" + HttpUtility.UrlEncode(Request.QueryString["att"]); }
                        objClsPage.strList += One;
                        objClsPage.Suffix = "";
                        objClsPage.Type = 5;
                        // Each paged block overwrites litFy, so only the last one's pager reaches
                        // "mtt_fy".
                        litFy.Text = objClsPage.ToString();
                    }
                    break;
            }
        }
        catch (Exception expInfo)
        {

            // Any failure, such as a missing column or bad SQL, shows the message as an HTML
            // dialog and renders the block as "".
            litJs.Text += clsJavaScript.htmlShow(expInfo.Message + "\n参数错误");
            JsType = 2;
            clsR = "";

        }

        return clsR;
    }

    /// <summary>
    /// 下一层模板
    /// </summary>
    public string NextTemp(string Temp_lable, string strmttNext, string strCoo)
    {
        // Temp_lable here is the output built so far. The first nested tag still in it is taken,
        // because earlier rows' tags have already been replaced by their output.
        string clsR = "";
        try
        {
            string strSift = clsSift.GetStrPublic(Temp_lable, "<" + strmttNext + " ", "</" + strmttNext + ">");
            string stype = clsSift.getAtt(strSift.ToLower(), "stype");
            string stop = clsSift.getAtt(strSift.ToLower(), "stop");
            string pagecount = clsSift.getAtt(strSift.ToLower(), "pagecount");
            string orderby = clsSift.getAtt(strSift.ToLower(), "orderby");
            string swhere = clsSift.getAtt(strSift.ToLower(), "swhere");
            string sfile = clsSift.getAtt(strSift.ToLower(), "sfile");
            string mttNext = clsSift.getAtt(strSift.ToLower(), "mttnext");
            // The first [...] text in the lowercased tag is replaced inside swhere by the parent
            // row's value. For example, swhere "classid=[uid]" with strCoo "12" becomes
            // "classid=12".
            swhere = swhere.Replace(clsSift.GetStrPublic(strSift.ToLower(), "[", "]"), strCoo);
            string[] NextTempArr = new string[1];
            string strNextLabel = "";
            string strNextCoo = "";
            string key = clsCommon.strMd5("m_t_t_R_epl_ace");

            // A nested block may declare its own mttnext, which goes one level deeper with the
            // same token scheme.
            if (mttNext != "" && mttNext != null)
            {
                strNextLabel = mttNext.Split(',')[0];
                NextTempArr = clsSift.clsLable(Temp_lable, "<" + strNextLabel + " ", "</" + strNextLabel + ">");
                for (int i = 0; i <= NextTempArr.Length - 2; i++)
                {
                    Temp_lable = Temp_lable.Replace(NextTempArr[i], key + i.ToString());
                }
                strNextCoo = mttNext.Split(',')[1];
            }

            string strOne = "";
            string strRex = "";
            string strList = string.Empty;
            DataTable dt = new DataTable();

            // Nested blocks support only the plain list (stype "1"). Any other stype gives "".
            switch (stype)
            {
                case "1":
                    // The row template is the text between "<label" and "</label>" for this nested
                    // label.
                    strRex = clsSift.GetPublic(Temp_lable, "<" + strmttNext, "</" + strmttNext + ">")[0];
                    strOne = swhere;
                    dt = clsService.GetTable("proInfo", strOne.Replace("》", ">") + " " + orderby, stop + " " + sfile).Tables[0];
                    clsR = "";
                    if (dt != null)
                    {
                        for (int j = 0; j <= dt.Rows.Count - 1; j++)
                        {
                            strList = m_if(strRex.Replace("forindexnow", (j + 1).ToString()), dt, j);
                            string strTemp = m_field(strList, dt, j);
                            strTemp = m_split(strTemp);
                            clsR += strTemp;

                            if (mttNext != "" && mttNext != null)
                            {
                                for (int i = 0; i <= NextTempArr.Length - 2; i++)
                                {
                                    clsR = clsR.Replace(key + i.ToString(), NextTempArr[i]);
                                    // Calls itself for each further level, passing this row's
                                    // value of the named column.
                                    string strCooTemp = NextTemp(clsR, strNextLabel, dt.Rows[j][strNextCoo].ToString());
                                    clsR = clsR.Replace(NextTempArr[i], strCooTemp);
                                }
                            }
                        }
                    }
                    break;
            }
        }
        catch (Exception expInfo)
        {
            // Failures at any depth show a dialog and give "" for that nested block only.
            litJs.Text += clsJavaScript.htmlShow("参数错误！\n" + expInfo.Message);
            JsType = 2;
            clsR = "";

        }

        return clsR;
    }
     
    /// <summary>
    /// 分页参数
    /// </summary>
    protected int pn
    {
        // Reads the page from the "pn" query. A missing value converts to 0 and becomes 1, and
        // non-numeric text throws and also leaves 1. Negative numbers are passed through
        // unchanged.
        get
        {
            int intR = 1;
            string strText = Request.QueryString["pn"];
            try
            {
                intR = Convert.ToInt32(strText);
                if (intR == 0) { intR = 1; }
            }
            catch
            {

            }
            return intR;
        }
    }
    /// <summary>
    /// 常用变量分析
    /// </summary>
    /// <param name="strType">变量类型</param>
    /// <returns></returns>
    protected string VarServer(string strType)
    {
        // Maps a variable name to text. webBase is queried on every call, even for names that do
        // not use it.
        string s = "";
        DataTable dtb = webBase();
        switch (strType)
        {
            // Gives "1" or "0", which lets an m_if with stype 1 compare it after substitution.
            case "m_userlogin":
                if (IsLogin())
                {
                    s = "1";
                }
                else
                {
                    s = "0";
                }
                break;
            case "webtitle":
                s = dtb.Rows[0]["webTitle"].ToString();
                break;
            case "webkeywords":
                s = dtb.Rows[0]["webKey"].ToString();
                break;
            case "webdescription":
                s = dtb.Rows[0]["webDescription"].ToString();
                break;
            case "webbottom":
                s = dtb.Rows[0]["webBottom"].ToString();
                break;
            case "weblogo":
                s = dtb.Rows[0]["webLogo"].ToString();
                break;
            case "webann":
                s = dtb.Rows[0]["webAnn"].ToString();
                break;
            case "isqq":
                s = dtb.Rows[0]["isqq"].ToString();
                break;
            // Splitting the absolute URI on '/' gives scheme, empty, host, then the first path
            // segment at index 3. A path of /default.aspx gives "1". A trailing query string stays
            // in the segment, so it gives "0".
            case "ishomepage":
                string strUrl = System.Web.HttpContext.Current.Request.Url.AbsoluteUri;//获取当前页面地址
                strUrl = strUrl.Split('/')[3];
                if (strUrl.ToLower() == "default.aspx") { s = "1"; } else { s = "0"; }
                break;
            default:
                // "query:name" returns that query value. It is blanked when it contains %, an
                // inner space, a quote or an angle bracket. A missing parameter makes IndexOf
                // throw on null, and the catch returns "".
                if (strType.IndexOf("query:") > -1)
                {
                    try
                    {
                        s = Request.QueryString[strType.Substring(6, strType.Length - 6)];
                        if (s.IndexOf("%") > -1 || s.Trim().IndexOf(" ") > -1 || s.IndexOfAny("'\"<>".ToCharArray()) > -1)
                        {
                            s = "";
                        }
                    }
                    catch
                    {
                        s = "";
                    }
                }
                break;
        }

        // Checked after the switch, so "cookie:name" returns the cookie session value for that
        // key.
        if (strType.IndexOf("cookie:") > -1)
        {
            s = cookie.CkeSession[strType.Substring(7, strType.Length - 7)];
        }

        // "hits:name" adds 1 to Hits on the proInfo row whose Uid comes from that query value. The
        // variable itself renders as "".
        if (strType.IndexOf("hits:") > -1)
        {
            string strId = Request.QueryString[strType.Substring(5, strType.Length - 5)];
            string strWhere = " WHERE Uid=" + SqlNumber(strId);
            string[] strField = { "Hits" };
            string[] strValue = { "Hits+1" };
            BLproInfo.Update(strField, strValue, strWhere);
        }

        return s;
    }

    /// <summary>
    /// if判断函数
    /// </summary>
    /// <param name="oldContent">输入字符串</param>
    protected string m_if(string oldContent, DataTable dtb, int ForIndex)
    {
        // For each stype 0 <m_if>, the row's sfield column is compared with svalue, ignoring case.
        // A leading "!" negates the test. Two tests joined by "sor" need either one, and joined by
        // "sand" need both. A passing tag keeps only its inner content; a failing tag is removed.
        string[] ifLable = clsSift.clsLable(oldContent, "<m_if", "</m_if>");
        string clsR = oldContent;
        string splabel = "";
        string splabelValue = "";

        for (int i = 0; i <= ifLable.Length - 2; i++)
        {
            splabel = clsSift.getAtt(ifLable[i], "sfield");
            splabelValue = clsSift.getAtt(ifLable[i], "svalue");
            // Tags with other stype values are left for the one-argument m_if, which runs after
            // all blocks.
            string stype = clsSift.getAtt(ifLable[i], "stype");  //stype 0为数据库字段,stype 1表示系统变量
            if (stype == "0")
            {
                try
                {
                    string strCurLabel = dtb.Rows[ForIndex][splabel].ToString();
                    if (strCurLabel == null) { strCurLabel = ""; }
                    // "sor" is checked before "sand", so a value containing both is treated as an
                    // OR. For example, "1 sor 2" with a column value of "2" keeps the content.
                    if (splabelValue.IndexOf("sor") > -1)
                    {
                        bool bl1 = true;
                        bool bl2 = true;
                        // "┣" serves as the split character. Only the first two parts count, so a
                        // third "sor" term is ignored.
                        splabelValue = splabelValue.Replace("sor", "┣");
                        string splabelValue1 = splabelValue.Split('┣')[0];
                        if (splabelValue1 == null) { splabelValue1 = ""; }
                        splabelValue1 = splabelValue1.Trim();
                        if (splabelValue1.IndexOf("!") == 0)
                        {
                            splabelValue1 = splabelValue1.Substring(1, splabelValue1.Length - 1);

                            bl1 = (splabelValue1.ToLower() != strCurLabel.ToLower()) ? true : false;
                        }
                        else
                        {
                            bl1 = (splabelValue1.ToLower() == strCurLabel.ToLower()) ? true : false;
                        }

                        string splabelValue2 = splabelValue.Split('┣')[1];
                        if (splabelValue2 == null) { splabelValue2 = ""; }
                        splabelValue2 = splabelValue2.Trim();
                        if (splabelValue2.IndexOf("!") == 0)
                        {
                            splabelValue2 = splabelValue2.Substring(1, splabelValue2.Length - 1);
                            bl2 = (splabelValue2.ToLower() != strCurLabel.ToLower()) ? true : false;
                        }
                        else
                        {
                            bl2 = (splabelValue2.ToLower() == strCurLabel.ToLower()) ? true : false;
                        }

                        if (bl1 || bl2)
                        {
                            clsR = clsR.Replace(ifLable[i], clsSift.GetPublic(ifLable[i], "<m_if", "</m_if>")[0]);
                        }
                        else
                        {
                            clsR = clsR.Replace(ifLable[i], "");
                        }
                    }
                    else if (splabelValue.IndexOf("sand") > -1)
                    {
                        // For example, "!0 sand !1" with a column value of "2" makes both tests
                        // true and keeps the content.
                        bool bl1 = true;
                        bool bl2 = true;
                        splabelValue = splabelValue.Replace("sand", "┣");
                        string splabelValue1 = splabelValue.Split('┣')[0];
                        if (splabelValue1 == null) { splabelValue1 = ""; }
                        splabelValue1 = splabelValue1.Trim();
                        if (splabelValue1.IndexOf("!") == 0)
                        {
                            splabelValue1 = splabelValue1.Substring(1, splabelValue1.Length - 1);
                            bl1 = (splabelValue1.ToLower() != strCurLabel.ToLower()) ? true : false;
                        }
                        else
                        {
                            bl1 = (splabelValue1.ToLower() == strCurLabel.ToLower()) ? true : false;
                        }
                        string splabelValue2 = splabelValue.Split('┣')[1];
                        if (splabelValue2 == null) { splabelValue2 = ""; }
                        splabelValue2 = splabelValue2.Trim();
                        if (splabelValue2.IndexOf("!") == 0)
                        {
                            splabelValue2 = splabelValue2.Substring(1, splabelValue2.Length - 1);
                            bl2 = (splabelValue2.ToLower() != strCurLabel.ToLower()) ? true : false;
                        }
                        else
                        {
                            bl2 = (splabelValue2.ToLower() == strCurLabel.ToLower()) ? true : false;
                        }

                        // This is the same as bl1 && bl2.
                        if (bl1 && bl2 != false)
                        {
                            clsR = clsR.Replace(ifLable[i], clsSift.GetPublic(ifLable[i], "<m_if", "</m_if>")[0]);
                        }
                        else
                        {
                            clsR = clsR.Replace(ifLable[i], "");
                        }
                    }
                    else
                    {
                        bool bl = true;
                        if (splabelValue.IndexOf("!") == 0)
                        {
                            splabelValue = splabelValue.Substring(1, splabelValue.Length - 1);
                            bl = (splabelValue.ToLower() != strCurLabel.ToLower()) ? true : false;
                        }
                        else
                        {
                            bl = (splabelValue.ToLower() == strCurLabel.ToLower()) ? true : false;
                        }

                        if (bl)
                        {
                            clsR = clsR.Replace(ifLable[i], clsSift.GetPublic(ifLable[i], "<m_if", "</m_if>")[0]);
                        }
                        else
                        {
                            clsR = clsR.Replace(ifLable[i], "");
                        }
                    }
                }
                catch
                {
                    // When the column lookup throws, for example because sfield is not a column of
                    // this row, the same tests run against the sfield text itself.
                    if (splabelValue.IndexOf("sor") > -1)
                    {
                        bool bl1 = true;
                        bool bl2 = true;
                        splabelValue = splabelValue.Replace("sor", "┣");
                        string splabelValue1 = splabelValue.Split('┣')[0];
                        if (splabelValue1 == null) { splabelValue1 = ""; }
                        splabelValue1 = splabelValue1.Trim();
                        if (splabelValue1.IndexOf("!") == 0)
                        {
                            splabelValue1 = splabelValue1.Substring(1, splabelValue1.Length - 1);

                            bl1 = (splabelValue1.ToLower() != splabel.ToLower()) ? true : false;
                        }
                        else
                        {
                            bl1 = (splabelValue1.ToLower() == splabel.ToLower()) ? true : false;
                        }

                        string splabelValue2 = splabelValue.Split('┣')[1];
                        if (splabelValue2 == null) { splabelValue2 = ""; }
                        splabelValue2 = splabelValue2.Trim();
                        if (splabelValue2.IndexOf("!") == 0)
                        {
                            splabelValue2 = splabelValue2.Substring(1, splabelValue2.Length - 1);
                            bl2 = (splabelValue2.ToLower() != splabel.ToLower()) ? true : false;
                        }
                        else
                        {
                            bl2 = (splabelValue2.ToLower() == splabel.ToLower()) ? true : false;
                        }

                        if (bl1 || bl2)
                        {
                            clsR = clsR.Replace(ifLable[i], clsSift.GetPublic(ifLable[i], "<m_if", "</m_if>")[0]);
                        }
                        else
                        {
                            clsR = clsR.Replace(ifLable[i], "");
                        }
                    }
                    else if (splabelValue.IndexOf("sand") > -1)
                    {
                        bool bl1 = true;
                        bool bl2 = true;
                        splabelValue = splabelValue.Replace("sand", "┣");
                        string splabelValue1 = splabelValue.Split('┣')[0];
                        if (splabelValue1 == null) { splabelValue1 = ""; }
                        splabelValue1 = splabelValue1.Trim();
                        if (splabelValue1.IndexOf("!") == 0)
                        {
                            splabelValue1 = splabelValue1.Substring(1, splabelValue1.Length - 1);
                            bl1 = (splabelValue1.ToLower() != splabel.ToLower()) ? true : false;
                        }
                        else
                        {
                            bl1 = (splabelValue1.ToLower() == splabel.ToLower()) ? true : false;
                        }
                        string splabelValue2 = splabelValue.Split('┣')[1];
                        if (splabelValue2 == null) { splabelValue2 = ""; }
                        splabelValue2 = splabelValue2.Trim();
                        if (splabelValue2.IndexOf("!") == 0)
                        {
                            splabelValue2 = splabelValue2.Substring(1, splabelValue2.Length - 1);
                            bl2 = (splabelValue2.ToLower() != splabel.ToLower()) ? true : false;
                        }
                        else
                        {
                            bl2 = (splabelValue2.ToLower() == splabel.ToLower()) ? true : false;
                        }

                        if (bl1 && bl2 != false)
                        {
                            clsR = clsR.Replace(ifLable[i], clsSift.GetPublic(ifLable[i], "<m_if", "</m_if>")[0]);
                        }
                        else
                        {
                            clsR = clsR.Replace(ifLable[i], "");
                        }
                    }
                    else
                    {
                        bool bl = true;
                        if (splabelValue.IndexOf("!") == 0)
                        {
                            splabelValue = splabelValue.Substring(1, splabelValue.Length - 1);
                            bl = (splabelValue.ToLower() != splabel.ToLower()) ? true : false;
                        }
                        else
                        {
                            bl = (splabelValue.ToLower() == splabel.ToLower()) ? true : false;
                        }

                        if (bl)
                        {
                            clsR = clsR.Replace(ifLable[i], clsSift.GetPublic(ifLable[i], "<m_if", "</m_if>")[0]);
                        }
                        else
                        {
                            clsR = clsR.Replace(ifLable[i], "");
                        }
                    }
                }
            }
        }
        return clsR;
    }

    /// <summary>
    /// Handles only stype 1 tags, comparing the sfield text (already filled from {/ /} variables)
    /// with svalue. For example, sfield "{/m_userlogin/}" becomes "1" earlier, so svalue "1" keeps
    /// the content for logged-in members.
    /// </summary>
    protected string m_if(string oldContent)
    {
        string[] ifLable = clsSift.clsLable(oldContent, "<m_if", "</m_if>");
        string clsR = oldContent;
        string splabel = "";
        string splabelValue = "";

        for (int i = 0; i <= ifLable.Length - 2; i++)
        {
            splabel = clsSift.getAtt(ifLable[i], "sfield");
            splabelValue = clsSift.getAtt(ifLable[i], "svalue");
            string stype = clsSift.getAtt(ifLable[i], "stype");  //stype 0为数据库字段,stype 1表示系统变量
            if (stype == "1")
            {
                if (splabelValue.IndexOf("sor") > -1)
                {
                    bool bl1 = true;
                    bool bl2 = true;
                    splabelValue = splabelValue.Replace("sor", "┣");
                    string splabelValue1 = splabelValue.Split('┣')[0];
                    if (splabelValue1 == null) { splabelValue1 = ""; }
                    splabelValue1 = splabelValue1.Trim();
                    if (splabelValue1.IndexOf("!") == 0)
                    {
                        splabelValue1 = splabelValue1.Substring(1, splabelValue1.Length - 1);

                        bl1 = (splabelValue1.ToLower() != splabel.ToLower()) ? true : false;
                    }
                    else
                    {
                        bl1 = (splabelValue1.ToLower() == splabel.ToLower()) ? true : false;
                    }

                    string splabelValue2 = splabelValue.Split('┣')[1];
                    if (splabelValue2 == null) { splabelValue2 = ""; }
                    splabelValue2 = splabelValue2.Trim();
                    if (splabelValue2.IndexOf("!") == 0)
                    {
                        splabelValue2 = splabelValue2.Substring(1, splabelValue2.Length - 1);
                        bl2 = (splabelValue2.ToLower() != splabel.ToLower()) ? true : false;
                    }
                    else
                    {
                        bl2 = (splabelValue2.ToLower() == splabel.ToLower()) ? true : false;
                    }

                    if (bl1 || bl2)
                    {
                        clsR = clsR.Replace(ifLable[i], clsSift.GetPublic(ifLable[i], "<m_if", "</m_if>")[0]);
                    }
                    else
                    {
                        clsR = clsR.Replace(ifLable[i], "");
                    }
                }
                else if (splabelValue.IndexOf("sand") > -1)
                {
                    bool bl1 = true;
                    bool bl2 = true;
                    splabelValue = splabelValue.Replace("sand", "┣");
                    string splabelValue1 = splabelValue.Split('┣')[0];
                    if (splabelValue1 == null) { splabelValue1 = ""; }
                    splabelValue1 = splabelValue1.Trim();
                    if (splabelValue1.IndexOf("!") == 0)
                    {
                        splabelValue1 = splabelValue1.Substring(1, splabelValue1.Length - 1);
                        bl1 = (splabelValue1.ToLower() != splabel.ToLower()) ? true : false;
                    }
                    else
                    {
                        bl1 = (splabelValue1.ToLower() == splabel.ToLower()) ? true : false;
                    }
                    string splabelValue2 = splabelValue.Split('┣')[1];
                    if (splabelValue2 == null) { splabelValue2 = ""; }
                    splabelValue2 = splabelValue2.Trim();
                    if (splabelValue2.IndexOf("!") == 0)
                    {
                        splabelValue2 = splabelValue2.Substring(1, splabelValue2.Length - 1);
                        bl2 = (splabelValue2.ToLower() != splabel.ToLower()) ? true : false;
                    }
                    else
                    {
                        bl2 = (splabelValue2.ToLower() == splabel.ToLower()) ? true : false;
                    }

                    if (bl1 && bl2 != false)
                    {
                        clsR = clsR.Replace(ifLable[i], clsSift.GetPublic(ifLable[i], "<m_if", "</m_if>")[0]);
                    }
                    else
                    {
                        clsR = clsR.Replace(ifLable[i], "");
                    }
                }
                else
                {
                    bool bl = true;
                    if (splabelValue.IndexOf("!") == 0)
                    {
                        splabelValue = splabelValue.Substring(1, splabelValue.Length - 1);
                        bl = (splabelValue.ToLower() != splabel.ToLower()) ? true : false;
                    }
                    else
                    {
                        bl = (splabelValue.ToLower() == splabel.ToLower()) ? true : false;
                    }

                    if (bl)
                    {
                        clsR = clsR.Replace(ifLable[i], clsSift.GetPublic(ifLable[i], "<m_if", "</m_if>")[0]);
                    }
                    else
                    {
                        clsR = clsR.Replace(ifLable[i], "");
                    }
                }
            }
        }
        return clsR;
    }

    /// <summary>
    /// 变量替换
    /// </summary>
    /// <param name="oldContent"></param>
    /// <returns></returns>
    protected string m_field(string oldContent, DataTable dtb, int ForIndex)
    {
        // Each <field svalue="column"> becomes that row's column value. A missing column throws,
        // and TempCont's catch turns the whole block into "".
        string[] ifLable = clsSift.clsLable(oldContent, "<field", "</field>");
        string clsR = oldContent;
        for (int i = 0; i <= ifLable.Length - 2; i++)
        {
            string strLength = clsSift.getAtt(ifLable[i], "length");
            int intLength = 0;
            // A missing or non-numeric length leaves 0, which means no cutting.
            try
            {
                intLength = Convert.ToInt32(strLength);
            }
            catch
            { }

            string fieldStr = clsSift.getAtt(ifLable[i], "svalue");

            string strR = dtb.Rows[ForIndex][fieldStr].ToString();

            string stype = clsSift.getAtt(ifLable[i], "stype");
            // stype 2 strips HTML via siftHTML. A nonzero length strips HTML and then cuts the
            // text to that length.
            if (stype == "2")
            {
                strR = clsSift.siftHTML(strR);
            }
            if (intLength != 0)
            {
                strR = clsCommon.SubString(clsSift.siftHTML(strR), intLength);
            }
            clsR = clsR.Replace(ifLable[i], strR);
        }
        return clsR;
    }

    /// <summary>
    /// 判断字符开始结束的位置函数
    /// 存在返回0
    /// 不存在返回-1
    /// </summary>
    /// <param name="oldContent">字符</param>
    /// <returns></returns>
    protected string m_indexof(string oldContent)
    {
        // Each tag becomes "0" when its sfield text contains svalue, else "-1". An empty svalue is
        // always found, so it gives "0".
        string[] ifLable = clsSift.clsLable(oldContent, "<m_indexof", "</m_indexof>");
        string clsR = oldContent;
        for (int i = 0; i <= ifLable.Length - 2; i++)
        {
            string field = clsSift.getAtt(ifLable[i], "sfield");
            string svalue = clsSift.getAtt(ifLable[i], "svalue");
            if (field.IndexOf(svalue) > -1)
            {
                clsR = clsR.Replace(ifLable[i], "0");
            }
            else
            {
                clsR = clsR.Replace(ifLable[i], "-1");
            }
        }

        return clsR;
    }
    /// <summary>
    /// 截取字符串
    /// </summary>
    /// <param name="oldContent"></param>
    /// <returns></returns>
    protected string m_split(string oldContent)
    {
        // stype 0 keeps the piece at index slength after a regex split on strchar. stype 2 does
        // the same and drops "Small_". Any other stype lists every piece, each wrapped in
        // sarrstart and sarrend.
        string[] splitLable = clsSift.clsLable(oldContent, "<m_split", "</m_split>");
        string clsR = oldContent;
        for (int i = 0; i <= splitLable.Length - 2; i++)
        {
            string strOldStr = clsSift.getAtt(splitLable[i], "oldstr");
            string strLength = clsSift.getAtt(splitLable[i], "slength");
            string strChar = clsSift.getAtt(splitLable[i], "strchar");
            string strType = clsSift.getAtt(splitLable[i], "stype");
            string strArrStart = clsSift.getAtt(splitLable[i], "sarrstart");
            string strArrEnd = clsSift.getAtt(splitLable[i], "sarrend");
            if (strType == "0")
            {
                // Convert.ToInt32 throws on a non-numeric slength. The exception reaches the
                // calling block's catch.
                string strR = mttSplit(strOldStr, Convert.ToInt32(strLength), strChar);
                clsR = clsR.Replace(splitLable[i], strR);
            }
            else if (strType == "2")
            {
                string strR = mttSplit(strOldStr, Convert.ToInt32(strLength), strChar);
                clsR = clsR.Replace(splitLable[i], strR.Replace("Small_", ""));
            }
            else
            {
                // strchar is a regular expression, so characters such as "|" or "." must be
                // escaped to split literally.
                string[] strR = Regex.Split(strOldStr, strChar);
                for (int j = 0; j < strR.Length; j++)
                {
                    string strTemp = strArrStart + strR[j].Replace("Small_", "") + strArrEnd + "\n";
                    // Each wrapped piece is inserted just before the tag, which keeps the pieces
                    // in order. For example, "a.jpg,Small_b.jpg" with "," and <li></li> gives
                    // "<li>a.jpg</li>\n<li>b.jpg</li>\n". The tag is removed afterwards.
                    clsR = clsR.Replace(splitLable[i], (strTemp + splitLable[i]));

                }
                clsR = clsR.Replace(splitLable[i], "");
            }
        }

        return clsR;
    }
    /// <summary>
    /// 截取指定位置字符
    /// </summary>
    /// <param name="oldStr"></param>
    /// <param name="sLength"></param>
    /// <param name="strChar"></param>
    /// <returns></returns>
    protected string mttSplit(string oldStr, int sLength, string strChar)
    {
        // Splits oldStr by the regex strChar and returns piece sLength. For example, "a,b,c" with
        // "," and 1 gives "b". An index out of range or a bad pattern gives "".
        string strR = "";
        try
        {
            string[] _Str = Regex.Split(oldStr, strChar);
            strR = _Str[sLength];
        }
        catch
        {

        }

        return strR;
    }

    /// <summary>
    /// 记录数查询
    /// </summary>
    protected string m_count(string strcount)
    {
        // svalue is appended after "select ", and the first cell of the result is returned. If
        // several tags are passed, the last one's value wins, and a null table gives "".
        string[] counts = clsSift.clsLable(strcount, "<m_count", "</m_count>");
        string strR = "";
        for (int i = 0; i <= counts.Length - 2; i++)
        {
            string strCount = clsSift.getAtt(counts[i], "svalue");
            DataTable dtb = clsSqlConn.SQLReturnDataSet("select " + strCount, "m_countTn").Tables[0];
            if (dtb == null) { return ""; }
            if (dtb.Rows.Count > 0)
            {
                strR = dtb.Rows[0][0].ToString();
            }
        }
        return strR;
    }
    /// <summary>
    /// 加入购物车
    /// </summary>
    /// <param name="proId"></param>
    /// <param name="blMb">ture是移动端 false是pc端购买</param>
    protected void buyCart(string proId, bool blMb)
    {
        // The price is the member's BaseMemo multiplier, stored at login, times oldPrice. For
        // example, 0.9 × 100 gives 90. A missing BaseMemo converts to 0, so the price becomes 0.
        string proTitle = "";
        double buyPrice = 0;
        string strWhereProInfo = " as a left join UserPrice as b on a.UId=b.ProId WHERE a.Uid=" + SqlNumber(proId);
        DataTable dtbProInfo = BLproInfo.getDtb("GetProTn", strWhereProInfo, "a.proTitle,a.oldPrice,b.Price");
        if (dtbProInfo == null) { return; }
        if (dtbProInfo.Rows.Count > 0)
        {
            proTitle = dtbProInfo.Rows[0][0].ToString();
            buyPrice = Convert.ToDouble(cookie.CkeSession["UiBaseMemo"]);
            buyPrice = buyPrice * Convert.ToDouble(dtbProInfo.Rows[0]["oldPrice"].ToString());
        }
        else
        {
            // PC buyers get an HTML dialog through litJs. Mobile buyers get clsJavaScript.Show
            // instead. The same split applies to every message below.
            if (!blMb)
            {
                litJs.Text = clsJavaScript.HtmlShowGoHistory("产品模板设置错误");
                JsType = 2;
                return;
            }
            else
            {
                clsJavaScript.Show("产品模板设置错误");
                return;
            }
        }

        //先判断用户的购物车是否已经存在   
        if (cookie.CkeSession["BuyCar"] == null || cookie.CkeSession["BuyCar"] == "")
        {
            // A cart is looked up or created only when the session has no BuyCar. The member's
            // open cart (shopStatus 1) is reused first.
            DataTable dtbwebBase = webBase();
            if (dtbwebBase == null) { return; }
            string strWhere = "";
            string strWhere1 = "";

            strWhere = "WHERE UserId=" + SqlNumber(cookie.CkeSession["UiUid"]) + " and shopStatus=1";
            DataTable dtb = BLshopCart.getDtb("GetShopNoTn", strWhere, "top 1 shopNo");
            string newshopNo = "";
            if (dtb == null) { return; }
            if (dtb.Rows.Count > 0)
            {
                newshopNo = dtb.Rows[0][0].ToString();
                cookie.AddCkeSession("BuyCar", newshopNo);
                strWhere1 = "WHERE shopNo=" + newshopNo + " order by Sid desc";
            }
            else
            {
                // When no open cart exists, a cart created today supplies the first 14 characters
                // as the base. Otherwise the base is yyyyMMdd plus six random digits, which is
                // also 14 characters.
                strWhere = " WHERE ShopTime>'" + clsCommon.strDate() + "' and ShopTime<'" + clsCommon.strDate(System.DateTime.Now.AddDays(1)) + "'";
                dtb = BLshopCart.getDtb("GetShopNoTn", strWhere, "top 1 shopNo");
                string strShopNo = "";
                if (dtb == null) { return; }
                if (dtb.Rows.Count > 0)
                {
                    strShopNo = dtb.Rows[0][0].ToString();
                    // Substring(0, 14) throws if that cart number is shorter than 14 characters.
                    newshopNo = strShopNo.Substring(0, 14);
                }
                else
                {
                    newshopNo = DateTime.Now.ToString("yyyyMMdd") + strRand(6);
                }

                // RtnAutoId receives the base with the shopCart table, the shopNo column and
                // today's ShopTime filter. Its result becomes the number saved and put in the
                // session.
                newshopNo = clsCommon.RtnAutoId("shopCart", "shopNo", newshopNo, 20, " ShopTime>'" + DateTime.Now.ToString("yyyy-MM-dd") + "'", 1);
                cookie.AddCkeSession("BuyCar", newshopNo);
                // The new cart header is saved with status "1", the open status searched for
                // above.
                Md_shopCart ms = new Md_shopCart();
                ms.shopNo = newshopNo;
                ms.UserName = cookie.CkeSession["UiUserName"];
                ms.UserId = Convert.ToInt32(cookie.CkeSession["UiUid"]);
                ms.shopStatus = "1";
                BLshopCart.Insert(ms);

                strWhere1 = "WHERE shopNo=" + newshopNo + " order by Sid desc";

            }

            // The newest Sid for this cart number becomes ShopCartId, which every detail row uses
            // as its shopId. A row is assumed to exist.
            DataTable dtbTop = BLshopCart.getDtb("GetShopId", strWhere1, "top 1 Sid");
            cookie.AddCkeSession("ShopCartId", dtbTop.Rows[0][0].ToString());
        }

        //购物车有此产品，判断
        if (cookie.CkeSession["BuyProId"] == "" || cookie.CkeSession["BuyProId"] == null)
        {
            // BuyProId holds a comma-wrapped id list. For example, ",5," plus product 9 becomes
            // ",5,9,". A product already in the list is refused before anything is inserted.
            cookie.AddCkeSession("BuyProId", "," + proId + ",");
        }
        else
        {
            if (cookie.CkeSession["BuyProId"].IndexOf("," + proId + ",") > -1)
            {
                if (!blMb)
                {
                    litJs.Text = clsJavaScript.HtmlShowGoHistory("您的购物车中有此产品！");
                    JsType = 2;
                    return;
                }
                else
                {
                    clsJavaScript.Show("您的购物车中有此产品！");
                    return;
                }
            }
            else
            {
                cookie.AddCkeSession("BuyProId", cookie.CkeSession["BuyProId"] + proId + ",");
            }
        }

        // The detail row is written only after the duplicate check passes. It stores the product
        // id, cart Sid, computed price and title.
        Md_detailCart mdc = new Md_detailCart();
        mdc.ProId = Convert.ToInt32(proId);
        mdc.shopId = Convert.ToInt32(cookie.CkeSession["ShopCartId"]);
        mdc.buyPrice = buyPrice;
        mdc.ProTitle = proTitle;
        BLdetailCart.Insert(mdc);
        // Success is shown the same way as errors: a dialog on PC and Show on mobile.
        if (!blMb)
        {
            litJs.Text = clsJavaScript.HtmlShowGoHistory("已经成功加入购物车");
            JsType = 2;
            return;
        }
        else
        {
            clsJavaScript.Show("已经成功加入购物车");
            return;
        }
    }
}
