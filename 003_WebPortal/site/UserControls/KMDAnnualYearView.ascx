<%@ Control Language="C#" AutoEventWireup="true" Inherits="NortaZo.TC.WebPortal.UserControls.KMDAnnualYearView" %>
<table id="YearViewTable" runat="server" style="display: none">
    <tr>
        <td><telerik:RadCalendar ID="Cal1" runat="server" OnSelectionChanged="Cal_SelectionChanged" /></td>
        <td><telerik:RadCalendar ID="Cal2" runat="server" OnSelectionChanged="Cal_SelectionChanged" /></td>
        <td><telerik:RadCalendar ID="Cal3" runat="server" OnSelectionChanged="Cal_SelectionChanged" /></td>
        <td><telerik:RadCalendar ID="Cal4" runat="server" OnSelectionChanged="Cal_SelectionChanged" /></td>
    </tr>
    <tr>
        <td><telerik:RadCalendar ID="Cal5" runat="server" OnSelectionChanged="Cal_SelectionChanged" /></td>
        <td><telerik:RadCalendar ID="Cal6" runat="server" OnSelectionChanged="Cal_SelectionChanged" /></td>
        <td><telerik:RadCalendar ID="Cal7" runat="server" OnSelectionChanged="Cal_SelectionChanged" /></td>
        <td><telerik:RadCalendar ID="Cal8" runat="server" OnSelectionChanged="Cal_SelectionChanged" /></td>
    </tr>
    <tr>
        <td><telerik:RadCalendar ID="Cal9" runat="server" OnSelectionChanged="Cal_SelectionChanged" /></td>
        <td><telerik:RadCalendar ID="Cal10" runat="server" OnSelectionChanged="Cal_SelectionChanged" /></td>
        <td><telerik:RadCalendar ID="Cal11" runat="server" OnSelectionChanged="Cal_SelectionChanged" /></td>
        <td><telerik:RadCalendar ID="Cal12" runat="server" OnSelectionChanged="Cal_SelectionChanged" /></td>
    </tr>
</table>
