<%@ WebHandler Language="C#" Class="ObmeTo.Tv3Sports" %>
