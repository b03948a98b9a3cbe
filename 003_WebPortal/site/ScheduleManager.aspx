<%@ Page Language="C#" AutoEventWireup="true" MasterPageFile="~/TCPortalMas.master" Inherits="NortaZo.TC.WebPortal.ScheduleManager" %>
<%@ Register TagPrefix="uc" TagName="ScheduleValue" Src="~/UserControls/ScheduleValue.ascx" %>
<%@ Register TagPrefix="uc" TagName="KMDAnnualYearView" Src="~/UserControls/KMDAnnualYearView.ascx" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
    <telerik:RadCodeBlock ID="RadCodeBlock1" runat="server" />
    <asp:HiddenField ID="hdnSelectedDate" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager2" runat="server" OnAjaxRequest="RadAjaxManager2_AjaxRequest" />
    <telerik:RadSplitter ID="radSpiliter" runat="server">
        <telerik:RadPane ID="sidePanelPane" runat="server">
            <telerik:RadPanelBar ID="schedulerSidePanels" runat="server">
                <telerik:RadPanelItem Text="Schedules" Value="schedulerSidePanelTreeView">
                    <ContentTemplate>
                        <telerik:RadTreeView ID="RadTreeView1" runat="server" OnNodeClick="RadTreeView1_NodeClick1" OnNodeDataBound="RadTreeView1_NodeDataBound" />
                    </ContentTemplate>
                </telerik:RadPanelItem>
                <telerik:RadPanelItem Text="Exception Schedules" Value="schedulerSidePanelExceptions">
                    <ContentTemplate>
                        <asp:UpdatePanel ID="udpSidePanelGrid" runat="server" UpdateMode="Conditional">
                            <ContentTemplate>
                                <telerik:RadGrid ID="grdSidePanelExceptions" runat="server" OnItemCommand="btnEditException_Click" OnDataBinding="grdSidePanelExceptions_OnDataBinding">
                                    <MasterTableView>
                                        <Columns>
                                            <telerik:GridBoundColumn DataField="Number" HeaderText="Number" />
                                            <telerik:GridBoundColumn DataField="PeriodEntry" HeaderText="Period" />
                                            <telerik:GridButtonColumn CommandName="PopUp" Text="Edit" />
                                        </Columns>
                                    </MasterTableView>
                                </telerik:RadGrid>
                            </ContentTemplate>
                        </asp:UpdatePanel>
                    </ContentTemplate>
                </telerik:RadPanelItem>
                <telerik:RadPanelItem Text="Schedule Properties" Value="scheduleSidePanelProperties">
                    <ContentTemplate>
                        <asp:UpdatePanel ID="udpSidePanelScheduleDefualt" runat="server" UpdateMode="Conditional">
                            <ContentTemplate>
                                Default value: <telerik:RadLabel ID="txtSidePanelPropertiesDefaultValue" runat="server" /><br />
                                Start date: <telerik:RadLabel ID="txtSidePanelPropertiesStartDate" runat="server" /><br />
                                Stop date: <telerik:RadLabel ID="txtSidePanelPropertiesStopDate" runat="server" /><br />
                                <telerik:RadButton ID="btnSidePanelProperties" runat="server" Text="Edit Properties" Enabled="false" OnClick="btnSidePanelProperties_OnClick" />
                            </ContentTemplate>
                        </asp:UpdatePanel>
                    </ContentTemplate>
                </telerik:RadPanelItem>
            </telerik:RadPanelBar>
        </telerik:RadPane>
        <telerik:RadSplitBar ID="RadSplitbar1" runat="server" />
        <telerik:RadPane ID="schedulerPane" runat="server">
            <telerik:RadLabel ID="lblScheduleName" runat="server" />
            <asp:HiddenField ID="hiddenScheduleName" runat="server" />
            <asp:UpdatePanel ID="udpSchedulePanel" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <telerik:RadScheduler ID="RadScheduler1" runat="server" SelectedView="WeekView" DataKeyField="AppmtId" DataSubjectField="Subject"
                        DataStartField="Start" DataEndField="End" CustomAttributeNames="AppmtId,appmtTyp,LinkId"
                        OnAppointmentDataBind="RadScheduler1_AppointmentDataBind" OnAppointmentClick="RadScheduler1_AppointmentClicked"
                        OnAppointmentDelete="RadScheduler1_AppointmentDelete" OnFormCreating="RadScheduler1_FormCreating"
                        OnNavigationCommand="RadScheduler1_NavigationCommand" OnNavigationComplete="RadScheduler1_NavigationComplete"
                        OnTimeSlotCreated="RadScheduler1_TimeSlotCreated" OnAppointmentCreated="RadScheduler1_ScheduleDialogAppointmentCreated"
                        OnAppointmentContextMenuItemClicked="RadScheduler1_AppointmentContextMenuItemClicking"
                        OnTimeSlotContextMenuItemClicked="RadScheduler1_TimeSlotContextMenuItemClicking" OnPreRender="RadScheduler1_PreRender">
                        <AppointmentContextMenus>
                            <telerik:RadSchedulerContextMenu ID="SchedulerAppointmentSlotContextMenu" runat="server" />
                        </AppointmentContextMenus>
                        <TimeSlotContextMenus>
                            <telerik:RadSchedulerContextMenu ID="SchedulerTimeSlotContextMenu" runat="server" />
                        </TimeSlotContextMenus>
                    </telerik:RadScheduler>
                    <uc:KMDAnnualYearView ID="KMDYearView" runat="server" />
                </ContentTemplate>
            </asp:UpdatePanel>
            <telerik:RadToolTip ID="RadToolTip1" runat="server" />
            <telerik:RadToolTip ID="RadToolTip2" runat="server" />
            <asp:UpdatePanel ID="udpUnsavedControls" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <telerik:RadLabel ID="lblunsavedChanges" runat="server" Text="Unsaved changes. Must click Save for changes to take effect." />
                    <telerik:RadButton ID="btnSaveSchedule" runat="server" Text="Save" OnClick="btnSaveSchedule_Click" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </telerik:RadPane>
    </telerik:RadSplitter>

    <telerik:RadWindow ID="ErrorMessagePopupWindow" runat="server" Title="Error">
        <ContentTemplate>
            <asp:UpdatePanel ID="udpErrorMessage" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <telerik:RadLabel ID="lblemErrorMessage" runat="server" />
                    <telerik:RadButton ID="btnemSubmit" runat="server" Text="OK" OnClick="btnemSubmit_onClick" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </ContentTemplate>
    </telerik:RadWindow>

    <telerik:RadWindow ID="CalendarDateEntryDateRangeWindow" runat="server" Title="Date Range">
        <ContentTemplate>
            <asp:UpdatePanel ID="updCalMultiDateWindow" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <telerik:RadCalendar ID="cdedrCalStartDate" runat="server" OnSelectionChanged="cdedrCalStartDate_SelectedDatesChanged" />
                    <telerik:RadCalendar ID="cdedrCalEndDate" runat="server" OnSelectionChanged="cdedrCalEndDate_SelectedDatesChanged" />
                    <telerik:RadLabel ID="RadLabel6" runat="server" Text="Start date" />
                    <div id="Div1" runat="server">
            <telerik:RadDropDownList ID="cdedrDdlStartWeekday" runat="server">
                    <asp:ListItem Text="Any" Value="Any" />
                    <asp:ListItem Text="Monday" Value="Monday" />
                    <asp:ListItem Text="Tuesday" Value="Tuesday" />
                    <asp:ListItem Text="Wednesday" Value="Wednesday" />
                    <asp:ListItem Text="Thursday" Value="Thursday" />
                    <asp:ListItem Text="Friday" Value="Friday" />
                    <asp:ListItem Text="Saturday" Value="Saturday" />
                    <asp:ListItem Text="Sunday" Value="Sunday" />
            </telerik:RadDropDownList>
            <telerik:RadDropDownList ID="cdedrDdlStartMonth" runat="server">
                    <asp:ListItem Text="Any" Value="Any" />
                    <asp:ListItem Text="January" Value="January" />
                    <asp:ListItem Text="February" Value="February" />
                    <asp:ListItem Text="March" Value="March" />
                    <asp:ListItem Text="April" Value="April" />
                    <asp:ListItem Text="May" Value="May" />
                    <asp:ListItem Text="June" Value="June" />
                    <asp:ListItem Text="July" Value="July" />
                    <asp:ListItem Text="August" Value="August" />
                    <asp:ListItem Text="September" Value="September" />
                    <asp:ListItem Text="October" Value="October" />
                    <asp:ListItem Text="November" Value="November" />
                    <asp:ListItem Text="December" Value="December" />
                    <asp:ListItem Text="Odd months" Value="Odd" />
                    <asp:ListItem Text="Even months" Value="Even" />
            </telerik:RadDropDownList>
            <telerik:RadDropDownList ID="cdedrDdlStartDay" runat="server">
                    <asp:ListItem Text="Any" Value="Any" />
                    <asp:ListItem Text="Last" Value="Last" />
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
            </telerik:RadDropDownList>
            <telerik:RadTextBox ID="cdedrtxtStartYear" runat="server" />
            <telerik:RadButton ID="cdedrbtnStartAnyYear" runat="server" Text="Any year" OnClick="btnAnyYearStart_Click" />
                    </div>
                    <telerik:RadLabel ID="RadLabel7" runat="server" Text="End date" />
                    <div id="Div2" runat="server">
            <telerik:RadDropDownList ID="cdedrDdlStopWeekday" runat="server">
                    <asp:ListItem Text="Any" Value="Any" />
                    <asp:ListItem Text="Monday" Value="Monday" />
                    <asp:ListItem Text="Tuesday" Value="Tuesday" />
                    <asp:ListItem Text="Wednesday" Value="Wednesday" />
                    <asp:ListItem Text="Thursday" Value="Thursday" />
                    <asp:ListItem Text="Friday" Value="Friday" />
                    <asp:ListItem Text="Saturday" Value="Saturday" />
                    <asp:ListItem Text="Sunday" Value="Sunday" />
            </telerik:RadDropDownList>
            <telerik:RadDropDownList ID="cdedrDdlStopMonth" runat="server">
                    <asp:ListItem Text="Any" Value="Any" />
                    <asp:ListItem Text="January" Value="January" />
                    <asp:ListItem Text="February" Value="February" />
                    <asp:ListItem Text="March" Value="March" />
                    <asp:ListItem Text="April" Value="April" />
                    <asp:ListItem Text="May" Value="May" />
                    <asp:ListItem Text="June" Value="June" />
                    <asp:ListItem Text="July" Value="July" />
                    <asp:ListItem Text="August" Value="August" />
                    <asp:ListItem Text="September" Value="September" />
                    <asp:ListItem Text="October" Value="October" />
                    <asp:ListItem Text="November" Value="November" />
                    <asp:ListItem Text="December" Value="December" />
                    <asp:ListItem Text="Odd months" Value="Odd" />
                    <asp:ListItem Text="Even months" Value="Even" />
            </telerik:RadDropDownList>
            <telerik:RadDropDownList ID="cdedrDdlStopDay" runat="server">
                    <asp:ListItem Text="Any" Value="Any" />
                    <asp:ListItem Text="Last" Value="Last" />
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
            </telerik:RadDropDownList>
            <telerik:RadTextBox ID="cdedrtxtStopYear" runat="server" />
            <telerik:RadButton ID="cdedrbtnStopAnyYear" runat="server" Text="Any year" OnClick="btnAnyYearStop_Click" />
                    </div>
                    <telerik:RadButton ID="cdedrbtnSubmit" runat="server" Text="OK" OnClick="cdeOKButton_Click" />
                    <telerik:RadButton ID="cdedrbtnCancel" runat="server" Text="Cancel" OnClick="cdeCancelButton_Click" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </ContentTemplate>
    </telerik:RadWindow>

    <telerik:RadWindow ID="CalendarDateEntrySingleDateWindow" runat="server" Title="Date">
        <ContentTemplate>
            <asp:UpdatePanel ID="upSingleDateWindow" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <telerik:RadCalendar ID="cdesdcalCalendar" runat="server" OnSelectionChanged="cdesdcalCalendar_SelectedDatesChanged" />
            <telerik:RadDropDownList ID="cdesdDdlWeekday" runat="server">
                    <asp:ListItem Text="Any" Value="Any" />
                    <asp:ListItem Text="Monday" Value="Monday" />
                    <asp:ListItem Text="Tuesday" Value="Tuesday" />
                    <asp:ListItem Text="Wednesday" Value="Wednesday" />
                    <asp:ListItem Text="Thursday" Value="Thursday" />
                    <asp:ListItem Text="Friday" Value="Friday" />
                    <asp:ListItem Text="Saturday" Value="Saturday" />
                    <asp:ListItem Text="Sunday" Value="Sunday" />
            </telerik:RadDropDownList>
            <telerik:RadDropDownList ID="cdesdDdlMonth" runat="server">
                    <asp:ListItem Text="Any" Value="Any" />
                    <asp:ListItem Text="January" Value="January" />
                    <asp:ListItem Text="February" Value="February" />
                    <asp:ListItem Text="March" Value="March" />
                    <asp:ListItem Text="April" Value="April" />
                    <asp:ListItem Text="May" Value="May" />
                    <asp:ListItem Text="June" Value="June" />
                    <asp:ListItem Text="July" Value="July" />
                    <asp:ListItem Text="August" Value="August" />
                    <asp:ListItem Text="September" Value="September" />
                    <asp:ListItem Text="October" Value="October" />
                    <asp:ListItem Text="November" Value="November" />
                    <asp:ListItem Text="December" Value="December" />
                    <asp:ListItem Text="Odd months" Value="Odd" />
                    <asp:ListItem Text="Even months" Value="Even" />
            </telerik:RadDropDownList>
            <telerik:RadDropDownList ID="cdesdDdlDay" runat="server">
                    <asp:ListItem Text="Any" Value="Any" />
                    <asp:ListItem Text="Last" Value="Last" />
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
            </telerik:RadDropDownList>
            <telerik:RadTextBox ID="cdesdtxtYear" runat="server" />
            <telerik:RadButton ID="cdesdbtnAnyYear" runat="server" Text="Any year" OnClick="cdesdbtnAnyYear_Click" />
                    <telerik:RadButton ID="cdesdbtnSubmit" runat="server" Text="OK" OnClick="cdesdOKButton_Click" />
                    <telerik:RadButton ID="cdesdbtnCancel" runat="server" Text="Cancel" OnClick="cdesdCancelButton_Click" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </ContentTemplate>
    </telerik:RadWindow>

    <telerik:RadWindow ID="ExceptionScheduleWindow" runat="server" Title="Exception Schedule">
        <ContentTemplate>
            <asp:UpdatePanel ID="upEdtExceptioSch" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <div id="Div3" runat="server">Number: <telerik:RadTextBox ID="estxtScheduleNumber" runat="server" ReadOnly="true" /></div>
                    <telerik:RadLabel ID="RadLabel8" runat="server" Text="Period" />
                    <div id="Div4" runat="server">
                        <telerik:RadRadioButton ID="rrbtnSingleDate" runat="server" Text="Date" GroupName="esPeriod" OnClick="rrbtnSingleDate_Click" />
                        <telerik:RadRadioButton ID="rrbtnDateRange" runat="server" Text="Date range" GroupName="esPeriod" OnClick="rrbtnDateRange_Click" />
                        <telerik:RadRadioButton ID="rrbtnWeekNDay" runat="server" Text="Week and day" GroupName="esPeriod" OnClick="rrbtnWeekNDay_Click" />
                        <telerik:RadRadioButton ID="rrbtnCalendarObj" runat="server" Text="Calendar" GroupName="esPeriod" Enabled="false" />
                    </div>
                    <table id="esSingleDateControls" runat="server">
                        <tr><td><telerik:RadTextBox ID="eslblSingleDateRecurrenceLabel" runat="server" ReadOnly="true" /></td></tr>
                    </table>
                    <table id="esDateaRangeControls" runat="server">
                        <tr><td><telerik:RadTextBox ID="eslblDateRangeReccurenceLable1" runat="server" ReadOnly="true" /></td>
                            <td><telerik:RadLabel ID="eslblDateRangeReccurencetoLabel" runat="server" Text="to" /></td>
                            <td><telerik:RadTextBox ID="eslblDateRangeReccurenceLable2" runat="server" ReadOnly="true" /></td></tr>
                    </table>
                    <table id="esWeekAndDayControls" runat="server">
                        <tr><td><telerik:RadTextBox ID="esWeekAndDayReccurenceLabel" runat="server" ReadOnly="true" /></td></tr>
                    </table>
                    <telerik:RadLabel ID="RadLabel9" runat="server" Text="Time values" />
                    <div id="Div5" runat="server">
                        <telerik:RadGrid ID="esgrdTimeValuePairs" runat="server" OnBatchEditCommand="esgrdTimeValuePairs_BatchEditCommand" OnPreRender="esgrdTimeValuePairs_PreRender">
                            <ClientSettings>
                                <Selecting AllowRowSelect="true" />
                            </ClientSettings>
                            <MasterTableView EditMode="Batch">
                                <Columns>
                                    <telerik:GridBoundColumn DataField="ListIndex" HeaderText="#" ReadOnly="true" />
                                    <telerik:GridBoundColumn DataField="DisplayValue" HeaderText="Value" />
                                    <telerik:GridBoundColumn DataField="StartTimeDisplay" HeaderText="Start" />
                                    <telerik:GridBoundColumn DataField="StopTimeDisplay" HeaderText="Stop" />
                                </Columns>
                            </MasterTableView>
                        </telerik:RadGrid>
                        <telerik:RadButton ID="esbtnTimeValuePairsAdd" runat="server" Text="Add" OnClick="btnAddTimeValue_Click" />
                        <telerik:RadButton ID="esbtnTimeValuePairsDelete" runat="server" Text="Delete" OnClick="btnDeleteTimeValue_Click" />
                    </div>
                    <div id="Div6" runat="server">Priority:
            <telerik:RadDropDownList ID="esddlEventProirity" runat="server" AutoPostBack="true" OnSelectedIndexChanged="esddlEventProirity_SelectionChanged">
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
                    <asp:ListItem Text="16" Value="16" Selected="true" />
            </telerik:RadDropDownList>
                    </div>
                    <telerik:RadButton ID="esdbtnAccept" runat="server" Text="OK" OnClick="ExceptionOKButton_Click" />
                    <telerik:RadButton ID="esdbtnCancel" runat="server" Text="Cancel" OnClick="ExceptionCancelButton_Click" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </ContentTemplate>
    </telerik:RadWindow>

    <telerik:RadWindow ID="PCBasedScheduleWindow" runat="server" Title="PC Based Appointment">
        <ContentTemplate>
            <asp:UpdatePanel ID="udpPCBasedScheduleWindow" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    Start: <telerik:RadTimePicker ID="pcbstpkStartTime" runat="server" />
                    Stop: <telerik:RadTimePicker ID="pcbstpkStopTime" runat="server" />
                    <uc:ScheduleValue ID="pcbsScheduleValue" runat="server" />
                    <telerik:RadButton ID="pcbbtnSubmit" runat="server" Text="OK" OnClick="PCBasedbuttonOK_Click" />
                    <telerik:RadButton ID="pcbbtnCancel" runat="server" Text="Cancel" OnClick="PCBasedCancelButton_Click" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </ContentTemplate>
    </telerik:RadWindow>

    <telerik:RadWindow ID="ScheduleDialogWindow" runat="server" Title="Weekly Schedule">
        <ContentTemplate>
            <asp:UpdatePanel ID="udpScheduleDialogPanel" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <telerik:RadLabel ID="RadLabel10" runat="server" Text="Start and stop" />
                    <div id="Div7" runat="server">
            <telerik:RadDropDownList ID="sdddlStartDay" runat="server" AutoPostBack="true" OnSelectedIndexChanged="sdddlStartDay_SelectedIndexChanged">
                    <asp:ListItem Text="Sunday" Value="Sunday" Selected="true" />
                    <asp:ListItem Text="Monday" Value="Monday" />
                    <asp:ListItem Text="Tuesday" Value="Tuesday" />
                    <asp:ListItem Text="Wednesday" Value="Wednesday" />
                    <asp:ListItem Text="Thursday" Value="Thursday" />
                    <asp:ListItem Text="Friday" Value="Friday" />
                    <asp:ListItem Text="Saturday" Value="Saturday" />
            </telerik:RadDropDownList>
                        <telerik:RadTimePicker ID="sddtpStartDate" runat="server" OnSelectedDateChanged="sddtpStartDate_SelectedTimeChanged" />
            <telerik:RadDropDownList ID="sdddlStopDay" runat="server" AutoPostBack="true" OnSelectedIndexChanged="sdddlStopDay_SelectedIndexChanged">
                    <asp:ListItem Text="Sunday" Value="Sunday" Selected="true" />
                    <asp:ListItem Text="Monday" Value="Monday" />
                    <asp:ListItem Text="Tuesday" Value="Tuesday" />
                    <asp:ListItem Text="Wednesday" Value="Wednesday" />
                    <asp:ListItem Text="Thursday" Value="Thursday" />
                    <asp:ListItem Text="Friday" Value="Friday" />
                    <asp:ListItem Text="Saturday" Value="Saturday" />
            </telerik:RadDropDownList>
                        <telerik:RadTimePicker ID="sddtpStopDate" runat="server" OnSelectedDateChanged="sddtpStopDate_SelectedTimeChanged" />
                    </div>
                    <telerik:RadLabel ID="sdlblDaysOfTheWeek" runat="server" Text="Days of the week" />
                    <div id="sdtdivDaysOfTheWeek" runat="server">
                        <table id="sdtblDaysOfTheWeek" runat="server">
                            <tr>
                                <td><telerik:RadCheckBox ID="sdcbxSunday" runat="server" Text="Sun" OnCheckedChanged="sdcbxSunday_CheckedChanged" /></td>
                                <td><telerik:RadCheckBox ID="sdcbxMonday" runat="server" Text="Mon" OnCheckedChanged="sdcbxMonday_CheckedChanged" /></td>
                                <td><telerik:RadCheckBox ID="sdcbxTuesday" runat="server" Text="Tue" OnCheckedChanged="sdcbxTuesday_CheckedChanged" /></td>
                                <td><telerik:RadCheckBox ID="sdcbxWednesday" runat="server" Text="Wed" OnCheckedChanged="sdcbxWednesday_CheckedChanged" /></td>
                                <td><telerik:RadCheckBox ID="sdcbxThursday" runat="server" Text="Thu" OnCheckedChanged="sdcbxThursday_CheckedChanged" /></td>
                                <td><telerik:RadCheckBox ID="sdcbxFriday" runat="server" Text="Fri" OnCheckedChanged="sdcbxFriday_CheckedChanged" /></td>
                                <td><telerik:RadCheckBox ID="sdcbxSaturday" runat="server" Text="Sat" OnCheckedChanged="sdcbxSaturday_CheckedChanged" /></td>
                            </tr>
                        </table>
                    </div>
                    <div id="sdOverrideDiv" runat="server">
                        <telerik:RadLabel ID="sdlblKMDOverride" runat="server" Text="Override" />
                        <div id="sddivKMDOverride" runat="server">
                            <table id="sdtblKMDOverride" runat="server">
                                <tr>
                                    <td><telerik:RadDropDownList ID="sdcmbKMDOverrideNumber" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbOverrideNumber_SelectionChanged" /></td>
                                    <td><telerik:RadLabel ID="sdlblKMDOverrideNumber" runat="server" /></td>
                                </tr>
                            </table>
                        </div>
                    </div>
                    <telerik:RadLabel ID="sdlblScheduleValue" runat="server" Text="Value" />
                    <div id="sddivScheduleValue" runat="server">
                        <uc:ScheduleValue ID="sdScheduleValue" runat="server" />
                        <telerik:RadLabel ID="sdKMDValue" runat="server" Text="ON" />
                    </div>
                    <telerik:RadButton ID="sdbtnSubmit" runat="server" Text="OK" OnClick="sdbtnSubmit_OK_Click" />
                    <telerik:RadButton ID="sdbtnCancel" runat="server" Text="Cancel" OnClick="sdbtnCancel_Cancel_Click" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </ContentTemplate>
    </telerik:RadWindow>

    <telerik:RadWindow ID="SchedulePropertiesDialogWindow" runat="server" Title="Schedule Properties">
        <ContentTemplate>
            <asp:UpdatePanel ID="udpScheduleProperties" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
                    <telerik:RadLabel ID="lblEffectivePrd" runat="server" Text="Effective period" />
                    <div id="Div8" runat="server">
                        <div id="Div9" runat="server"><telerik:RadLabel ID="RadLabel4" runat="server" Text="Start date" /><telerik:RadTextBox ID="spdtxtbStartDate" runat="server" ReadOnly="true" /></div>
                        <div id="Div10" runat="server"><telerik:RadLabel ID="RadLabel5" runat="server" Text="End date" /><telerik:RadTextBox ID="spdtxtbEndDate" runat="server" ReadOnly="true" /></div>
                        <div id="Div11" runat="server"><telerik:RadButton ID="spdbtnTimeEdit" runat="server" Text="Edit" OnClick="btnEdit_Click" /></div>
                    </div>
                    <telerik:RadLabel ID="lblDefaultSchVal" runat="server" Text="Default value" />
                    <div id="divDefaultSchVal" runat="server">
                        <uc:ScheduleValue ID="spdScheduleValue" runat="server" />
                    </div>
                    <telerik:RadButton ID="spdbtnSubmit" runat="server" Text="OK" OnClick="SchedulePropertyDialogButton_OK_Click" />
                    <telerik:RadButton ID="spdbtnCancel" runat="server" Text="Cancel" OnClick="SchedulePropertyDialogButton_Cancel_Click" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </ContentTemplate>
    </telerik:RadWindow>

    <telerik:RadWindow ID="WeekAndDayEntryWindow" runat="server" Title="Week and Day">
        <ContentTemplate>
            <asp:UpdatePanel ID="upWeekNDayWindow" runat="server" UpdateMode="Conditional">
                <ContentTemplate>
            <telerik:RadDropDownList ID="wdeddlWeekOfMonth" runat="server">
                    <asp:ListItem Text="Any" Value="Any" />
                    <asp:ListItem Text="Days 1-7" Value="1" />
                    <asp:ListItem Text="Days 8-14" Value="2" />
                    <asp:ListItem Text="Days 15-21" Value="3" />
                    <asp:ListItem Text="Days 22-28" Value="4" />
                    <asp:ListItem Text="Days 29-31" Value="5" />
                    <asp:ListItem Text="Last 7 days" Value="6" />
            </telerik:RadDropDownList>
            <telerik:RadDropDownList ID="wdeddlWeekDay" runat="server">
                    <asp:ListItem Text="Any" Value="Any" />
                    <asp:ListItem Text="Monday" Value="Monday" />
                    <asp:ListItem Text="Tuesday" Value="Tuesday" />
                    <asp:ListItem Text="Wednesday" Value="Wednesday" />
                    <asp:ListItem Text="Thursday" Value="Thursday" />
                    <asp:ListItem Text="Friday" Value="Friday" />
                    <asp:ListItem Text="Saturday" Value="Saturday" />
                    <asp:ListItem Text="Sunday" Value="Sunday" />
            </telerik:RadDropDownList>
            <telerik:RadDropDownList ID="wdeddlMonth" runat="server">
                    <asp:ListItem Text="Any" Value="Any" />
                    <asp:ListItem Text="January" Value="January" />
                    <asp:ListItem Text="February" Value="February" />
                    <asp:ListItem Text="March" Value="March" />
                    <asp:ListItem Text="April" Value="April" />
                    <asp:ListItem Text="May" Value="May" />
                    <asp:ListItem Text="June" Value="June" />
                    <asp:ListItem Text="July" Value="July" />
                    <asp:ListItem Text="August" Value="August" />
                    <asp:ListItem Text="September" Value="September" />
                    <asp:ListItem Text="October" Value="October" />
                    <asp:ListItem Text="November" Value="November" />
                    <asp:ListItem Text="December" Value="December" />
                    <asp:ListItem Text="Odd months" Value="Odd" />
                    <asp:ListItem Text="Even months" Value="Even" />
            </telerik:RadDropDownList>
                    <telerik:RadButton ID="wdebtnSubmit" runat="server" Text="OK" OnClick="WeekAndDayEntryOKButton_Click" />
                    <telerik:RadButton ID="wdebtnCancel" runat="server" Text="Cancel" OnClick="WeekAndDayEntryCancelButton_Click" />
                </ContentTemplate>
            </asp:UpdatePanel>
        </ContentTemplate>
    </telerik:RadWindow>

    <telerik:RadWindow ID="UnsavedChangesWindow" runat="server" Title="Unsaved Changes">
        <ContentTemplate>
            The schedule has unsaved changes.
            <telerik:RadButton ID="btnUnsavedContinue" runat="server" Text="Continue" OnClick="btnUnsavedContinue_Click" />
            <telerik:RadButton ID="btnUnsavedCancel" runat="server" Text="Cancel" OnClick="btnUnsavedCancel_Click" />
        </ContentTemplate>
    </telerik:RadWindow>
</asp:Content>
