<%@ WebHandler Language="C#" Class="ObmeTo.HukUpReg" %>
