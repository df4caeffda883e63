<%@ Application Codebehind="Global.asax.cs" Inherits="ObmeTo.MvcApplication" Language="C#" %>
