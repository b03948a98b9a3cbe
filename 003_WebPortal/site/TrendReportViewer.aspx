<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/TCPortalMas.master" Inherits="NortaZo.TC.WebPortal.TrendReportViewer" %>
<%@ Register TagPrefix="rsweb" Namespace="Microsoft.Reporting.WebForms" Assembly="Microsoft.ReportViewer.WebForms" %>
<%@ Register TagPrefix="ajaxToolkit" Namespace="AjaxControlToolkit" Assembly="AjaxControlToolkit" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManagerProxy ID="ScriptManagerProxy1" runat="server" />
    <asp:UpdateProgress ID="UpdateProgress1" runat="server">
        <ProgressTemplate>Loading...</ProgressTemplate>
    </asp:UpdateProgress>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
            <asp:ValidationSummary ID="ValidationSummary1" runat="server" ForeColor="Red" />
            <asp:Label ID="lblDates" runat="server" Text="Report time frame" />
            <asp:Label ID="Label2" runat="server" Text="Start" AssociatedControlID="tStartDate" />
            <asp:TextBox ID="tStartDate" runat="server" />
            <asp:Image ID="iStartDate" runat="server" ImageUrl="~/Images/blank.gif" AlternateText="Start date" />
            <ajaxToolkit:CalendarExtender ID="CalendarExtender2" runat="server" TargetControlID="tStartDate" PopupButtonID="iStartDate" />
            <asp:CustomValidator ID="StartDateValidator" runat="server" ControlToValidate="tStartDate" OnServerValidate="startDateValidator_ServerValidate" Display="None" />
            <asp:Label ID="Label1" runat="server" Text="End" AssociatedControlID="tEndDate" />
            <asp:TextBox ID="tEndDate" runat="server" />
            <asp:Image ID="iEndDate" runat="server" ImageUrl="~/Images/blank.gif" AlternateText="End date" />
            <ajaxToolkit:CalendarExtender ID="CalendarExtender1" runat="server" TargetControlID="tEndDate" PopupButtonID="iEndDate" />
            <asp:CustomValidator ID="endDateValidator" runat="server" ControlToValidate="tEndDate" OnServerValidate="endDateValidator_ServerValidate" Display="None" />
            <asp:Label ID="Label3" runat="server" Text="Interval (hh:mm)" AssociatedControlID="tTimeInterval" />
            <asp:TextBox ID="tTimeInterval" runat="server" Text="00:05" />
            <asp:CustomValidator ID="TimeIntervalValidator" runat="server" ControlToValidate="tTimeInterval" OnServerValidate="TimeIntervalValidator_ServerValidate"
                ErrorMessage="The interval requires hours and minutes: hh:mm." Display="None" />
            <asp:Label ID="Label4" runat="server" Text="Trend" AssociatedControlID="ddTrend" />
            <asp:DropDownList ID="ddTrend" runat="server" />
            <asp:Button ID="btnViewTrendReport" runat="server" Text="View Trend Report" OnClick="btnViewTrendReport_Click" />
            <asp:DropDownList ID="ddTrendGroup" runat="server" />
            <asp:Button ID="btnViewGroupReport" runat="server" Text="View Group Report" OnClick="btnViewGroupReport_Click" />
            <asp:Panel ID="pError" runat="server" Visible="false">
                <asp:TextBox ID="TextBoxErrorTitle" runat="server" ReadOnly="true" />
                <asp:Label ID="TextBoxErrorMessage" runat="server" />
                <asp:Label ID="errTextPH" runat="server" />
            </asp:Panel>
            <asp:Panel ID="pRowError" runat="server" Visible="false">
                <asp:Label ID="lRowCountError" runat="server" ForeColor="Red" />
            </asp:Panel>
            <rsweb:ReportViewer ID="ReportViewer1" runat="server" />
            <asp:ObjectDataSource ID="ObjectDataSource1" runat="server" />
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
