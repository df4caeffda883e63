<%@ WebHandler Language="C#" Class="ObmeTo.BillingHandler" %>
