<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/TCPortalMas.master" Inherits="NortaZo.TC.WebPortal.WebAdmin" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2>Web Administration</h2>
    <asp:Label ID="lError" runat="server" ForeColor="Red" />
    <asp:Panel ID="P_Confirm" runat="server" Visible="false">
        Do you really want to delete this user?
        <asp:Button ID="btnDel" runat="server" Text="Delete" OnClick="btnDel_Click" />
        <asp:Button ID="btnCancel" runat="server" Text="Cancel" OnClick="btnCancel_Click" />
    </asp:Panel>
    <asp:Panel ID="P_Data" runat="server">
        <a href="NewUser.aspx">Add User</a>
        Users of group:
        <asp:DropDownList ID="DD_GROUPS" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DD_Groups_SelectionChange" />
    </asp:Panel>
    <asp:GridView ID="DG_Users" runat="server" AutoGenerateColumns="false" AllowSorting="true" OnSorting="DG_Users_Sorting">
        <Columns>
            <asp:BoundField DataField="UserName" HeaderText="User Name" SortExpression="UserName" />
            <asp:BoundField DataField="FirstName" HeaderText="First Name" SortExpression="FirstName" />
            <asp:BoundField DataField="LastName" HeaderText="Last Name" SortExpression="LastName" />
            <asp:TemplateField>
                <ItemTemplate>
                    <a href='NewUser.aspx?id=<%# Eval("ID") %>'>Edit</a> | <a href='WebAdmin.aspx?del=<%# Eval("ID") %>'>Delete</a><%# checkRemove((int)Eval("ID")) %>
                </ItemTemplate>
            </asp:TemplateField>
        </Columns>
    </asp:GridView>
</asp:Content>
