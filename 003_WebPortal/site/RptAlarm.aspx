<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/TCPortalMas.master" Inherits="NortaZo.TC.WebPortal.RptAlarm" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Alarm Report</h2>
    <asp:ScriptManagerProxy ID="ScriptManagerProxy1" runat="server" />
    <asp:UpdateProgress ID="UpdateProgress1" runat="server">
        <ProgressTemplate>Loading...</ProgressTemplate>
    </asp:UpdateProgress>
    <p>
        <asp:CustomValidator ID="cvALReport" runat="server" ForeColor="Red" OnServerValidate="cvALReport_ServerValidate" />
        <asp:Label ID="Label2" runat="server" Text="From" AssociatedControlID="ALRStartDateCalendar" />
        <telerik:RadDateTimePicker ID="ALRStartDateCalendar" runat="server" />
        <asp:HiddenField ID="HfRStartDate" runat="server" />
        <asp:Label ID="Label1" runat="server" Text="To" AssociatedControlID="ALREndDateCalendar" />
        <telerik:RadDateTimePicker ID="ALREndDateCalendar" runat="server" />
        <asp:HiddenField ID="HfREndDate" runat="server" />
        <asp:Button ID="bView" runat="server" Text="View Report" OnClick="ViewClick" />
    </p>
    <asp:Panel ID="pError" runat="server" Visible="false">
        <asp:TextBox ID="TextBoxErrorTitle" runat="server" ReadOnly="true" Text="The alarm report could not be made." />
        <asp:TextBox ID="TextBoxErrorMessage" runat="server" ReadOnly="true" TextMode="MultiLine" />
        <asp:Label ID="errTextPH" runat="server" />
    </asp:Panel>
    <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" />
</asp:Content>
