<%@ Application Codebehind="Global.asax.cs" Inherits="WELVEBEX.Web.MvcApplication" Language="C#" %>
