<%@ Page Language="C#" Inherits="conn" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        litJs.Text = "";
        JsType = 1;
        string fn = Request.QueryString["fn"];
        Response.Write(tempSplit(fn == null || fn == "" ? "index.html" : fn));
        if (JsType == 2) { Response.Write(litJs.Text); }
    }
</script>
