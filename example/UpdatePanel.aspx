<%@ Page Language="C#" %>
<script runat="server">
    protected void Send_Click(object sender, EventArgs e)
    {
        Result.Text = Server.HtmlEncode("Date: " + DateField.Text);
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>SpartansControls in an UpdatePanel</title>
</head>
<body>
    <form runat="server" class="container">
        <asp:ScriptManager ID="Scripts" runat="server" />
        <asp:UpdatePanel ID="Panel" runat="server">
            <ContentTemplate>
                <div class="form-group">Date <sc:DatePicker ID="DateField" runat="server" IncludeJquery="true" IconClass="fa fa-calendar" /></div>
                <asp:Button ID="Send" runat="server" Text="Send" CssClass="btn btn-primary" OnClick="Send_Click" />
                <p><asp:Label ID="Result" runat="server" /></p>
            </ContentTemplate>
        </asp:UpdatePanel>
    </form>
</body>
</html>
