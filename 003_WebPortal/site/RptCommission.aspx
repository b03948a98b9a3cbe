<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/TCPortalMas.master" Inherits="NortaZo.TC.WebPortal.RptCommission" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>KMD Commission Report</h2>
    <p>
        <asp:Label ID="Label1" runat="server" Text="Report" AssociatedControlID="ddlReportTypeList" />
        <asp:DropDownList ID="ddlReportTypeList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ReportTypeListSelectedIndexChanged" />
        <asp:Label ID="Label2" runat="server" Text="Device" AssociatedControlID="ddlDeviceList" />
        <asp:DropDownList ID="ddlDeviceList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DeviceListSelectedIndexChanged" />
        <asp:Button ID="bView" runat="server" Text="View Report" OnClick="ViewClick" />
    </p>
    <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" />
</asp:Content>
