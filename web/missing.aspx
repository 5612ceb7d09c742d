<%@ Page Language="C#" %>
<%@ Register TagPrefix="rr" Namespace="SELTANIA.RReport" Assembly="SELTANIA.RReport" %>
<html>
<body>
<rr:ReportWebControl runat="server" reportFile="nosuch.rep" format="HTML" />
</body>
</html>
