<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/TCPortalMas.master" Inherits="NortaZo.TC.WebPortal.TrendViewer" %>
<%@ Register TagPrefix="nevron" Namespace="Nevron.Chart.WebForm" Assembly="Nevron.Chart.WebForm" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <asp:ScriptManagerProxy ID="ScriptManagerProxy1" runat="server" />
    <asp:UpdatePanel ID="UpdatePanel7" runat="server" UpdateMode="Conditional">
        <Triggers>
            <asp:AsyncPostBackTrigger ControlID="TreeView1" EventName="SelectedNodeChanged" />
            <asp:AsyncPostBackTrigger ControlID="QuickViewList1" />
            <asp:AsyncPostBackTrigger ControlID="CheckBox1" />
            <asp:AsyncPostBackTrigger ControlID="btnNow" />
            <asp:AsyncPostBackTrigger ControlID="bUpdate" />
            <asp:AsyncPostBackTrigger ControlID="btnViewReport" />
            <asp:AsyncPostBackTrigger ControlID="lTrendRetrieve" />
            <asp:AsyncPostBackTrigger ControlID="Timer1" EventName="Tick" />
        </Triggers>
        <ContentTemplate>
            <asp:CustomValidator ID="DateValidator" runat="server" ValidationGroup="AllValidators" OnServerValidate="DateValidator_ServerValidate" ForeColor="Red" />
            <asp:UpdateProgress ID="UpdateProgress1" runat="server">
                <ProgressTemplate>Loading...</ProgressTemplate>
            </asp:UpdateProgress>
            <table>
                <tr>
                    <td valign="top">
                        <asp:UpdatePanel ID="UpdatePanel4" runat="server" UpdateMode="Conditional">
                            <ContentTemplate>
                                <asp:Panel ID="Panel1" runat="server">
                                    <asp:TreeView ID="TreeView1" runat="server" OnSelectedNodeChanged="TreeView1_SelectedNodeChanged" />
                                </asp:Panel>
                            </ContentTemplate>
                        </asp:UpdatePanel>
                    </td>
                    <td valign="top">
                        <asp:UpdatePanel ID="UpdatePanel6" runat="server" UpdateMode="Conditional">
                            <ContentTemplate>
                                <telerik:RadLabel ID="QuickViewLabel1" runat="server" Text="Time frame" />
                                <telerik:RadDropDownList ID="QuickViewList1" runat="server" AutoPostBack="true" OnSelectedIndexChanged="QuickViewList1_SelectedIndexChanged">
                                    <asp:ListItem Value="0" Text="Custom" />
                                    <asp:ListItem Value="1" Text="Last hour" />
                                    <asp:ListItem Value="8" Text="Last 8 hours" />
                                    <asp:ListItem Value="24" Text="Last 24 hours" Selected="True" />
                                    <asp:ListItem Value="168" Text="Last 7 days" />
                                    <asp:ListItem Value="720" Text="Last 30 days" />
                                </telerik:RadDropDownList>
                                <asp:CheckBox ID="CheckBox1" runat="server" Text="Average the samples" />
                                <asp:LinkButton ID="lTrendReport" runat="server" Text="Trend Report" Visible="false" ValidationGroup="AllValidators" OnClick="lTrendReport_Click" />
                            </ContentTemplate>
                        </asp:UpdatePanel>
                        <asp:UpdatePanel ID="UpdatePanel2" runat="server" UpdateMode="Conditional">
                            <ContentTemplate>
                                <asp:Label ID="lStartDate" runat="server" Text="Start" Enabled="false" />
                                <telerik:RadDateTimePicker ID="TVStartDateCalendar" runat="server" Enabled="false" />
                                <asp:HiddenField ID="HfStartDate" runat="server" />
                            </ContentTemplate>
                        </asp:UpdatePanel>
                        <asp:UpdatePanel ID="UpdatePanel15" runat="server" UpdateMode="Conditional">
                            <ContentTemplate>
                                <asp:Label ID="Label2" runat="server" Text="End" />
                                <telerik:RadDateTimePicker ID="TVEndDateCalendar" runat="server" />
                                <asp:Button ID="btnNow" runat="server" Text="Now" OnClick="btnEndNow_Click" />
                                <asp:HiddenField ID="HfEndDate" runat="server" />
                            </ContentTemplate>
                        </asp:UpdatePanel>
                        <asp:UpdatePanel ID="UpdatePanel17" runat="server" UpdateMode="Conditional">
                            <ContentTemplate>
                                <asp:Button ID="bUpdate" runat="server" Text="Update" ValidationGroup="AllValidators" OnClick="bUpdate_Click" />
                                <asp:Button ID="btnViewReport" runat="server" Text="View Trend Data" ValidationGroup="AllValidators" OnClick="btnReport_Click" />
                            </ContentTemplate>
                        </asp:UpdatePanel>
                        <asp:UpdatePanel ID="UpdatePanel8" runat="server" UpdateMode="Conditional">
                            <Triggers>
                                <asp:PostBackTrigger ControlID="btnExportCSV" />
                            </Triggers>
                            <ContentTemplate>
                                <asp:Button ID="btnExportCSV" runat="server" Text="Export to CSV" OnClick="btnCSV_Click" />
                            </ContentTemplate>
                        </asp:UpdatePanel>
                        <asp:UpdatePanel ID="UpdatePanel5" runat="server" UpdateMode="Conditional">
                            <ContentTemplate>
                                <asp:Timer ID="Timer1" runat="server" Interval="10000" Enabled="false" OnTick="Timer1_Tick" />
                                <asp:LinkButton ID="lTrendRetrieve" runat="server" Text="Retrieve Trend Log from Device" Visible="false" ValidationGroup="AllValidators" OnClick="lTrendRetrieve_Click" />
                                <asp:Panel ID="pLoad" runat="server" Visible="false">Reading the trend log from the device...</asp:Panel>
                            </ContentTemplate>
                        </asp:UpdatePanel>
                        <asp:UpdatePanel ID="UpdatePanel3" runat="server" UpdateMode="Conditional">
                            <ContentTemplate>
                                <asp:Label ID="lErrorMessage" runat="server" ForeColor="Red" />
                            </ContentTemplate>
                        </asp:UpdatePanel>
                        <asp:UpdatePanel ID="UpdatePanel1" runat="server" UpdateMode="Conditional">
                            <ContentTemplate>
                                <asp:Label ID="lChartMessage" runat="server" Text="Select a trend or a trend group." />
                                <nevron:NChartControl ID="NChartControl1" runat="server" />
                                <asp:GridView ID="ReportViewer1" runat="server" AutoGenerateColumns="false">
                                    <Columns>
                                        <asp:BoundField DataField="Display_TimeStamp" HeaderText="Time" />
                                        <asp:BoundField DataField="Value1" />
                                        <asp:BoundField DataField="Value2" />
                                        <asp:BoundField DataField="Value3" />
                                        <asp:BoundField DataField="Value4" />
                                        <asp:BoundField DataField="Value5" />
                                        <asp:BoundField DataField="Value6" />
                                        <asp:BoundField DataField="Value7" />
                                        <asp:BoundField DataField="Value8" />
                                    </Columns>
                                </asp:GridView>
                                <asp:ObjectDataSource ID="TrendData1" runat="server" />
                            </ContentTemplate>
                        </asp:UpdatePanel>
                    </td>
                </tr>
            </table>
        </ContentTemplate>
    </asp:UpdatePanel>
</asp:Content>
