/*
 * Lets a user arrange configured trends into named groups under categories, and give each assigned
 * trend a plot colour and an optional custom Y axis. Page_Load checks module access and, on first
 * load, fills the colour drop-down from a static ARGB-to-name table that every request shares,
 * then builds two trees. The left tree lists every configured trend, grouped by device or by type
 * according to the TrendByDevice session flag. The right tree nests categories, groups and
 * assigned trends. Button handlers store their pending action and the selected nodes in session
 * keys so that a later submit handler knows what to apply, call the data layer, and rebuild both
 * trees with loadTrendViewer. A denied access sets accessDenied, which stops every postback event,
 * and redirects to Default.aspx.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using NortaZo.TC.DAL;
using NortaZo.TC.Globals;
using NortaZo.TC.KMDGlobals;
using System.Collections.Generic;
using AjaxControlToolkit;
using System.Globalization;

namespace NortaZo.TC.WebPortal
{
    /// <summary>
    /// Relies on LoggedIn, UserId, AllowAnonymousAccess, checkAnonymousMode and _dal from its base
    /// class. _dal is used only for permission checks here, while trend, group and category data go
    /// through this page's own oGenDAL.
    /// </summary>
    public class TrendGroupConfig : PageBase
    {
        /// <summary>
        /// ASP.NET assigns these fields from the server controls of the same ID in the .aspx
        /// markup, so a renamed markup control leaves its field null.
        /// </summary>
        protected ScriptManagerProxy ScriptManagerProxy1;
        protected UpdatePanel UpdatePanelError;
        protected Label lblError;
        protected UpdatePanel UpdatePanelInput;
        protected Panel InputFormPanel;
        protected Label lblPromptHeader;
        protected Label InputTextError;
        protected Label InputPrompt;
        protected TextBox InputData;
        protected Label lblAddEditRemainingCharacterCount;
        protected Button bSubmit;
        protected Button bCancelInput;
        protected UpdatePanel UpdatePanelAddTrend;
        protected Panel AddTrendGroupPanel;
        protected Label Label1;
        protected CheckBox cbCustom;
        protected Label Label6;
        protected DropDownList ColorSelector;
        protected Label Label2;
        protected TextBox tbYTitle;
        protected Label Label3;
        protected TextBox tbMinY;
        protected Label Label5;
        protected TextBox tbMaxY;
        protected Button bCancel;
        protected Button bSubmitTrend;
        protected Button btnViewByDevice;
        protected Button btnViewByType;
        protected Button btnAssignTrend;
        protected UpdatePanel UpdatePanel4;
        protected Panel Panel1;
        protected TreeView TreeViewTrends;
        protected Button btnEditTrend;
        protected Button btnAddGroup;
        protected Button btnRemoveTrend;
        protected UpdatePanel UpdatePanel1;
        protected Panel Panel2;
        protected TreeView TreeViewGroups;

        /// <summary>
        /// Created for each page instance from the dbServer and dbName app settings. Every trend,
        /// group and category read or write on this page goes through it.
        /// </summary>
        ITcData oGenDAL = new SqlServerData2005(ConfigurationManager.AppSettings["dbServer"], ConfigurationManager.AppSettings["dbName"]);
        /// <summary>
        /// Maps ARGB integers to the names shown in ColorSelector. It is static, so all requests
        /// and users share one instance, and every read or write is wrapped in lock(m_colorTable).
        /// The selector holds names only, so saving a colour is a reverse lookup from name back to
        /// key.
        /// </summary>
        static Dictionary<int, string> m_colorTable = new Dictionary<int, string>();
        /// <summary>
        /// Keys are ARGB values as returned by Color.ToArgb, paired with display names. Page_Load
        /// puts these entries at the top of the selector. btnMoveTrend_Click proposes the first
        /// key, in enumeration order, that no trend in the target group already uses.
        /// </summary>
        static Dictionary<int, string> m_defaultTrendColors = new Dictionary<int, string>
        {
            {-65536, "Red"},
            {-16711936, "Lime"},
            {-16776961, "Blue"},
            {-4145152, "Pistachio"},
            {-6908266, "Medium Gray"},
            {-16728576, "Medium Green"},
            {-16711681, "Aqua"},
            {-32768, "Halloween Orange"},
        };

        /// <summary>
        /// While true, the two tree selection handlers leave lblError untouched instead of clearing
        /// it.
        /// </summary>
        private bool errorFlag = false;
        /// <summary>
        /// Set only by deniedPermissionRedirect. RaisePostBackEvent checks it so that no clicked
        /// button or tree handler runs in a request that is already being redirected away.
        /// </summary>
        private bool accessDenied = false;

        /// <summary>
        /// Steps run in order: access check first. On the first request only, the colour table and
        /// selector are rebuilt, the view flag gets its default, a pending input result is
        /// processed, the error label is set, and the trees are loaded. Postbacks skip all of this
        /// and rely on view state for the trees and the selector; they only lengthen the async
        /// timeout.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // A false result means hasPageAccess has already started a redirect, so the rest of
            // the load is skipped.
            if (!hasPageAccess())
                return;

            if (Page.IsPostBack)
            {
                // The ScriptManager lives on the master page. AsyncPostBackTimeout is in seconds,
                // so 90000 allows an async postback to run for up to 25 hours.
                ScriptManager scriptManager = (ScriptManager)Master.FindControl("ScriptManager1");
                scriptManager.AsyncPostBackTimeout = 90000;
            }
            else
            {
                // The lock keeps other requests from reading the shared table while it is cleared
                // and refilled. Selector items are added in the same pass, so the list shows the
                // default colours first and then the named colours in enum order.
                lock (m_colorTable)
                {
                m_colorTable.Clear();
                foreach (var color in m_defaultTrendColors)
                {
                    m_colorTable.Add(color.Key, color.Value);
                    ColorSelector.Items.Add(color.Value);
                }

                // Enum.GetNames returns the KnownColor names ordered by their underlying values.
                // That order is what makes the Transparent cut-off below meaningful.
                var colorNames = Enum.GetNames(typeof(KnownColor));
                foreach (var colorName in colorNames)
                {

                    KnownColor knownColor = (KnownColor)Enum.Parse(typeof(KnownColor), colorName);
                    // Transparent and every KnownColor declared before it have values at or below
                    // Transparent's, so none of them reach the selector.
                    if ((int)knownColor <= (int)KnownColor.Transparent)
                        continue;
                    int someColor = Color.FromName(colorName).ToArgb();
                    // Distinct names can share one ARGB value. Only the first name seen for a
                    // value is kept, and a default colour already in the table keeps its own name
                    // over any KnownColor with the same value. This keeps keys unique and the
                    // name-to-key lookup one-to-one for these entries.
                    if (!m_colorTable.ContainsKey(someColor))
                    {
                        m_colorTable.Add(someColor, colorName);
                        ColorSelector.Items.Add(colorName);
                    }
                }
                }

                // The left tree is grouped by device unless a view button has already chosen
                // otherwise in this session.
                if (Session["TrendByDevice"] == null)
                {
                    Session["TrendByDevice"] = true;
                }

                //process the form results if present
                //this would come from the input form frame
                if (Session["InputFormResults"] != null)
                    processInputResults();

                // A message left in the ErrorMessage session key is shown. Otherwise the label is
                // emptied and hidden.
                if (Session["ErrorMessage"] != null)
                {
                    lblError.Text = (string)Session["ErrorMessage"];
                    lblError.Visible = true;
                }
                else 
                {
                    lblError.Text = "";
                    lblError.Visible = false;
                }

                // Both trees are rebuilt from fresh database reads, never from view state.
                loadTrendViewer();

            }
        }

        /// <summary>
        /// Returns true when the current user may use the trends module, and has already started a
        /// redirect whenever it returns false. A visitor who is not logged in first gets a chance
        /// at anonymous mode; if no RefID is in session after that, they are sent away with the
        /// site-level message. A user without the Trends module permission can still pass when
        /// anonymous access is allowed and the group named Anonymous holds that permission.
        /// </summary>
        private bool hasPageAccess()
        {
            if (!LoggedIn)
            {
                checkAnonymousMode();
                if (Session["RefID"] == null)
                {
                    deniedPermissionRedirect(Common.SitePermissionDeniedMsg);
                    return false;
                }
            }
            if (!_dal.hasModulePermissions(TCModules.Trends, UserId))
            {
                // Falls back to the permissions of the Anonymous group. If the group id cannot be
                // read, the permission lookup fails, or the permission is absent, access is
                // denied; each of these paths redirects with the same module message.
                if (AllowAnonymousAccess)
                {
                    int anonGroupId = -1;
                    if (_dal.GetGroupID("Anonymous", ref anonGroupId))
                    {
                        bool hasModulePermission = false;
                        string message = string.Empty;
                        if (_dal.DoesGroupHaveModulePermission(anonGroupId, TCModules.Trends, ref hasModulePermission, ref message))
                        {
                            if (!hasModulePermission)
                            {
                                deniedModulePermissionRedirect();
                                return false;
                            }
                        }
                        else
                        {
                            deniedModulePermissionRedirect();
                            return false;
                        }
                    }
                    else
                    {
                        deniedModulePermissionRedirect();
                        return false;
                    }
                }
                else
                {
                    deniedModulePermissionRedirect();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Postback events are raised after Page_Load. When hasPageAccess redirected during load,
        /// accessDenied is already true here, and the event of the control that caused the postback
        /// is dropped.
        /// </summary>
        protected override void RaisePostBackEvent(IPostBackEventHandler sourceControl, string eventArgument)
        {
            if (accessDenied)
                return;
            base.RaisePostBackEvent(sourceControl, eventArgument);
        }

        /// <summary>
        /// Reads categories, groups and group-trend assignments, then rebuilds both trees. The
        /// right tree has three levels: categories at depth 0 with the category Id as value, groups
        /// at depth 1 with GroupID, and assigned trends at depth 2 with TrendID. The edit, remove
        /// and assign handlers depend on these depths and values. The left tree is built by
        /// buildTrendTree.
        /// </summary>
        private void loadTrendViewer()
        {
            TrendDS.tsGroupCategoryDataTable CategoryTable = new TrendDS.tsGroupCategoryDataTable();
            oGenDAL.ReadTSGroupCategory(CategoryTable);
            TrendDS.tsGroupDataTable GroupTable = new TrendDS.tsGroupDataTable();
            oGenDAL.ReadTSGroups(GroupTable);
            TrendDS.tsGroupTrend_Custom1DataTable GroupTrendTable = new TrendDS.tsGroupTrend_Custom1DataTable();
            oGenDAL.ReadTrendsCustom(GroupTrendTable);

            TreeViewTrends.Nodes.Clear();

            // Unboxing throws if the TrendByDevice key is missing. Page_Load sets it on the first
            // request, and the two view buttons set it afterwards.
            bool bViewTrendByDevice = (bool)Session["TrendByDevice"];
            buildTrendTree(bViewTrendByDevice);

            TreeViewTrends.ExpandAll();

            TreeViewGroups.Nodes.Clear();

            foreach (TrendDS.tsGroupCategoryRow dr in CategoryTable.Rows)
            {
                TreeNode Parent = new TreeNode(dr.CategoryName, dr.Id.ToString());

                // The filter string takes this category's groups, for example "CatId=5", and each
                // result is cast back to its typed row. A category with no groups still appears as
                // a childless node.
                foreach (DataRow drGroup in GroupTable.Select("CatId=" + dr.Id))
                {
                    TrendDS.tsGroupRow drTSGroup = (TrendDS.tsGroupRow)drGroup;
                    TreeNode child = new TreeNode(drTSGroup.Name, drTSGroup.GroupID.ToString());

                    // Assigned trends for this group come from the joined custom table, which
                    // supplies the trend's Name, TrendID, Enabled flag and TrendType.
                    foreach (DataRow drTrend in GroupTrendTable.Select("GroupID=" + drTSGroup.GroupID))
                    {
                        TrendDS.tsGroupTrend_Custom1Row drTrendTemp = (TrendDS.tsGroupTrend_Custom1Row)drTrend;
                        TreeNode gchild = new TreeNode(drTrendTemp.Name, drTrendTemp.TrendID.ToString());

                        // The icon depends on the trend kind: COV, device-computed or interval/PC.
                        // Each kind has a _DIS variant for disabled trends. A TrendType outside
                        // these cases gets no icon.
                        if (drTrendTemp.Enabled)
                        {
                            switch ((TORDAVEXTrendType)drTrendTemp.TrendType)
                            {
                                case TORDAVEXTrendType.COV:
                                    gchild.ImageUrl = "Images/WebGraphics/TRCOV.BMP";
                                    break;

                                case TORDAVEXTrendType.DeviceAverage:
                                case TORDAVEXTrendType.DeviceMax:
                                case TORDAVEXTrendType.DeviceMin:
                                case TORDAVEXTrendType.NetworkSummary:
                                    gchild.ImageUrl = "Images/WebGraphics/TRDEV.BMP";
                                    break;

                                case TORDAVEXTrendType.Interval:
                                case TORDAVEXTrendType.NetworkVariableSummary:
                                case TORDAVEXTrendType.OPCTrend:
                                    gchild.ImageUrl = "Images/WebGraphics/TRPC.BMP";
                                    break;
                            }
                        }
                        else
                        {
                            switch ((TORDAVEXTrendType)drTrendTemp.TrendType)
                            {
                                case TORDAVEXTrendType.COV:
                                    gchild.ImageUrl = "Images/WebGraphics/TRCOV_DIS.BMP";
                                    break;

                                case TORDAVEXTrendType.DeviceAverage:
                                case TORDAVEXTrendType.DeviceMax:
                                case TORDAVEXTrendType.DeviceMin:
                                case TORDAVEXTrendType.NetworkSummary:
                                    gchild.ImageUrl = "Images/WebGraphics/TRDEV_DIS.BMP";
                                    break;

                                case TORDAVEXTrendType.Interval:
                                case TORDAVEXTrendType.NetworkVariableSummary:
                                case TORDAVEXTrendType.OPCTrend:
                                    gchild.ImageUrl = "Images/WebGraphics/TRPC_DIS.BMP";
                                    break;
                            }
                        }

                        child.ChildNodes.Add(gchild);

                    }
                    Parent.ChildNodes.Add(child);
                }
                TreeViewGroups.Nodes.Add(Parent);
            }
            TreeViewGroups.ExpandAll();
        }

        /// <summary>
        /// Fills the left tree with configured trends in one of two layouts. In the by-device
        /// layout, there is one root per device label built from the trend's service and device,
        /// with trends beneath it. In the by-type layout, there are four fixed roots filled by
        /// DataTable filter strings on the numeric TrendType column and Enabled. In both layouts
        /// the trend nodes sit at depth 1 and carry TrendID as value, which is what
        /// btnMoveTrend_Click requires.
        /// </summary>
        private void buildTrendTree(bool bByDevice)
        {

            TrendDS.tsTrendConfigDataTable TrendTable = new TrendDS.tsTrendConfigDataTable();
            oGenDAL.ReadTrendConfiguration(TrendTable);

            if (bByDevice)
            {
                // Keyed by the built label, so trends whose labels come out identical share one
                // root node. A trend whose lookup threw, or whose type matches none of the
                // branches, keeps an empty label; all such trends share one root with empty text.
                Hashtable devicesNodes = new Hashtable();
                foreach (TrendDS.tsTrendConfigRow dr in TrendTable.Rows)
                {
                    string name = "";
                    TotalControlDBStructure.ServiceRow service;
                    // The service row is read for every trend. Only its ServiceType is used, in
                    // the label.
                    oGenDAL.GetServiceById(dr.ServiceID, out service);
                    TORDAVEXTrendType trendType = (TORDAVEXTrendType)dr.TrendType;
                    // These types are labelled from the device table. DeviceAverage looks up
                    // DeviceTrendDeviceID, while the others use DeviceID.
                    if (trendType == TORDAVEXTrendType.COV || trendType == TORDAVEXTrendType.DeviceAverage || trendType == TORDAVEXTrendType.Interval || trendType == TORDAVEXTrendType.DeviceMin)
                    {
                        // A throw from the lookup or from a null row is caught, and the trend is
                        // still listed under whatever label was built before the throw.
                        try
                        {
                            TotalControlDBStructure.DeviceRow device = null;
                            oGenDAL.GetDeviceInfo(dr.ServiceID, (trendType == TORDAVEXTrendType.DeviceAverage ? (uint)dr.DeviceTrendDeviceID : dr.DeviceID), out device);
                            if (device.Name != null)
                                name += device.Name + " ";
                            // For example, a device named AHU-1 with instance 12, service type
                            // Main and ServiceID 3 gives "AHU-1 [12] Main (Service ID 3)".
                            name += "[" + device.InstanceID.ToString() + "] " + service.ServiceType + " (Service ID " + dr.ServiceID + ")";
                        }
                        catch (System.Exception ex)
                        {
                        }
                    }

                    else if (trendType == TORDAVEXTrendType.NetworkSummary || trendType == TORDAVEXTrendType.DeviceMax || trendType == TORDAVEXTrendType.NetworkVariableSummary)
                    {
                        // These types are read from the network device table, with ServiceID
                        // passed as the network. NetworkSummary and DeviceMax use
                        // DeviceTrendDeviceID; NetworkVariableSummary uses DeviceID. The label
                        // ends in "(Network n)" instead.
                        try
                        {
                            NetworkStructure.KMDDeviceRow device = null;
                            oGenDAL.ReadKmdDeviceByNetworkIDAndDevice(dr.ServiceID, new NortaZo.TC.KMDGlobals.KMDDeviceID((trendType == TORDAVEXTrendType.NetworkSummary || trendType == TORDAVEXTrendType.DeviceMax) ? (uint)dr.DeviceTrendDeviceID : dr.DeviceID), ref device);
                            if (device.Name != null)
                                name += device.Name + " ";
                            name += "[" + device.DeviceID + "] " + service.ServiceType + " (Network " + dr.ServiceID + ")";
                        }
                        catch (System.Exception ex)
                        {
                        }
                    }
                    else if (trendType == TORDAVEXTrendType.OPCTrend)
                    {
                        // OPC trends are labelled by service only, so all OPC trends of one
                        // service share a single root.
                        name = "OPC Trend(Service ID " + dr.ServiceID + ")";
                    }


                    // The Hashtable indexer returns null for a new label, which triggers creating
                    // and registering its root.
                    TreeNode deviceNode = (TreeNode)devicesNodes[name];
                    if (deviceNode == null)
                    {
                        deviceNode = new TreeNode(name);
                        TreeViewTrends.Nodes.Add(deviceNode);
                        devicesNodes.Add(name, deviceNode);
                    }

                    // The node value is the TrendID, which btnMoveTrend_Click parses later.
                    TreeNode child = new TreeNode(dr.Name, dr.TrendID.ToString());

                    if (dr.Enabled)
                    {
                        switch ((TORDAVEXTrendType)dr.TrendType)
                        {
                            case TORDAVEXTrendType.COV:
                                child.ImageUrl = "Images/WebGraphics/TRCOV.BMP";
                                break;

                            case TORDAVEXTrendType.DeviceAverage:
                            case TORDAVEXTrendType.DeviceMax:
                            case TORDAVEXTrendType.DeviceMin:
                            case TORDAVEXTrendType.NetworkSummary:
                                child.ImageUrl = "Images/WebGraphics/TRDEV.BMP";
                                break;

                            case TORDAVEXTrendType.Interval:
                            case TORDAVEXTrendType.NetworkVariableSummary:
                            case TORDAVEXTrendType.OPCTrend:
                                child.ImageUrl = "Images/WebGraphics/TRPC.BMP";
                                break;
                        }
                    }
                    else
                    {
                        switch ((TORDAVEXTrendType)dr.TrendType)
                        {
                            case TORDAVEXTrendType.COV:
                                child.ImageUrl = "Images/WebGraphics/TRCOV_DIS.BMP";
                                break;

                            case TORDAVEXTrendType.DeviceAverage:
                            case TORDAVEXTrendType.DeviceMax:
                            case TORDAVEXTrendType.DeviceMin:
                            case TORDAVEXTrendType.NetworkSummary:
                                child.ImageUrl = "Images/WebGraphics/TRDEV_DIS.BMP";
                                break;

                            case TORDAVEXTrendType.Interval:
                            case TORDAVEXTrendType.NetworkVariableSummary:
                            case TORDAVEXTrendType.OPCTrend:
                                child.ImageUrl = "Images/WebGraphics/TRPC_DIS.BMP";
                                break;
                        }
                    }
                    deviceNode.ChildNodes.Add(child);
                }
            }
            else
            {
                TreeNode Parent = new TreeNode("Device Based Trends");
                TreeViewTrends.Nodes.Add(Parent);

                // Enabled trends whose TrendType is in the first filter go under the first root.
                // The Enabled column is compared against the text 'True', which DataTable
                // expressions convert for the comparison. In this loop only the cases listed in
                // the switch get an icon.
                foreach (DataRow dr in TrendTable.Select("((TrendType = 2) OR (TrendType = 3) OR (TrendType = 4) OR (TrendType = 6) OR (TrendType = 8)) AND Enabled = 'True'"))
                {
                    TrendDS.tsTrendConfigRow trDr = (TrendDS.tsTrendConfigRow)dr;
                    TreeNode child = new TreeNode(trDr.Name, trDr.TrendID.ToString());
                    switch ((TORDAVEXTrendType)trDr.TrendType)
                    {
                        case TORDAVEXTrendType.COV:
                            child.ImageUrl = "Images/WebGraphics/TRCOV.BMP";
                            break;

                        case TORDAVEXTrendType.DeviceAverage:
                        case TORDAVEXTrendType.DeviceMax:
                        case TORDAVEXTrendType.DeviceMin:
                        case TORDAVEXTrendType.NetworkSummary:
                            child.ImageUrl = "Images/WebGraphics/TRDEV.BMP";
                            break;
                    }
                    Parent.ChildNodes.Add(child);
                }

                // Disabled trends of every type are collected under one root. An enabled trend
                // whose TrendType is not 1 to 8 matches none of the enabled filters and does not
                // appear in this layout.
                TreeNode Parent2 = new TreeNode("Disabled Trends");
                TreeViewTrends.Nodes.Add(Parent2);

                foreach (DataRow dr in TrendTable.Select("Enabled = 'False'"))
                {
                    TrendDS.tsTrendConfigRow trDr = (TrendDS.tsTrendConfigRow)dr;
                    TreeNode child = new TreeNode(trDr.Name, trDr.TrendID.ToString());
                    switch ((TORDAVEXTrendType)trDr.TrendType)
                    {
                        case TORDAVEXTrendType.COV:
                            child.ImageUrl = "Images/WebGraphics/TRCOV_DIS.BMP";
                            break;

                        case TORDAVEXTrendType.DeviceAverage:
                        case TORDAVEXTrendType.DeviceMax:
                        case TORDAVEXTrendType.DeviceMin:
                        case TORDAVEXTrendType.NetworkSummary:
                            child.ImageUrl = "Images/WebGraphics/TRDEV_DIS.BMP";
                            break;

                        case TORDAVEXTrendType.Interval:
                        case TORDAVEXTrendType.NetworkVariableSummary:
                        case TORDAVEXTrendType.OPCTrend:
                            child.ImageUrl = "Images/WebGraphics/TRPC_DIS.BMP";
                            break;
                    }
                    Parent2.ChildNodes.Add(child);
                }

                TreeNode parentOPC = new TreeNode("OPC Trends");
                TreeViewTrends.Nodes.Add(parentOPC);

                // Enabled trends of TrendType 7 each get the PC icon under their own root.
                foreach (DataRow dr in TrendTable.Select("TrendType = 7 AND Enabled = 'True'"))
                {
                    TrendDS.tsTrendConfigRow trDr = (TrendDS.tsTrendConfigRow)dr;
                    TreeNode child = new TreeNode(trDr.Name, trDr.TrendID.ToString());
                    child.ImageUrl = "Images/WebGraphics/TRPC.BMP";
                    parentOPC.ChildNodes.Add(child);
                }

                TreeNode Parent3 = new TreeNode("PC Based Trends");
                TreeViewTrends.Nodes.Add(Parent3);

                // Remaining enabled types from the last filter go under the PC root with the same
                // icon.
                foreach (DataRow dr in TrendTable.Select("((TrendType = 1) OR (TrendType = 5)) AND Enabled = 'True'"))
                {
                    TrendDS.tsTrendConfigRow trDr = (TrendDS.tsTrendConfigRow)dr;
                    TreeNode child = new TreeNode(trDr.Name, trDr.TrendID.ToString());
                    child.ImageUrl = "Images/WebGraphics/TRPC.BMP";
                    Parent3.ChildNodes.Add(child);
                }
            }
        }

        /// <summary>
        /// Applies a name typed into the input panel, passed in session as InputFormResults,
        /// according to whichever add flag is pending. AddCategory creates a category unless the
        /// name already exists. AddGroup creates a group in the category whose id is stored in
        /// GroupCategory, unless that category already has the name. Each branch clears its flag
        /// and the result on both success and duplicate, so a later load does not insert the same
        /// name again.
        /// </summary>
        private void processInputResults()
        {
            if (Session["AddCategory"] != null && (bool)Session["AddCategory"])
            {
                string resultCategory = (string)Session["InputFormResults"];
                // A duplicate shows an error and ends processing before CreateTrendGroupCategory
                // is called.
                if (oGenDAL.TsGroupCategoryExist(resultCategory))
                {
                    lblError.Text = "The Category name provided already exists, please try another name.";
                    lblError.Visible = true;
                    Session["AddCategory"] = null;
                    Session["InputFormResults"] = null;
                    return;
                }
                else
                {
                    lblError.Text = "";
                    lblError.Visible = false;
                }
                Session["AddCategory"] = null;
                Session["InputFormResults"] = null;
                Session["InputFormPrompt"] = null;
                Session["FormTitle"] = null;
                Session["ReturnFromInputTo"] = null;
                oGenDAL.CreateTrendGroupCategory(resultCategory);
            }

            if (Session["AddGroup"] != null && (bool)Session["AddGroup"])
            {
                string result = (string)Session["InputFormResults"];
                int categoryid;
                // GroupCategory holds the category node's Value string stored by
                // btnAddGroup_Click. A missing or non-numeric value makes TryParse return false
                // and leads to the error branch.
                if (int.TryParse((string)Session["GroupCategory"], out categoryid))
                {
                    // The name is checked only within this category, so the same group name may
                    // exist under another category.
                    if (oGenDAL.ReadGroupNameExists(result, categoryid ))
                    {
                        lblError.Text = "The Group name provided already exists, please try another name.";
                        lblError.Visible = true;
                        Session["AddGroup"] = null;
                        Session["InputFormResults"] = null;
                        return;
                    }
                    else
                    {
                        lblError.Text = "";
                        lblError.Visible = false;
                    }
                    Session["AddGroup"] = null;
                    Session["InputFormResults"] = null;
                    Session["InputFormPrompt"] = null;
                    Session["FormTitle"] = null;
                    Session["ReturnFromInputTo"] = null;
                    // Besides the name and category, a new group is created with the fixed
                    // arguments 0.0, 0.0 and "values".
                    oGenDAL.CreateTSGroup(result, 0.0, 0.0, "values", categoryid);
                }
                else
                {
                    lblError.Text = "Could not obtain the group category.";
                    lblError.Visible = true;
                    Session["AddGroup"] = null;
                    Session["InputFormResults"] = null;
                }
            }

        }

        /// <summary>
        /// Selecting a trend in the left tree only resets the session timeout and clears a shown
        /// error. The selection itself is read later by btnMoveTrend_Click.
        /// </summary>
        protected void TreeViewStart_SelectedNodeChanged(object sender, EventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            if (TreeViewTrends.SelectedNode != null)
            {
                if (!errorFlag)
                {
                    lblError.Text = "";
                    lblError.Visible = false;
                }
            }

        }

        /// <summary>
        /// Same as the left tree: the right-tree selection is read later by the assign, edit,
        /// remove and add handlers.
        /// </summary>
        protected void TreeViewEnd_SelectedNodeChanged(object sender, EventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            if (TreeViewGroups.SelectedNode != null)
            {
                if (!errorFlag)
                {
                    lblError.Text = "";
                    lblError.Visible = false;
                }
            }
        }

        /// <summary>
        /// Validates an assignment and opens the colour and axis panel, but writes nothing yet. The
        /// right tree must have a group selected at depth 1, and the left tree a trend at depth 1.
        /// It rejects a full group or a trend already in the group, proposes a colour, and stores
        /// both nodes in session for Submit_Trend_Input.
        /// </summary>
        protected void btnMoveTrend_Click(object sender, EventArgs e)
        {

            ((TCPortalMas)Master).ResetSessionTimeout();
            TreeNode selectedCategoryNode = TreeViewGroups.SelectedNode;
            if (selectedCategoryNode == null || selectedCategoryNode.Depth != 1)
            {
                lblError.Text = "Please select the group you wish to add the trend to before before pressing the assign trend button.";
                lblError.Visible = true;
                return;
            }

            TreeNode selectedTrendNode = TreeViewTrends.SelectedNode;
            if (selectedTrendNode == null || selectedTrendNode.Depth != 1)
            {
                lblError.Text = "Please select the trend you wish to assign before before pressing the assign trend button.";
                lblError.Visible = true;
                return;
            }

            int trendId = int.Parse(selectedTrendNode.Value);
            int iGroupId = int.Parse(selectedCategoryNode.Value);
            TrendDS.tsGroupTrendDataTable localGroupTable = null;
            // The ref table is filled by ReadGroupTrendByGroupID and used without a null check.
            oGenDAL.ReadGroupTrendByGroupID(iGroupId, ref localGroupTable);

            // Count > 7 rejects a group that already holds 8 trends. A group with 7 passes and
            // will reach 8 after the assignment, the same limit Submit_Trend_Input checks again.
            if (localGroupTable.Count > 7)
            {
                lblError.Text = "You already have 8 trends inside this group. Please remove a trend before trying to add a new one.";
                lblError.Visible = true;
                return;
            }

            // Collects the colours already used in the group while checking for the same TrendID.
            List<int> colors = new List<int>();
            foreach (TrendDS.tsGroupTrendRow dr in localGroupTable)
            {
                if (dr.TrendID == trendId)
                {
                    lblError.Text = "This Trend already exists in the group and cannot be added again.";
                    lblError.Visible = true;
                    return;
                }
                colors.Add(dr.Color);
            }
            
            int defaultColor = System.Drawing.Color.Blue.ToArgb();
            // Takes the first default key absent from the group's colours. With at most 7 trends
            // present and 8 default keys, the loop finds a free key.
            foreach (var color in m_defaultTrendColors)
            {
                if (!colors.Contains(color.Key))
                {
                    defaultColor = color.Key;
                    break;
                }
            }

            // The selector's values are colour names, so the key is turned into its name through
            // the shared table. The key must be present, which holds for every default key after
            // Page_Load's first-request fill.
            lock (m_colorTable) ColorSelector.SelectedValue = m_colorTable[defaultColor];
            // Session carries the choice across the postback from the panel's submit button.
            // EditTrend false means create, and the two tree nodes are stored whole so their Value
            // strings can be parsed there.
            Session["EditTrend"] = false;
            Session["CategoryNode"] = selectedCategoryNode;
            Session["TrendNode"] = selectedTrendNode;
            AddTrendGroupPanel.Visible = true;
            bSubmitTrend.Text = "Assign Trend";
        }

        /// <summary>
        /// With nothing selected, or a group or trend selected, the input panel asks for a new
        /// category. With a category root selected, it asks for a group in that category and stores
        /// the category's id in GroupCategory. The typed name is applied by Submit_Input through
        /// processInputResults.
        /// </summary>
        protected void btnAddGroup_Click(object sender, EventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            TreeNode selectedNode = TreeViewGroups.SelectedNode;

            if (selectedNode == null || selectedNode.Parent != null)
            {
                Session["AddCategory"] = true;
                InputPrompt.Text = "Enter Category";
                lblPromptHeader.Text = "Add Category";
                InputFormPanel.Visible = true;
                return;
            }
            Session["AddGroup"] = true;
            InputPrompt.Text = "Enter Group";
            lblPromptHeader.Text = "Add Group";
            Session["FormTitle"] = "Add Group";
            Session["GroupCategory"] = selectedNode.Value;
            InputFormPanel.Visible = true;

        }

        /// <summary>
        /// Switches the left tree to the by-device layout. The flag stays in session for later
        /// first requests.
        /// </summary>
        protected void btnViewByDevice_Click(object sender, EventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            Session["TrendByDevice"] = true;
            loadTrendViewer();
        }

        /// <summary>
        /// Switches the left tree to the by-type layout with its four fixed roots.
        /// </summary>
        protected void btnViewByType_Click(object sender, EventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            Session["TrendByDevice"] = false;
            loadTrendViewer();
        }

        /// <summary>
        /// Requires an assigned trend node at depth 2 in the right tree; its parent is the group.
        /// Finds that group's row for the trend, fills the custom-axis controls and selects its
        /// colour, then opens the panel in update mode. If no row matches, the panel opens with the
        /// controls as they were.
        /// </summary>
        protected void btnEditTrend_Click(object sender, EventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            TreeNode selectedTrend = TreeViewGroups.SelectedNode;

            if (selectedTrend == null || selectedTrend.Depth != 2)
            {
                lblError.Text = "Please select the trend you wish edit before pressing the Edit Trend button.";
                lblError.Visible = true;
                return;
            }

            TreeNode selectedCategoryNode = selectedTrend.Parent;

            int trendId = int.Parse(selectedTrend.Value);
            int iGroupId = int.Parse(selectedCategoryNode.Value);
            TrendDS.tsGroupTrendDataTable localGroupTable = null;
            oGenDAL.ReadGroupTrendByGroupID(iGroupId, ref localGroupTable);

            foreach (TrendDS.tsGroupTrendRow dr in localGroupTable)
            {
                if (dr.TrendID == trendId)
                {
                    if (dr.UseCustomY == false)
                    {
                        cbCustom.Checked = false;
                        // Enabled and a literal disabled attribute are set as a pair, as
                        // UseCustomYAxis also does, so the rendered boxes stay disabled.
                        tbYTitle.Attributes.Add("disabled", "disabled");
                        tbYTitle.Enabled = false;
                        tbYTitle.Text = string.Empty;
                        tbMinY.Attributes.Add("disabled", "disabled");
                        tbMinY.Enabled = false;
                        tbMaxY.Text = string.Empty;
                        tbMaxY.Attributes.Add("disabled", "disabled");
                        tbMaxY.Enabled = false;
                        tbMinY.Text = string.Empty;
                    }
                    else
                    {
                        cbCustom.Checked = true;

                        tbYTitle.Enabled = true;
                        tbYTitle.Attributes.Remove("disabled");
                        tbMinY.Attributes.Remove("disabled");
                        tbMinY.Enabled = true;
                        tbMaxY.Attributes.Remove("disabled");
                        tbMaxY.Enabled = true;

                        // Title, HighValue and LowValue may be database null, so each is copied
                        // into its box only when present.
                        if (!dr.IsTitleNull())
                            tbYTitle.Text = dr.Title;
                        if (!dr.IsHighValueNull())
                            tbMaxY.Text = dr.HighValue.ToString();
                        if (!dr.IsLowValueNull())
                            tbMinY.Text = dr.LowValue.ToString();
                    }

                    Color color = Color.FromArgb(dr.Color);
                    lock (m_colorTable)
                    {
                    // A stored colour unknown to the shared table is added under a name such as
                    // "RGB (10, 20, 30)" for red 10, green 20 and blue 30. The entry stays in the
                    // static table for later requests, while the selector item is added only to
                    // this page's list.
                    if (!m_colorTable.ContainsKey(dr.Color))
                    {
                        string colorName = "RGB (" + color.R.ToString() + ", " + color.G.ToString() + ", " + color.B.ToString() + ")";
                        m_colorTable.Add(dr.Color, colorName);
                        ColorSelector.Items.Add(colorName);
                    }

                    ColorSelector.SelectedValue = m_colorTable[dr.Color];
                    }

                    break;
                }
            }

            // Update mode for Submit_Trend_Input: the group node (the trend's parent) and the
            // trend node are kept in session.
            Session["EditTrend"] = true;
            Session["CategoryNode"] = selectedCategoryNode;
            Session["TrendNode"] = selectedTrend;

            bSubmitTrend.Text = "Update Trend";
            AddTrendGroupPanel.Visible = true;
        }

        /// <summary>
        /// Deletes according to the selected node's depth in the right tree. A category first
        /// removes each of its child groups and then itself. A group is removed alone. A trend node
        /// removes its assignment from its parent group. Both trees are rebuilt afterwards.
        /// </summary>
        protected void btnRemoveTrend_Click(object sender, EventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            TreeNode selectedNode = TreeViewGroups.SelectedNode;
            if (selectedNode == null)
                return;

            if (selectedNode.Depth == 0)
            {
                int CategoryId = int.Parse(TreeViewGroups.SelectedNode.Value);
                // Each child node's value is a GroupID, deleted together with the category id.
                foreach (TreeNode child in TreeViewGroups.SelectedNode.ChildNodes)
                {
                    int SubCatId = int.Parse(child.Value);
                    oGenDAL.DeleteTSGroup(SubCatId, CategoryId);
                }
                oGenDAL.DeleteTSGroupCategory(CategoryId);
            }
            else if (selectedNode.Depth == 1)
            {
                int CatId = int.Parse(selectedNode.Parent.Value);
                int GroupId = int.Parse(selectedNode.Value);
                oGenDAL.DeleteTSGroup(GroupId, CatId);
            }
            else
            {
                // A trend node's parent is a group, so CategoryId here holds a GroupID, which is
                // passed along with the TrendID.
                int CategoryId = int.Parse(selectedNode.Parent.Value);
                int TrendId = int.Parse(selectedNode.Value);
                oGenDAL.DeleteTSGroupTrend(TrendId, CategoryId);
            }
            loadTrendViewer();
        }

        /// <summary>
        /// An empty box shows InputTextError and keeps the panel open. Otherwise the text goes
        /// through session to processInputResults, then the panel is closed and cleared and the
        /// trees are rebuilt.
        /// </summary>
        protected void Submit_Input(object sender, EventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            if (InputData.Text.Length < 1)
            {
                InputTextError.Visible = true;
                return;
            }

            Session["InputFormResults"] = InputData.Text;
            processInputResults();
            InputFormPanel.Visible = false;
            InputTextError.Visible = false;
            InputData.Text = string.Empty;
            loadTrendViewer();
        }

        /// <summary>
        /// Clearing both flags means the next processInputResults call finds no pending action and
        /// does nothing.
        /// </summary>
        protected void Cancel_Input(object sender, EventArgs e)
        {
            Session["AddCategory"] = null;
            Session["AddGroup"] = null;
            InputFormPanel.Visible = false;
            InputData.Text = string.Empty;
        }

        /// <summary>
        /// Runs when the custom Y checkbox changes. It enables the title and limit boxes when
        /// checked and disables them when unchecked, leaving their text in place either way.
        /// </summary>
        protected void UseCustomYAxis(object sender, EventArgs e)
        {
            if (cbCustom.Checked)
            {

                tbYTitle.Enabled = true;
                tbYTitle.Attributes.Remove("disabled");
                tbMinY.Enabled = true;
                tbMinY.Attributes.Remove("disabled");
                tbMaxY.Enabled = true;
                tbMaxY.Attributes.Remove("disabled");
            }
            else
            {
                cbCustom.Checked = false;
                tbYTitle.Attributes.Add("disabled", "disabled");
                tbYTitle.Enabled = false;
                tbMinY.Attributes.Add("disabled", "disabled");
                tbMinY.Enabled = false;
                tbMaxY.Attributes.Add("disabled", "disabled");
                tbMaxY.Enabled = false;
            }

        }

        /// <summary>
        /// Applies the panel using the nodes and mode stored in session by btnMoveTrend_Click or
        /// btnEditTrend_Click. Edit mode updates the colour, plus the axis range and title when
        /// custom Y is on. Create mode rechecks the 8-trend limit and duplicates in the database
        /// before inserting. Any exception, such as unparsable limits or missing session values, is
        /// shown in lblError; the panel then closes and the trees reload in every case.
        /// </summary>
        protected void Submit_Trend_Input(object sender, EventArgs e)
        {
            ((TCPortalMas)Master).ResetSessionTimeout();
            try
            {

                TreeNode selectedGroupNode = (TreeNode)Session["CategoryNode"];
                TreeNode selectedTrendNode = (TreeNode)Session["TrendNode"];

                bool bEditTrend = (bool)Session["EditTrend"];

                int iGroupId = int.Parse(selectedGroupNode.Value);
                int iTrendId = int.Parse(selectedTrendNode.Value);
                double dMin = 0.0;
                double dMax = 0.0;
                string sYTitle = "";
                if (bEditTrend)
                {
                    int ColorValue = 0;
                    // Reverse lookup from the selected name to its ARGB key. If nothing matches,
                    // ColorValue stays 0; if several entries share the name, the last one
                    // enumerated wins.
                    lock (m_colorTable) foreach (var color in m_colorTable)
                        if (color.Value == ColorSelector.SelectedValue)
                            ColorValue = color.Key;

                    if (cbCustom.Checked)
                    {
                        // double.Parse uses the current culture and throws on empty or malformed
                        // text, which ends in the catch. Limits entered the wrong way round are
                        // swapped, so min 50 and max 10 become min 10 and max 50.
                        dMin = double.Parse(tbMinY.Text);
                        dMax = double.Parse(tbMaxY.Text);
                        if (dMin >= dMax)
                        {
                            double temp = dMin;
                            dMin = dMax;
                            dMax = temp;
                        }
                        sYTitle = tbYTitle.Text;

                        // This overload takes the maximum before the minimum.
                        oGenDAL.UpdateTsGroupTrend(iTrendId, iGroupId, ColorValue, dMax, dMin, sYTitle);
                    }

                    else
                        oGenDAL.UpdateTsGroupTrend(iTrendId, iGroupId, ColorValue);

                    Session["EditTrend"] = false;
                }
                else
                {
                    // The limit is checked again against the database at submit time: a count of 7
                    // allows one more, while 8 shows the error and inserts nothing.
                    if (oGenDAL.ReadTrendToGroupCount(iGroupId) < 8)
                    {
                        // Also repeats the duplicate check from btnMoveTrend_Click, this time
                        // against the database.
                        if (!oGenDAL.ReadTSGroupTrendCustomExists(iGroupId, iTrendId))
                        {
                            if (cbCustom.Checked)
                            {
                                dMin = double.Parse(tbMinY.Text);
                                dMax = double.Parse(tbMaxY.Text);
                                if (dMin > dMax)
                                {
                                    double temp = dMin;
                                    dMin = dMax;
                                    dMax = temp;
                                }
                                sYTitle = tbYTitle.Text;
                            }

                            // The colour is resolved the same way as in edit mode.
                            int ColorValue = 0;
                            lock (m_colorTable) foreach (var color in m_colorTable)
                                if (color.Value == ColorSelector.SelectedValue)
                                    ColorValue = color.Key;
                            // When custom Y is off, the trend is stored with limits 0.0 and 0.0
                            // and an empty title.
                            oGenDAL.CreateTSGroupTrend(iTrendId, iGroupId, ColorValue, cbCustom.Checked, dMin, dMax, sYTitle);
                        }
                        else
                        {
                            lblError.Text = "This Trend already exists in the group and cannot be added again.";
                            lblError.Visible = true;
                        }
                    }
                    else
                    {
                        lblError.Text = "You already have 8 trends inside this group. Please remove a trend before trying to add a new one.";
                        lblError.Visible = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                lblError.Text = ex.Message;
                lblError.Visible = true;
            }

            // Runs after success and failure alike, so the panel closes even when an error is
            // being shown.
            AddTrendGroupPanel.Visible = false;
            loadTrendViewer();
        }

        /// <summary>
        /// Only hides the panel. The session keys stay set until the next assign or edit click
        /// overwrites them.
        /// </summary>
        protected void Cancel_Trend_Input(object sender, EventArgs e)
        {
            AddTrendGroupPanel.Visible = false;
        }

        /// <summary>
        /// Inserts the module name into the shared permission-denied format and redirects with the
        /// result.
        /// </summary>
        private void deniedModulePermissionRedirect()
        {
            deniedPermissionRedirect(String.Format(CultureInfo.InvariantCulture, Common.ModulePermissionDeniedMsg, "Trend Configuration Module"));
        }

        /// <summary>
        /// Records the denial for RaisePostBackEvent, then redirects to Default.aspx with the
        /// reason in the typ query value. Passing false to Response.Redirect does not end the
        /// request with an exception. CompleteRequest skips the later pipeline stages, but this
        /// page's lifecycle still continues, which is why callers return false and accessDenied
        /// blocks postback events.
        /// </summary>
        private void deniedPermissionRedirect(string reason)
        {
            accessDenied = true;
            string url = String.Format(CultureInfo.InvariantCulture, "Default.aspx?typ={0}&page=TrendGroupConfig.aspx", reason);
            Response.Redirect(url, false); // abort doesn't seem to work correctly in ajax apps due to buffering.
            Context.ApplicationInstance.CompleteRequest();        }

    }
}
