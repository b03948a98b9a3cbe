<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/TCPortalMas.master" Inherits="NortaZo.TC.WebPortal.RptAllPoint" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>All Point Report</h2>
    <asp:Literal ID="buttonRow" runat="server" />
    <p>
        <asp:Label ID="Label2" runat="server" Text="Device" AssociatedControlID="radDeviceList" />
        <telerik:RadComboBox ID="radDeviceList" runat="server" />
        <asp:Label ID="lblObject" runat="server" Text="Object" AssociatedControlID="radObject" />
        <telerik:RadTextBox ID="radObject" runat="server" />
        <asp:Button ID="bView" runat="server" Text="View Report" OnClick="bView_Click" />
    </p>
    <rsweb:ReportViewer ID="ReportViewer1" runat="server">
        <LocalReport>
            <DataSources>
                <rsweb:ReportDataSource DataSourceId="ObjectDataSource1" Name="ReportingDataset_AllPoint" />
            </DataSources>
        </LocalReport>
    </rsweb:ReportViewer>
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" />
</asp:Content>
