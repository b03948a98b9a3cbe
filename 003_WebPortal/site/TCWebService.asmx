<%@ WebService Language="C#" Class="NortaZo.TC.WebPortal.TCWebService" %>
