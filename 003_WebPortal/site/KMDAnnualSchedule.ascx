<%@ Control Language="C#" AutoEventWireup="true" Inherits="NortaZo.TC.WebPortal.KMDAnnualSchedule" %>
<asp:Panel ID="Panel1" runat="server" CssClass="kmdAnnualSchedule">
    <table>
        <tr><td>Description</td><td><asp:TextBox ID="TextBoxDescription" runat="server" /></td>
            <td>Manual</td><td><asp:CheckBox ID="CheckBoxManual" runat="server" /></td></tr>
        <tr><td>Label</td><td><asp:TextBox ID="TextBoxLabel" runat="server" /></td>
            <td>Output</td><td><asp:DropDownList ID="DropDownListOutput" runat="server" /></td></tr>
    </table>
</asp:Panel>
<asp:Panel ID="Panel2" runat="server" CssClass="kmdAnnualCalendars">
        <asp:Calendar ID="Calendar1" runat="server" OnSelectionChanged="Calendar_SelectionChanged" SelectedDayStyle-CssClass="kmdSelectedDay" />
        <asp:Calendar ID="Calendar2" runat="server" OnSelectionChanged="Calendar_SelectionChanged" SelectedDayStyle-CssClass="kmdSelectedDay" />
        <asp:Calendar ID="Calendar3" runat="server" OnSelectionChanged="Calendar_SelectionChanged" SelectedDayStyle-CssClass="kmdSelectedDay" />
        <asp:Calendar ID="Calendar4" runat="server" OnSelectionChanged="Calendar_SelectionChanged" SelectedDayStyle-CssClass="kmdSelectedDay" />
        <asp:Calendar ID="Calendar5" runat="server" OnSelectionChanged="Calendar_SelectionChanged" SelectedDayStyle-CssClass="kmdSelectedDay" />
        <asp:Calendar ID="Calendar6" runat="server" OnSelectionChanged="Calendar_SelectionChanged" SelectedDayStyle-CssClass="kmdSelectedDay" />
        <asp:Calendar ID="Calendar7" runat="server" OnSelectionChanged="Calendar_SelectionChanged" SelectedDayStyle-CssClass="kmdSelectedDay" />
        <asp:Calendar ID="Calendar8" runat="server" OnSelectionChanged="Calendar_SelectionChanged" SelectedDayStyle-CssClass="kmdSelectedDay" />
        <asp:Calendar ID="Calendar9" runat="server" OnSelectionChanged="Calendar_SelectionChanged" SelectedDayStyle-CssClass="kmdSelectedDay" />
        <asp:Calendar ID="Calendar10" runat="server" OnSelectionChanged="Calendar_SelectionChanged" SelectedDayStyle-CssClass="kmdSelectedDay" />
        <asp:Calendar ID="Calendar11" runat="server" OnSelectionChanged="Calendar_SelectionChanged" SelectedDayStyle-CssClass="kmdSelectedDay" />
        <asp:Calendar ID="Calendar12" runat="server" OnSelectionChanged="Calendar_SelectionChanged" SelectedDayStyle-CssClass="kmdSelectedDay" />
</asp:Panel>
<asp:Button ID="ButtonSave" runat="server" Text="Save" OnClick="SaveClick" />
<asp:Button ID="ButtonErase" runat="server" Text="Erase" OnClick="EraseClick" />
<asp:Button ID="ButtonRefresh" runat="server" Text="Refresh" OnClick="RefreshClick" />
<asp:Label ID="LabelError" runat="server" />
