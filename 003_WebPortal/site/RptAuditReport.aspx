<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/TCPortalMas.master" Inherits="NortaZo.TC.WebPortal.RptAuditReport" %>
<%@ Register TagPrefix="ajaxToolkit" Namespace="AjaxControlToolkit" Assembly="AjaxControlToolkit" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Audit Report</h2>
    <p>
        <asp:Label ID="Label2" runat="server" Text="All audit log entries" />
        <asp:DropDownList ID="ddlDeviceList" runat="server" Visible="false" />
        <asp:Button ID="bView" runat="server" Text="View Report" OnClick="bView_Click" />
    </p>
    <asp:Panel ID="pSearch" runat="server" Visible="false">
        <asp:Label ID="lSearch1" runat="server" Text="From" AssociatedControlID="tSearch1" />
        <asp:TextBox ID="tSearch1" runat="server" />
        <asp:Image ID="iStartDate" runat="server" ImageUrl="~/Images/blank.gif" AlternateText="Start date" />
        <ajaxToolkit:CalendarExtender ID="CalendarExtender2" runat="server" TargetControlID="tSearch1" PopupButtonID="iStartDate" />
        <asp:Label ID="LEndDate2" runat="server" Text="To" AssociatedControlID="tEndDate" />
        <asp:TextBox ID="tEndDate" runat="server" />
        <asp:Image ID="iEndDate" runat="server" ImageUrl="~/Images/blank.gif" AlternateText="End date" />
        <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="tEndDate" PopupButtonID="iEndDate" />
        <asp:Button ID="btnRefresh" runat="server" Text="Search" OnClick="btnRefresh_Click" />
    </asp:Panel>
    <asp:CheckBox ID="CheckBox1" runat="server" Text="Show details" AutoPostBack="true" OnCheckedChanged="CheckBox1_CheckedChanged" />
    <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" />
</asp:Content>
