<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/TCPortalMas.master" Inherits="NortaZo.TC.WebPortal.RptOverride" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Override Report</h2>
    <asp:Literal ID="buttonRow" runat="server" />
    <p>
        <asp:Label ID="Label6" runat="server" Text="Priority" AssociatedControlID="radOverride" />
        <telerik:RadComboBox ID="radOverride" runat="server">
            <asp:ListItem>1</asp:ListItem>
            <asp:ListItem>2</asp:ListItem>
            <asp:ListItem>3</asp:ListItem>
            <asp:ListItem>4</asp:ListItem>
            <asp:ListItem>5</asp:ListItem>
            <asp:ListItem>6</asp:ListItem>
            <asp:ListItem>7</asp:ListItem>
            <asp:ListItem Selected="True">8</asp:ListItem>
            <asp:ListItem>9</asp:ListItem>
            <asp:ListItem>10</asp:ListItem>
            <asp:ListItem>11</asp:ListItem>
            <asp:ListItem>12</asp:ListItem>
            <asp:ListItem>13</asp:ListItem>
            <asp:ListItem>14</asp:ListItem>
            <asp:ListItem>15</asp:ListItem>
            <asp:ListItem>16</asp:ListItem>
        </telerik:RadComboBox>
        <asp:Label ID="Label2" runat="server" Text="Device" AssociatedControlID="radDeviceList" />
        <telerik:RadComboBox ID="radDeviceList" runat="server" />
        <asp:Label ID="lblObject" runat="server" Text="Object" AssociatedControlID="radObject" />
        <telerik:RadTextBox ID="radObject" runat="server" />
        <asp:Button ID="bView" runat="server" Text="View Report" OnClick="bView_Click" />
    </p>
    <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
    <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" />
</asp:Content>
