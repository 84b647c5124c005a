<%@ Page Language="C#" Inherits="conn" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        if (Request.Form["Mail"] != null) { TopLogin(Request.Form["Mail"], Request.Form["Upwd"]); }
        if (Request.QueryString["buy"] != null) { buyCart(Request.QueryString["buy"], false); }
        string fn = Request.QueryString["fn"];
        Response.Write(tempSplit(fn == null || fn == "" ? "index.html" : fn));
        if (JsType == 2) { Response.Write(litJs.Text); }
    }
</script>
