<%@ Page Language="C#" AutoEventWireup="true" Inherits="LordeFen.Report.Pages.Pages_Common_Report_DefaultReportViewer" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>Report</title></head>
<body>
    <form id="form1" runat="server">
        <asp:ScriptManager ID="ScriptManager1" runat="server" />
        <asp:HiddenField ID="InvisibleLabel" runat="server" />
        <asp:Button ID="hiddenTargetControlForModalPopup" runat="server" Style="display: none" />
        <rsweb:ReportViewer ID="ReportViewer1" runat="server" Width="100%" />
    </form>
</body>
</html>
