<%@ WebHandler Language="C#" Class="ObmeTo.HukUp" %>
