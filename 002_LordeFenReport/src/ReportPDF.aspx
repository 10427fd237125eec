<%@ Page Language="C#" AutoEventWireup="true" Inherits="LordeFen.Report.Pages.ReportPDF" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Report</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
    </form>
</body>
</html>
