<%@ Control Language="C#" AutoEventWireup="true" Inherits="NortaZo.TC.WebPortal.UserControls.BacnetScheduleControlHtml5" %>
<%@ Register TagPrefix="uc" TagName="ScheduleViewerTVtable" Src="~/UserControls/ScheduleViewerTVtable.ascx" %>
<asp:HiddenField ID="hdnSelectedScheduleName" runat="server" />
<telerik:RadToolTip ID="RadToolTip1" runat="server">Edit the effective period</telerik:RadToolTip>
<telerik:RadToolTip ID="RadToolTip2" runat="server">Edit the default value</telerik:RadToolTip>
<telerik:RadToolTip ID="RadToolTip3" runat="server">Switch between the weekly and the exception schedules</telerik:RadToolTip>
<asp:UpdatePanel ID="updateTopMenu" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <table id="TopMenu" runat="server">
            <tr>
                <td>Effective period</td>
                <td><telerik:RadImageButton ID="btnEditPeriod" runat="server" ImageUrl="~/Images/blank.gif" AlternateText="Edit" OnClick="btnEditEffectivePeriod_Click" /></td>
                <td><telerik:RadLabel ID="lblEffectivePeriod" runat="server" /></td>
                <td>Default value</td>
                <td><telerik:RadImageButton ID="btnEditValue" runat="server" ImageUrl="~/Images/blank.gif" AlternateText="Edit" OnClick="btnEditEffectivePeriod_Click" /></td>
                <td><telerik:RadLabel ID="lblDefaultValue" runat="server" /></td>
                <td><telerik:RadButton ID="btnExceptionSchedules" runat="server" Text="Exception Schedules" OnClick="HideShowButton_Click" /></td>
            </tr>
        </table>
    </ContentTemplate>
</asp:UpdatePanel>
<asp:UpdatePanel ID="weeklyTableUpdate" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <table id="WeeklyTVTables" runat="server">
            <tr>
                <td colspan="7">
                    <telerik:RadLabel ID="lblScheduleTitle" runat="server" Text="Weekly Schedules" />
                    <telerik:RadButton ID="btnWeeklySubmit" runat="server" Text="Submit" OnClick="btnWeeklySubmit_Click" />
                    <telerik:RadLabel ID="lblWeeklySubmit" runat="server" Text="Writes the weekly schedule to the schedule's objects." />
                    <telerik:RadLabel ID="lblWeeklyNote" runat="server" Text="Changes are kept until submitted." />
                </td>
            </tr>
            <tr>
                            <td><uc:ScheduleViewerTVtable ID="WeeklyScheduleTVMonday" runat="server" /></td>
                            <td><uc:ScheduleViewerTVtable ID="WeeklyScheduleTVTuesday" runat="server" /></td>
                            <td><uc:ScheduleViewerTVtable ID="WeeklyScheduleTVWednesday" runat="server" /></td>
                            <td><uc:ScheduleViewerTVtable ID="WeeklyScheduleTVThursday" runat="server" /></td>
                            <td><uc:ScheduleViewerTVtable ID="WeeklyScheduleTVFriday" runat="server" /></td>
                            <td><uc:ScheduleViewerTVtable ID="WeeklyScheduleTVSaturday" runat="server" /></td>
                            <td><uc:ScheduleViewerTVtable ID="WeeklyScheduleTVSunday" runat="server" /></td>
            </tr>
        </table>
    </ContentTemplate>
</asp:UpdatePanel>
<asp:UpdatePanel ID="exceptionTableUpdate" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <table id="ExceptionTable" runat="server">
            <tr>
                <td>
                    <telerik:RadLabel ID="lblExceptionTitle" runat="server" Text="Exception Schedules" />
                    <telerik:RadButton ID="btnExceptionSubmit" runat="server" Text="Submit" OnClick="btnExceptionSubmit_Click" />
                    <telerik:RadLabel ID="lblExceptionSubmit" runat="server" Text="Writes the exception schedule to the schedule's objects." />
                    <telerik:RadLabel ID="lblExceptionNote" runat="server" Text="Click an exception to edit it." />
                </td>
            </tr>
            <tr>
                <td>
                    <telerik:RadGrid ID="exceptionSummaryGrid" runat="server" OnItemCommand="exceptionSummaryGrid_ItemCommand"
                        OnNeedDataSource="exceptionSummaryGrid_NeedDataSource" OnDataBound="exceptionSummaryGrid_DataBound" OnItemCreated="exceptionSummaryGrid_ItemCreated">
                        <ClientSettings EnablePostBackOnRowClick="true" />
                        <MasterTableView>
                            <Columns>
                                <telerik:GridBoundColumn UniqueName="Number" DataField="Number" />
                                <telerik:GridBoundColumn UniqueName="PeriodString" DataField="PeriodString" />
                                <telerik:GridTemplateColumn UniqueName="btnTemplateColumn">
                                    <HeaderTemplate>
                                        <asp:LinkButton ID="btnAddException" runat="server" Text="Add" CommandName="Insert" CausesValidation="false" />
                                        <asp:Label ID="lblFullSchedule" runat="server" Text="Full" Visible="false" />
                                    </HeaderTemplate>
                                    <ItemTemplate>
                                        <asp:LinkButton ID="btnDeleteException" runat="server" Text="Delete" CommandName="Delete" CausesValidation="false" />
                                    </ItemTemplate>
                                </telerik:GridTemplateColumn>
                            </Columns>
                        </MasterTableView>
                    </telerik:RadGrid>
                </td>
            </tr>
        </table>
    </ContentTemplate>
</asp:UpdatePanel>
<asp:UpdatePanel ID="udpScheduleSavePanel" runat="server" UpdateMode="Conditional">
    <ContentTemplate>
        <div id="scheduleSaveTable" runat="server">
            <telerik:RadLabel ID="lblScheduleSaveTitle" runat="server" />
            <telerik:RadButton ID="btnWeeklyBack" runat="server" Text="Back" OnClick="btnWeeklyBack_Click" />
            <telerik:RadLabel ID="lblScheduleSaveColumnDescription" runat="server" />
            <telerik:RadGrid ID="grdScheduleSaveGrid" runat="server" OnItemDataBound="grdScheduleSaveGrid_ItemDataBound">
                <MasterTableView>
                    <Columns>
                        <telerik:GridBoundColumn DataField="ObjectName" HeaderText="Object" />
                        <telerik:GridBoundColumn DataField="DeviceName" HeaderText="Device" />
                        <telerik:GridBoundColumn DataField="Status" HeaderText="Status" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </div>
    </ContentTemplate>
</asp:UpdatePanel>
<telerik:RadWindow ID="editGeneralScheduleInfo" runat="server" Title="General Schedule Info" CssClass="editGeneral" OnPreRender="editGeneralScheduleInfo_PreRender">
    <ContentTemplate>
        <asp:UpdatePanel ID="updGeneralSchedule" runat="server" UpdateMode="Conditional">
            <ContentTemplate>
                <telerik:RadLabel ID="txtDefaultValue" runat="server" Text="Default value" />
                <telerik:RadComboBox ID="ddlDefaultValueBoolean" runat="server" Visible="false">
                    <asp:ListItem Text="False" Value="false" />
                    <asp:ListItem Text="True" Value="true" />
                    <asp:ListItem Text="Null" Value="null" />
                </telerik:RadComboBox>
                <telerik:RadTextBox ID="txtDefaultValueText" runat="server" Visible="false" />
                <telerik:RadComboBox ID="ddlDefaultValueEnumerated" runat="server" Visible="false">
                    <asp:ListItem Text="Inactive" Value="0" />
                    <asp:ListItem Text="Active" Value="1" />
                    <asp:ListItem Text="Null" Value="2" />
                </telerik:RadComboBox>
                <br />
                <telerik:RadLabel ID="txtEffectivePeriod" runat="server" Text="Effective period from" />
                <telerik:RadLabel ID="txtStartMonth" runat="server" Text="Month" />
                <telerik:RadComboBox ID="ddlStartMonth" runat="server">
                    <asp:ListItem Text="Every Month" Value="0" />
                    <asp:ListItem Text="January" Value="1" />
                    <asp:ListItem Text="February" Value="2" />
                    <asp:ListItem Text="March" Value="3" />
                    <asp:ListItem Text="April" Value="4" />
                    <asp:ListItem Text="May" Value="5" />
                    <asp:ListItem Text="June" Value="6" />
                    <asp:ListItem Text="July" Value="7" />
                    <asp:ListItem Text="August" Value="8" />
                    <asp:ListItem Text="September" Value="9" />
                    <asp:ListItem Text="October" Value="10" />
                    <asp:ListItem Text="November" Value="11" />
                    <asp:ListItem Text="December" Value="12" />
                    <asp:ListItem Text="Odd Months" Value="ODD_MONTHS" />
                    <asp:ListItem Text="Even Months" Value="EVEN_MONTHS" />
                </telerik:RadComboBox>
                <telerik:RadLabel ID="txtStartDay" runat="server" Text="Day" />
                <telerik:RadComboBox ID="ddlStartDay" runat="server">
                    <asp:ListItem Text="Every Day" Value="255" />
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
                    <asp:ListItem Text="Last Day" Value="32" />
                </telerik:RadComboBox>
                <telerik:RadLabel ID="txtStartYear" runat="server" Text="Year" />
                <telerik:RadComboBox ID="cmbStartYear" runat="server">
                    <asp:ListItem Text="Every Year" Value="65535" />
                    <asp:ListItem Text="2020" Value="2020" />
                    <asp:ListItem Text="2021" Value="2021" />
                    <asp:ListItem Text="2022" Value="2022" />
                    <asp:ListItem Text="2023" Value="2023" />
                    <asp:ListItem Text="2024" Value="2024" />
                    <asp:ListItem Text="2025" Value="2025" />
                    <asp:ListItem Text="2026" Value="2026" />
                    <asp:ListItem Text="2027" Value="2027" />
                    <asp:ListItem Text="2028" Value="2028" />
                    <asp:ListItem Text="2029" Value="2029" />
                    <asp:ListItem Text="2030" Value="2030" />
                    <asp:ListItem Text="2031" Value="2031" />
                    <asp:ListItem Text="2032" Value="2032" />
                    <asp:ListItem Text="2033" Value="2033" />
                    <asp:ListItem Text="2034" Value="2034" />
                    <asp:ListItem Text="2035" Value="2035" />
                </telerik:RadComboBox>
                <asp:CustomValidator ID="cvEffPStartYear" runat="server" ErrorMessage="Invalid year" Display="Dynamic" />
                <br />to
                <telerik:RadLabel ID="txtEndMonth" runat="server" Text="Month" />
                <telerik:RadComboBox ID="ddlEndMonth" runat="server">
                    <asp:ListItem Text="Every Month" Value="0" />
                    <asp:ListItem Text="January" Value="1" />
                    <asp:ListItem Text="February" Value="2" />
                    <asp:ListItem Text="March" Value="3" />
                    <asp:ListItem Text="April" Value="4" />
                    <asp:ListItem Text="May" Value="5" />
                    <asp:ListItem Text="June" Value="6" />
                    <asp:ListItem Text="July" Value="7" />
                    <asp:ListItem Text="August" Value="8" />
                    <asp:ListItem Text="September" Value="9" />
                    <asp:ListItem Text="October" Value="10" />
                    <asp:ListItem Text="November" Value="11" />
                    <asp:ListItem Text="December" Value="12" />
                    <asp:ListItem Text="Odd Months" Value="ODD_MONTHS" />
                    <asp:ListItem Text="Even Months" Value="EVEN_MONTHS" />
                </telerik:RadComboBox>
                <telerik:RadLabel ID="txtEndDay" runat="server" Text="Day" />
                <telerik:RadComboBox ID="ddlEndDay" runat="server">
                    <asp:ListItem Text="Every Day" Value="255" />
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
                    <asp:ListItem Text="Last Day" Value="32" />
                </telerik:RadComboBox>
                <telerik:RadLabel ID="txtEndYear" runat="server" Text="Year" />
                <telerik:RadComboBox ID="cmbEndYear" runat="server">
                    <asp:ListItem Text="Every Year" Value="65535" />
                    <asp:ListItem Text="2020" Value="2020" />
                    <asp:ListItem Text="2021" Value="2021" />
                    <asp:ListItem Text="2022" Value="2022" />
                    <asp:ListItem Text="2023" Value="2023" />
                    <asp:ListItem Text="2024" Value="2024" />
                    <asp:ListItem Text="2025" Value="2025" />
                    <asp:ListItem Text="2026" Value="2026" />
                    <asp:ListItem Text="2027" Value="2027" />
                    <asp:ListItem Text="2028" Value="2028" />
                    <asp:ListItem Text="2029" Value="2029" />
                    <asp:ListItem Text="2030" Value="2030" />
                    <asp:ListItem Text="2031" Value="2031" />
                    <asp:ListItem Text="2032" Value="2032" />
                    <asp:ListItem Text="2033" Value="2033" />
                    <asp:ListItem Text="2034" Value="2034" />
                    <asp:ListItem Text="2035" Value="2035" />
                </telerik:RadComboBox>
                <asp:CustomValidator ID="cvEffPEndYear" runat="server" ErrorMessage="Invalid year" Display="Dynamic" />
                <asp:CustomValidator ID="cvEffectivePeriod" runat="server" ValidationGroup="effectivePeriod" OnServerValidate="cvEffectivePeriod_ServerValidate" Display="None" />
                <asp:ValidationSummary ID="vsEffectivePeriod" runat="server" ValidationGroup="effectivePeriod" />
                <telerik:RadButton ID="btnEffectivePeriodCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="btnEffectivePeriodCancel_Click" />
                <telerik:RadButton ID="btnEffectivePeriodSubmit" runat="server" Text="OK" ValidationGroup="effectivePeriod" OnClick="btnEffectivePeriodSubmit_Click" />
            </ContentTemplate>
        </asp:UpdatePanel>
    </ContentTemplate>
</telerik:RadWindow>
<telerik:RadWindow ID="editExceptionWindow" runat="server" Title="Exception" CssClass="editException" OnPreRender="editExceptionWindow_PreRender">
    <ContentTemplate>
        <asp:UpdatePanel ID="updateRadioButtons" runat="server" UpdateMode="Conditional">
            <ContentTemplate>
                <telerik:RadLabel ID="lblPriority" runat="server" Text="Priority" />
                <telerik:RadComboBox ID="cmbPriority" runat="server">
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
                    <asp:ListItem Text="13" Value="13" />
                    <asp:ListItem Text="14" Value="14" />
                    <asp:ListItem Text="15" Value="15" />
                    <asp:ListItem Text="16" Value="16" />
                </telerik:RadComboBox>
                <telerik:RadRadioButton ID="rBtnSingleDate" runat="server" GroupName="exceptionPeriod" Text="Date" Checked="true" OnClick="rBtnSingleDate_Click" />
                <telerik:RadRadioButton ID="rBtnDateRange" runat="server" GroupName="exceptionPeriod" Text="Date range" OnClick="rBtnDateRange_Click" />
                <telerik:RadRadioButton ID="rBtnWeekAndDay" runat="server" GroupName="exceptionPeriod" Text="Week and day" OnClick="rBtnWeekAndDay_Click" />
                <div id="tblEditSingleException" runat="server">
                    <telerik:RadLabel ID="lblStartMonth" runat="server" Text="Month" />
                    <telerik:RadComboBox ID="cmbExceptionSingleMonth" runat="server">
                        <asp:ListItem Text="Every Month" Value="0" />
                        <asp:ListItem Text="January" Value="1" />
                        <asp:ListItem Text="February" Value="2" />
                        <asp:ListItem Text="March" Value="3" />
                        <asp:ListItem Text="April" Value="4" />
                        <asp:ListItem Text="May" Value="5" />
                        <asp:ListItem Text="June" Value="6" />
                        <asp:ListItem Text="July" Value="7" />
                        <asp:ListItem Text="August" Value="8" />
                        <asp:ListItem Text="September" Value="9" />
                        <asp:ListItem Text="October" Value="10" />
                        <asp:ListItem Text="November" Value="11" />
                        <asp:ListItem Text="December" Value="12" />
                        <asp:ListItem Text="Odd Months" Value="ODD_MONTHS" />
                        <asp:ListItem Text="Even Months" Value="EVEN_MONTHS" />
                    </telerik:RadComboBox>
                    <telerik:RadLabel ID="lblStartDay" runat="server" Text="Day" />
                    <telerik:RadComboBox ID="cmbExceptionSingleDay" runat="server">
                        <asp:ListItem Text="Every Day" Value="255" />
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
                        <asp:ListItem Text="Last Day" Value="32" />
                    </telerik:RadComboBox>
                    <telerik:RadLabel ID="lblStartYear" runat="server" Text="Year" />
                    <telerik:RadComboBox ID="cmbExceptionSingleYear" runat="server">
                        <asp:ListItem Text="Every Year" Value="65535" />
                        <asp:ListItem Text="2020" Value="2020" />
                        <asp:ListItem Text="2021" Value="2021" />
                        <asp:ListItem Text="2022" Value="2022" />
                        <asp:ListItem Text="2023" Value="2023" />
                        <asp:ListItem Text="2024" Value="2024" />
                        <asp:ListItem Text="2025" Value="2025" />
                        <asp:ListItem Text="2026" Value="2026" />
                        <asp:ListItem Text="2027" Value="2027" />
                        <asp:ListItem Text="2028" Value="2028" />
                        <asp:ListItem Text="2029" Value="2029" />
                        <asp:ListItem Text="2030" Value="2030" />
                        <asp:ListItem Text="2031" Value="2031" />
                        <asp:ListItem Text="2032" Value="2032" />
                        <asp:ListItem Text="2033" Value="2033" />
                        <asp:ListItem Text="2034" Value="2034" />
                        <asp:ListItem Text="2035" Value="2035" />
                    </telerik:RadComboBox>
                    <asp:CustomValidator ID="cvExceptionSingleYear" runat="server" ErrorMessage="Invalid year" Display="Dynamic" />
                </div>
                <div id="tblEditExceptionWeekAndDay" runat="server" visible="false">
                    <telerik:RadLabel ID="lblOccurence" runat="server" Text="Week" />
                    <telerik:RadComboBox ID="cmbExceptionOccurrence" runat="server">
                        <asp:ListItem Text="Any" Value="255" />
                        <asp:ListItem Text="First" Value="1" />
                        <asp:ListItem Text="Second" Value="2" />
                        <asp:ListItem Text="Third" Value="3" />
                        <asp:ListItem Text="Fourth" Value="4" />
                        <asp:ListItem Text="Fifth" Value="5" />
                        <asp:ListItem Text="Last" Value="6" />
                    </telerik:RadComboBox>
                    <telerik:RadLabel ID="lblWeekday" runat="server" Text="Day" />
                    <telerik:RadComboBox ID="cmbExceptionWeekday" runat="server">
                        <asp:ListItem Text="Any day" Value="0" />
                        <asp:ListItem Text="Monday" Value="1" />
                        <asp:ListItem Text="Tuesday" Value="2" />
                        <asp:ListItem Text="Wednesday" Value="3" />
                        <asp:ListItem Text="Thursday" Value="4" />
                        <asp:ListItem Text="Friday" Value="5" />
                        <asp:ListItem Text="Saturday" Value="6" />
                        <asp:ListItem Text="Sunday" Value="7" />
                    </telerik:RadComboBox>
                    <telerik:RadLabel ID="lblMonth" runat="server" Text="Month" />
                    <telerik:RadComboBox ID="cmbExceptionMonth" runat="server">
                        <asp:ListItem Text="Every Month" Value="0" />
                        <asp:ListItem Text="January" Value="1" />
                        <asp:ListItem Text="February" Value="2" />
                        <asp:ListItem Text="March" Value="3" />
                        <asp:ListItem Text="April" Value="4" />
                        <asp:ListItem Text="May" Value="5" />
                        <asp:ListItem Text="June" Value="6" />
                        <asp:ListItem Text="July" Value="7" />
                        <asp:ListItem Text="August" Value="8" />
                        <asp:ListItem Text="September" Value="9" />
                        <asp:ListItem Text="October" Value="10" />
                        <asp:ListItem Text="November" Value="11" />
                        <asp:ListItem Text="December" Value="12" />
                        <asp:ListItem Text="Odd Months" Value="ODD_MONTHS" />
                        <asp:ListItem Text="Even Months" Value="EVEN_MONTHS" />
                    </telerik:RadComboBox>
                </div>
                <div id="tblEditExceptionDateRange" runat="server" visible="false">
                    <telerik:RadLabel ID="RadLabel1" runat="server" Text="Month" />
                    <telerik:RadComboBox ID="cmbExceptionStartMonth" runat="server">
                        <asp:ListItem Text="Every Month" Value="0" />
                        <asp:ListItem Text="January" Value="1" />
                        <asp:ListItem Text="February" Value="2" />
                        <asp:ListItem Text="March" Value="3" />
                        <asp:ListItem Text="April" Value="4" />
                        <asp:ListItem Text="May" Value="5" />
                        <asp:ListItem Text="June" Value="6" />
                        <asp:ListItem Text="July" Value="7" />
                        <asp:ListItem Text="August" Value="8" />
                        <asp:ListItem Text="September" Value="9" />
                        <asp:ListItem Text="October" Value="10" />
                        <asp:ListItem Text="November" Value="11" />
                        <asp:ListItem Text="December" Value="12" />
                        <asp:ListItem Text="Odd Months" Value="ODD_MONTHS" />
                        <asp:ListItem Text="Even Months" Value="EVEN_MONTHS" />
                    </telerik:RadComboBox>
                    <telerik:RadLabel ID="RadLabel2" runat="server" Text="Day" />
                    <telerik:RadComboBox ID="cmbExceptionStartDay" runat="server">
                        <asp:ListItem Text="Every Day" Value="255" />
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
                        <asp:ListItem Text="Last Day" Value="32" />
                    </telerik:RadComboBox>
                    <telerik:RadLabel ID="RadLabel3" runat="server" Text="Year" />
                    <telerik:RadComboBox ID="cmbExceptionStartYear" runat="server">
                        <asp:ListItem Text="Every Year" Value="65535" />
                        <asp:ListItem Text="2020" Value="2020" />
                        <asp:ListItem Text="2021" Value="2021" />
                        <asp:ListItem Text="2022" Value="2022" />
                        <asp:ListItem Text="2023" Value="2023" />
                        <asp:ListItem Text="2024" Value="2024" />
                        <asp:ListItem Text="2025" Value="2025" />
                        <asp:ListItem Text="2026" Value="2026" />
                        <asp:ListItem Text="2027" Value="2027" />
                        <asp:ListItem Text="2028" Value="2028" />
                        <asp:ListItem Text="2029" Value="2029" />
                        <asp:ListItem Text="2030" Value="2030" />
                        <asp:ListItem Text="2031" Value="2031" />
                        <asp:ListItem Text="2032" Value="2032" />
                        <asp:ListItem Text="2033" Value="2033" />
                        <asp:ListItem Text="2034" Value="2034" />
                        <asp:ListItem Text="2035" Value="2035" />
                    </telerik:RadComboBox>
                    <asp:CustomValidator ID="cvExceptionStartYear" runat="server" ErrorMessage="Invalid year" Display="Dynamic" />
                    <br />to
                    <telerik:RadLabel ID="lblEndMonth" runat="server" Text="Month" />
                    <telerik:RadComboBox ID="cmbExceptionEndMonth" runat="server">
                        <asp:ListItem Text="Every Month" Value="0" />
                        <asp:ListItem Text="January" Value="1" />
                        <asp:ListItem Text="February" Value="2" />
                        <asp:ListItem Text="March" Value="3" />
                        <asp:ListItem Text="April" Value="4" />
                        <asp:ListItem Text="May" Value="5" />
                        <asp:ListItem Text="June" Value="6" />
                        <asp:ListItem Text="July" Value="7" />
                        <asp:ListItem Text="August" Value="8" />
                        <asp:ListItem Text="September" Value="9" />
                        <asp:ListItem Text="October" Value="10" />
                        <asp:ListItem Text="November" Value="11" />
                        <asp:ListItem Text="December" Value="12" />
                        <asp:ListItem Text="Odd Months" Value="ODD_MONTHS" />
                        <asp:ListItem Text="Even Months" Value="EVEN_MONTHS" />
                    </telerik:RadComboBox>
                    <telerik:RadLabel ID="lblEndDay" runat="server" Text="Day" />
                    <telerik:RadComboBox ID="cmbExceptionEndDay" runat="server">
                        <asp:ListItem Text="Every Day" Value="255" />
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
                        <asp:ListItem Text="Last Day" Value="32" />
                    </telerik:RadComboBox>
                    <telerik:RadLabel ID="lblEndYear" runat="server" Text="Year" />
                    <telerik:RadComboBox ID="cmbExceptionEndYear" runat="server">
                        <asp:ListItem Text="Every Year" Value="65535" />
                        <asp:ListItem Text="2020" Value="2020" />
                        <asp:ListItem Text="2021" Value="2021" />
                        <asp:ListItem Text="2022" Value="2022" />
                        <asp:ListItem Text="2023" Value="2023" />
                        <asp:ListItem Text="2024" Value="2024" />
                        <asp:ListItem Text="2025" Value="2025" />
                        <asp:ListItem Text="2026" Value="2026" />
                        <asp:ListItem Text="2027" Value="2027" />
                        <asp:ListItem Text="2028" Value="2028" />
                        <asp:ListItem Text="2029" Value="2029" />
                        <asp:ListItem Text="2030" Value="2030" />
                        <asp:ListItem Text="2031" Value="2031" />
                        <asp:ListItem Text="2032" Value="2032" />
                        <asp:ListItem Text="2033" Value="2033" />
                        <asp:ListItem Text="2034" Value="2034" />
                        <asp:ListItem Text="2035" Value="2035" />
                    </telerik:RadComboBox>
                    <asp:CustomValidator ID="cvExceptionEndYear" runat="server" ErrorMessage="Invalid year" Display="Dynamic" />
                </div>
                <asp:CustomValidator ID="cvException" runat="server" ValidationGroup="exception" OnServerValidate="cvException_ServerValidate" Display="None" />
            </ContentTemplate>
        </asp:UpdatePanel>
        <uc:ScheduleViewerTVtable ID="TimeValues" runat="server" />
        <asp:ValidationSummary ID="vsException" runat="server" ValidationGroup="exception" />
        <telerik:RadButton ID="btnEditExceptionCancel" runat="server" Text="Cancel" CausesValidation="false" OnClick="btnEditExceptionCancel_Click" />
        <telerik:RadButton ID="btnEditExceptionSubmit" runat="server" Text="OK" ValidationGroup="exception" OnClick="btnEditExceptionSubmit_Click" />
    </ContentTemplate>
</telerik:RadWindow>
<telerik:RadWindow ID="ViewerMessageWindow" runat="server" CssClass="viewerMessage" OnPreRender="ViewerMessageWindow_PreRender">
    <ContentTemplate>
        <asp:UpdatePanel ID="udpViewerMessage" runat="server" UpdateMode="Conditional">
            <ContentTemplate>
                <telerik:RadLabel ID="lblViewerMessage" runat="server" />
            </ContentTemplate>
        </asp:UpdatePanel>
        <telerik:RadButton ID="btnViewerSubmit" runat="server" Text="OK" CausesValidation="false" OnClick="btnViewerSubmit_Click" />
    </ContentTemplate>
</telerik:RadWindow>
