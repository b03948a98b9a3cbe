<%@ Page Language="C#" AutoEventWireup="true" Inherits="NortaZo.TC.WebPortal.LogOut" ClassName="LogOutPage" %>
