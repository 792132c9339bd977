<%-- Stand-in for the back office's sign-in: SignIn.aspx?StaffID=7&ReturnUrl=<url> signs staff 7 in and goes on to the url. --%>
<%@ Page Language="C#" %>
<script runat="server">
void Page_Load(object sender, EventArgs e)
{
    Session["StaffID"] = int.Parse(Request.QueryString["StaffID"]);
    Response.Redirect(Request.QueryString["ReturnUrl"]);
}
</script>
