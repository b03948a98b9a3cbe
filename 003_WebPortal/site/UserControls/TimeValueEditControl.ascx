<%@ Control Language="C#" AutoEventWireup="true" Inherits="NortaZo.TC.WebPortal.UserControls.TimeValueEditControl" %>
<div class="actualModalDiv">
    <div id="modalTitle" runat="server" class="modalTitle"></div>
    <telerik:RadComboBox ID="cmbHour" runat="server" Width="50px">
        <asp:ListItem Text="1" Value="1" />
        <asp:ListItem Text="2" Value="2" />
        <asp:ListItem Text="3" Value="3" />
        <asp:ListItem Text="4" Value="4" />
        <asp:ListItem Text="5" Value="5" />
        <asp:ListItem Text="6" Value="6" />
        <asp:ListItem Text="7" Value="7" />
        <asp:ListItem Text="8" Value="8" />
        <asp:ListItem Text="9" Value="9" />
        <asp:ListItem Text="10" Value="10" />
        <asp:ListItem Text="11" Value="11" />
        <asp:ListItem Text="12" Value="12" />
    </telerik:RadComboBox>
    :
    <telerik:RadComboBox ID="cmbMinute" runat="server" Width="50px">
        <asp:ListItem Text="00" Value="00" />
        <asp:ListItem Text="01" Value="01" />
        <asp:ListItem Text="02" Value="02" />
        <asp:ListItem Text="03" Value="03" />
        <asp:ListItem Text="04" Value="04" />
        <asp:ListItem Text="05" Value="05" />
        <asp:ListItem Text="06" Value="06" />
        <asp:ListItem Text="07" Value="07" />
        <asp:ListItem Text="08" Value="08" />
        <asp:ListItem Text="09" Value="09" />
        <asp:ListItem Text="10" Value="10" />
        <asp:ListItem Text="11" Value="11" />
        <asp:ListItem Text="12" Value="12" />
        <asp:ListItem Text="13" Value="13" />
        <asp:ListItem Text="14" Value="14" />
        <asp:ListItem Text="15" Value="15" />
        <asp:ListItem Text="16" Value="16" />
        <asp:ListItem Text="17" Value="17" />
        <asp:ListItem Text="18" Value="18" />
        <asp:ListItem Text="19" Value="19" />
        <asp:ListItem Text="20" Value="20" />
        <asp:ListItem Text="21" Value="21" />
        <asp:ListItem Text="22" Value="22" />
        <asp:ListItem Text="23" Value="23" />
        <asp:ListItem Text="24" Value="24" />
        <asp:ListItem Text="25" Value="25" />
        <asp:ListItem Text="26" Value="26" />
        <asp:ListItem Text="27" Value="27" />
        <asp:ListItem Text="28" Value="28" />
        <asp:ListItem Text="29" Value="29" />
        <asp:ListItem Text="30" Value="30" />
        <asp:ListItem Text="31" Value="31" />
        <asp:ListItem Text="32" Value="32" />
        <asp:ListItem Text="33" Value="33" />
        <asp:ListItem Text="34" Value="34" />
        <asp:ListItem Text="35" Value="35" />
        <asp:ListItem Text="36" Value="36" />
        <asp:ListItem Text="37" Value="37" />
        <asp:ListItem Text="38" Value="38" />
        <asp:ListItem Text="39" Value="39" />
        <asp:ListItem Text="40" Value="40" />
        <asp:ListItem Text="41" Value="41" />
        <asp:ListItem Text="42" Value="42" />
        <asp:ListItem Text="43" Value="43" />
        <asp:ListItem Text="44" Value="44" />
        <asp:ListItem Text="45" Value="45" />
        <asp:ListItem Text="46" Value="46" />
        <asp:ListItem Text="47" Value="47" />
        <asp:ListItem Text="48" Value="48" />
        <asp:ListItem Text="49" Value="49" />
        <asp:ListItem Text="50" Value="50" />
        <asp:ListItem Text="51" Value="51" />
        <asp:ListItem Text="52" Value="52" />
        <asp:ListItem Text="53" Value="53" />
        <asp:ListItem Text="54" Value="54" />
        <asp:ListItem Text="55" Value="55" />
        <asp:ListItem Text="56" Value="56" />
        <asp:ListItem Text="57" Value="57" />
        <asp:ListItem Text="58" Value="58" />
        <asp:ListItem Text="59" Value="59" />
    </telerik:RadComboBox>
    <telerik:RadComboBox ID="cmbAmPm" runat="server" Width="50px">
        <asp:ListItem Text="AM" Value="AM" />
        <asp:ListItem Text="PM" Value="PM" />
    </telerik:RadComboBox>
    <div id="txtValueDiv" runat="server" style="display: inline-block">
        <telerik:RadTextBox ID="txtValue" runat="server" ToolTip="A number, or Null" />
    </div>
    <div id="cmbValueEnumeratedDiv" runat="server" style="display: none">
        <telerik:RadComboBox ID="cmbValueEnumerated" runat="server">
            <asp:ListItem Text="Inactive" Value="0" />
            <asp:ListItem Text="Active" Value="1" />
            <asp:ListItem Text="Null" Value="2" />
        </telerik:RadComboBox>
    </div>
    <div id="cmbValueBooleanDiv" runat="server" style="display: none">
        <telerik:RadComboBox ID="cmbValueBoolean" runat="server">
            <asp:ListItem Text="False" Value="false" />
            <asp:ListItem Text="True" Value="true" />
            <asp:ListItem Text="Null" Value="null" />
        </telerik:RadComboBox>
    </div>
    <asp:RequiredFieldValidator ID="validator2" runat="server" ControlToValidate="cmbHour" ValidationGroup="tvValidation" ErrorMessage="Please select an hour." Display="None" />
    <asp:ValidationSummary ID="tvValidationSummary" runat="server" ValidationGroup="tvValidation" />
    <telerik:RadButton ID="btnCancel" runat="server" Text="Cancel" CommandName="Cancel" CausesValidation="false" />
    <telerik:RadButton ID="btnSubmit" runat="server" Text="OK" CommandName="Update" CausesValidation="false" />
</div>
