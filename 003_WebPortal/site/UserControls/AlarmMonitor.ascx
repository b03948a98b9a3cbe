<%@ Control Language="C#" AutoEventWireup="true" Inherits="NortaZo.TC.WebPortal.UserControls.AlarmMonitor" %>
<asp:Image ID="alarmMonitorBackground" runat="server" ImageUrl="~/Images/blank.gif" />
<asp:Image ID="zigZagBackground" runat="server" ImageUrl="~/Images/blank.gif" />
<asp:Image ID="redBellOverlay" runat="server" ImageUrl="~/Images/blank.gif" />
<asp:Image ID="zigZag" runat="server" ImageUrl="~/Images/blank.gif" />
<asp:Image ID="zigZagOverlay" runat="server" ImageUrl="~/Images/blank.gif" />
<asp:Image ID="bell" runat="server" ImageUrl="~/Images/blank.gif" />
<asp:Image ID="animationCover" runat="server" ImageUrl="~/Images/blank.gif" />
