<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/TCPortalMas.master" Inherits="NortaZo.TC.WebPortal.NewUser" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <h2><telerik:RadLabel ID="lblHeader" runat="server" /></h2>
    <asp:UpdatePanel ID="updValidationSummary" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:ValidationSummary ID="NUValidationSummary1" runat="server" ValidationGroup="AllValidators" ForeColor="Red" />
            <asp:HiddenField ID="H_username" runat="server" />
            <asp:Label ID="lSuccess" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="updFields" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <div id="divGroup" runat="server">Initial User Group*:
                <asp:DropDownList ID="DD_GROUPS" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DD_GROUPS_SelectedIndexChanged" />
                <asp:CustomValidator ID="ValidateGroup" runat="server" ValidationGroup="AllValidators" Display="None" />
            </div>
            <div id="divFirstName" runat="server">First Name:
                <telerik:RadTextBox ID="txtFirstName" runat="server" />
                <asp:CustomValidator ID="ValidateFirstName" runat="server" ValidationGroup="AllValidators" Display="None" />
            </div>
            <div id="divLastName" runat="server">Last Name:
                <telerik:RadTextBox ID="txtLastName" runat="server" />
                <asp:CustomValidator ID="ValidateLastName" runat="server" ValidationGroup="AllValidators" Display="None" />
            </div>
            <div id="divUserName" runat="server">Username*:
                <telerik:RadTextBox ID="txtUserName" runat="server" />
                <asp:CustomValidator ID="ValidateUserName" runat="server" ValidationGroup="AllValidators" Display="None" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="updPassword" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <div id="divPass" runat="server">
                <span id="lblPassword" runat="server"></span>
                <telerik:RadTextBox ID="txtPass1" runat="server" TextMode="Password" />
                <asp:CustomValidator ID="ValidatePassword1" runat="server" ValidationGroup="AllValidators" Display="None" />
            </div>
            <div id="divConfirmPass" runat="server">
                <span id="lblConfirmPassword" runat="server"></span>
                <telerik:RadTextBox ID="txtPass2" runat="server" TextMode="Password" />
                <asp:CustomValidator ID="ValidatePassword2" runat="server" ValidationGroup="AllValidators" Display="None" />
            </div>
            <asp:Label ID="lblPasserror" runat="server" ForeColor="Red" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="updPwExpiration" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <div id="divPassExp" runat="server">
                <span id="lblPasswordExpiration" runat="server">Password Expiration:</span>
                <asp:DropDownList ID="comboBoxPwdExpiration" runat="server" AutoPostBack="true" OnSelectedIndexChanged="comboBoxPwdExpiration_SelectionChanged" />
            </div>
            <div id="divPassExpDate" runat="server">
                <span id="lSearch1" runat="server">Expiration Date:</span>
                <telerik:RadDatePicker ID="expirationDateCalendar" runat="server" />
                <asp:CustomValidator ID="ValidateExpDate" runat="server" ValidationGroup="AllValidators" Display="None" />
            </div>
            <asp:HiddenField ID="HfPassExpiration" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="updHomePage" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <div id="divHomePage" runat="server">
                <span id="lPageDefault" runat="server">Home Page:</span>
                <telerik:RadMenu ID="RadMenu1" runat="server" OnItemClick="RadMenu1_ItemClick">
                    <Items>
                        <telerik:RadMenuItem Text="Pages" PostBack="false" />
                    </Items>
                </telerik:RadMenu>
                <telerik:RadTextBox ID="TextBoxHomePage" runat="server" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="updSecurityQuestion" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <telerik:RadCheckBox ID="cbSecurity" runat="server" Text="Security Question" AutoPostBack="true" OnCheckedChanged="cbSecurity_CheckedChanged" />
            <div id="pSECQuestion" runat="server" style="display: none">
                <asp:DropDownList ID="DD_Question" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DD_Question_SelectedIndexChanged">
                    <asp:ListItem>What is your mother's maiden name?</asp:ListItem>
                    <asp:ListItem>What was the name of your first pet?</asp:ListItem>
                    <asp:ListItem>In which city were you born?</asp:ListItem>
                </asp:DropDownList>
                <telerik:RadTextBox ID="txtAnswer" runat="server" />
                <asp:CustomValidator ID="ValidateTxtAnswer" runat="server" ValidationGroup="AllValidators" Display="None" />
            </div>
        </ContentTemplate>
    </asp:UpdatePanel>
    <asp:UpdatePanel ID="updSaveCancel" runat="server" UpdateMode="Conditional">
        <ContentTemplate>
            <asp:HiddenField ID="hfBSaveStatus" runat="server" />
            <telerik:RadButton ID="bSave" runat="server" Text="Save" ValidationGroup="AllValidators" OnClick="bAction" />
            <telerik:RadButton ID="bCancelSave" runat="server" Text="Cancel" CausesValidation="false" OnClick="bCancel" />
        </ContentTemplate>
    </asp:UpdatePanel>
    <script type="text/javascript">
        // A changed field enables Save; hfBSaveStatus keeps it enabled across the page's postbacks.
        document.addEventListener("input", function () {
            document.getElementById("<%= hfBSaveStatus.ClientID %>").value = "true";
            document.getElementById("<%= bSave.ClientID %>").disabled = false;
        });
    </script>
    <asp:Label ID="lPassWarn" runat="server" Visible="false" Text="Leave the password empty to keep the current one." />
    <asp:Panel ID="WebPanel2" runat="server">
        <asp:DataGrid ID="DG_Groups" runat="server" AutoGenerateColumns="false" OnItemCommand="DG_Groups_ItemCommandArgs">
            <Columns>
                <asp:BoundColumn DataField="Name" HeaderText="Group" />
                <asp:TemplateColumn HeaderText="Role">
                    <ItemTemplate><%# getRoleType((int)Eval("RoleTypeID")) %></ItemTemplate>
                </asp:TemplateColumn>
                <asp:TemplateColumn>
                    <ItemTemplate>
                        <asp:HiddenField ID="H_gid" runat="server" Value='<%# Eval("ID") %>' />
                        <asp:LinkButton ID="bAssign" runat="server" CommandName="assignUser" Text="Assign" CausesValidation="false" Visible='<%# checkIfAssigned((int)Eval("ID")) %>' />
                        <asp:LinkButton ID="bDetach" runat="server" CommandName="detachUser" Text="Remove" CausesValidation="false" Visible='<%# checkIfNotAssigned((int)Eval("ID")) %>' Enabled='<%# allowedToRemove() %>' />
                    </ItemTemplate>
                </asp:TemplateColumn>
            </Columns>
        </asp:DataGrid>
    </asp:Panel>
</asp:Content>
