/*
 * Shows the virtual schedules this user may see in a tree grouped by category, and renders the
 * selected schedule with a user control chosen by its schedule type. Page_Load first checks
 * access: the user needs a login (or a RefID set in anonymous mode) and module permission, taken
 * from the user or else from the "Anonymous" group. It then branches: a first request reads
 * VirtualScheduleId from the query string, a tree click rebuilds the tree and loads the clicked
 * schedule, a timer postback only refreshes the session timeout, and any other postback rebuilds
 * the control from session state. The hidden field hdnScheduleId carries the current schedule id
 * across postbacks and prefixes the session keys for the schedule type and Bacnet data. Ids from
 * userExclusionList are hidden from the tree and refused on direct access.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Telerik.Web.UI;
using NortaZo.TC.IntegrationGlobals;
using NortaZo.TC.DAL;
using System.Globalization;
using NortaZo.TC.WebPortal.UserControls;
using NortaZo.TC.BACGlobals;
using System.Collections.ObjectModel;

namespace NortaZo.TC.WebPortal
{
    public class ScheduleViewer : PageBase
    {
        /// <summary>
        /// Suffixes appended to a schedule id to form session keys, e.g. id 12 gives
        /// "12.ScheduleViewerScheduleData" and "12.ViewerScheduleType", so each schedule keeps
        /// separate session entries.
        /// </summary>
        public const string SCHEDULE_VIEWER_SCHEDULE_DATA = ".ScheduleViewerScheduleData";
        public const string SCHEDULE_VIEWER_SCHEDULE_TYPE = ".ViewerScheduleType";

        /// <summary>
        /// Holds the current schedule id between postbacks; ScheduleType builds its session key
        /// from this value, so the field must be set before that property is read or written.
        /// </summary>
        protected System.Web.UI.WebControls.HiddenField hdnScheduleId;
        protected Telerik.Web.UI.RadSplitter schViewerSplitter;
        protected Telerik.Web.UI.RadPane schViewerLeftPane;
        protected System.Web.UI.HtmlControls.HtmlGenericControl schViewerDetail;
        protected Telerik.Web.UI.RadLabel lsName;
        protected System.Web.UI.WebControls.PlaceHolder PlaceHolder1;
        protected Telerik.Web.UI.RadPane schViewerRightPane;
        protected Telerik.Web.UI.RadToolTip scheduleViewerToolTip;
        protected Telerik.Web.UI.RadTreeView schViewerTreeView;

        #region Page Events
        protected void Page_Load(object sender, EventArgs e)
        {
                // check if  login in user with rights to access this page
                if (LoggedIn == false)
                {
                    // After the anonymous-mode check, a session that still has no RefID counts as
                    // not logged in and is sent away.
                    checkAnonymousMode();

                    if (Session["RefID"] == null)
                    {
                        deniedPermissionRedirect(Common.SitePermissionDeniedMsg);
                        return;
                    }
                }

                // Check Module Permission
                if (_dal.hasModulePermissions(TCModules.WebApp_ScheduleViewer, this.UserId) == false)
                {
                    if (!this.AllowAnonymousAccess)
                    {
                        deniedModulePermissionRedirect();
                        return;
                    }
                    else
                    {
                        int groupID = -1;

                        // Anonymous access works only if a group named "Anonymous" exists and has
                        // this module's permission; a failed lookup and a denied permission both
                        // redirect.
                        if (!_dal.GetGroupID("Anonymous", ref groupID))
                        {
                            this.deniedModulePermissionRedirect();
                            return;
                        }

                        bool isPermited = false;
                        string errMsg1 = string.Empty;
                        // The || short-circuits, so isPermited is checked only when the lookup
                        // itself succeeded.
                        if (!_dal.DoesGroupHaveModulePermission(
                             groupID, TCModules.WebApp_ScheduleViewer, ref isPermited, ref errMsg1) || !isPermited)
                        {
                            this.deniedModulePermissionRedirect();
                            return;
                        }
                    }
                }

            if (!Page.IsPostBack)
            {
                // Set Titile of the Window
                Title = "TotalControl Web Portal";

                // Get the Virtual SchedulesIDs defined for this User
                List<int> exclusionList = userExclusionList();

                // Load Schedule List
                loadSeries(exclusionList);

                // save the schedule id in case of multi schedule(headers) support
                int scheduleId = -1;
                // A missing or non-numeric VirtualScheduleId falls through to the "Please select"
                // prompt instead of an error.
                if ((Request.QueryString["VirtualScheduleId"] != null) && int.TryParse(Request.QueryString["VirtualScheduleId"].ToString(), out scheduleId))
                {
                    // Hidden Field hold the schedule id, used when changing the schedule time
                    this.hdnScheduleId.Value = scheduleId.ToString();

                    // Check if that VS ID is accessible by the user
                    if (exclusionList.Contains(scheduleId))
                    {
                        deniedLinkPermissionRedirect();
                        return;
                    }
                    else
                    {
                        loadSingleSchedule(scheduleId);
                        return;
                    }
                }
                else
                {
                    addMessageToPlaceHolder("Please select a schedule.", false);
                    return;
                }

            }
            else if (true == ((TCPortalMas)Master).IsPostedbackByTimer)
            {
                ((TCPortalMas)Master).ResetSessionTimeout();
                // A timer postback neither rebuilds the tree nor re-adds the schedule control; it
                // only keeps the session alive.
                return;
            }
            else if (isSchViewerTreeViewCausedPostBack())//if postback caused by changing time parameters, no need reload the schedules
            {
                int newScheduleId;
                // A category node has an empty Value, so clicking a category fails TryParse and
                // shows the prompt. The tree is rebuilt before loadSingleSchedule because that
                // method finds the clicked node in the tree to select it and read its name.
                if ((null != schViewerTreeView.SelectedNode) && int.TryParse(schViewerTreeView.SelectedNode.Value, out newScheduleId))
                {
                    List<int> exclusionList = userExclusionList();
                    // Load Schedule List
                    loadSeries(exclusionList);

                    if (exclusionList.Contains(newScheduleId))
                    {
                        deniedLinkPermissionRedirect();
                        return;
                    }
                    else
                    {
                        this.loadSingleSchedule(newScheduleId);
                        return;
                    }
                }
                else
                {
                    addMessageToPlaceHolder("Please select a schedule.", false);
                    return;
                }
            }
            else// loaded from cache for current schedule or from other types of postback
            {
                // ASP.NET does not keep dynamically added controls across postbacks. The control
                // for the type stored in session is recreated here with the same ID it had when
                // first loaded ("bacnetUC", or the schedule id), so its view state and events bind
                // again.
                this.PlaceHolder1.Controls.Clear();
                try
                {
                    // If the session entry for this id is gone, unboxing null into the enum
                    // throws, and the catch below shows the "Unable to load" message.
                    switch (this.ScheduleType)
                    {
                        case TORDAVEXScheduleType.Bacnet:
                            BacnetScheduleControlHtml5 bacnetUC = (BacnetScheduleControlHtml5)this.Page.LoadControl("UserControls/BacnetScheduleControlHtml5.ascx");
                            // Passes false here, where the first load in loadSingleSchedule passes
                            // true.
                            bacnetUC.InitializeControl(this.hdnScheduleId.Value, false);
                            bacnetUC.ID = "bacnetUC";
                            this.PlaceHolder1.Controls.Add(bacnetUC);
                            break;

                        case TORDAVEXScheduleType.Weekly:
                            // The weekly control gets only an ID; unlike the other two types it
                            // has no InitializeControl call.
                            KMDWeekSchedule kmdWkUC = (KMDWeekSchedule)this.Page.LoadControl("KMDWeekSchedule.ascx");
                            kmdWkUC.ID = this.hdnScheduleId.Value;
                            this.PlaceHolder1.Controls.Add(kmdWkUC);
                            break;

                        case TORDAVEXScheduleType.Annual:
                            KMDAnnualSchedule kmdYrUC = (KMDAnnualSchedule)this.Page.LoadControl("KMDAnnualSchedule.ascx");
                            kmdYrUC.InitializeControl(this.hdnScheduleId.Value, false);
                            kmdYrUC.ID = this.hdnScheduleId.Value;
                            this.PlaceHolder1.Controls.Add(kmdYrUC);
                            break;

                        default:
                            this.addMessageToPlaceHolder("Schedule Type " + ScheduleType.ToString() + " is unhandled.", true);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(ex.ToString());
                    this.addMessageToPlaceHolder("Unable to load the schedule. Please select a schedule.", true);
                }
            }
        }
        #endregion

        #region Permission Methods

        private void deniedLinkPermissionRedirect()
        {
            deniedPermissionRedirect(Common.LinkPermissionDeniedMsg);
        }

        private void deniedModulePermissionRedirect()
        {
            deniedPermissionRedirect(
               string.Format(
                    CultureInfo.InvariantCulture,
                    Common.ModulePermissionDeniedMsg,
                    "Schedule Viewer Module"));
        }

        /// <summary>
        /// Redirects to Default.aspx with the reason and this page's name. If the URL contains
        /// "virtualscheduleid" (any case), everything from that name to the end is sent
        /// Base64-encoded in the query parameter. Example:
        /// ".../ScheduleViewer.aspx?VirtualScheduleId=12" gives queryPath "VirtualScheduleId=12" in
        /// its original case, because Substring runs on the unchanged URL.
        /// </summary>
        private void deniedPermissionRedirect(string reason)
        {
            string path = string.Empty;
            string reqPath = Request.Url.ToString();

            if (reqPath.ToLower().Contains("virtualscheduleid"))
            {
                int queryStartIndex = reqPath.ToLower().IndexOf("virtualscheduleid");
                string queryPath = reqPath.Substring(queryStartIndex, reqPath.Length - queryStartIndex);
                path = string.Format(
                      CultureInfo.InvariantCulture,
                      "Default.aspx?typ={0}&page=ScheduleViewer.aspx&query={1}",
                      reason,
                      Convert.ToBase64String(Encoding.ASCII.GetBytes(queryPath)));
            }
            else
            {
                path = string.Format(
                      CultureInfo.InvariantCulture,
                      "Default.aspx?typ={0}&page=ScheduleViewer.aspx",
                      reason);
            }
            // Redirect with false plus CompleteRequest ends the request without a thread abort,
            // but code after the call still runs; every caller therefore returns right after
            // calling this method.
            Response.Redirect(path, false);
            Context.ApplicationInstance.CompleteRequest();
        }
        #endregion

        #region Other Methods

        /// <summary>
        /// Rebuilds the tree from all categories and virtual schedules. A schedule appears only if
        /// it has at least one member and is not excluded. Categories with no visible schedules are
        /// left out. Any exception is swallowed, which can leave the tree empty or partly built.
        /// </summary>
        private void loadSeries(List<int> exclusionList)
        {
            try
            {
                // load all the VS
                WebScheduleDataSet.CategoryDataTable dtCat = new WebScheduleDataSet.CategoryDataTable();
                _dal.GetAllScheduleCategories(dtCat);
                WebScheduleDataSet.VirtualScheduleDataTable dtVS = new WebScheduleDataSet.VirtualScheduleDataTable();
                _dal.getAllVirtualSchedule(dtVS);

                // Rebulid the tree
                schViewerTreeView.Nodes.Clear();
                // Created first but added at the end, and only if it ends up with children.
                RadTreeNode unAssignedCategoryNode = new RadTreeNode("Unassigned");

                foreach (WebScheduleDataSet.CategoryRow categoryRow in dtCat.Rows)
                {
                    // A category literally named "unassigned" (any case) is skipped. Its schedules
                    // are never deleted, so they land under the Unassigned node built below.
                    if (categoryRow.Name.ToLower() != "unassigned")
                    {
                        RadTreeNode categoryNode = new RadTreeNode(categoryRow.Name, "");

                        foreach (WebScheduleDataSet.VirtualScheduleRow vsRow in dtVS.Rows)
                        {
                            if (vsRow.CatID == categoryRow.ID)
                            {
                                // Each schedule costs one member-count query. A schedule with no
                                // members is hidden but still deleted below, so it does not show
                                // up again as unassigned.
                                if (_dal.ReadVirtualScheduleMembersCount(vsRow.ID) > 0)
                                {
                                    if (!exclusionList.Contains(vsRow.ID))
                                    {
                                        // The node value is the schedule id as text. A tree click
                                        // parses it back, and SelectNode matches against it.
                                        RadTreeNode vsNode = new RadTreeNode(vsRow.Name, vsRow.ID.ToString());
                                        categoryNode.Nodes.Add(vsNode);
                                    }
                                }

                                // remove processed rows
                                vsRow.Delete();
                            }
                        }
                        // Delete inside the loop only marks rows, so the enumeration is
                        // undisturbed. AcceptChanges removes them, which means later categories
                        // scan fewer rows and the final pass sees only schedules that no named
                        // category claimed.
                        dtVS.AcceptChanges();

                        if (categoryNode.Nodes.Count > 0)
                        {
                            schViewerTreeView.Nodes.Add(categoryNode);
                        }

                    }
                }

                // Add the unassigned
                foreach (WebScheduleDataSet.VirtualScheduleRow vsRow in dtVS.Rows)
                {
                    if (_dal.ReadVirtualScheduleMembersCount(vsRow.ID) > 0)
                    {
                        if (!exclusionList.Contains(vsRow.ID))
                        {
                            RadTreeNode vsNode = new RadTreeNode(vsRow.Name, vsRow.ID.ToString());
                            unAssignedCategoryNode.Nodes.Add(vsNode);
                        }
                    }
                }

                if (unAssignedCategoryNode.Nodes.Count > 0)
                {
                    schViewerTreeView.Nodes.Add(unAssignedCategoryNode);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Replaces everything in PlaceHolder1 with one centered paragraph, orangeRed for errors
        /// and black otherwise, and blanks the schedule name label.
        /// </summary>
        private void addMessageToPlaceHolder(string message, bool error)
        {
            HtmlGenericControl panel = new HtmlGenericControl();
            panel.InnerHtml = "<p style=\"text-align:center; font-size:16px; color:" + (error ? "orangeRed" : "black") + "; \"> " + message + " </p>";

            // clear schedule Name area content
            this.lsName.Text = string.Empty;

            this.PlaceHolder1.Controls.Clear();
            this.PlaceHolder1.Controls.Add(panel);
        }

        /// <summary>
        /// Returns the distinct scheduleId values from the user's scheduleUserGroup rows; callers
        /// treat these ids as off limits. With no RefID in the session, the list is empty and
        /// nothing is excluded.
        /// </summary>
        private List<int> userExclusionList()
        {
            if (Session["RefID"] == null)
            {
                // return empty list
                return new List<int>();
            }

            List<int> grpIDs = new List<int>();

            WebScheduleDataSet.scheduleUserGroupDataTable dtGroup = new WebScheduleDataSet.scheduleUserGroupDataTable();
            // Assumes RefID holds a boxed int; any other type makes this cast throw.
            int userID = (int)Session["RefID"];
            _dal.ReadScheduleUserGroupByUserId(dtGroup, userID);

            foreach (WebScheduleDataSet.scheduleUserGroupRow r in dtGroup)
            {
                if (!grpIDs.Contains(r.scheduleId))
                {
                    grpIDs.Add(r.scheduleId);
                }
            }

            return grpIDs;
        }
        #endregion

        #region Ajax Methods
        // Schedule Viewer
        protected void loadSingleSchedule(int scheduleId)
        {
            // Reads the schedule info first. An empty result or a lookup exception replaces the
            // view with a message and returns before any control or session state is touched.
            WebScheduleDataSet.VirtualScheduleDataTable vsInfo = null;

            try
            {
                vsInfo = _dal.getVirtualScheduleInfo(scheduleId);

                if (vsInfo.Rows.Count == 0)
                {
                    this.addMessageToPlaceHolder("Schedule " + scheduleId + " is removed.", true);
                    return;
                }
            }
            catch (Exception ex)
            {
                this.addMessageToPlaceHolder(ex.Message, true);
                return;
            }

            // Find the Schedule Name
            string scheduleName = string.Empty;
            // Gets the name, selection and expansion from the tree, so loadSeries must already
            // have run. SelectNode searches below the top-level nodes, so a found node always has
            // a ParentNode to expand. If no node matches, scheduleName stays empty.
            foreach (RadTreeNode bigNodes in this.schViewerTreeView.Nodes)
            {
                RadTreeNode node;
                if (null != (node = SelectNode(bigNodes, scheduleId.ToString())))
                {
                    node.ParentNode.Expanded = true;
                    node.Selected = true;
                    this.hdnScheduleId.Value = scheduleId.ToString();
                    scheduleName = node.Text;
                    break;
                }
            }

            #region load schedule control

            // The type is saved in session under the current hdnScheduleId value, so later
            // postbacks can rebuild the same control in Page_Load's last branch.
            this.ScheduleType = (TORDAVEXScheduleType)vsInfo[0].ScheduleType;

            this.PlaceHolder1.Controls.Clear();
            switch (ScheduleType)
            {
                case TORDAVEXScheduleType.Bacnet:
                    string errMsg = string.Empty;
                    // Stores a new Bacnet data object in session before the control is created. It
                    // holds the id, the name from the tree, and the time-value-pair and exception
                    // limits from the info row; its weekly and exception collections start empty.
                    BacnetScheduleData data = new BacnetScheduleData(
                        int.Parse(this.hdnScheduleId.Value), 
                        scheduleName, 
                        (uint)vsInfo[0].NumTV, 
                        (uint)vsInfo[0].NumExc);
                    this.SetScheduleData(this.hdnScheduleId.Value, data, out errMsg);

                    BacnetScheduleControlHtml5 bacnetUC = (BacnetScheduleControlHtml5)this.Page.LoadControl("UserControls/BacnetScheduleControlHtml5.ascx");
                    bacnetUC.InitializeControl(this.hdnScheduleId.Value, true);
                    bacnetUC.ID = "bacnetUC";    
                    this.PlaceHolder1.Controls.Add(bacnetUC);
                    break;

                case TORDAVEXScheduleType.Weekly:
                    KMDWeekSchedule kmdWkUC = (KMDWeekSchedule)this.Page.LoadControl("KMDWeekSchedule.ascx");
                    kmdWkUC.ID = this.hdnScheduleId.Value;
                    this.PlaceHolder1.Controls.Add(kmdWkUC);
                    break;

                case TORDAVEXScheduleType.Annual:
                    KMDAnnualSchedule kmdYrUC = (KMDAnnualSchedule)this.Page.LoadControl("KMDAnnualSchedule.ascx");
                    kmdYrUC.InitializeControl(this.hdnScheduleId.Value, true);
                    kmdYrUC.ID = this.hdnScheduleId.Value;
                    this.PlaceHolder1.Controls.Add(kmdYrUC);
                    break;

                default:
                    this.addMessageToPlaceHolder("Schedule Type " + ScheduleType.ToString() + " is unhandled.", true);
                    break;
            }
            #endregion
            // The label uses the name from the info row, not the tree node text.
            this.lsName.Text = vsInfo[0].Name;
        }

        /// <summary>
        /// Returns the first direct child of node whose Value equals value, or null. Trees built by
        /// loadSeries are two levels deep, so the schedule nodes compared here have no children and
        /// the nested branch is never reached.
        /// </summary>
        private RadTreeNode SelectNode(RadTreeNode node, string value)
        {
            foreach (RadTreeNode n in node.Nodes)
            {
                if (n.Value.ToString() == value)
                {
                    return n;
                }
                if (n.Nodes.Count > 0)
                {
                    foreach (RadTreeNode x in n.Nodes)
                    {
                        return SelectNode(x, value);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// One session entry per schedule id, e.g. id 12 uses "12.ViewerScheduleType"; reading it
        /// before it is set for that id unboxes null and throws.
        /// </summary>
        private TORDAVEXScheduleType ScheduleType
        {
            get { return (TORDAVEXScheduleType)Session[this.hdnScheduleId.Value + SCHEDULE_VIEWER_SCHEDULE_TYPE]; }
            set { Session[this.hdnScheduleId.Value + SCHEDULE_VIEWER_SCHEDULE_TYPE] = value; }
        }
        protected void schViewerTreeView_NodeClick(object sender, RadTreeNodeEventArgs e)
        {
        }
        #endregion

        #region Schedule Data
        /// <summary>
        /// Store the latest schedule data from the Schedule User Control 
        /// </summary>
        /// <param name="scheduleId"></param>
        /// <param name="scheduleData"></param>
        /// <param name="errorMessage"></param>
        /// <returns></returns>
        protected bool SetScheduleData(string scheduleId, BacnetScheduleData scheduleData, out string errorMessage)
        {
            // Overwrites any earlier data for the same id. It returns false, with the exception
            // text, only when the session assignment throws.
            try
            {
                Session[scheduleId + SCHEDULE_VIEWER_SCHEDULE_DATA] = scheduleData;
                errorMessage = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                errorMessage = ex.ToString();
                return false;
            }
        }
        #endregion

        #region SchViewerTreeView

        /// <summary>
        /// Finds the control named by the posted event-source field and compares its ClientID with
        /// the tree's. An empty field or an unknown control name counts as not caused by the tree.
        /// </summary>
        private bool isSchViewerTreeViewCausedPostBack()
        {
            Control container = null;
            string controlID = this.Page.Request.Params.Get(postEventSourceID);
            if (!String.IsNullOrEmpty(controlID))
            {
                container = this.Page.FindControl(controlID);
            }

            if (container == null || !container.ClientID.Equals(this.schViewerTreeView.ClientID))
            {
                return false;
            }
            return true;
        }
        #endregion

        #region BacnetScheduleData class
        /// <summary>
        /// Bacnet schedule state kept in session for one schedule: id, name and the capacity
        /// limits, fixed in the constructor because their setters are protected, plus weekly
        /// entries keyed by string and exception events keyed by int.
        /// </summary>
        public class BacnetScheduleData
        {

            /// <summary>
            /// WeeklySchedule exposes only a getter, so callers can change the dictionary's
            /// contents but not replace it; ExceptionSchedules can be replaced through its setter.
            /// </summary>
            protected Dictionary<string, ObservableCollection<TimeValuePair>> _weeklySchedule = new Dictionary<string, ObservableCollection<TimeValuePair>>();
            protected Dictionary<int, BACnetSpecialEvent> _exceptionSchedules = new Dictionary<int, BACnetSpecialEvent>();
            protected BACstac_Data_Type _scheduleDataType;

            #region constructor
            public BacnetScheduleData(int scheduleId, string scheduleName, uint maxTimeValuePairs, uint maxExceptions)
            {
                this.ScheduleId = scheduleId;
                this.ScheduleName = scheduleName;
                this.MaxTimeValuePairs = maxTimeValuePairs;
                this.MaxExceptions = maxExceptions;
            }
            #endregion

            #region properties

            //still used in cache
            public int ScheduleId
            {
                get;
                protected set;
            }

            //still used in cache
            public string ScheduleName
            {
                get;
                protected set;
            }

            /// <summary>
            /// Bacnet schedule data type
            /// </summary>
            public BACstac_Data_Type ScheduleDataType
            {
                get { return _scheduleDataType; }
                set { _scheduleDataType = value; }
            }

            /// <summary>
            /// Bacnet schdule time value pairs quantity
            /// </summary>
            public uint MaxTimeValuePairs
            {
                get;
                protected set;
            }

            /// <summary>
            /// Bacnet schdule Exception quantity
            /// </summary>
            public uint MaxExceptions
            {
                get;
                protected set;
            }


            /// <summary>
            /// Week schedule
            /// </summary>
            public Dictionary<string, ObservableCollection<TimeValuePair>> WeeklySchedule
            {
                get { return _weeklySchedule; }
            }


            /// <summary>
            /// Exception schedule
            /// </summary>
            public Dictionary<int, BACnetSpecialEvent> ExceptionSchedules
            {
                get { return _exceptionSchedules; }
                set { _exceptionSchedules = value; }
            }

            #endregion
        }
        #endregion



    }
}
