<%@ Page Language="C#" AutoEventWireup="true" Inherits="LordeFen.Report.Pages.DefaultReport" %>
<!DOCTYPE html>
<html>
<head><title>Report</title></head>
<body></body>
</html>
