<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/TCPortalMas.master" Inherits="NortaZo.TC.WebPortal.Default" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:Label ID="lblError" runat="server" ForeColor="Red" />
    <asp:Panel ID="pLogin" runat="server" DefaultButton="bSubmit">
        <h2><asp:Label ID="lblSignInHeader" runat="server" /></h2>
        <asp:Label ID="Label1" runat="server" Text="User name" AssociatedControlID="tUser" />
        <asp:TextBox ID="tUser" runat="server" />
        <asp:Label ID="Label2" runat="server" Text="Password" AssociatedControlID="tPassword" />
        <asp:TextBox ID="tPassword" runat="server" TextMode="Password" />
        <asp:Button ID="bSubmit" runat="server" Text="Log On" OnClick="SubmitClick" />
    </asp:Panel>
</asp:Content>
