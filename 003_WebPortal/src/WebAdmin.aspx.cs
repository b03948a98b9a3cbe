/*
 * Lists users by group and lets a web administrator remove a user from a group or delete a user.
 * Access needs a login, or a RefID from anonymous mode, plus a session rank "rk" of at least
 * WEB_ADMIN_ROLE. The query string selects the action: "del" shows a confirmation panel whose
 * button then deletes, "rem" with "grp" removes a membership and refreshes the list, and "nouser"
 * and "Error" only set messages. fillGroupDropDown fills the group list and getUsersGroups fills
 * the grid; Session["rk"] and Session["RefID"] are read as ints throughout.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Globalization;

using NortaZo.TC.AdminWebFunctions;
using NortaZo.TC.WebPortal.App_Code.dsIDNameTableAdapters;
using NortaZo.TC.KMDGlobals;
using NortaZo.TC.Globals;
using NortaZo.TC.WebPortal.App_Code;

namespace NortaZo.TC.WebPortal
{
    public class WebAdmin : PageBase
    {
        /* ---------- variables/constants -------------------- */
        const int TC_ADMIN_ROLE = 3;
        /// <summary>
        /// Role levels are compared with both the session rank and each group's RoleTypeID. Groups
        /// typed at or below -1, or at or above 3, are hidden, and users whose login rank is 3 or
        /// more are never listed.
        /// </summary>
        const int WEB_ADMIN_ROLE = 2;
        const int ANONYMOUS_ROLE = -1;

        protected System.Web.UI.WebControls.Panel P_Confirm;
        protected System.Web.UI.WebControls.Button btnDel;
        protected System.Web.UI.WebControls.Button btnCancel;
        protected System.Web.UI.WebControls.Panel P_Data;
        protected System.Web.UI.WebControls.Label lError;
        protected System.Web.UI.WebControls.DropDownList DD_GROUPS;
        protected System.Web.UI.WebControls.GridView DG_Users;


        /* ------- page_load ---------- */
        protected void Page_Load( object sender, EventArgs e )
        {
            // Cleared on every request so a message from an earlier request does not persist
            // through the label's view state.
            lError.Text="";
            if( Request.QueryString["Error"] != null )
                lError.Text = "You do not have permission to edit that id from the web.";
            
            // All setup runs only on the first request; postbacks go to the event handlers below.
            if( !Page.IsPostBack )
            {
                if (LoggedIn == false)
                {
                    checkAnonymousMode();
                    if (Session["RefID"] == null)
                    {
                        deniedModulePermissionRedirect();
                        return;
                    }
                }

                if ((int)Session["rk"] < WEB_ADMIN_ROLE)
                {
                    deniedModulePermissionRedirect();
                    return;
                }

                // verify delete confirmation
                if(Request.QueryString["del"]!=null)
                {
                    // The del id stays in the URL, so the confirm postback can read it in
                    // btnDel_Click.
                    P_Confirm.Visible=true;
                    P_Data.Visible=false;
                    DG_Users.Visible=false;
                    DD_GROUPS.Enabled=false;
                    
                    return;
                }                            
                else if(Request.QueryString["rem"]!=null)
                {
                    // Convert.ToInt32 turns a missing grp into 0, but throws on non-numeric text,
                    // which nothing here catches.
                    removeUser(Convert.ToInt32(Request.QueryString["rem"]),
                                              Convert.ToInt32(Request.QueryString["grp"]));
                    fillGroupDropDown((int)Session["rk"], (int) Session["RefID"]);
                    // The dropdown is rebuilt with "All Users" selected, so the grid shows all
                    // users rather than the group just edited.
                    getUsersGroups(System.Convert.ToInt32(DD_GROUPS.SelectedValue),"UserName");
                    return;
                }
                if( Request.QueryString[ "nouser" ] != null )
                {
                    lError.Text = "This user is not available for editing. ";
                }

                fillGroupDropDown((int)Session["rk"], (int) Session["RefID"]);
                                 
                getUsersGroups(Convert.ToInt32(DD_GROUPS.SelectedValue),"UserName");                    
            }
        }

        /* ------- data grid --------------------*/
       
        public string checkRemove(int UserID)
        {
            string res = null;
            
            // The remove link appears only when a real group is selected; for "All Users" (value
            // 0) the method returns null and no link shows.
            if(Convert.ToInt32(DD_GROUPS.SelectedValue)>0)
            {
                res = " | <a href='WebAdmin.aspx?rem="+UserID.ToString()+ "&grp="+DD_GROUPS.SelectedValue
                    + "'>Remove from Group</a>";
            }         
                
            return res;
        }

        private void deniedLinkPermissionRedirect()
        {
            deniedPermissionRedirect(Common.LinkPermissionDeniedMsg);
        }

        private void deniedModulePermissionRedirect()
        {
            deniedPermissionRedirect(
                string.Format(
                    CultureInfo.InvariantCulture, Common.ModulePermissionDeniedMsg, "Web Administration Module"));
        }

        /// <summary>
        /// Unlike the schedule viewer's version, this carries no original query; callers return
        /// right after it because the redirect does not stop the page.
        /// </summary>
        private void deniedPermissionRedirect(string reason)
        {
            string path = string.Format(
                CultureInfo.InvariantCulture, "Default.aspx?typ={0}&page=WebAdmin.aspx", reason);
            Response.Redirect(path, false);
            Context.ApplicationInstance.CompleteRequest();
        }

        /// <summary>
        /// Adds a "All Users" row with ID 0 first, so index 0 selects it. Rank 3 or more loads
        /// every group; otherwise only groups permitted to this user are loaded. The added row has
        /// no RoleTypeID, so its text is empty and it is kept. Example: RoleTypeID 2 stays, while
        /// -1 or 3 is deleted.
        /// </summary>
        private void fillGroupDropDown(int Rank, int UserID)
        {
            dsIDName.dtIDNameDataTable dtGroups = new dsIDName.dtIDNameDataTable();

            // add in the all users group
            DataRow newRow = dtGroups.NewRow();
            ((dsIDName.dtIDNameRow)newRow).ID = 0;
            ((dsIDName.dtIDNameRow)newRow).Name = "All Users";
            dtGroups.Rows.Add(newRow);
            
            if(Rank >= 3)
                _dal.getAllGroups(dtGroups);
            else
                _dal.getPermittedGroups(dtGroups, UserID);

            int? level;

            foreach (DataRow r in dtGroups.Rows)
            {
                if (r["RoleTypeID"].ToString().Length > 0 && r["RoleTypeID"]!=null)
                {
                    level = int.Parse(r["RoleTypeID"].ToString());
                    if (level <= ANONYMOUS_ROLE || level >= TC_ADMIN_ROLE)
                        r.Delete();
                }
            }

            // delete rows
            dtGroups.AcceptChanges();
			
            this.DD_GROUPS.DataTextField = "Name";
            this.DD_GROUPS.DataValueField = "ID";
            DD_GROUPS.DataSource=dtGroups;
            DD_GROUPS.DataBind(); 
            DD_GROUPS.SelectedIndex=0; 
        }        

        /// <summary>
        /// Group 0 collects the user lists of every group this rank may assign; a user in several
        /// groups appears once per group, so duplicates are removed. Admin-rank users and the
        /// current user are then dropped. Binding a DataTable uses its DefaultView, so the sort
        /// applies.
        /// </summary>
        private void getUsersGroups(int groupId, string sortColumnName)
        {
            DataTable dtGroups = new DataTable();

            // get security level
            int Rank = (int) Session["rk"];

            if (groupId == 0)
            {
                dsIDName.dtIDNameDataTable group = new dsIDName.dtIDNameDataTable();
                if (Rank >= 3)
                    _dal.GetAllGroupsAssignableFromWebAdmin(group);
                else
                    _dal.getPermittedGroups(group, (int)Session["RefID"]);

                foreach (NortaZo.TC.WebPortal.App_Code.dsIDName.dtIDNameRow dr in group.Rows)
                {
                    _dal.getUserList(dtGroups, dr.ID);
                }
            }
            else
            {
                _dal.getUserList(dtGroups, groupId);
            }

            RemoveDuplicates(dtGroups);
            
            if (dtGroups != null && dtGroups.Rows.Count > 0)
            {
                dtGroups.DefaultView.Sort = sortColumnName + " ASC";

                foreach (DataRow r in dtGroups.Rows)
                {
                    // Runs one login-rank lookup per listed user.
                    if (_dal.getLoginRank(int.Parse(r["ID"].ToString())) >= TC_ADMIN_ROLE)
                        r.Delete();
                    else if (int.Parse(r["ID"].ToString()) == ((int)Session["RefID"]))
                            r.Delete();
                }
                dtGroups.AcceptChanges();
            }
            else
            {
                lError.Text = "There are no users available to edit.";
            }

            DG_Users.DataSource=dtGroups;
            DG_Users.DataBind();
        }
	
        /// <summary>
        /// The lookup clone uses every column as its primary key, so a row counts as a duplicate
        /// only if it matches a kept row in all columns; the first occurrence stays. The rows are
        /// copied to an array first, so removing from the table does not disturb the loop.
        /// </summary>
        private static void RemoveDuplicates(System.Data.DataTable dataTable)
        {
            DataTable lookupTable = dataTable.Clone();

            // Set the lookup table primary key to all columns
            DataColumn[] pkColumns = new DataColumn[lookupTable.Columns.Count];
            lookupTable.Columns.CopyTo(pkColumns, 0);
            lookupTable.PrimaryKey = pkColumns;

            DataRow[] rows = new DataRow[dataTable.Rows.Count];
            dataTable.Rows.CopyTo(rows, 0);

            foreach (DataRow dr in rows)
            {
                if (lookupTable.Rows.Contains(dr.ItemArray) == true)
                {
                    dataTable.Rows.Remove(dr);
                }
                else
                {
                    lookupTable.Rows.Add(dr.ItemArray);
                }
            }
        }

        /// <summary>
        /// Refuses the user named "Admin" and refuses when the user belongs to one group or fewer,
        /// since removal would leave them in none. Otherwise it needs both checkPermissions and
        /// isGroupPermitted before unattaching, and records the acting user's name. All failures
        /// only set lError.
        /// </summary>
        private void removeUser(int UserID, int GroupID)
        {
            try
            {
                string delName = _dal.getUserName(UserID);
                string modName = _dal.getUserName((int)Session["RefID"]);

                if (_dal.getUserName(UserID) != "Admin")
                {
                    if (_dal.getAssignCount(UserID) > 1)
                    {
                        if (_dal.checkPermissions((int)Session["RefID"], UserID) && isGroupPermitted(GroupID))
                        {
                            _dal.unattachUsers(GroupID, UserID, modName, TordavexModule.Web_Administration);
                        }
                        else
                        {
                            lError.Text = "You do not have permissions to remove this user from the group on the web.<br><br>";
                        }
                    }
                    else
                    {
                        lError.Text = "The user must belong to atleast 1 group otherwise the user must be deleted.<br><br>";
                    }
                }
                else
                {
                    lError.Text = "You cannot edit the Admin Account.";
                }
            }
            catch (Exception e)
            {
                lError.Text = e.Message;
            }
        }

        /// <summary>
        /// Rank 3 or more may use any group; lower ranks only groups in their permitted list.
        /// </summary>
        private bool isGroupPermitted(int GroupID)
        {
            if ((int)Session["rk"] >= 3)
                return true;
            dsIDName.dtIDNameDataTable groups = new dsIDName.dtIDNameDataTable();
            _dal.getPermittedGroups(groups, (int)Session["RefID"]);
            foreach (dsIDName.dtIDNameRow dr in groups.Rows)
            {
                if (dr.ID == GroupID)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A user with no assignments redirects with "nouser". Otherwise the user is removed by
        /// name, unless named "Admin" or permission fails, and the page redirects to the plain
        /// WebAdmin.aspx, dropping "del" from the URL.
        /// </summary>
        private void deleteUser(int UserID)
        {
            try
            {
                if (_dal.getAssignCount(UserID) < 1)
                {
                    Response.Redirect("WebAdmin.aspx?nouser=" + UserID.ToString(), false);
                    Context.ApplicationInstance.CompleteRequest();
                    return;
                }

                string delName = _dal.getUserName(UserID);
                string modName = _dal.getUserName((int)Session["RefID"]);

                if (delName != "Admin")
                {
                    if (_dal.checkPermissions((int)Session["RefID"], UserID))
                    {
                        _dal.removeUser(delName, modName, TordavexModule.Web_Administration);
                        Response.Redirect("WebAdmin.aspx", false);
                        Context.ApplicationInstance.CompleteRequest();
                    }
                    else
                    {
                        lError.Text = "You do not have permissions to remove this user from the group on the web.<br><br>";
                    }
                }
                else
                {
                    lError.Text = "You cannot delete the Admin Account.";
                }
            }
            catch (Exception e)
            {
                lError.Text = e.Message;
            }
        }


        /* ---------- CONTROLS ---------*/

        protected void DD_Groups_SelectionChange(Object sender, EventArgs e)
        {
             getUsersGroups(Convert.ToInt32(DD_GROUPS.SelectedValue),"UserName");
        }

        protected void btnDel_Click(Object sender, EventArgs e)
        {        
            // The del value is still in the posted URL because the confirmation was rendered from
            // it.
            deleteUser(Convert.ToInt32(Request.QueryString["del"]));
            P_Confirm.Visible=false;
            P_Data.Visible=true;
            DG_Users.Visible=true;
            DD_GROUPS.Enabled=true;
        }

        protected void btnCancel_Click(Object sender, EventArgs e)
        {
            Response.Redirect("WebAdmin.aspx", false);
            Context.ApplicationInstance.CompleteRequest();
        }
        
        protected void DG_Users_Sorting(Object sender, GridViewSortEventArgs e)
        {
            // Reloads from the data layer using the grid's sort expression, always ascending.
            getUsersGroups(Convert.ToInt32(DD_GROUPS.SelectedValue),e.SortExpression);
        }
    }
}
