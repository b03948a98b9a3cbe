<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/TCPortalMas.master" Inherits="NortaZo.TC.WebPortal.RptCommissionList" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>KMD Commission List Report</h2>
    <p>
        <asp:Label ID="Label2" runat="server" Text="Device" AssociatedControlID="ddlDeviceList" />
        <asp:DropDownList ID="ddlDeviceList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDeviceList_SelectedIndexChanged" />
        <asp:Button ID="bView" runat="server" Text="View Report" OnClick="bView_Click" />
    </p>
    <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" />
</asp:Content>
