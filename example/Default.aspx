<%@ Page Language="C#" %>
<script runat="server">
    protected void Send_Click(object sender, EventArgs e)
    {
        string file = FileField.HasFile ? FileField.FileName + " (" + FileField.FileBytes.Length + " bytes)" : "no file";
        Result.Text = Server.HtmlEncode("Date: " + DateField.Text + "; Time: " + TimeField.Text + "; Item: " + ItemList.SelectedValue + "; File: " + file);
    }
</script>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>SpartansControls example</title>
</head>
<body>
    <form runat="server" class="container">
        <h1>SpartansControls</h1>
        <div class="form-group">Date <sc:DatePicker ID="DateField" runat="server" IncludeJquery="true" IconClass="fa fa-calendar" /></div>
        <div class="form-group">Time <sc:TimePicker ID="TimeField" runat="server" IconClass="fa fa-clock-o" /></div>
        <div class="form-group">Item
            <sc:SearchableDropdownList ID="ItemList" runat="server" IsSearchable="true" CssClass="item-list">
                <asp:ListItem>Alpha</asp:ListItem>
                <asp:ListItem>Bravo</asp:ListItem>
                <asp:ListItem>Charlie</asp:ListItem>
                <asp:ListItem>Delta</asp:ListItem>
            </sc:SearchableDropdownList>
        </div>
        <div class="form-group">File <sc:FileUpload ID="FileField" runat="server" Type="Success" /></div>
        <div class="form-group">Photo <sc:FileUpload ID="PhotoField" runat="server" Type="Danger" Icon="fa fa-camera" Text="Choose Sam's photo" /></div>
        <asp:Button ID="Send" runat="server" Text="Send" CssClass="btn btn-primary" OnClick="Send_Click" />
        <p><asp:Label ID="Result" runat="server" /></p>
    </form>
</body>
</html>
