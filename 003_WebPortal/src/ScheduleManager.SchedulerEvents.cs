/*
 * Handles the server-side events of the schedule page's Telerik RadScheduler and RadTreeView:
 * context menu clicks on appointments and time slots, tree node binding and clicks, scheduler form
 * creation, pre-render date selection, time slot highlighting and appointment tooltips. Selecting
 * a tree node reloads and rebinds the tree, then loads that node's schedule into the page fields
 * that the other handlers read, such as m_selectedScheduleID, the override counters,
 * m_ExceptionScheduleSchedules and m_ListofScheduleBoundAppointments. Each path that opens a
 * dialog first calls an initializer to fill the dialog's server controls. It then increments
 * KeyAddOn and registers a startup script that finds the RadWindow by ClientID, sets its title and
 * shows it once the client finishes loading.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Telerik.Web.UI;
using NortaZo.TC.Globals;
using NortaZo.TC.IntegrationGlobals;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.DataAccessLayer;
using System.Xml.Serialization;
using System.Data.SqlClient;

namespace NortaZo.TC.WebPortal
{
    /// <summary>
    /// Class of the Schedule app.
    /// </summary>
    public partial class ScheduleManager : PageBase
    {
        /// <summary>
        /// Processes Appointment Context Menu Item Clicks. For adding a controlItem to the Context Menu ---> see RadScheduler1_AppointmentContextMenuCreated.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RadScheduler1_AppointmentContextMenuItemClicking(object sender, AppointmentContextMenuItemClickedEventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();

            // The menu values are compared exactly, so they must match the item values character
            // for character, including the "Excpetion" spelling below; a value that matches no
            // branch does nothing beyond the session timeout reset.
            if (e.MenuItem.Value == "Weekly")
            {//Weekly
               
                // This branch passes TORDAVEXScheduleType.Weekly explicitly rather than the page's
                // ScheduleType, so the dialog is set up as weekly whatever type the selected
                // schedule has; the time slot handler passes ScheduleType instead.
                ScheduleDialogInitilize(m_selectedScheduleID, e.Appointment.Start, e.Appointment.End, m_scheduleDataTypeString, m_AllowedValues, TORDAVEXScheduleType.Weekly);
                
                // ScriptManager ignores a second registration with the same type and key, so the
                // counter is appended to the key to make each registration in a request distinct;
                // without it a second popup in the same postback would never be emitted.
                KeyAddOn++;
                // Sys.Application.add_load runs the handler on every client load, including later
                // partial postbacks, so the function removes itself after showing the window;
                // otherwise the dialog would reopen on each following async update.
                string KeyScriptString = "function JSScheduleDialogPopup()" +
                    "{var window = $find(\"" + ScheduleDialogWindow.ClientID + "\"); window.set_title('Add Weekly Schedule'); window.show(); Sys.Application.remove_load(JSScheduleDialogPopup);}" +
                    "Sys.Application.add_load(JSScheduleDialogPopup);";
                // The final true makes ScriptManager wrap the text in script tags, so the string
                // must be bare JavaScript.
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showScheduleDialogKey + KeyAddOn, KeyScriptString, true);
                
            }
            else if (e.MenuItem.Value == "KMDWeekly")
            {//KMDWeekly
               
                // KMD weekly reuses the weekly dialog and title but passes the KMDWeekly type
                // explicitly, which the initializer receives as its last argument.
                ScheduleDialogInitilize(m_selectedScheduleID, e.Appointment.Start, e.Appointment.End, m_scheduleDataTypeString,m_AllowedValues, TORDAVEXScheduleType.KMDWeekly);

                KeyAddOn++;
                string KeyScriptString = "function JSScheduleDialogPopup()" +
                    "{var window = $find(\"" + ScheduleDialogWindow.ClientID + "\"); window.set_title('Add Weekly Schedule'); window.show(); Sys.Application.remove_load(JSScheduleDialogPopup);}" +
                    "Sys.Application.add_load(JSScheduleDialogPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showScheduleDialogKey + KeyAddOn, KeyScriptString, true);
            }
            else if (e.MenuItem.Value == "KMDOverride")
            {//KMD Override

                // The override dialog is refused only when both counters are 4 or more; for
                // example, counts of 4 and 3 still open the dialog.
                if (m_KMDORCount1 >= 4 && m_KMDORCount2 >= 4)
                {
                    // The text is set on the label and its update panel is refreshed so that the
                    // message reaches the client in the partial response before the popup script
                    // shows the error window.
                    lblemErrorMessage.Text = "Max number of Override schedules have been reached.";
                    udpErrorMessage.Update();
                    KeyAddOn++;
                    string KeyScriptString = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}" +
                        "Sys.Application.add_load(JSErrorPopup);";
                    ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + KeyAddOn, KeyScriptString, true);
                }
                else
                {                  
                    // Overrides use the initializer overload that takes the two override counters
                    // instead of the data type string and allowed values.
                    ScheduleDialogInitilize(m_selectedScheduleID, m_KMDORCount1, m_KMDORCount2, e.Appointment.Start, e.Appointment.End);

                    KeyAddOn++;
                    string KeyScriptString = "function JSScheduleDialogPopup()" +
                        "{var window = $find(\"" + ScheduleDialogWindow.ClientID + "\"); window.set_title('Add KMD Overrride'); window.show(); Sys.Application.remove_load(JSScheduleDialogPopup);}" +
                        "Sys.Application.add_load(JSScheduleDialogPopup);";
                    ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showScheduleDialogKey + KeyAddOn, KeyScriptString, true);
                }
            }
            else if (e.MenuItem.Value == "Excpetion")
            {//Exception
              
                // A new BACDate, the count of existing exception schedules and the two maxima read
                // from the tree node's attributes in nodeSelectProcess are passed, so the maxima
                // come from the last selected node.
                ExceptionDialogInitilize(m_selectedScheduleID, new BACDate(), e.Appointment.Start, e.Appointment.End, m_ExceptionScheduleSchedules.Count, m_scheduleDataTypeString, m_AllowedValues, m_MaxNumberOfExcpetionSchedules, m_MaxnumberofTimeValuePairs);
                
                KeyAddOn++;
                string KeyScriptString = "function JSExceptionPopup(){ var window = $find(\"" + ExceptionScheduleWindow.ClientID + "\"); window.set_title('Add Exception Schedule'); window.show(); Sys.Application.remove_load(JSExceptionPopup);}" +
                    "Sys.Application.add_load(JSExceptionPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showExceptionDialogKey + KeyAddOn, KeyScriptString, true);
            }
            else if (e.MenuItem.Value == "PCBased")
            {//PCBased
               
                // The PC based dialog has its own window and key prefix, and is passed the page's
                // ScheduleType rather than a fixed type.
                InitilizePCBasedScheduleDialog(m_selectedScheduleID, e.Appointment.Start, e.Appointment.End, m_scheduleDataTypeString, m_AllowedValues, ScheduleType);

                KeyAddOn++;
                string KeyScriptString = "function JSPCBasedPopup(){ var window = $find(\"" + PCBasedScheduleWindow.ClientID + "\"); window.set_title('Add PC Based Appointment'); window.show(); Sys.Application.remove_load(JSPCBasedPopup);}" +
                    "Sys.Application.add_load(JSPCBasedPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showPCBasedDialogKey + KeyAddOn, KeyScriptString, true);
            }
        }

        /// <summary>
        /// Processes Timeslot Context Menu Item Clicks. For adding a controlItem to the Context Menu ---> see RadScheduler1_TimeSlotContextMenuCreated.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void RadScheduler1_TimeSlotContextMenuItemClicking(object sender, TimeSlotContextMenuItemClickedEventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();

            // This handler mirrors the appointment menu but takes times from the slot selection;
            // for Weekly it spans from e.TimeSlot's start to e.EndSlot's end, so selecting
            // 08:00-08:30 through 10:30-11:00 gives 08:00-11:00.
            if (e.MenuItem.Value == "Weekly")
            {//Weekly

                // The data type here comes from the ScheduleDataTypeString property, whereas the
                // exception and PC based branches read the m_scheduleDataTypeString field.
                ScheduleDialogInitilize(m_selectedScheduleID, e.TimeSlot.Start, e.EndSlot.End, ScheduleDataTypeString, m_AllowedValues, ScheduleType);

                KeyAddOn++;
                string KeyScriptString = "function JSScheduleDialogPopup()" +
                    "{var window = $find(\"" + ScheduleDialogWindow.ClientID + "\"); window.set_title('Add Weekly Schedule'); window.show(); Sys.Application.remove_load(JSScheduleDialogPopup);}" +
                    "Sys.Application.add_load(JSScheduleDialogPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showScheduleDialogKey + KeyAddOn, KeyScriptString, true);

            }
            else if (e.MenuItem.Value == "KMDWeekly")
            {//KMD Weekly

                // The KMD weekly branch takes both start and end from e.TimeSlot and passes
                // ScheduleType, so the dialog receives only that one slot's range.
                ScheduleDialogInitilize(m_selectedScheduleID, e.TimeSlot.Start, e.TimeSlot.End, ScheduleDataTypeString, m_AllowedValues, ScheduleType);

                KeyAddOn++;
                string KeyScriptString = "function JSScheduleDialogPopup()" +
                    "{var window = $find(\"" + ScheduleDialogWindow.ClientID + "\"); window.set_title('Add Weekly Schedule'); window.show(); Sys.Application.remove_load(JSScheduleDialogPopup);}" +
                    "Sys.Application.add_load(JSScheduleDialogPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showScheduleDialogKey + KeyAddOn, KeyScriptString, true);
            }
            else if (e.MenuItem.Value == "KMDOverride")
            {//KMD Override

                // The same both-counters limit as in the appointment handler applies, with
                // slightly different message text.
                if (m_KMDORCount1 >= 4 && m_KMDORCount2 >= 4)
                {
                    lblemErrorMessage.Text = "Max number of Overrides has been reached.";
                    udpErrorMessage.Update();
                    KeyAddOn++;
                    string KeyScriptString = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}" +
                        "Sys.Application.add_load(JSErrorPopup);";
                    ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + KeyAddOn, KeyScriptString, true);
                }
                else
                {
                   // Only e.TimeSlot's range is passed to the override dialog, not the end of a
                   // multi-slot selection.
                   ScheduleDialogInitilize(m_selectedScheduleID, m_KMDORCount1, m_KMDORCount2, e.TimeSlot.Start, e.TimeSlot.End);
                        
                    KeyAddOn++;
                    string KeyScriptString = "function JSScheduleDialogPopup()" +
                        "{ var window = $find(\"" + ScheduleDialogWindow.ClientID + "\"); window.set_title('Add KMD Overrride'); window.show(); Sys.Application.remove_load(JSScheduleDialogPopup);}" +
                        "Sys.Application.add_load(JSScheduleDialogPopup);";
                    ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showScheduleDialogKey + KeyAddOn, KeyScriptString, true);
                }
            }
            else if (e.MenuItem.Value == "Excpetion")
            {//Exception
               
                // The exception range runs from e.StartSlot's start to e.EndSlot's end, so it
                // covers the whole selected span.
                ExceptionDialogInitilize(m_selectedScheduleID, new BACDate(), e.StartSlot.Start, e.EndSlot.End, m_ExceptionScheduleSchedules.Count, m_scheduleDataTypeString, m_AllowedValues, m_MaxNumberOfExcpetionSchedules, m_MaxnumberofTimeValuePairs);
                
                KeyAddOn++;
                string KeyScriptString = "function JSExceptionPopup(){var window = $find(\"" + ExceptionScheduleWindow.ClientID + "\"); window.set_title('Add Exception Schedule'); window.show(); Sys.Application.remove_load(JSExceptionPopup);}" +
                    "Sys.Application.add_load(JSExceptionPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showExceptionDialogKey + KeyAddOn, KeyScriptString, true);
            }
            else if (e.MenuItem.Value == "PCBased")
            {//PCBased

                // PC based appointments take the range of the single e.TimeSlot.
                InitilizePCBasedScheduleDialog(m_selectedScheduleID, e.TimeSlot.Start, e.TimeSlot.End, m_scheduleDataTypeString, m_AllowedValues, ScheduleType);

                KeyAddOn++;
                string KeyScriptString = "function JSPCBasedPopup(){var window = $find(\"" + PCBasedScheduleWindow.ClientID + "\"); window.set_title('Add PC Based Appointment'); window.show(); Sys.Application.remove_load(JSPCBasedPopup);}" +
                    "Sys.Application.add_load(JSPCBasedPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showPCBasedDialogKey + KeyAddOn, KeyScriptString, true);
            }
        }

        /// <summary>
        /// This updates the attributes of the TreeView treenodes after they have been bound to their datarow.
        ///  The attributes and other data (scheduleId, scheduleType, maxException, maxTpairs) are used for node click events that create the schdule dialogs.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void RadTreeView1_NodeDataBound(object sender, RadTreeNodeEventArgs e)
        {
            // The `as` cast leaves nodes bound to any other item type untouched, with no value or
            // attributes.
            SchedulerTreeViewRow row = e.Node.DataItem as SchedulerTreeViewRow;
            if (row != null)
            { 
                // The value combines id and type, for example "12,3" for schedule 12 of type 3,
                // and NodeClick1 matches on it together with FullPath to find the node again after
                // rebinding.
                e.Node.Value = row.ScheduleId.ToString() + "," + row.ScheduleType.ToString();
                e.Node.ToolTip = e.Node.Text;
                // These attributes are read back with int.Parse in nodeSelectProcess, so each must
                // hold integer text.
                e.Node.Attributes.Add("ScheduleId", row.ScheduleId.ToString());
                e.Node.Attributes.Add("ScheduleType", row.ScheduleType.ToString());
                e.Node.Attributes.Add("MaxExceptionSchedules", row.MaxExceptionSchedules.ToString());
                e.Node.Attributes.Add("MaxTimeValuePairs", row.MaxTimeValuePairs.ToString());
            }
        }

        /// <summary>
        /// Handles the tree menu click. This is the main GUI event when the user makes a selection. Retrieves the scheudle for the Scheduler GUI.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void RadTreeView1_NodeClick1(object sender, RadTreeNodeEventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();

            // The path and value are captured first because the DataBind below rebuilds the tree,
            // and e.Node is then no longer one of its nodes.
            string clickedNodePath = e.Node.FullPath;
            string clickedNodeValue = e.Node.Value;

            string getScheduleCategoriesGroupsError = string.Empty;
            //Populate the correct portal tablesbased off user login
            getScheduleTreeRows(UserId,out _scheduleCategoriesAndGroups, out getScheduleCategoriesGroupsError);

            RadTreeView1.DataSource = _scheduleCategoriesAndGroups;
            RadTreeView1.DataBind();

            // Finds the matching node in the rebuilt tree by both path and value; if none matches,
            // the clicked node from before the rebind is used, which still carries its bound
            // attributes.
            RadTreeNode clickedNode = RadTreeView1.GetAllNodes().FirstOrDefault(n => n.FullPath == clickedNodePath && n.Value == clickedNodeValue) ?? e.Node;
            // Expanding the ancestors and marking the node selected restores the visible selection
            // that the rebind discarded.
            clickedNode.ExpandParentNodes();
            clickedNode.Selected = true;

            nodeSelectProcess(clickedNode);
        }

        protected void nodeSelectProcess(RadTreeNode Node) 
        {
            try
            {
                //Button the save button to disabled if it was enabled (after has retreived a schedule)
                //and there were unsaved changes for a previous schedule
                //For example, user can drag schedule 1 and then not save the data. then go to schedule 2 with out saving scheduler 1 --> the unsaved changes to schedule 1 are removed
                btnSaveSchedule.Enabled = false;
                lblunsavedChanges.Visible = false;
                // Refreshing this update panel sends the disabled save button and the hidden label
                // to the client in the partial postback.
                udpUnsavedControls.Update();

                // A node with descendants is treated as a category: it is expanded and the
                // schedule data is cleared, but no schedule is loaded.
                if (Node.GetAllNodes().Count > 0)
                {
                   Node.Expanded = true;
                    ClearAllCollections();
                }
                else
                {
                    // State is reset before a leaf schedule is loaded, so nothing from the
                    // previously shown schedule remains in the collections or in appIDCount.
                    AllowDataBoundListEdit = true;
                    appIDCount = 0;
                    ClearAllCollections();
                    
                    // int.Parse throws if an attribute is missing or not an integer; the catch
                    // below shows that exception in the error popup.
                    int scheduleId = int.Parse(Node.Attributes["ScheduleId"]);
                    int scheduleType = int.Parse(Node.Attributes["ScheduleType"]);
                    // The two maxima are kept in fields because the exception dialog initializers
                    // in the context menu and form handlers read them later.
                    m_MaxNumberOfExcpetionSchedules = int.Parse(Node.Attributes["MaxExceptionSchedules"]);
                    m_MaxnumberofTimeValuePairs = int.Parse(Node.Attributes["MaxTimeValuePairs"]);
                    string scheduleName = Node.Text;
                    // A schedule id of 0 skips loading, which leaves the collections empty after
                    // the clear above.
                    if (Node != null && scheduleId != 0)
                    {
                        //Set schedule properties                      
                        string getScheduleError = string.Empty;
                        //Populate the portal tables based off user login.
                        if (!getScheduleForNode(scheduleName, scheduleType, scheduleId, out getScheduleError))
                        {
                            // On a failed load the data is cleared again and the id is set to
                            // -1000, which RadScheduler1_FormCreating treats as no selected
                            // schedule; the label is reset to its bare caption.
                            ClearAllCollections();
                            m_selectedScheduleID = -1000;
                            lblScheduleName.Text = "Schedule Name: ";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // ex.ToString() puts the exception type, message and stack trace into the label
                // shown in the popup.
                lblemErrorMessage.Text = ex.ToString();
                udpErrorMessage.Update();

                KeyAddOn++;
                string KeyScriptString = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}" +
                    "Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + KeyAddOn, KeyScriptString, true);
            }
        }

        /// <summary>
        /// What happens when a popup window is shown for an appointment. Snatches up events before the popup shows.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void RadScheduler1_FormCreating(object sender, SchedulerFormCreatingEventArgs e)
        {
            // -1000 is the value nodeSelectProcess stores when a schedule fails to load, so with
            // it any insert or edit form is replaced by the error popup.
            if (m_selectedScheduleID != -1000)
            {
                // For inserts, the page-level ScheduleType picks the dialog; any type other than
                // Weekly, KMDWeekly or PCBased opens nothing, although the form is still cancelled
                // at the end.
                if (e.Mode == SchedulerFormMode.Insert)
                {//Edits done in client dlgWeekly_OK_Click via the inserting and the RadScheduler1_AppointmentInsert event
                    if (ScheduleType == TORDAVEXScheduleType.Weekly)
                    {
                        ScheduleDialogInitilize(m_selectedScheduleID, e.Appointment.Start, e.Appointment.End, ScheduleDataTypeString, m_AllowedValues, ScheduleType);

                        KeyAddOn++;
                        string KeyScriptString = "function JSScheduleDialogPopup()" +
                            "{var window = $find(\"" + ScheduleDialogWindow.ClientID + "\"); window.set_title('Add Weekly Schedule'); window.show(); Sys.Application.remove_load(JSScheduleDialogPopup);}" +
                            "Sys.Application.add_load(JSScheduleDialogPopup);";
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showScheduleDialogKey + KeyAddOn, KeyScriptString, true);
                    }
                    else if (ScheduleType == TORDAVEXScheduleType.KMDWeekly)
                    {

                        ScheduleDialogInitilize(m_selectedScheduleID, e.Appointment.Start, e.Appointment.End, ScheduleDataTypeString, m_AllowedValues, ScheduleType);

                        KeyAddOn++;
                        string KeyScriptString = "function JSScheduleDialogPopup()" +
                            "{var window = $find(\"" + ScheduleDialogWindow.ClientID + "\"); window.set_title('Add Weekly Schedule'); window.show(); Sys.Application.remove_load(JSScheduleDialogPopup);}" +
                            "Sys.Application.add_load(JSScheduleDialogPopup);";
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showScheduleDialogKey + KeyAddOn, KeyScriptString, true);
                    }
                    else if (ScheduleType == TORDAVEXScheduleType.PCBased)
                    {
                        InitilizePCBasedScheduleDialog(m_selectedScheduleID, e.Appointment.Start, e.Appointment.End, m_scheduleDataTypeString, m_AllowedValues, ScheduleType);

                        KeyAddOn++;
                        string KeyScriptString = "function JSPCBasedPopup(){ var window = $find(\"" + PCBasedScheduleWindow.ClientID + "\"); window.set_title('Add PC Based Appointment'); window.show(); Sys.Application.remove_load(JSPCBasedPopup);}" +
                            "Sys.Application.add_load(JSPCBasedPopup);";
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showPCBasedDialogKey + KeyAddOn, KeyScriptString, true);
                    }
                }
                else//edit appointment
                {
                    // For edits, the AppmtId attribute locates the bound appointment in
                    // m_ListofScheduleBoundAppointments, and the appmtTyp attribute chooses which
                    // dialog opens.
                    string clickedappId = e.Appointment.Attributes["AppmtId"];

                    if (e.Appointment.Attributes["appmtTyp"] == "Weekly")
                    {
                        // ElementAt(0) throws ArgumentOutOfRangeException when no bound
                        // appointment has this id, and the `as` cast gives null when the match is
                        // of another class; this handler has no try/catch.
                        List<ScheduleAppointment> list = m_ListofScheduleBoundAppointments.Where(x => x.AppmtId == clickedappId).ToList();
                        ScheduleAppointmentWeekly appt = list.ElementAt(0) as ScheduleAppointmentWeekly;

                        ScheduleDialogInitilize(appt, ScheduleDataTypeString, m_AllowedValues, ScheduleType);

                        KeyAddOn++;
                        string KeyScriptString = "function JSScheduleDialogPopup()" +
                            "{var window = $find(\"" + ScheduleDialogWindow.ClientID + "\"); window.set_title('Edit Weekly Schedule'); window.show(); Sys.Application.remove_load(JSScheduleDialogPopup);}" +
                            "Sys.Application.add_load(JSScheduleDialogPopup);";
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showScheduleDialogKey + KeyAddOn, KeyScriptString, true);

                    }
                    else if (e.Appointment.Attributes["appmtTyp"] == "Exception")
                    {
                        List<ScheduleAppointment> list = m_ListofScheduleBoundAppointments.Where(x => x.AppmtId == clickedappId).ToList();
                        ScheduleAppointmentException appt = list.ElementAt<ScheduleAppointment>(0) as ScheduleAppointmentException;

                        // The appointment's ExceptionNumber is used as the index into
                        // m_ExceptionScheduleSchedules to pass that exception's stored schedule
                        // into the edit dialog.
                        ExceptionDialogInitilize(appt.ScheduleID, appt.ExceptionNumber, m_ExceptionScheduleSchedules[appt.ExceptionNumber], ScheduleDataTypeString, m_AllowedValues, m_MaxnumberofTimeValuePairs);

                        KeyAddOn++;
                        string KeyScriptString = "function JSExceptionPopup(){ var window = $find(\"" + ExceptionScheduleWindow.ClientID + "\"); window.set_title('Edit Exception Schedule'); window.show(); Sys.Application.remove_load(JSExceptionPopup);}" +
                            "Sys.Application.add_load(JSExceptionPopup);";
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showExceptionDialogKey + KeyAddOn, KeyScriptString, true);
                    }
                    else if (e.Appointment.Attributes["appmtTyp"] == "KMDWeekly")
                    {
                        List<ScheduleAppointment> list = m_ListofScheduleBoundAppointments.Where(x => x.AppmtId == clickedappId).ToList();
                        ScheduleAppointmentWeekly appt = list.ElementAt<ScheduleAppointment>(0) as ScheduleAppointmentWeekly;

                        ScheduleDialogInitilize(appt, ScheduleDataTypeString, m_AllowedValues, ScheduleType);

                        // Only this branch attaches dlgWeekly_OK_Click to the submit button's
                        // Click, and only for the current request.
                        sdbtnSubmit.Click += new EventHandler(dlgWeekly_OK_Click);

                        KeyAddOn++;
                        string KeyScriptString = "function JSScheduleDialogPopup()" +
                            "{var window = $find(\"" + ScheduleDialogWindow.ClientID + "\"); window.set_title('Edit Weekly Schedule'); window.show(); Sys.Application.remove_load(JSScheduleDialogPopup);}" +
                            "Sys.Application.add_load(JSScheduleDialogPopup);";
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showScheduleDialogKey + KeyAddOn, KeyScriptString, true);

                    }
                    else if (e.Appointment.Attributes["appmtTyp"] == "KMDOverride")
                    {
                        List<ScheduleAppointment> list = m_ListofScheduleBoundAppointments.Where(x => x.AppmtId == clickedappId).ToList();
                        ScheduleAppointmentWeekly appt = list.ElementAt<ScheduleAppointment>(0) as ScheduleAppointmentWeekly;

                        // Override edits use the counter overload with the appointment object and
                        // its own start and end times.
                        ScheduleDialogInitilize(appt,m_selectedScheduleID, m_KMDORCount1, m_KMDORCount2, appt.Start, appt.End);
                      
                        KeyAddOn++;
                        string KeyScriptString = "function JSScheduleDialogPopup()" +
                            "{var window = $find(\"" + ScheduleDialogWindow.ClientID + "\"); window.set_title('Edit KMD Override'); window.show(); Sys.Application.remove_load(JSScheduleDialogPopup);}" +
                            "Sys.Application.add_load(JSScheduleDialogPopup);";
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showScheduleDialogKey + KeyAddOn, KeyScriptString, true);
                    }
                    else if (e.Appointment.Attributes["appmtTyp"] == "PCBased")
                    {
                        List<ScheduleAppointment> list = m_ListofScheduleBoundAppointments.Where(x => x.AppmtId == clickedappId).ToList();
                        // PC based appointments are stored as ScheduleAppointmentExceptionPcBased,
                        // so the cast must use that class for the initializer overload to receive
                        // the object.
                        ScheduleAppointmentExceptionPcBased appt = list.ElementAt<ScheduleAppointment>(0) as ScheduleAppointmentExceptionPcBased;

                        InitilizePCBasedScheduleDialog(appt, ScheduleDataTypeString, m_AllowedValues, ScheduleType);

                        KeyAddOn++;
                        string KeyScriptString = "function JSPCBasedPopup(){var window = $find(\"" + PCBasedScheduleWindow.ClientID + "\"); window.set_title('Edit PC Based Appointment'); window.show(); Sys.Application.remove_load(JSPCBasedPopup);}" +
                            "Sys.Application.add_load(JSPCBasedPopup);";
                        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showPCBasedDialogKey + KeyAddOn, KeyScriptString, true);
                    }
                }
            }
            else
            {
                // Reached when m_selectedScheduleID is -1000, as after a failed schedule load.
                lblemErrorMessage.Text = "There is no selected schedule";
                udpErrorMessage.Update();

                KeyAddOn++;
                string KeyScriptString = "function JSErrorPopup(){$find(\"" + ErrorMessagePopupWindow.ClientID + "\").show(); Sys.Application.remove_load(JSErrorPopup);}" +
                    "Sys.Application.add_load(JSErrorPopup);";
                ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), showErrorMessageKey + KeyAddOn, KeyScriptString, true);
            }

            // Cancelling in every branch keeps the scheduler's built-in form from ever rendering,
            // so only the custom RadWindow dialogs registered above appear.
            e.Cancel = true;
        }

        
        /// <summary>
        /// What happens before the page is done loading. This is where the timeslot is made the current time line hr.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void RadScheduler1_PreRender(object sender, EventArgs e)
        {
            //Set the selected date depending on which TLv (scheduler view) is selected
            if (RadScheduler1.SelectedView == SchedulerViewType.TimelineView)
            {//timeline view
                DateTime tStart;
                // The timeline view restores its date from the "TimelineStartDate" session value
                // only when it parses as a DateTime; otherwise SelectedDate keeps whatever value
                // it already had.
                if (Session["TimelineStartDate"] != null && !string.IsNullOrWhiteSpace(Session["TimelineStartDate"].ToString()) && DateTime.TryParse(Session["TimelineStartDate"].ToString(), out tStart))
                {
                    RadScheduler1.SelectedDate = tStart;
                }                
            }
            else
            {//Day, Week, Month
                // Day, week, month and other views all take their date from
                // getSelectedSchedulerDate, as the time slot highlighting below does.
                RadScheduler1.SelectedDate = getSelectedSchedulerDate();                
            }

            //For Fixing the time 0 date to a min value for the calendar side of the scheduler.
            RadCalendar calendar = RadScheduler1.FindControl("SelectedDateCalendar") as RadCalendar;
            // The calendar is located by the control id "SelectedDateCalendar" inside the
            // scheduler; its range is set to 1900-01-01 through 2156-01-01 so the scheduler can
            // move to any date in that span.
            calendar.ShowOtherMonthsDays = true;
            calendar.RangeMinDate = new DateTime(1900, 01, 01);
            calendar.RangeMaxDate = new DateTime(2156, 01, 01);
            calendar.ShowRowHeaders = true;
          
        }

        /// <summary>
        /// Marks time slots that fall on the selected scheduler date by comparing their short date
        /// strings; the Contains check stops the class from being appended twice when the same slot
        /// is created again.
        /// </summary>
        protected void RadScheduler1_TimeSlotCreated(object sender, TimeSlotCreatedEventArgs e)
        {            
            if (string.Compare(e.TimeSlot.Start.ToShortDateString(), getSelectedSchedulerDate().ToShortDateString()) == 0)
            {//make TimeSlotDateToday is the same day of the month as the view is focused at   
                // In year view the style goes on the slot's rendered WebControl, which can be
                // null; in other views it is added to the slot's own CssClass.
                if (RadScheduler1.SelectedView == SchedulerViewType.YearView)
                {
                    WebControl timeslotControl = e.TimeSlot.Control;
                    if (timeslotControl != null)
                    {
                        if (!timeslotControl.CssClass.Contains("rsSelectedStyle"))
                        {
                            timeslotControl.CssClass += " rsSelectedStyle";
                        }
                    }
                }
                else
                {
                    if (!e.TimeSlot.CssClass.Contains("rsSelectedStyle")) e.TimeSlot.CssClass += " rsSelectedStyle";                  
                    
                }
            }
        }

        protected void RadScheduler1_ScheduleDialogAppointmentCreated(object sender, AppointmentCreatedEventArgs e)
        {
            DateTime appStartTime = e.Appointment.Start;
            DateTime appEndTime = e.Appointment.End;
            // When start and end fall on different day numbers the tooltip shows full date-times;
            // otherwise it shows only the times, so 08:00 to 17:30 with subject "21" gives
            // "08:00:00 - 17:30:00" followed by a new line and "Value: 21".
            if (appStartTime.Day != appEndTime.Day)
            {
                e.Appointment.ToolTip = e.Appointment.Start.ToString() + " - " + e.Appointment.End.ToString() + "\nValue: " + e.Appointment.Subject;
            }
            else
            {
                e.Appointment.ToolTip = e.Appointment.Start.TimeOfDay.ToString() + " - " + e.Appointment.End.TimeOfDay.ToString() + "\nValue: " + e.Appointment.Subject;
            }                                                                                             
        }
    }
}
