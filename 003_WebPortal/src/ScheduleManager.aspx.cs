/*
 * Code-behind for a schedule management page. On every request it checks login, anonymous access
 * and Scheduler module permission, then looks up the side-panel controls and binds a tree of
 * schedule categories and virtual schedules built by getScheduleTreeRows. On the first request it
 * creates the appointment collections and marks no schedule as selected; later postbacks reuse
 * them. Selecting a schedule, including one named by the virtualScheduleId query value, leads to
 * getScheduleForNode, which picks the visible calendar, context-menu items and loader from the
 * schedule type and passes results to a matching completion method. Load failures appear in an
 * error label and a popup started by a client script.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data.SqlClient;
using Telerik.Web.UI;
using NortaZo.TC.BACnetSchedulePeriod;
using NortaZo.TC.DAL;
using KMDGlobals = NortaZo.TC.KMDGlobals;
using TC.Web.UserControls;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using NortaZo.TC.BACGlobals;
using System.Web.UI.HtmlControls;
using TrackChangesLogTimeZones;
using NortaZo.TC.BACnAdapter;
using NortaZo.TC.WebPortal.UserControls;
using NortaZo.TC.IntegrationGlobals;

namespace NortaZo.TC.WebPortal
{
    public partial class ScheduleManager : PageBase
    {
        /* Page_Load
         * Parameters   : 
         *      sender  -   object
         *      e       -   EventArgs: event arguments of this event
         * Returns      : void
         * Functionality: Function called when webpage loaded, here treeview software gets populated
        */
        protected void Page_Load(object sender, EventArgs e)
        {
            // The tree sits inside a side-panel item, so it is found by the item's value and the
            // control's ID on every request before any code below uses it.
            RadTreeView1 = (RadTreeView)schedulerSidePanels.FindItemByValue("schedulerSidePanelTreeView").FindControl("RadTreeView1");
                if (false == LoggedIn) // If the user is not logged in...
                {   // Check to see if allow anonymous is enabled and if so - setup environment for anonymous sessions
                    // checkAnonymousMode is expected to set Session["RefID"] when an anonymous
                    // session is set up; the null test below treats a missing value as a failed
                    // login.
                    checkAnonymousMode();

                    if (null == Session["RefID"]) // The user is not logged in and has not suscessfully been auto logged in as an anonymous user
                    {
                        deniedPermissionRedirect(Common.SitePermissionDeniedMsg);
                        return;
                    }
                }
                // A user without Scheduler permission, logged in or not, gets in only if anonymous
                // access is allowed, the "Anonymous" group exists, and that group holds the
                // Scheduler permission. Every failed check redirects with the same message and
                // returns, so nothing further in Page_Load runs.
                if (!_dal.hasModulePermissions(TCModules.Scheduler, this.UserId))//Check for user permission
                {
                    if (!AllowAnonymousAccess)
                    { // Scheduler permission or anonymous access not allowed, redirect
                        deniedPermissionRedirect(Common.SitePermissionDeniedMsg);
                        return;
                    }
                    // Check for Anonymous user Scheduler permission.
                    int groupId = -1;
                    // GetGroupID returns false when the group can't be read, and the ID is taken
                    // from the ref argument only on success.
                    if (!_dal.GetGroupID("Anonymous", ref groupId))
                    {
                        deniedPermissionRedirect(Common.SitePermissionDeniedMsg);
                        return;
                    }
                    bool basicHasGroupPermission = false;
                    string groupErrorMessage = String.Empty;
                    // Both a failed query and a successful query that reports no permission
                    // redirect.
                    if (!_dal.DoesGroupHaveModulePermission(groupId, TCModules.Scheduler, ref basicHasGroupPermission, ref groupErrorMessage) || !basicHasGroupPermission)
                    {
                        deniedPermissionRedirect(Common.SitePermissionDeniedMsg);
                        return;
                    }
                }

            if (!IsPostBack) // When the page first loads...
            {
                // -1000 marks that no schedule has been chosen yet; the query-string check at the
                // end of Page_Load relies on it.
                m_selectedScheduleID = -1000;
                // The selected date is stored as one second past midnight of today.
                // RadAjaxManager2_AjaxRequest and getSelectedSchedulerDate store dates the same
                // way.
                schedulerSelectedDate = DateTime.Today + new TimeSpan(0, 0, 1);
                // These collections are created only on the first request. Postbacks use them as
                // they are, and ClearAllCollections empties them without creating new ones.
                scheduleAppointments = new ObservableCollection<ScheduleAppointment>();
                m_weeklyScheduleAppointments = new ObservableCollection<ScheduleAppointmentWeekly>();
                m_ExceptionScheduleScheduleAppointments = new List<ScheduleAppointmentException>();
                m_ExceptionScheduleSchedules = new Dictionary<int, ExceptionSchedule>();
                m_weeklyScheduleItems = new ObservableCollection<SchedulerTordavexWeeklyAppointment>();
                m_scheduleDefaultProp = new SchedulerScheduleDefault();
                _kmdOverrideWeeklyScheduleItems = new List<SchedulerTordavexWeeklyAppointment>();
                _kmdOverrideWeeklyAppointments = new ObservableCollection<ScheduleAppointmentWeeklyKMDOverride>();
                // Saving stays off, and the unsaved-changes label stays hidden, until a schedule
                // is loaded and edited.
                btnSaveSchedule.Enabled = false;
                lblunsavedChanges.Visible = false;
                RadTreeView1.DataTextField = "Name";
                RadTreeView1.DataFieldID = "Id"; // Be explict on what the unique identifier is.
                RadTreeView1.DataFieldParentID = "ParentId"; // Be explict on what the unique identifier is.

                string errorMessage = String.Empty;
                // If the tree rows can't be read, an empty list is bound so the tree still
                // renders, and the exception text is shown in the error panel.
                if (!this.getScheduleTreeRows(this.UserId, out _scheduleCategoriesAndGroups, out errorMessage))
                {
                    _scheduleCategoriesAndGroups = new List<SchedulerTreeViewRow>();
                    lblemErrorMessage.Text = errorMessage;
                    udpErrorMessage.Update();
                }
                
                RadTreeView1.DataSource = _scheduleCategoriesAndGroups;
                RadTreeView1.DataBind();
                // KeyAddOn is a counter added to the startup-script key. Each error popup
                // increments it, because ScriptManager skips a script whose type and key were
                // already registered.
                this.KeyAddOn = 0;
            }

            // Event handlers do not carry over between requests, so the year view's date-change
            // handler is attached again on every load.
            KMDYearView.SelectedDatesChanged += new KMDAnnualYearView.OnSelectedDatesChanged(KMDSelectedDatesChanged);
            
            // Page_Load sets the type to weekly on every request; getScheduleForNode replaces it
            // when the loaded schedule's type is a defined enum value.
            ScheduleType = TORDAVEXScheduleType.TORDAVEXWeekly;

            // These controls sit inside side-panel items, so they are found by item value and
            // control ID on every request before any handler uses them.
            grdSidePanelExceptions = (RadGrid)schedulerSidePanels.FindItemByValue("schedulerSidePanelExceptions").FindControl("grdSidePanelExceptions");
            exceptionGridUpdatePanel = (UpdatePanel)schedulerSidePanels.FindItemByValue("schedulerSidePanelExceptions").FindControl("udpSidePanelGrid");
            schedulePropertiesUpdatePanel = (UpdatePanel)schedulerSidePanels.FindItemByValue("scheduleSidePanelProperties").FindControl("udpSidePanelScheduleDefualt");

            txtSidePanelPropertiesDefaultValue = (RadLabel)schedulerSidePanels.FindItemByValue("scheduleSidePanelProperties").FindControl("txtSidePanelPropertiesDefaultValue");
            txtSidePanelPropertiesStartDate = (RadLabel)schedulerSidePanels.FindItemByValue("scheduleSidePanelProperties").FindControl("txtSidePanelPropertiesStartDate");
            txtSidePanelPropertiesStopDate = (RadLabel)schedulerSidePanels.FindItemByValue("scheduleSidePanelProperties").FindControl("txtSidePanelPropertiesStopDate");
            btnSidePanelProperties = (RadButton)schedulerSidePanels.FindItemByValue("scheduleSidePanelProperties").FindControl("btnSidePanelProperties");

            // When weekly appointments are present, each appointment is renumbered from appIDCount
            // before being rebound. For example, with appIDCount at 5 and three appointments, the
            // IDs become "5", "6" and "7", and the counter ends at 8.
            if (Session["WeeklyAppointments"] != null)
            {
                this.RadScheduler1.Appointments.Clear();
                foreach (ScheduleAppointment item in scheduleAppointments)
                {
                    item.AppmtId = appIDCount.ToString();
                    appIDCount++;
                }
                this.RadScheduler1.DataSource = scheduleAppointments;
                udpSchedulePanel.Update();
                exceptionGridUpdatePanel.Update();
                schedulePropertiesUpdatePanel.Update();
                AllowDataBoundListEdit = false;
            }
            this.RadScheduler1.TimelineView.UserSelectable = false;
            this.RadScheduler1.YearView.UserSelectable = true;
            this.RadScheduler1.TimelineView.UserSelectable = true;
            RadTreeView1.DataTextField = "Name";
            RadTreeView1.DataFieldID = "Id"; // Be explict on what the unique identifier is.
            RadTreeView1.DataFieldParentID = "ParentId"; // Be explict on what the unique identifier is.
            // The tree list is emptied and, below, rebuilt and rebound on postbacks unless the
            // posting control's name contains RadTreeView1. A postback raised by the tree itself
            // keeps the nodes it was bound with.
            _scheduleCategoriesAndGroups.Clear();
            if (this.Page.IsPostBack && !Form.Page.Request[postEventSourceID].ToString().Contains("RadTreeView1"))
            {
                string errorMessage = String.Empty;
                this.getScheduleTreeRows(UserId, out _scheduleCategoriesAndGroups, out errorMessage);
                
                RadTreeView1.DataSource = _scheduleCategoriesAndGroups;
                RadTreeView1.DataBind();
            }
            // The panel view is rebuilt for the current ScheduleType on every request.
            PopulatePanelView();
            // A virtualScheduleId in the query string opens that schedule only while no schedule
            // is selected. The tree is searched by the node attribute "ScheduleId", and a value
            // with no matching node is ignored.
            if (m_selectedScheduleID == -1000 && Request.QueryString["virtualScheduleId"] != null)
            {
                RadTreeNode node = RadTreeView1.FindNodeByAttribute("ScheduleId", Request.QueryString["virtualScheduleId"].ToString());
                if (node != null)
                {
                    nodeSelectProcess(node);
                }
            }
        }

        /* RadAjaxManager2_AjaxRequest
         * Parameters   : 
         *      sender  -   object
         *      e       -   AjaxRequestEventArgs: event arguments of RadAjax request
         * Returns      : void
         * Functionality: Event call when AjaxRequest (e.g Calendar viewing date chnaged) is performed on Scheduler
        */
        protected void RadAjaxManager2_AjaxRequest(object sender, AjaxRequestEventArgs e)
        {
            // DateTime.Parse throws on an argument it cannot read as a date, and this handler does
            // not catch it. Only the date part is kept, moved to one second past midnight.
            DateTime tempDate = DateTime.Parse(e.Argument);
            schedulerSelectedDate = tempDate.Date + new TimeSpan(0, 0, 1);
            // The hidden field is cleared so getSelectedSchedulerDate will not later replace this
            // date with an older value held there.
            hdnSelectedDate.Value = null;
            this.RadScheduler1.SelectedDate = schedulerSelectedDate;
            // The scheduler's selected date is set before OnViewportChange runs, so that handler
            // sees the new date.
            OnViewportChange();
        }


        /* getScheduleTreeRows
         * Parameters   : 
         *      userID              -   int          : id of user 
         *      scheduleCategoryid  -   out List<SchedulerTreeViewRow> : categories of schedule
         *      errorMessage        -   out string   : error message
         * Returns      : bool: if schedule rows terminated succesfully true is returned otherwise false
         * Functionality: Gets schedule tree rows containing schedule information from table and
         *                stores them in scheduleCategoriesAndGroups variable.
        */
        private bool getScheduleTreeRows(int userID, out List<SchedulerTreeViewRow> scheduleCategoriesAndGroups, out string errorMessage)
        {
            // Builds a flat list of tree rows, linked by Id and ParentId. Category rows come
            // first, then the virtual schedules shown under them. Any exception makes the method
            // return false with a null list and the exception text as the message.
            try
            {        
                WebScheduleDataSet.CategoryDataTable schedulerCategories = new WebScheduleDataSet.CategoryDataTable();
                WebScheduleDataSet.VirtualScheduleDataTable virtualSchedules = new WebScheduleDataSet.VirtualScheduleDataTable();
                WebScheduleDataSet.scheduleUserGroupDataTable scheduleUserGroups = new WebScheduleDataSet.scheduleUserGroupDataTable();
                List<int> scheduleIds = new List<int>();
                DAL.GetAllScheduleCategories(schedulerCategories);

                DAL.getAllVirtualSchedule(virtualSchedules);
                // The schedule IDs listed in the user's schedule user-group rows are collected
                // without duplicates. Virtual schedules with those IDs are left out of the tree.
                DAL.ReadScheduleUserGroupByUserId(scheduleUserGroups, userID);
                foreach (WebScheduleDataSet.scheduleUserGroupRow tempRow in scheduleUserGroups)
                {
                    if (!scheduleIds.Contains(tempRow.scheduleId))
                        scheduleIds.Add(tempRow.scheduleId);
                }

                scheduleCategoriesAndGroups = new List<SchedulerTreeViewRow>();

                // A virtual schedule is kept only if its ID is not in scheduleIds and it either
                // has type 3 or at least one member. Every other row is deleted so the category
                // pass below skips it.
                foreach (WebScheduleDataSet.VirtualScheduleRow tempVirtualScheduleRow in virtualSchedules)
                {
                    if (!scheduleIds.Contains(tempVirtualScheduleRow.ID))
                    {
                        if (tempVirtualScheduleRow.ScheduleType == 3 || DAL.ReadVirtualScheduleMembersCount(tempVirtualScheduleRow.ID) > 0)
                        {
                            // The schedule's tree Id is its negated ID, which keeps it apart from
                            // the category Ids in the same Id space. Its parent is its category.
                            // For example, schedule 7 in category 2 becomes row Id -7 with
                            // ParentId 2.
                            scheduleCategoriesAndGroups.Add(new SchedulerTreeViewRow(-tempVirtualScheduleRow.ID, tempVirtualScheduleRow.CatID, tempVirtualScheduleRow.ID, tempVirtualScheduleRow.Name, tempVirtualScheduleRow.NumTV, tempVirtualScheduleRow.NumExc, 1, 0,tempVirtualScheduleRow.ScheduleType));
                            continue;
                        }                                              
                    }
                    tempVirtualScheduleRow.Delete();
                }
                // AcceptChanges removes the rows marked deleted, so the loop below sees only the
                // schedules that were added to the tree.
                virtualSchedules.AcceptChanges();
                int firstVirtualScheduleIndex = 0;   // index of the first virtual schedule row displayed - cat and vsch vs vsch
                // Each category that has at least one kept schedule gets one row, because of the
                // break, with parent 0. Rows go in at a moving index so categories keep their
                // table order ahead of all schedules. Example: categories 1, 2 and 3 with
                // schedules only in 1 and 3 give the list [category 1, category 3, schedules...].
                foreach (WebScheduleDataSet.CategoryRow tempCategory in schedulerCategories)
                {
                    foreach (WebScheduleDataSet.VirtualScheduleRow tempVirtualScheduleRow in virtualSchedules)
                    {
                        if(tempVirtualScheduleRow.CatID == tempCategory.ID)
                        {
                            scheduleCategoriesAndGroups.Insert(firstVirtualScheduleIndex, new SchedulerTreeViewRow(tempCategory.ID, 0, 0, tempCategory.Name, 0, 0));
                            firstVirtualScheduleIndex += 1;
                            break;
                        }
                   }
                }
                errorMessage = String.Empty;
                return true;
            }
            catch (Exception e)
            {
                scheduleCategoriesAndGroups = null;
                errorMessage = e.ToString();
                return false;
            }
        }
        /* getSelectedSchedulerDate
         * Parameters   : void
         * Returns      : DateTime  : time of schedule
         * Functionality: Used to get selected time from hidden feild 
        */
        private DateTime getSelectedSchedulerDate()
        {
            // A readable date in the hidden field wins over the stored date and is used once. The
            // stored date becomes its date at one second past midnight and the field is emptied.
            // The method returns the parsed value as it was read, not that normalized form.
            DateTime tempDateTime;
            string hdnSelectedResult = hdnSelectedDate.Value;
            if (hdnSelectedResult != null && !String.IsNullOrWhiteSpace(hdnSelectedResult) && DateTime.TryParse(hdnSelectedResult, out tempDateTime))
            {
                schedulerSelectedDate = tempDateTime.Date + new TimeSpan(0, 0, 1);
                hdnSelectedDate.Value = String.Empty;
                return tempDateTime;
            }
            // With an empty or unreadable hidden field, the last stored selected date is returned
            // unchanged.
            return schedulerSelectedDate;
        }
        /* ClearAllCollections
         * Parameters   : void:
         * Returns      : void
         * Functionality: used to clear all schedules
        */
        private void ClearAllCollections()
        {
            // Resets the page to a no-schedule state: empties every schedule collection, the
            // scheduler appointments and the year-view selection, and restores the scheduler and
            // name label.
            m_weeklyScheduleItems.Clear();
            m_weeklyScheduleAppointments.Clear();
            m_ExceptionScheduleScheduleAppointments.Clear();
            scheduleAppointments.Clear();
            m_ExceptionScheduleSchedules.Clear();
            _kmdOverrideWeeklyScheduleItems.Clear();
            _kmdOverrideWeeklyAppointments.Clear();
            if (m_ExceptionScheduleScheduleAppointmentsPcBased != null)
                m_ExceptionScheduleScheduleAppointmentsPcBased.Clear();
            // getScheduleForNode appends context-menu items without removing any, so these menus
            // must be cleared before another schedule loads or items repeat.
            this.SchedulerAppointmentSlotContextMenu.Items.Clear();
            this.SchedulerTimeSlotContextMenu.Items.Clear();
            m_effectivePeriodProp = null;
            // The default value is reset to "None" with data type "DATA_TYPE_NULL", the same form
            // getScheduleForNode uses for a weekly schedule with no default.
            m_scheduleDefaultProp = new SchedulerScheduleDefault();
            m_scheduleDefaultProp.Value = "None";
            m_scheduleDefaultProp.DataTypeString = "DATA_TYPE_NULL";
            ScheduleDataTypeString = string.Empty;
            m_ExceptionScheduleSchedules.Clear();
            m_weeklyScheduleAppointments.Clear();
            this.RadScheduler1.Appointments.Clear();
            KMDYearView.SelectNone();
            this.RadScheduler1.Style["display"] = "block";
            ScheduleNameText = "Schedule Name: ";
        }
        /* getScheduleForNode
         * Parameters   : 
         *      scheduleName    -   string      : name of schedule
         *      scheduleType    -   int         : type of schedule
         *      scheduleID      -   int         : id of schedule
         *      errorMessage    -   out string  : variable used for error reporting
         * Returns      : bool: if schedule is retrieved succesfully true is returned otherwise false
         * Functionality: Based on various types of the schedules i.e TordavexWeekly, TordavexExceptio, TordavexKmdOverrride, is used to 
         *                populate the respective schedule from the database
        */
        private bool getScheduleForNode(string scheduleName, int scheduleType, int scheduleID, out string errorMessage)
        {
            // Records the selected ID and name, then branches on ScheduleType to set up the
            // controls and call that type's loader. A scheduleType that is not a defined enum
            // value leaves ScheduleType as it was and SchedulerTypeString empty.
            errorMessage = string.Empty;
            SchedulerTypeString = string.Empty;
            m_selectedScheduleID = scheduleID;
            string scheduleDataTypeString;
            ScheudleBACnetDateRange effectvePeriod = null;
            List<SchedulerTordavexWeeklyAppointment> KmdWeeklyScheduleItems = new List<SchedulerTordavexWeeklyAppointment>();
            DateTime[] kmdAnnualSelectedDates;
            SortedDictionary<string, string> allowedValues = new SortedDictionary<string, string>();
            List<SchedulerTordavexExceptionSchedule> tordavexExceptionSchedules = new List<SchedulerTordavexExceptionSchedule>();
            if (Enum.IsDefined(typeof(TORDAVEXScheduleType), scheduleType))
            {
                SchedulerTypeString = ((TORDAVEXScheduleType)scheduleType).ToString();
                ScheduleType = (TORDAVEXScheduleType)scheduleType;
            }
            ScheduleNameText = scheduleName;
            try
            {
                // Weekly schedules use the scheduler view and show the second and third side-panel
                // items. The other types hide those items.
                if (ScheduleType == TORDAVEXScheduleType.TORDAVEXWeekly)
                {
                    this.RadScheduler1.Style["display"] = "block";
                    KMDYearView.Disply = false;
                    this.schedulerSidePanels.Items[1].Visible = true;
                    this.schedulerSidePanels.Items[2].Visible = true;
                    udpSchedulePanel.Update();
                    exceptionGridUpdatePanel.Update();
                    schedulePropertiesUpdatePanel.Update();
                    // Each menu gets its own RadMenuItem instances, because one item object cannot
                    // belong to two menus. Each item's Value tells the two actions apart.
                    RadMenuItem tempRadMenuItemWeekly = new RadMenuItem(_menuItemWeekly);
                    RadMenuItem tempRadMenuItemException = new RadMenuItem(_menuItemException);
                    SchedulerScheduleDefault scheduleDefaultProp = new SchedulerScheduleDefault();
                    tempRadMenuItemException.Value = "Excpetion";
                    tempRadMenuItemWeekly.Value = "Weekly";
                    this.SchedulerTimeSlotContextMenu.Items.Add(tempRadMenuItemWeekly);
                    this.SchedulerTimeSlotContextMenu.Items.Add(tempRadMenuItemException);

                    RadMenuItem tempRadMenuItemWeekly1 = new RadMenuItem(_menuItemWeekly);
                    RadMenuItem tempRadMenuItemException1 = new RadMenuItem(_menuItemException);
                    tempRadMenuItemWeekly1.Value = "Weekly";
                    this.SchedulerAppointmentSlotContextMenu.Items.Add(tempRadMenuItemWeekly1);
                    tempRadMenuItemException1.Value = "Excpetion";
                    this.SchedulerAppointmentSlotContextMenu.Items.Add(tempRadMenuItemException1);
                    RadTreeView1.Height = 523;
                    // GetSchedule fills the data type, allowed values, default, weekly items,
                    // exception schedules and effective period together. On failure nothing here
                    // is stored, and the error popup is shown.
                    if (!scheduleGlobals.GetSchedule(this.UserName, ref scheduleID, out scheduleDataTypeString, out allowedValues, out scheduleDefaultProp, out KmdWeeklyScheduleItems, out tordavexExceptionSchedules, out effectvePeriod, out errorMessage))
                    {
                        lblemErrorMessage.Text = errorMessage;
                        udpErrorMessage.Update();
                        this.KeyAddOn++;
                        string JSErrorPopup = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + this.KeyAddOn, JSErrorPopup, true);
                        return false;
                    }
                    m_AllowedValues = allowedValues;
                    m_scheduleDataTypeString = scheduleDataTypeString;
                    // A default of data type "DATA_TYPE_NULL" is kept as the value "None" with
                    // that type, the form PopulatePanelProperty checks for.
                    if (scheduleDefaultProp.DataTypeString == "DATA_TYPE_NULL")
                    {
                        m_scheduleDefaultProp = new SchedulerScheduleDefault("None", scheduleDefaultProp.DataTypeString);
                    }
                    else
                    {
                        m_scheduleDefaultProp = scheduleDefaultProp;
                    }
                    PopulatePanelView();
                    // The panel view is rebuilt before GetScheduleCompleted receives everything
                    // the loader returned, including the now-stored allowed values and default.
                    this.GetScheduleCompleted(scheduleID, m_scheduleDataTypeString, m_AllowedValues, m_scheduleDefaultProp, KmdWeeklyScheduleItems, tordavexExceptionSchedules, effectvePeriod, true, errorMessage);
                }
                else if (ScheduleType == TORDAVEXScheduleType.TORDAVEXOverride)
                {
                    this.RadScheduler1.Style["display"] = "block";
                    KMDYearView.Disply = false;
                    this.schedulerSidePanels.Items[1].Visible = false;
                    this.schedulerSidePanels.Items[2].Visible = false;
                    udpSchedulePanel.Update();
                    exceptionGridUpdatePanel.Update();
                    schedulePropertiesUpdatePanel.Update();
                    RadMenuItem tempRadMenuItemWeekly = new RadMenuItem(_menuItemWeekly);
                    RadMenuItem tempRadMenuItemKmdOveeride = new RadMenuItem("Add KMD Override"); 
                    SchedulerScheduleDefault scheduleDefaultProp = new SchedulerScheduleDefault();
                    tempRadMenuItemKmdOveeride.Value = "KMDOverride";
                    tempRadMenuItemWeekly.Value = "KMDWeekly";
                    this.SchedulerTimeSlotContextMenu.Items.Add(tempRadMenuItemWeekly);
                    this.SchedulerTimeSlotContextMenu.Items.Add(tempRadMenuItemKmdOveeride);

                    RadMenuItem tempRadMenuItemWeekly1 = new RadMenuItem(_menuItemWeekly);
                    RadMenuItem tempRadMenuItemEditOveride = new RadMenuItem("Add KMD Override");
                    tempRadMenuItemWeekly1.Value = "KMDWeekly";
                    this.SchedulerAppointmentSlotContextMenu.Items.Add(tempRadMenuItemWeekly1);
                    tempRadMenuItemEditOveride.Value = "KMDOverride";
                    this.SchedulerAppointmentSlotContextMenu.Items.Add(tempRadMenuItemEditOveride);
                    RadTreeView1.Height = 578;
                    // The override item list is recreated if it is null, so later code that adds
                    // to it has a list to use.
                    if (_kmdOverrideWeeklyScheduleItems == null)
                    {
                        _kmdOverrideWeeklyScheduleItems = new List<SchedulerTordavexWeeklyAppointment>();
                    }
                    if (scheduleGlobals.GetKMDWeeklySchedule(UserId, ref scheduleID, out KmdWeeklyScheduleItems, out errorMessage))
                    {
                        this.GetKMDWeeklyScheduleCompleted(scheduleID, KmdWeeklyScheduleItems);
                    }
                    else
                    {
                        lblemErrorMessage.Text = errorMessage;
                        udpErrorMessage.Update();
                        this.KeyAddOn++;
                        string JSErrorPopup = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + this.KeyAddOn, JSErrorPopup, true);
                        return false;
                    }
                }
                else if (ScheduleType == TORDAVEXScheduleType.KMCKMD)
                {
                    this.RadScheduler1.Style["display"] = "none";
                    KMDYearView.Disply = true;
                    this.schedulerSidePanels.Items[1].Visible = false;
                    this.schedulerSidePanels.Items[2].Visible = false;
                    udpSchedulePanel.Update();
                    exceptionGridUpdatePanel.Update();
                    schedulePropertiesUpdatePanel.Update();
                    RadTreeView1.Height = 578;
                    if (scheduleGlobals.GetKMDAnnualSchedule(UserId, ref scheduleID, out kmdAnnualSelectedDates, out errorMessage))
                    {
                        // The dates are stored in KMDAnnualSelectedDates before
                        // GetKMDAnnualScheduleCompleted runs, and that same property is passed to
                        // it.
                        this.KMDAnnualSelectedDates = kmdAnnualSelectedDates;
                        GetKMDAnnualScheduleCompleted(KMDAnnualSelectedDates);
                    }
                    else
                    {
                        lblemErrorMessage.Text = errorMessage;
                        udpErrorMessage.Update();
                        this.KeyAddOn++;
                        string JSErrorPopup = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + this.KeyAddOn, JSErrorPopup, true);
                        return false;
                    }
                }
                else if (ScheduleType == TORDAVEXScheduleType.TORDAVEXPcBased)
                {
                    this.RadScheduler1.Style["display"] = "block";
                    KMDYearView.Disply = false;
                    this.schedulerSidePanels.Items[1].Visible = false;
                    this.schedulerSidePanels.Items[2].Visible = false;
                    udpSchedulePanel.Update();
                    exceptionGridUpdatePanel.Update();
                    schedulePropertiesUpdatePanel.Update();
                    RadMenuItem tempRadMenuItemPcBased = new RadMenuItem("New PC Based Appointment");
                    tempRadMenuItemPcBased.Value = "PCBased";
                    this.SchedulerAppointmentSlotContextMenu.Items.Add(tempRadMenuItemPcBased);

                    RadMenuItem tempRadMenuItemPcBased1 = new RadMenuItem("New PC Based Appointment");
                    tempRadMenuItemPcBased1.Value = "PCBased";
                    this.SchedulerTimeSlotContextMenu.Items.Add(tempRadMenuItemPcBased1);
                    RadTreeView1.Height = 578;
                    m_ExceptionScheduleScheduleAppointmentsPcBased = new ObservableCollection<ScheduleAppointmentExceptionPcBased>();
                    List<SchedulerTordavexExceptionAppointment> pcBasedExceptionScheduleScheduleAppointments = new List<SchedulerTordavexExceptionAppointment>();
                    string pcBasedInfo;
                    string logicString;
                    int protocolType;
                    // Results are stored in fields only when GetSchedulePcBased succeeds, and
                    // ScheduleType is set again before GetSchedulePcBasedCompleted runs.
                    if (scheduleGlobals.GetSchedulePcBased(UserId, scheduleID, out scheduleDataTypeString, out allowedValues, out pcBasedExceptionScheduleScheduleAppointments, out effectvePeriod, out pcBasedInfo, out logicString, out protocolType, out errorMessage))
                    {
                        pcExceptionAppointments = pcBasedExceptionScheduleScheduleAppointments;
                        m_scheduleDataTypeString = scheduleDataTypeString;
                        m_logicString = logicString;
                        m_protocolType = protocolType;
                        m_AllowedValues = allowedValues;
                        ScheduleType = TORDAVEXScheduleType.TORDAVEXPcBased;
                        GetSchedulePcBasedCompleted(pcExceptionAppointments);
                    }
                    else
                    {
                        lblemErrorMessage.Text = errorMessage;
                        udpErrorMessage.Update();
                        this.KeyAddOn++;
                        string JSErrorPopup = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + this.KeyAddOn, JSErrorPopup, true);
                        return false;
                    }


                }
            }
            catch (Exception e)
            {
                lblemErrorMessage.Text = e.ToString();
                udpErrorMessage.Update();
                this.KeyAddOn++;
                string JSErrorPopup = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + this.KeyAddOn, JSErrorPopup, true);
                return false;
            }
            // True is also returned when ScheduleType matches none of the four branches, in which
            // case nothing is loaded.
            return true;
        }
        /* PopulatePanelView
         * Parameters   : void:
         * Returns      : void
         * Functionality: Used to populate panel depending upon the schedule type selected
        */
        private void PopulatePanelView()
        {
            // Builds view items: one weekly entry, plus four exception entries for weekly
            // schedules or two override entries for override schedules.
            List<ViewItem> tempListViewItem = new List<ViewItem>();

            tempListViewItem.Add(new ViewItem(0, true, "Weekly Schedule"));
            if (ScheduleType == TORDAVEXScheduleType.TORDAVEXWeekly)
            {
                tempListViewItem.Add(new ViewItem(0, true, "Exception 1"));
                tempListViewItem.Add(new ViewItem(0, true, "Exception 2"));
                tempListViewItem.Add(new ViewItem(0, true, "Exception 3"));
                tempListViewItem.Add(new ViewItem(0, true, "Exception 4"));
                return;
            }
            else if (ScheduleType == TORDAVEXScheduleType.TORDAVEXOverride)
            {
                tempListViewItem.Add(new ViewItem(0, true, "Override 1"));
                tempListViewItem.Add(new ViewItem(1, true, "Override 2"));
            }
        }
        /// <summary>
        /// Fills the properties panel from the stored default and effective period. A null-type
        /// default shows "None". Enumerated values, and unsigned values that have allowed values,
        /// are converted by GetEnumerateValue, which also reports whether the value is valid. Other
        /// values are shown as stored. An invalid value gets invalidToolTipMessage as its tooltip.
        /// The start and stop dates change only when an effective period exists, so otherwise the
        /// earlier text stays. Exceptions are shown through the error popup and are not passed up.
        /// </summary>
        private void PopulatePanelProperty()
        {
            try
            {
                bool isValid = true;
                if (m_scheduleDefaultProp.DataTypeString == "DATA_TYPE_NULL")
                {
                    this.txtSidePanelPropertiesDefaultValue.Text = "None";
                }
                else if (ScheduleDataTypeString.Equals("DATA_TYPE_ENUMERATED") || (ScheduleDataTypeString.Equals("DATA_TYPE_UNSIGNED") && m_AllowedValues.Count > 0))
                {
                    txtSidePanelPropertiesDefaultValue.Text = GetEnumerateValue(m_scheduleDefaultProp.Value, m_AllowedValues, out isValid);
                }
                else
                {
                    this.txtSidePanelPropertiesDefaultValue.Text = m_scheduleDefaultProp.Value;
                }
                txtSidePanelPropertiesDefaultValue.ToolTip = isValid ? "" : invalidToolTipMessage;

                if (m_effectivePeriodProp != null)
                {
                    this.txtSidePanelPropertiesStartDate.Text = m_effectivePeriodProp.StartDate.ToString();
                    this.txtSidePanelPropertiesStopDate.Text = m_effectivePeriodProp.EndDate.ToString();
                }
            }
            catch (Exception e)
            {
                lblemErrorMessage.Text = e.ToString();
                udpErrorMessage.Update();
                this.KeyAddOn++;
                string JSErrorPopup = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + this.KeyAddOn, JSErrorPopup, true);
            }
        }
    }
}
