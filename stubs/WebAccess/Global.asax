<%@ Application Language="C#" Inherits="Microsoft.TeamFoundation.Server.WebAccess.WebAccessApplication" %>
