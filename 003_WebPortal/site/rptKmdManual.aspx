<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/TCPortalMas.master" Inherits="NortaZo.TC.WebPortal.rptKmdManual" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>KMD Manual Report</h2>
    <asp:Literal ID="buttonRow" runat="server" />
    <p>
        <asp:Label ID="Label2" runat="server" Text="Device" AssociatedControlID="ddlDeviceList" />
        <asp:DropDownList ID="ddlDeviceList" runat="server" />
        <asp:Button ID="bView" runat="server" Text="View Report" OnClick="bView_Click" />
    </p>
    <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" />
</asp:Content>
