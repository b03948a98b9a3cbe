<%@ Control Language="C#" AutoEventWireup="true" Inherits="NortaZo.TC.WebPortal.UserControls.ScheduleValue" %>
<telerik:RadLabel ID="RadLabel1" runat="server" Text="Value" />
<telerik:RadTextBox ID="txtBoxValue" runat="server" />
<telerik:RadDropDownList ID="cmbEnumeratedValue" runat="server" Visible="false" />
<telerik:RadLabel ID="RadLabel2" runat="server" Text="Data type" />
<telerik:RadLabel ID="txtBlockDataType" runat="server" />
