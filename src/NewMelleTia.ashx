<%@ WebHandler Language="C#" Class="ObmeTo.NewMelleTia" %>
