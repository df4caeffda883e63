<%@ WebHandler Language="C#" Class="ObmeTo.AppHandler" %>
