<%@ Page Language="C#" AutoEventWireup="true" Inherits="LordeFen.Report.Pages.ErrorPage" %>
<!DOCTYPE html>
<html>
<head><title>Error</title></head>
<body>
    <p>The report could not be opened.</p>
</body>
</html>
