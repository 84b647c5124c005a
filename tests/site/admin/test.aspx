<%@ Page Language="C#" Inherits="conn" %>
<%-- 测试页：像后台页面那样继承 conn，调用它的公共方法；只放在测试用的站点副本里 --%>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        Session["LoginMemuRight"] = Request["right"];
        Session["LoginUid"] = Request["uid"];
        Session["LoginUserName"] = Request["user"];
        switch (Request["do"])
        {
            case "right": Response.Write(UserRight(Request["url"])); break;
            case "log": addLogs(Request["text"], 1); break;
            case "backup": BackUpData("mttShop", Request["dir"]); break;
            case "restore": RestoreData("mttShop", Request["file"]); break;
            case "img": Response.Write(ImgType(Request.Files[0]) ? updateImg(Request.Files[0], Request["name"]) : "非图片"); break;
            case "file": Response.Write(Request["name"] == null ? FileImg(Request.Files[0]) : FileImg(Request["name"], Request.Files[0])); break;
            case "helpers":
                System.Data.DataTable dtb = webBase();
                Response.Write(dtb.Rows[0]["FromEmailAddrdss"] + "|" + dtb.Rows[0]["EMailServerAddress"] + "|" + dtb.Rows[0]["MailServerPort"] + "|" + VarValue("shopTel")
                    + "|" + getUserField("1", "Mail") + "|" + IsMailJifo() + "|" + imgAd("top") + "|" + strRand(6));
                break;
        }
    }
</script>
