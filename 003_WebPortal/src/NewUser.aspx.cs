/*
 * Creates and edits portal user accounts: names, password, password expiry, optional security
 * question, group membership and home page. On the first request, Page_Load checks the session
 * rank and fills the group list, then branches on the "id" query string into edit mode (loads the
 * user, the groups grid and the allowed-pages menu) or add mode (waits for a group choice). On a
 * save postback, bAction re-checks rights, runs validateInput to mark CustomValidators, then calls
 * addUser or updateUser, which redirect back with suc=1 or suc=2. Several handlers enable bSave
 * and mirror that in hfBSaveStatus, which Page_Load reads back on each postback. Rank and UserId
 * come from session, and securityQindex is carried in ViewState.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using NortaZo.TC.DAL;
using NortaZo.TC.Globals;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using Telerik.Web.UI;
using NortaZo.TC.WebPortal.App_Code.dsIDNameTableAdapters;
using System.Threading;
using System.Globalization;
using NortaZo.TC.WebPortal.App_Code;

namespace NortaZo.TC.WebPortal
{
    public partial class NewUser : System.Web.UI.Page
    {
        // constants for Role Type IDs
        private const int TC_ADMIN_ROLE = 3;
        private const int WEB_ADMIN_ROLE = 2;
        private const int ANONYMOUS_ROLE = -1; //used for checks if not logged in

        /// <summary>
        /// Built per page instance from the dbServer and dbName app settings; every database read
        /// and write on this page goes through this object.
        /// </summary>
        private ITcData oGenDAL = new SqlServerData2005(ConfigurationManager.AppSettings["dbServer"],
            ConfigurationManager.AppSettings["dbName"]);

        /// <summary>
        /// Module tag passed to createUser, attachUsers and unattachUsers; updateUser declares a
        /// local of the same name and value that hides this field.
        /// </summary>
        protected TordavexModule serviceType = TordavexModule.WebPortal;

        /// <summary>
        /// Not kept across requests: the first load sets it in each branch, and every postback
        /// recomputes it from whether the "id" query string is present.
        /// </summary>
        private Boolean bNewUser = true;

        //used to check if security question index changed
        private int securityQindex = -1;

        /// <summary>
        /// getGroups sets this to the edited user's group IDs just before binding DG_Groups, so
        /// checkIfAssigned and checkIfNotAssigned only see current membership after getGroups has
        /// run in the same request.
        /// </summary>
        List<int> UserGroups = new List<int>();

        /// <summary>
        /// The first request builds the page for add or edit mode; postbacks only restore
        /// request-scoped state and leave the rest to the event handlers.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            // The browser culture on the thread governs date formatting and parsing here, such as
            // ToShortDateString in getUserInfo and DateTime.TryParse in validateInput.
            CultureInfo currentCulture = Common.GetBrowserCulture(Request);
            Thread.CurrentThread.CurrentCulture = currentCulture;
            if (!Page.IsPostBack)
            {
                //check if user has permission to view page
                if (Rank < WEB_ADMIN_ROLE)
                {
                    // The redirect uses endResponse false, so the request keeps running; the
                    // return stops the rest of the setup from running for a caller below web admin
                    // rank.
                    deniedModulePermissionRedirect();
                    return;
                }

                //fill group dropdown based on users permissions
                fillGroupDropDown(Rank, UserId);

                //add new values to expiration drop down
                this.comboBoxPwdExpiration.Items.Add("Never");
                // Index 0 is "Never" and index 1 is "Custom Date"; addUser, updateUser,
                // validateInput and comboBoxPwdExpiration_SelectionChanged all test these indexes,
                // so the order matters.
                this.comboBoxPwdExpiration.Items.Add("Custom Date");

                //initially password expiration calendar will be invisible and select date is set to never
                this.comboBoxPwdExpiration.SelectedIndex = 0;
                divPassExpDate.Style["display"] = "none";

                TextBoxHomePage.Text = "Please select a user group to choose a home page";
                TextBoxHomePage.Enabled = false;
                // bSave and hfBSaveStatus are always changed together, because the postback branch
                // below re-enables bSave only when the hidden field reads "true".
                bSave.Enabled = false;
                hfBSaveStatus.Value = "false";

                string checkLink = string.Empty;

                securityQindex = -1;

                if (Request.QueryString["id"] != null)
                {
                    int queryId = int.Parse(Request.QueryString["id"]);

                    //Make sure user exists in DB, is neither the logged in user nor another command admin,
                    //and that the logged in user has permission to view it
                    if (!canEditUser(queryId))
                    {
                        invalidUserRedirect();
                        return;
                    }

                    // H_username keeps the user's stored name. editUser uses it as the key, and
                    // validateInput compares the typed name against it, so a rename still finds
                    // the original record.
                    H_username.Value = oGenDAL.getUserName(queryId);
                    lblHeader.Text = "Edit User";
                    getUserInfo();
                    WebPanel2.Visible = true;
                    RadMenu1.Enabled = true;
                    TextBoxHomePage.Enabled = true;
                    TextBoxHomePage.Text = "site default";
                    TextBoxHomePage.ToolTip = TextBoxHomePage.Text;
                    // In edit mode the initial-group dropdown is hidden; membership is changed
                    // through the DG_Groups commands instead.
                    divGroup.Style["display"] = "none";
                    getGroups(queryId);
                    lPassWarn.Visible = true;
                    lblPassword.InnerText = "Password :";
                    lblConfirmPassword.InnerText = "Confirm Password :";
                    // Password validation is turned off so a blank password means keep the current
                    // one; updateUser branches on an empty password for this.
                    ValidatePassword2.Enabled = false;
                    txtPass1.CausesValidation = false;
                    txtPass2.CausesValidation = false;
                    
                    bNewUser = false;

                    // A page ID of 0 means the site default, which matches the "0" value
                    // createMenu gives its first menu item.
                    int pageID = oGenDAL.getDefaultPage(H_username.Value);

                    try
                    {

                        NavigationDS.NavigationDataTable dtNav = new NavigationDS.NavigationDataTable();

                        // The menu is built from the pages the edited user's groups allow, so the
                        // home page can only be one of those.
                        oGenDAL.getUserAllowedPages(queryId, oGenDAL.DBName, dtNav);
                        createMenu(dtNav);
                       
                    }
                    catch (Exception ex)
                    {
                        // A failure here is shown on lblPasserror and the rest of the edit setup
                        // still runs with whatever menu was built.
                        lblPasserror.Text = ex.Message;
                    }

                    //If a Home Page has already been selected, select it in the menu
                    if (pageID != 0)
                    {
                        // FindItemByValue returns null when the saved page is no longer among the
                        // allowed pages; the text box then keeps "site default" set above.
                        if (RadMenu1.FindItemByValue(pageID.ToString()) != null)
                        {
                            RadMenu1.FindItemByValue(pageID.ToString()).Selected = true;
                            updatePath();
                        }
                    }
                    else
                    {
                        TextBoxHomePage.Text = "site default";
                    }
                }

                else
                {
                    lblHeader.Text = "Add User";
                    WebPanel2.Visible = false;
                    RadMenu1.Enabled = false;

                    divGroup.Style["display"] = "block";
                    lblPassword.InnerText = "Password*:";
                    lblConfirmPassword.InnerText = "Confirm Password*:";

                    //We need to make sure we have at least one group to select before we proceed to enable
                    //validators and fields
                    if (DD_GROUPS.Items.Count > 1)
                    {
                        ValidatePassword2.Enabled = true;
                        txtPass1.CausesValidation = true;
                        txtPass2.CausesValidation = true;
                        RadMenu1.Items[0].ToolTip = "Select a user group to see available pages";
                    }
                    else
                    {
                        DD_GROUPS.Enabled = false;
                        txtFirstName.Enabled = false;
                        txtLastName.Enabled = false;
                        txtUserName.Enabled = false;
                        txtPass1.Enabled = false;
                        txtPass2.Enabled = false;
                        comboBoxPwdExpiration.Enabled = false;
                        TextBoxHomePage.Enabled = false;
                        cbSecurity.Enabled = false;

                        // A CustomValidator added already invalid makes Page.IsValid false and
                        // puts its message in the summary for the "AllValidators" group, which
                        // blocks saving while all inputs are disabled.
                        CustomValidator validNoGroups = new CustomValidator();
                        validNoGroups.IsValid = false;
                        validNoGroups.ErrorMessage = "No user groups available. An admin has to create user groups in design studio";
                        validNoGroups.ValidationGroup = "AllValidators";
                        Page.Validators.Add(validNoGroups);
                    }

                    bNewUser = true;
                }

                // The earliest date the picker accepts is tomorrow. An earlier date leaves
                // SelectedDate empty, which validateInput reports.
                this.expirationDateCalendar.MinDate = DateTime.Today.Date.AddDays(1);

                if (Request.QueryString["suc"] != null)
                {
                    // Value 1 comes from the addUser redirect and value 2 from the updateUser
                    // redirect; any other number shows nothing.
                    switch (Convert.ToInt32(Request.QueryString["suc"].ToString()))
                    {
                        case 0:
                            break;
                        case 1://add
                            lSuccess.Text = "User has been added successfully, please take the time to edit the users grouplist. When finished please hit the Cancel button to return to the main admin page.";
                            break;
                        case 2://edit
                            lSuccess.Text = "User has been edited successfully, if you are finished please hit the Cancel button to return to the main admin page.";
                            break;
                        default:
                            break;
                    }
                }
                else
                {
                    lSuccess.Text = "";
                }

            }
            else
            {
                bNewUser = Request.QueryString["id"] == null;
                // getUserInfo stores the loaded question index in ViewState, so validateInput can
                // tell on a later postback whether the question was changed.
                securityQindex = ViewState["securityQindex"] != null ? (int)ViewState["securityQindex"] : -1;
                if (hfBSaveStatus.Value.Equals("true"))
                    bSave.Enabled = true;
                else
                    bSave.Enabled = false;
                // The success text from a redirect is shown only on the first load after it.
                lSuccess.Text = "";
            }
        }

        /// <summary>
        /// Fills the form from the stored record named in H_username. Any failure, including an
        /// empty result where Rows[0] throws, is caught and shown on lblPasserror, leaving the form
        /// partly filled.
        /// </summary>
        private void getUserInfo()
        {
            DataTable dtUser = new DataTable();
            // DateTime.MaxValue stands for "never expires" here and in addUser and updateUser.
            DateTime passwordExpirationDate = DateTime.MaxValue;
            try
            {
                oGenDAL.getUser(H_username.Value, dtUser);
                oGenDAL.getPwdExpirationDate(H_username.Value, out passwordExpirationDate);
                txtFirstName.Text = dtUser.Rows[0]["FirstName"].ToString();
                txtLastName.Text = dtUser.Rows[0]["LastName"].ToString();
                txtUserName.Text = dtUser.Rows[0]["UserName"].ToString();

                if (!passwordExpirationDate.Equals(DateTime.MaxValue))
                {
                    expirationDateCalendar.SelectedDate = passwordExpirationDate;

                    //We need to check if exp date is later than today
                    if (passwordExpirationDate <= DateTime.Today)
                    {
                        // A stored date of today or earlier is flagged as soon as the page loads,
                        // and the raw date text is kept in HfPassExpiration.
                        this.ValidateExpDate.IsValid = false;
                        this.ValidateExpDate.ErrorMessage =
                            "Expiration Date cannot be set to a date earlier than today.";
                        expirationDateCalendar.ToolTip = "Invalid expiration date.";
                        HfPassExpiration.Value = passwordExpirationDate.ToShortDateString();
                    }
                }

                // A user named exactly "Admin" cannot have its names changed or a security
                // question set here; allowedToRemove also refuses group removal for this name.
                if (H_username.Value == "Admin")
                {
                    this.cbSecurity.Visible = false;
                    this.cbSecurity.Checked = false;
                    pSECQuestion.Style["display"] = "none";
                    txtUserName.Enabled = false;
                    txtFirstName.Enabled = false;
                    txtLastName.Enabled = false;
                }
                else
                {
                    txtUserName.Enabled = true;
                    txtFirstName.Enabled = true;
                    txtLastName.Enabled = true;
                    cbSecurity.Visible = true;
                    if (dtUser.Rows[0]["QuestionID"] != DBNull.Value)
                    {
                        pSECQuestion.Style["display"] = "block";
                        this.cbSecurity.Checked = true;
                        // QuestionID is used directly as the DD_Question index, since addUser and
                        // updateUser store DD_Question.SelectedIndex. For example, QuestionID 2
                        // selects the third entry.
                        securityQindex = Convert.ToInt32(dtUser.Rows[0]["QuestionID"].ToString());
                        ViewState["securityQindex"] = securityQindex;
                        DD_Question.SelectedIndex = securityQindex;
                    }
                    else
                    {
                        this.cbSecurity.Checked = false;
                        pSECQuestion.Style["display"] = "none";
                    }

                    // set expiration date 
                    if (!passwordExpirationDate.Equals(DateTime.MaxValue))
                    {
                        // The Custom Date choice and the visible calendar are set only in this
                        // non-"Admin" branch.
                        comboBoxPwdExpiration.SelectedIndex = 1;
                        divPassExpDate.Style["display"] = "block";
                    }
                }
            }
            catch (Exception ex)
            {
                lblPasserror.Text = ex.Message;
                return;
            }
        }

        /// <summary>
        /// Loads the groups the caller may assign and binds them with a "Select a User Group" entry
        /// of ID 0 first. If loading fails, it throws the full exception text, which leaves
        /// Page_Load.
        /// </summary>
        private void fillGroupDropDown(int rank, int userId)
        {
            string checkerror = string.Empty;
            dsIDName.dtIDNameDataTable allowedGroups = null;
            if (!getAllowedGroups(out allowedGroups, out checkerror))
            {
                throw new Exception(checkerror);
            }

            //Add --Select a User Group-- to the beginning and make it the default
            dsIDName.dtIDNameRow dr = (dsIDName.dtIDNameRow)allowedGroups.NewRow();
            dr.ID = 0;
            dr.Name = "Select a User Group";
            // The placeholder sits at index 0; validateInput and DD_GROUPS_SelectedIndexChanged
            // treat SelectedIndex 0 as no group chosen.
            allowedGroups.Rows.InsertAt(dr, 0);
            DD_GROUPS.DataTextField = "Name";
            DD_GROUPS.DataValueField = "ID";
            // The DataTable binds through its default view, which leaves out rows that
            // getAllowedGroups marked Deleted.
            DD_GROUPS.DataSource = allowedGroups;
            DD_GROUPS.DataBind();
            DD_GROUPS.SelectedIndex = 0;
        }

        /// <summary>
        /// Creates the user, sets the expiry, attaches the chosen group and then redirects to this
        /// page in edit mode. Any exception is shown on lblPasserror, and any steps already done
        /// stay done.
        /// </summary>
        private void addUser()
        {
            try
            {
                // Single quotes are doubled in the names; the password is not, because only its
                // hash is passed on.
                string fName = txtFirstName.Text.Trim().Replace("'", "''");
                string lName = txtLastName.Text.Trim().Replace("'", "''");
                string uName = txtUserName.Text.Trim().Replace("'", "''");
                string pass = txtPass1.Text.Trim();
                // The logged-in admin's name, recorded as the one who made the change.
                string modForUsername = oGenDAL.getUserName(UserId);
                DateTime passwordExpirationDate = DateTime.MaxValue;
                // A menu item must be selected; DD_GROUPS_SelectedIndexChanged selects one
                // whenever the chosen group has pages. With none selected, the
                // NullReferenceException is caught below.
                int menuId = int.Parse(RadMenu1.SelectedItem.Value.ToString());

                if (this.cbSecurity.Checked == true)
                {
                    int q = DD_Question.SelectedIndex;
                    string ans = txtAnswer.Text.Trim().Replace("'", "''");
                    // Both password and answer go through HashText; the answer is hashed after
                    // trimming and quote doubling, so the stored hash is of that text.
                    oGenDAL.createUser(fName, lName, uName, SqlServerSecurityData.HashText(pass),
                        q, SqlServerSecurityData.HashText(ans), menuId, modForUsername, serviceType);
                }
                else
                {
                    oGenDAL.createUser(fName, lName, uName, SqlServerSecurityData.HashText(pass),
                        null, null, menuId, modForUsername, serviceType);
                }

                // The calendar is read only for Custom Date; with Never, the expiry stays at
                // MaxValue.
                if (comboBoxPwdExpiration.SelectedIndex == 1)
                {
                    if (!expirationDateCalendar.SelectedDate.HasValue)
                    {
                        //If expiration is never, the password exp will be sqls max value
                        passwordExpirationDate = DateTime.MaxValue;
                    }
                    else
                    {
                        passwordExpirationDate = expirationDateCalendar.SelectedDate.Value;
                    }
                }

                //Set password against TordavexTc3Users (not TordavexTc3Logins) so we keep the 2 tables 
                //in sync (keeps no-break expiration check compatiblity)
                oGenDAL.setPwdExpirationDate(uName, passwordExpirationDate);
                
                //Get the user id for the new user
                int newUserId = oGenDAL.getUserID(uName);

                //Add the user to the default group
                oGenDAL.attachUsers(int.Parse(DD_GROUPS.SelectedValue), newUserId, modForUsername, serviceType);

                // The redirect does not end the thread, so the lines after it still run before the
                // response goes out.
                Response.Redirect("NewUser.aspx?id=" + newUserId.ToString() + "&suc=1", false);
                Context.ApplicationInstance.CompleteRequest();

                bSave.Enabled = false;
                hfBSaveStatus.Value = "false";
                updSaveCancel.Update();
            }
            catch (Exception ex)
            {
                lblPasserror.Text = ex.Message;
            }
        }

        /// <summary>
        /// Saves edits. It picks one of six editUser overloads from two facts: whether a new
        /// password was typed, and whether the security question is on and answered. It then
        /// updates the expiry with an audit entry, saves the home page and redirects with suc=2.
        /// </summary>
        private void updateUser()
        {
            
            try
            {
                string fName = txtFirstName.Text.Trim().Replace("'", "''");
                string lName = txtLastName.Text.Trim().Replace("'", "''");
                string uName = txtUserName.Text.Trim().Replace("'", "''");
                string pass = txtPass1.Text.Trim();
                DateTime passwordExpirationDate = DateTime.MaxValue;
                // Stays 0 (site default) when no menu item is selected.
                int thView = 0;
                string a = txtAnswer.Text.Trim().Replace("'", "''");
                string modForUsername = oGenDAL.getUserName(UserId);
                TordavexModule serviceType = TordavexModule.WebPortal;

                //combobox properties 'selectedindexchanged' event wont fire if username and a pass
                //is put in and not confirmed
                if (pass.Length == 0)
                {
                    //update with no password field 
                    if (this.cbSecurity.Checked == false)
                    {
                        // With the box unchecked, null question and answer are passed, removing
                        // the stored question.
                        oGenDAL.editUser(H_username.Value, fName, lName, uName, null, null, modForUsername, serviceType);
                    }
                    else
                    {
                        if (a.Length == 0)
                        {
                            // An empty answer with the box checked only gets here when the
                            // question index is unchanged (validateInput demands an answer
                            // otherwise), so the stored question is kept.
                            oGenDAL.editUser(H_username.Value, fName, lName, uName, modForUsername, serviceType);
                        }
                        else
                        {
                            int q = DD_Question.SelectedIndex;
                            oGenDAL.editUser(H_username.Value, fName, lName, uName, q, SqlServerSecurityData.HashText(a), modForUsername, serviceType);
                        }
                    }
                }
                else
                {
                    if (this.cbSecurity.Checked == false)
                    {
                        oGenDAL.editUser(H_username.Value, fName, lName, uName, SqlServerSecurityData.HashText(pass), null, null, modForUsername, serviceType);
                    }
                    else
                    {
                        if (a.Length == 0)
                        {
                            oGenDAL.editUser(H_username.Value, fName, lName, uName, SqlServerSecurityData.HashText(pass), modForUsername, serviceType);
                        }
                        else
                        {
                            int q = DD_Question.SelectedIndex;
                            oGenDAL.editUser(H_username.Value, fName, lName, uName, SqlServerSecurityData.HashText(pass), q, SqlServerSecurityData.HashText(a), modForUsername, serviceType);
                        }
                    }
                }

                if (comboBoxPwdExpiration.SelectedIndex == 1)
                {
                    if (!expirationDateCalendar.SelectedDate.HasValue)
                    {
                        passwordExpirationDate = DateTime.MaxValue;
                    }
                    else
                    {
                        passwordExpirationDate = expirationDateCalendar.SelectedDate.Value; 
                    }
                }

                DateTime fetchedDate;
                // A false return from the lookup is treated the same as no expiry.
                if (!oGenDAL.getPwdExpirationDate(uName, out fetchedDate))
                {
                    fetchedDate = DateTime.MaxValue;
                }

                string strAudit = string.Empty;
                // Because && short-circuits, the date is written only when it differs from the
                // stored one, and the audit entry only when that write returns true. For example,
                // a stored MaxValue with Never selected does neither.
                if (!passwordExpirationDate.Equals(fetchedDate) &&
                     (oGenDAL.setPwdExpirationDate(uName, passwordExpirationDate)))
                {
                    //Write an audit if pass exp has changed
                    oGenDAL.CreateAuditLogAction(DateTime.Now, TordavexModule.WebPortal, 
                            modForUsername, "Edited user '" + uName + "': Password Expiration Date was changed.", ref strAudit);
                }

                if (RadMenu1.SelectedItem != null)
                {
                    // The lookups and writes from here on use uName, the possibly new name, so
                    // they must come after editUser has applied any rename.
                    thView = int.Parse(RadMenu1.SelectedItem.Value);
                }
                
                //Save home page for user
                oGenDAL.setDefaultPage(uName, thView); 

                // The id from the query string is reused, so the page reloads in edit mode for the
                // same user with the edit message.
                Response.Redirect("NewUser.aspx?id=" + Request.QueryString["id"].ToString() + "&suc=2", false);
                Context.ApplicationInstance.CompleteRequest();

                bSave.Enabled = false;
                hfBSaveStatus.Value = "false";
                updSaveCancel.Update();
            }
            catch (Exception ex)
            {
                lblPasserror.Text = ex.Message;
            }
        }

        /// <summary>
        /// Gets a list of allowed groups a user can assign
        /// TC Admins can assign any group but other TC Admins
        /// Web Admins can assign any lower level than them
        /// </summary>
        private bool getAllowedGroups(out dsIDName.dtIDNameDataTable allowedGroups, out string errorMessage)
        {
            // TC admins start from the full list assignable from web admin, others from the groups
            // permitted to their UserId. Rows with RoleTypeID 3 or more are then marked Deleted
            // but stay in the table, so every caller must skip rows whose RowState is Deleted.
            bool ok;
            try
            {
                allowedGroups = new dsIDName.dtIDNameDataTable();

                if (Rank >= TC_ADMIN_ROLE)
                {
                    oGenDAL.GetAllGroupsAssignableFromWebAdmin(allowedGroups);
                }
                else
                {
                    oGenDAL.getPermittedGroups(allowedGroups, UserId);
                }

                //Delete groups from selection that users can't assign
                foreach (DataRow dr in allowedGroups.Rows)
                {
                    // The length test comes first: a null role type from the database gives an
                    // empty string, so those rows are kept and int.Parse is never reached for
                    // them.
                    if (dr["RoleTypeID"].ToString().Length > 0 &&
                        dr["RoleTypeID"] != null
                        && int.Parse(dr["RoleTypeID"].ToString()) >= TC_ADMIN_ROLE)
                    {
                        dr.Delete();
                    }
                }
                errorMessage = string.Empty;
                ok = true;
            }
            catch (Exception ex)
            {
            #region Can't Connect to Database
                // On failure the caller gets an empty table and the full exception text in
                // errorMessage.
                allowedGroups = new dsIDName.dtIDNameDataTable();
                errorMessage = ex.ToString();
                ok = false;
            }
            #endregion
            
            return ok;
        }

        /// <summary>
        /// Refreshes the membership list and rebinds the groups grid; any load failure is thrown to
        /// the caller.
        /// </summary>
        private void getGroups(int userId)
        {
            UserGroups = oGenDAL.getUserGroups(userId);

            string checkerror = string.Empty;
            dsIDName.dtIDNameDataTable allowedGroups = null;
            if (!getAllowedGroups(out allowedGroups, out checkerror))
            {
                throw new Exception(checkerror);
            }

            DG_Groups.DataSource = allowedGroups;
            DG_Groups.DataBind();
        }

        #region Create Menu
        /// <summary>
        /// Rebuilds the children of the root item from the markup. "site default" with value 0
        /// always comes first, then each row whose Parent is null or 0 becomes a top-level entry.
        /// </summary>
        private void createMenu(NavigationDS.NavigationDataTable dtNav)
        {
            RadMenu1.Items[0].Items.Clear();

            RadMenuItem item = new RadMenuItem();
            item.Text = "site default";
            item.Value = "0";
            RadMenu1.Items[0].Items.Add(item);

            foreach (NavigationDS.NavigationRow row in dtNav.Where(x => x.IsParentNull() || x.Parent == 0))
            {
                createChildItem(row.Title, row.ID, RadMenu1.Items[0], dtNav);
            }
        }

        /// <summary>
        /// Adds one item, then recurses for each row whose Parent equals nodeID. Only leaf items
        /// post back on click, so choosing a branch item does not fire RadMenu1_ItemClick.
        /// </summary>
        private void createChildItem(string title, int nodeID, RadMenuItem mPar, NavigationDS.NavigationDataTable dataTable)
        {
            RadMenuItem item = new RadMenuItem();

            item.Text = title;
            item.Value = nodeID.ToString();
            mPar.Items.Add(item);

            bool hasChild = false;
            foreach (NavigationDS.NavigationRow row in dataTable.Where(x => !x.IsParentNull() && x.Parent == nodeID))
            {
                createChildItem(row.Title, row.ID, item, dataTable);
                hasChild = true;
            }

            if (hasChild) item.PostBack = false;
            else item.PostBack = true;
        }
        #endregion

        /// <summary>
        /// Builds a backslash-separated path from the selected item up to, but not including, the
        /// root item. For example, "Reports" under "Sales" under the root gives "Sales\Reports",
        /// because the root's parent is the menu, not a RadMenuItem. It needs a selected item.
        /// </summary>
        void updatePath()
        {
            string path = RadMenu1.SelectedItem.Text;
            Control parent = RadMenu1.SelectedItem.Parent;
            string pdir = "\\";
            for (; parent is RadMenuItem && parent.Parent is RadMenuItem; parent = parent.Parent)
            {
                path = ((RadMenuItem)parent).Text + pdir + path;
            }

            TextBoxHomePage.Text = path;
            TextBoxHomePage.ToolTip = TextBoxHomePage.Text;
        }

        /// <summary>
        /// Marks CustomValidators invalid with their messages; bAction then reads Page.IsValid.
        /// Checks are independent, except the early return in the answer check.
        /// </summary>
        private void validateInput()
        {
            // An empty H_username means add mode, where a real group must be chosen.
            if (bNewUser && H_username.Value.Length == 0 && DD_GROUPS.SelectedIndex == 0)
            {
                this.ValidateGroup.IsValid = false;
                this.ValidateGroup.ErrorMessage = "Please select an Initial User Group before proceeding.";
            }
            if (!String.IsNullOrEmpty(txtFirstName.Text) && txtFirstName.Text.Length > 64)
            {
                this.ValidateFirstName.IsValid = false;
                this.ValidateFirstName.ErrorMessage = "First Name cannot exceed 64 characters.";
            }

            if (!String.IsNullOrEmpty(txtLastName.Text) && txtLastName.Text.Length > 64)
            {
                this.ValidateLastName.IsValid = false;
                this.ValidateLastName.ErrorMessage = "Last Name cannot exceed 64 characters.";
            }

            if (String.IsNullOrEmpty(txtUserName.Text))
            {
                this.ValidateUserName.IsValid = false;
                this.ValidateUserName.ErrorMessage = "Username cannot be blank.";
            }
            else if (txtUserName.Text.Length > 64)
            {
                this.ValidateUserName.IsValid = false;
                this.ValidateUserName.ErrorMessage = "Username cannot exceed 64 characters.";
            }
            else if (H_username.Value != txtUserName.Text
                && oGenDAL.userExist(txtUserName.Text))
            {
                this.ValidateUserName.IsValid = false;
                this.ValidateUserName.ErrorMessage = "The username is already in use, please try another username";
            }

            // A password is required only for new users; in edit mode a blank one keeps the
            // current password.
            if (bNewUser && String.IsNullOrEmpty(txtPass1.Text))
            {
                this.ValidatePassword1.IsValid = false;
                this.ValidatePassword1.ErrorMessage = "Password cannot be blank.";
            }

            // Both fields are always compared; two blanks in edit mode match.
            if (txtPass1.Text != txtPass2.Text)
            {
                this.ValidatePassword2.IsValid = false;
                this.ValidatePassword2.ErrorMessage = "Confirm Password did not match Password, please try again";
            }

            DateTime testDate;
            // With Custom Date chosen, an empty SelectedDate means the picker rejected the typed
            // text. If that text parses to today or earlier, the earlier-than-today message is
            // shown; for other rejected text, the format message.
            if (comboBoxPwdExpiration.SelectedIndex != 0 && !expirationDateCalendar.SelectedDate.HasValue)
            {
                this.ValidateExpDate.IsValid = false;
                if (DateTime.TryParse(expirationDateCalendar.InvalidTextBoxValue, out testDate)
                    && testDate <= DateTime.Today)
                {
                    ValidateExpDate.ErrorMessage = "Expiration Date cannot be set to a date earlier than today.";
                }
                else
                {
                    ValidateExpDate.ErrorMessage = "Please enter expiration date in mm/dd/yyyy format.";
                }

                // The rejected raw text is kept in HfPassExpiration, and the tooltip tells a blank
                // entry apart from a bad one.
                HfPassExpiration.Value = expirationDateCalendar.InvalidTextBoxValue;
                expirationDateCalendar.ToolTip = string.IsNullOrWhiteSpace(expirationDateCalendar.DateInput.InvalidTextBoxValue)
                            ? "Please enter expiration date." : "Invalid expiration date.";

            }
            else
            {
                HfPassExpiration.Value = "";
                expirationDateCalendar.ToolTip = "";
            }


            if (this.cbSecurity.Checked == true)
            {
                // An answer is required for new users or when the question changed. For example,
                // stored index 2, now 3, with a blank answer fails; an unchanged question may
                // leave it blank to keep the stored answer.
                if (bNewUser || securityQindex != DD_Question.SelectedIndex)
                {
                    if (string.IsNullOrEmpty(txtAnswer.Text))
                    {
                        this.ValidateTxtAnswer.IsValid = false;
                        this.ValidateTxtAnswer.ErrorMessage = "Answer cannot be blank";
                        // The return skips the length check, which cannot fail on an empty answer
                        // anyway.
                        return;
                    }
                }

                if (txtAnswer.Text.Length > 128)
                {
                    this.ValidateTxtAnswer.IsValid = false;
                    this.ValidateTxtAnswer.ErrorMessage = "Answer cannot exceed 128 characters";
                }
            }
        }

        private void deniedModulePermissionRedirect()
        {
            deniedPermissionRedirect(string.Format(CultureInfo.InvariantCulture, Common.ModulePermissionDeniedMsg, "User Manager Module"));
        }

        private void deniedPermissionRedirect(string reason)
        {
            // The reason and this page's name are sent to Default.aspx as the typ and page query
            // values.
            string redirectTarget = string.Format(CultureInfo.InvariantCulture,
                "Default.aspx?typ={0}&page=NewUser.aspx", reason);
            Response.Redirect(redirectTarget, false);
            Context.ApplicationInstance.CompleteRequest();
        }

        private void invalidUserRedirect()
        {
            Response.Redirect("Default.aspx?typ=The requested user is not available.", false);
            Context.ApplicationInstance.CompleteRequest();
        }

        /// <summary>
        /// Tests in order. It refuses when the caller ranks below web admin, the target has no
        /// groups, the target is the caller, or the target's login rank is 3 or more. TC admins
        /// then pass; a web admin passes only if the target belongs to at least one group that is
        /// not Deleted in the web admin's allowed list.
        /// </summary>
        private bool canEditUser(int queryId)
        {
            List<int> groups = oGenDAL.getUserGroups(queryId);
            if (Rank < WEB_ADMIN_ROLE || groups.Count <= 0 || UserId == queryId
                || oGenDAL.getLoginRank(queryId) >= TC_ADMIN_ROLE)
            {
                return false;
            }
            if (Rank >= TC_ADMIN_ROLE)
            {
                return true;
            }
            string checkerror;
            dsIDName.dtIDNameDataTable allowedGroups;
            if (!getAllowedGroups(out allowedGroups, out checkerror))
            {
                return false;
            }
            foreach (dsIDName.dtIDNameRow dr in allowedGroups)
            {
                if (dr.RowState != DataRowState.Deleted && groups.Contains(dr.ID))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True only when groupId is among the caller's allowed groups not marked Deleted; a load
        /// failure counts as not allowed.
        /// </summary>
        private bool isAllowedGroup(int groupId)
        {
            string checkerror;
            dsIDName.dtIDNameDataTable allowedGroups;
            if (!getAllowedGroups(out allowedGroups, out checkerror))
            {
                return false;
            }
            foreach (dsIDName.dtIDNameRow dr in allowedGroups)
            {
                if (dr.RowState != DataRowState.Deleted && dr.ID == groupId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false when groupId is in UserGroups and true otherwise; checkIfNotAssigned is
        /// the negation. With UserGroups {4, 7}, checkIfAssigned(7) is false and
        /// checkIfNotAssigned(7) is true.
        /// </summary>
        public bool checkIfAssigned(int groupId)
        {
            foreach (int t in UserGroups)
            {
                if (groupId == t)
                {
                    return false;
                }
            }
            return true;
        }

        public bool checkIfNotAssigned(int GroupID)
        {
            if (checkIfAssigned(GroupID))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Reads the target from the "id" query string. It refuses for a user named "Admin" or when
        /// getAssignCount returns 1 or less, and otherwise defers to checkPermissions for the
        /// caller and target.
        /// </summary>
        public bool allowedToRemove()
        {
            //Get our user restriction in
            int currentId = Convert.ToInt32(Request.QueryString["id"].ToString());
            if (oGenDAL.getUserName(currentId) != "Admin")
            {
                if (oGenDAL.getAssignCount(currentId) > 1)
                {
                    return oGenDAL.checkPermissions(UserId, currentId) ? true : false;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Labels 2 and 3 match WEB_ADMIN_ROLE and TC_ADMIN_ROLE; any other value gives
        /// "Unsupported".
        /// </summary>
        public static string getRoleType(int RoleTypeID)
        {
            switch (RoleTypeID)
            {
                case 0:
                    return "Read-Only Web User";
                case 1:
                    return "Contributor Web User";
                case 2:
                    return "Web Administrator";
                case 3:
                    return "TC Administrator";
                default:
                    return "Unsupported";
            }
        }

        /// <summary>
        /// Handles grid row commands. Both commands re-check the target user and the row's group
        /// before changing membership, then rebind the grid. Afterwards the menu is rebuilt for
        /// every command, keeping the previous home page when it is still present.
        /// </summary>
        public void DG_Groups_ItemCommandArgs(object sender, DataGridCommandEventArgs e)
        {
            string username = oGenDAL.getUserName(UserId);
            HiddenField H_gid = new HiddenField();
            int queryId = 0;

            switch (e.CommandName)
            {
                case "assignUser":
                    // Each grid row carries its group ID in a hidden field named H_gid.
                    H_gid = (HiddenField)(e.Item.FindControl("H_gid"));
                    queryId = int.Parse(Request.QueryString["id"]);
                    if (!canEditUser(queryId) || !isAllowedGroup(int.Parse(H_gid.Value)))
                    {
                        invalidUserRedirect();
                        return;
                    }
                    oGenDAL.attachUsers(int.Parse(H_gid.Value), queryId, username, serviceType);
                    getGroups(queryId);
                    break;
                case "detachUser":
                    H_gid = (HiddenField)(e.Item.FindControl("H_gid"));
                    queryId = int.Parse(Request.QueryString["id"]);
                    if (!canEditUser(queryId) || !isAllowedGroup(int.Parse(H_gid.Value)))
                    {
                        invalidUserRedirect();
                        return;
                    }
                    oGenDAL.unattachUsers(int.Parse(H_gid.Value), queryId, username, serviceType);
                    getGroups(queryId);
                    break;
                default:
                    break;
            }

            // Membership changes can change which pages the user may reach, so the menu is rebuilt
            // and the old selection is kept only if that page is still listed.
            int checkLink = 0;
            if (RadMenu1.SelectedItem != null)
            {
                    int.TryParse(RadMenu1.SelectedItem.Value, out checkLink);
            }
            NavigationDS.NavigationDataTable dtNav = new NavigationDS.NavigationDataTable();
            oGenDAL.getUserAllowedPages(queryId, oGenDAL.DBName, dtNav);
            createMenu(dtNav);
            if (checkLink != 0)
            {
                //Determine currently selected home page and set the selected page
                if (RadMenu1.FindItemByValue(checkLink.ToString()) != null)
                {
                    RadMenu1.FindItemByValue(checkLink.ToString()).Selected = true;
                }
                else
                {
                    // Items[0].Items[0] is always the "site default" entry, because createMenu
                    // adds it first.
                    RadMenu1.Items[0].Items[0].Selected = true;
                }
            }
            else
            {
                RadMenu1.Items[0].Items[0].Selected = true;
            }
            updatePath();
        }

        /// <summary>
        /// Copies the typed passwords into value attributes so the password boxes keep what was
        /// typed when this postback re-renders them. It then shows or hides the question panel and
        /// enables saving.
        /// </summary>
        protected void cbSecurity_CheckedChanged(object sender, EventArgs e)
        {
            string p1 = txtPass1.Text;
            txtPass1.Attributes.Add("value", p1);
            string p2 = txtPass2.Text;
            txtPass2.Attributes.Add("value", p2);

            if (this.cbSecurity.Checked == true)
            {
                pSECQuestion.Style["display"] = "block";
            }
            else
            {
                pSECQuestion.Style["display"] = "none";
            }
            bSave.Enabled = true;
            hfBSaveStatus.Value = "true";
            updSaveCancel.Update();
        }

        /// <summary>
        /// Handles the save button. In edit mode it repeats the canEditUser check on every save and
        /// reloads H_username from the database, so updateUser keys on the record that the id
        /// names. Exceptions are shown on lblPasserror.
        /// </summary>
        protected void bAction(object sender, EventArgs e)
        {
            
            try
            {
                if (Request.QueryString["id"] != null)
                {
                    int editId = int.Parse(Request.QueryString["id"]);
                    if (!canEditUser(editId))
                    {
                        invalidUserRedirect();
                        return;
                    }
                    H_username.Value = oGenDAL.getUserName(editId);
                }
                validateInput();

                if (this.Page.IsValid)
                {    
                    if (Request.QueryString["id"] != null)
                    {
                        updateUser();
                    }
                    else
                    {
                        addUser();
                    }
                } 
            }
            catch (Exception ex)
            {
                lblPasserror.Text = ex.Message;
            }
            // Runs even after an error, so the summary panel shows validator messages from this
            // postback.
            updValidationSummary.Update();
        }

        /// <summary>
        /// Clears the save state and returns to WebAdmin.aspx without saving.
        /// </summary>
        protected void bCancel(object sender, EventArgs e)
        {
            bSave.Enabled = false;
            hfBSaveStatus.Value = "false";
            updSaveCancel.Update();
            Response.Redirect("WebAdmin.aspx", false);
            Context.ApplicationInstance.CompleteRequest();
        }

        protected void comboBoxPwdExpiration_SelectionChanged(object sender, EventArgs e)
        {
            if (comboBoxPwdExpiration.SelectedIndex != 0)
            {
                divPassExpDate.Style["display"] = "block";
                // Switching to Custom Date fills in a date one year from today; switching back
                // only hides the calendar.
                this.expirationDateCalendar.SelectedDate = DateTime.Today.AddYears(1);
            }
            else
            {
                divPassExpDate.Style["display"] = "none";
            }

            bSave.Enabled = true;
            hfBSaveStatus.Value = "true";
            updSaveCancel.Update();
        }

        /// <summary>
        /// Only leaf items post back (see createChildItem), so the path shown is always a page
        /// chosen as home page.
        /// </summary>
        protected void RadMenu1_ItemClick(object sender, RadMenuEventArgs e)
        {
            updatePath();
            bSave.Enabled = true;
            hfBSaveStatus.Value = "true";
            updSaveCancel.Update();
        }

        /// <summary>
        /// Reloads the menu with the pages the chosen group allows; the placeholder's ID 0 is also
        /// queried. It keeps the previous selection if still present, else selects "site default".
        /// The menu stays disabled while the placeholder is selected.
        /// </summary>
        protected void DD_GROUPS_SelectedIndexChanged(object sender, EventArgs e)
        {
            int groupId = int.Parse(DD_GROUPS.SelectedValue);
            int checkLink = 0;

            if (RadMenu1.SelectedItem != null)
            {
                    int.TryParse(RadMenu1.SelectedItem.Value, out checkLink);
            }

            NavigationDS.NavigationDataTable dtNav = new NavigationDS.NavigationDataTable();
            oGenDAL.getGroupAllowedPages(groupId, oGenDAL.DBName, dtNav);
            createMenu(dtNav);

            //Disable home page selection if not group has been selected
            if (DD_GROUPS.SelectedIndex == 0)
            {
                RadMenu1.Enabled = false;
                RadMenu1.Items[0].ToolTip = "Select a user group to see available pages";
                TextBoxHomePage.Text = "Please select a user group to choose the home page";
                TextBoxHomePage.Enabled = false;
                TextBoxHomePage.ToolTip = "Please select a group to choose the home page";
            }
                //Otherwise, enable selection and show available pages
            else if (RadMenu1.Items.Count > 0)
            {
                RadMenu1.Enabled = true;
                //Determine currently selected home page and set the selected page
                if (checkLink != 0)
                {
                    if (RadMenu1.FindItemByValue(checkLink.ToString()) != null)
                    {
                        RadMenu1.FindItemByValue(checkLink.ToString()).Selected = true;
                    }
                    else
                    {
                        RadMenu1.Items[0].Items[0].Selected = true;
                    }
                }
                else
                {
                    RadMenu1.Items[0].Items[0].Selected = true;
                }

                updatePath();

                TextBoxHomePage.ToolTip = TextBoxHomePage.Text;
                TextBoxHomePage.Enabled = true;
                RadMenu1.Items[0].ToolTip = "Click to see available pages based on the selected group.";
            }
            else
            {
                RadMenu1.Enabled = false;
                TextBoxHomePage.Text = "No pages found based on current selected group.";
                TextBoxHomePage.Enabled = false;
                RadMenu1.Items[0].ToolTip = "This group has no pages.";
            }

            bSave.Enabled = true;
            hfBSaveStatus.Value = "true";
            updHomePage.Update();
            updSaveCancel.Update();
        }

        protected void DD_Question_SelectedIndexChanged(object sender, EventArgs e)
        {
            bSave.Enabled = true;
            hfBSaveStatus.Value = "true";
            updSaveCancel.Update();
        }

        /// <summary>
        /// Session value "rk", or 0 when absent, so a caller without a session fails the Rank &lt;
        /// WEB_ADMIN_ROLE check.
        /// </summary>
        protected int Rank
        {
            get
            {
                if (Session["rk"] == null)
                {
                    return 0;
                }
                else
                {
                    return (int)Session["rk"];
                }
            }
        }

        /// <summary>
        /// Session value "RefID", or -1 when absent.
        /// </summary>
        protected int UserId
        {
            get
            {
                if (Session["RefID"] == null)
                {
                    return -1;
                }
                else
                {
                    return (int)Session["RefID"];
                }
            }
        }
    }
}
