<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/TCPortalMas.master" Inherits="NortaZo.TC.WebPortal.TrendGroupConfig" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManagerProxy ID="ScriptManagerProxy1" runat="server" />
    <asp:UpdatePanel ID="UpdatePanelError" runat="server">
        <ContentTemplate>
            <asp:Label ID="lblError" runat="server" ForeColor="Red" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelInput" runat="server">
        <ContentTemplate>
            <asp:Panel ID="InputFormPanel" runat="server" Visible="false" DefaultButton="bSubmit">
                <h3><asp:Label ID="lblPromptHeader" runat="server" /></h3>
                <asp:Label ID="InputTextError" runat="server" ForeColor="Red" Text="Please enter a name." Visible="false" />
                <asp:Label ID="InputPrompt" runat="server" AssociatedControlID="InputData" />
                <asp:TextBox ID="InputData" runat="server" MaxLength="50" />
                <asp:Label ID="lblAddEditRemainingCharacterCount" runat="server" Text="50 characters at most" />
                <asp:Button ID="bSubmit" runat="server" Text="OK" OnClick="Submit_Input" />
                <asp:Button ID="bCancelInput" runat="server" Text="Cancel" OnClick="Cancel_Input" />
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="UpdatePanelAddTrend" runat="server">
        <ContentTemplate>
            <asp:Panel ID="AddTrendGroupPanel" runat="server" Visible="false">
                <asp:Label ID="Label1" runat="server" Text="Custom y axis" AssociatedControlID="cbCustom" />
                <asp:CheckBox ID="cbCustom" runat="server" AutoPostBack="true" OnCheckedChanged="UseCustomYAxis" />
                <asp:Label ID="Label6" runat="server" Text="Color" AssociatedControlID="ColorSelector" />
                <asp:DropDownList ID="ColorSelector" runat="server" />
                <asp:Label ID="Label2" runat="server" Text="Y axis title" AssociatedControlID="tbYTitle" />
                <asp:TextBox ID="tbYTitle" runat="server" Enabled="false" />
                <asp:Label ID="Label3" runat="server" Text="Minimum" AssociatedControlID="tbMinY" />
                <asp:TextBox ID="tbMinY" runat="server" Enabled="false" />
                <asp:Label ID="Label5" runat="server" Text="Maximum" AssociatedControlID="tbMaxY" />
                <asp:TextBox ID="tbMaxY" runat="server" Enabled="false" />
                <asp:Button ID="bCancel" runat="server" Text="Cancel" OnClick="Cancel_Trend_Input" />
                <asp:Button ID="bSubmitTrend" runat="server" Text="Assign Trend" OnClick="Submit_Trend_Input" />
            </asp:Panel>
        </ContentTemplate>
    </asp:UpdatePanel>
    <table>
        <tr>
            <td valign="top">
                <asp:Button ID="btnViewByDevice" runat="server" Text="Trends by Device" OnClick="btnViewByDevice_Click" />
                <asp:Button ID="btnViewByType" runat="server" Text="Trends by Type" OnClick="btnViewByType_Click" />
                <asp:UpdatePanel ID="UpdatePanel4" runat="server">
                    <ContentTemplate>
                        <asp:Panel ID="Panel1" runat="server">
                            <asp:TreeView ID="TreeViewTrends" runat="server" OnSelectedNodeChanged="TreeViewStart_SelectedNodeChanged" />
                        </asp:Panel>
                    </ContentTemplate>
                </asp:UpdatePanel>
            </td>
            <td valign="top">
                <asp:Button ID="btnAssignTrend" runat="server" Text="Assign Trend &gt;&gt;" OnClick="btnMoveTrend_Click" />
            </td>
            <td valign="top">
                <asp:Button ID="btnAddGroup" runat="server" Text="Add Category / Group" OnClick="btnAddGroup_Click" />
                <asp:Button ID="btnEditTrend" runat="server" Text="Edit Trend" OnClick="btnEditTrend_Click" />
                <asp:Button ID="btnRemoveTrend" runat="server" Text="Remove" OnClick="btnRemoveTrend_Click" />
                <asp:UpdatePanel ID="UpdatePanel1" runat="server">
                    <ContentTemplate>
                        <asp:Panel ID="Panel2" runat="server">
                            <asp:TreeView ID="TreeViewGroups" runat="server" OnSelectedNodeChanged="TreeViewEnd_SelectedNodeChanged" />
                        </asp:Panel>
                    </ContentTemplate>
                </asp:UpdatePanel>
            </td>
        </tr>
    </table>
</asp:Content>
