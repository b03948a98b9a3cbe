/*
 * Serves as the portal's entry page: on first load it uses kiosk mode, anonymous access, license
 * state and the typ, page and red query values to decide whether to redirect onward or show the
 * login panel. A submitted login checks the credentials and password expiry through _dal and
 * registers the web session with the system monitor service. It then stores the user's rank,
 * groups and reference ID in Session, builds the navigation and module menus into Session, and
 * redirects to a requested or default page. Page_Load and SubmitClick both run under one static
 * lock shared by every request to this page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Net;
using System.Text;
using System.Web.Security;
using System.Xml.XPath;
using ComponentArt.Web.UI;
using System.Data;
using NortaZo.TC.DAL;
using NortaZo.TC.Globals;
using NortaZo.TC.ServiceClients;
using System.Net.Sockets;

namespace NortaZo.TC.WebPortal
{
	public partial class Default : PageBase
	{
		#region Page Events

		/// <summary>
		/// Lets the master page time out the session only when a user is logged in; this is set
		/// before Page_Load runs.
		/// </summary>
		protected void Page_PreLoad(object sender, EventArgs e)
		{
			((TCPortalMas)Master).AllowTimeout = LoggedIn;
		}


		protected void Page_Load(object sender, EventArgs e)
		{
			// The lock object is static, so this handler runs one request at a time across all
			// sessions.
			lock (m_lockDefault)
			{
				if (!IsPostBack)
				{
					this.Title = "TotalControl Web Portal";
					pLogin.Visible = false;

					if (!KioskMode && !LoggedIn && AllowAnonymousAccess)
					{
						string error = string.Empty;
						// The license is checked only when no typ value is present, and on failure
						// only the first non-empty line of the error text is shown.
						if (Request.QueryString["typ"] == null && !((TCPortalMas)this.Master).CheckLicense(out error))
						{
							lblError.Text = error.Split(new string[] { System.Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries)[0];
							pLogin.Visible = true;
							return;
						}

						checkAnonymousMode();
					}






					if (Request.QueryString["typ"] != null)
					{
						string type = Request.QueryString["typ"].ToString();
						// The typ text is shown as the error label as it is; the branches below
						// compare it in lower case to choose between showing the login panel and
						// redirecting.
						lblError.Text = type;
						if (type.ToLower().Contains("web licenses"))
						{
							pLogin.Visible = true;
						}
						else if (type.ToLower() == "login required.")
						{
							//return to default site for login required
							ArrayList grpAL = Session["Grp"] as ArrayList;
							// Anonymous mode is applied again only when the session holds no group
							// list or an empty one, which is the state before any login in this
							// session.
							if (grpAL == null || (grpAL != null && grpAL.Count == 0))
							{
								checkAnonymousMode();
							}

							// Target rule: if the part before the first dot parses as an integer,
							// e.g. 42.aspx, the page is a site page under ~/sites/<DBName>/;
							// otherwise, e.g. TrendViewer.aspx, it is resolved from the
							// application root.
							if (AllowAnonymousAccess && isLocalPage(Request.QueryString["page"]))
							{
								string url = string.Empty;
								int iPage;
								string page = Request.QueryString["page"];
								if (int.TryParse(page.Split('.')[0], out iPage))
								{
									url = "~/sites/" + _dal.DBName + "/" + page;
								}
								else
								{
									url = "~/" + page;
								}

								if (Request.QueryString["query"] != null)
								{
									// query holds a query string encoded as Base64; it is decoded
									// as ASCII and appended after '?'.
									url = url + "?" + Encoding.ASCII.GetString(Convert.FromBase64String(Request.QueryString["query"].ToString()));
								}



								// Redirect with false plus CompleteRequest ends the request
								// without the thread abort that Redirect(url) raises, and the
								// return skips the rest of Page_Load.
								Response.Redirect(url, false);
								this.Context.ApplicationInstance.CompleteRequest();
								return;
							}
							else
							{
								pLogin.Visible = true;
							}


						}
						else if (type.ToLower().Contains("permission"))
						{
							pLogin.Visible = true;
						}

					}
					else if (Request.QueryString["red"] != null)
					{
						ArrayList grpAL = Session["Grp"] as ArrayList;
						if (grpAL == null || (grpAL != null && grpAL.Count == 0))
						{
							checkAnonymousMode();
						}

						if (AllowAnonymousAccess)
						{
							// red holds a bare page ID, so .aspx is appended to build the site
							// page URL.
							string pageid = Request.QueryString["red"];
							Response.Redirect("~/sites/" + _dal.DBName + "/" + pageid + ".aspx", false);
							this.Context.ApplicationInstance.CompleteRequest();
							return;
						}
						else
						{
							pLogin.Visible = true;
						}
					}
					else
					{
						// this is the default page when no querystring
						if (this.KioskMode)
						{
							// Cycle through the kiosk pages, one per request
							List<int> kioskPageIDs = Session["KioskPages"] as List<int>;

							// A kiosk with no assigned pages shows a message instead of
							// redirecting.
							if (kioskPageIDs == null || (kioskPageIDs != null && kioskPageIDs.Count == 0))
							{
								lblError.Text = "There are no graphic pages assigned to this kiosk location.";
								return;
							}

							int iCurrent = 0;
							if (Session["KioskCurrent"] != null)
							{
								iCurrent = Convert.ToInt32(Session["KioskCurrent"]);
							}

							// Worked example with three pages: KioskCurrent 0 shows index 0 and
							// stores 1, 1 stores 2, 2 stores 0, so the pages cycle in order. The
							// index is stored as a string and read back with Convert.ToInt32.
							if ((iCurrent + 1) < kioskPageIDs.Count)
							{
								Session["KioskCurrent"] = (iCurrent + 1).ToString();
							}
							else
							{
								Session["KioskCurrent"] = "0";
							}

							// Uses iCurrent, the value read before the increment, so Session
							// always holds the index of the next page to show.
							string url = "~/sites/" + _dal.DBName + "/" + kioskPageIDs[iCurrent].ToString() + ".aspx";

							Response.Redirect(url, false);
							this.Context.ApplicationInstance.CompleteRequest();
							return;
						}
						else
						{
							lblError.Text = string.Empty;

							// An empty CustomerSiteName on the master is reported as the license
							// being unavailable.
							if (((TCPortalMas)this.Master).CustomerSiteName.Length == 0)
							{
								lblError.Text = "Unable to retrieve license, please check to make sure System Monitor Service is running.";
							}
							else if (!AllowAnonymousAccess)
							{
								pLogin.Visible = !LoggedIn;
								lblSignInHeader.Text = LoggedIn ? string.Empty : "Log on to " +
									((TCPortalMas)this.Master).CustomerSiteName;
							}

						}


					}



					if (pLogin.Visible)
					{
						tUser.Focus();

						// Removing before adding keeps exactly one SubmitClick subscription on
						// bSubmit.
						bSubmit.Click -= new EventHandler(SubmitClick);
						bSubmit.Click += new EventHandler(SubmitClick);
					}
				}
			}
		}


		protected void SubmitClick(object sender, EventArgs e)
		{
			lock (m_lockDefault)
			{
				logMeIn();
			}
		}

		#endregion


		#region private methods
		/// <summary>
		/// Shared by Page_Load and SubmitClick across every instance of this page.
		/// </summary>
		private static object m_lockDefault = new object();

		// Only relative page paths inside this application are accepted as redirect targets
		private static bool isLocalPage(string page)
		{
			if (string.IsNullOrEmpty(page) || page.StartsWith("/") || page.IndexOf('\\') >= 0 || page.IndexOf(':') >= 0 || page.IndexOf("//") >= 0)
			{
				return false;
			}
			foreach (char c in page)
			{
				// Any control or whitespace character anywhere in the path also rejects it.
				if (char.IsControl(c) || char.IsWhiteSpace(c))
				{
					return false;
				}
			}
			return true;
		}

		// Get Rank, Groups, password hashed and login into web
		// Display UI with individual in custom UI
		private void logMeIn()
		{
			try
			{
				// Single quotes are doubled, and this changed form of the name is what every later
				// _dal call, the service request and UserName receive.
				string user = tUser.Text.Replace("'", "''");
				string pwd = tPassword.Text;
				// Only the hash of the password goes to _dal.login.
				byte[] pwdHash = SqlServerSecurityData.HashText(pwd);

				if (!_dal.login(user, pwdHash))
				{
					lblError.Text = "The username and password are incorrect.";
					return;
				}

				DateTime pwdExpDate = new DateTime();
				if (!_dal.getPwdExpirationDate(user, out pwdExpDate))
				{
					lblError.Text = "Problem reading user password expiration date";
					return;
				}

				// The comparison is <=, so a password whose expiry date is today already counts as
				// expired.
				if (pwdExpDate <= DateTime.Today)
				{
					lblError.Text = "Your password has expired.  Please contact an administrator.";
					return;
				}

				int refID = _dal.getUserID(user);
				ArrayList gp = new ArrayList(_dal.getUserGroups(refID));

				// Refused because an empty group list in Session is what Page_Load treats as no
				// login, falling back to anonymous mode.
				if (gp.Count == 0)
				{
					lblError.Text = "Your user ID does not belong to any security groups. Please contact an administrator.";
					return;
				}

				lblError.Text = "";

				string errMsg = string.Empty;
				SynchronousServiceClient myClient = null;
				// Login stops if no system monitor service client can be obtained, and the
				// master's errMsg is shown.
				if (!TCPortalMas.GetSystemMonitorServiceClient(user, out myClient, out errMsg))
				{
					lblError.Text = errMsg;
					return;
				}

				string clientHostName = Request.UserHostAddress;
				try
				{
					// Reverse DNS lookup of the client address; if it fails for any reason, the
					// raw address is kept.
					clientHostName = System.Net.Dns.GetHostEntry(Request.UserHostAddress).HostName;
				}
				catch { }

				try
				{
					// Registers this web session with the service, passing the session ID, the
					// client host and Session.Timeout converted from minutes to seconds.
					Response boResponse = myClient.ExecuteSynchronousRequest(
						new TORDAVEXRequestLoginWebUser(myClient.ServiceID, user, Session.SessionID, clientHostName, Session.Timeout * 60), 10000);

					// Only a success response logs the user in. An error response shows its text,
					// and any other response type leaves the form with an empty message.
					if (boResponse is TORDAVEXResponseSuccess)
					{
						UserName = user;
						this.ViewState[USER_NAME] = UserName; //used to repopulate UserName on Postback

						// These keys are read elsewhere: RefID and rk by createMenu, Grp by
						// Page_Load.
						Session["Pwd"] = pwd;
						Session["RefID"] = refID;
						Session["rk"] = _dal.getLoginRank(refID);
						Session["Grp"] = gp;

						// buildNavigation reads Session["RefID"], so it must run after RefID is
						// stored.
						buildNavigation();

						LoggedIn = true;
						pLogin.Visible = false;

						// After login the target is chosen in this order: a red page ID, then a
						// page path that passes isLocalPage, otherwise the user's default page.
						string pageid = Request.QueryString["red"];
						if (pageid != null)
						{
							Response.Redirect("~/sites/" + _dal.DBName + "/" + pageid + ".aspx", false);
							this.Context.ApplicationInstance.CompleteRequest();
							return;
						}

						pageid = Request.QueryString["page"];
						if (pageid != null && isLocalPage(pageid))
						{
							string url = string.Empty;

							int iPage;
							if (int.TryParse(pageid.Split('.')[0], out iPage))
							{
								url = "~/sites/" + _dal.DBName + "/" + pageid;
							}
							else
							{
								url = "~/" + pageid;
							}

							if (Request.QueryString["query"] != null)
							{
								url = url + "?" + Encoding.ASCII.GetString(Convert.FromBase64String(Request.QueryString["query"].ToString()));
							}

							Response.Redirect(url, false);
							this.Context.ApplicationInstance.CompleteRequest();
							return;
						}

						this.sendUserToDefaultPage(refID);
					}
					else if (boResponse is TORDAVEXErrorResponse)
					{
						lblError.Text = boResponse.ToString();
					}
				}
				catch (Exception)
				{
					// Any failure during the service exchange is reported as the service being
					// unreachable at myClient.Address.
					lblError.Text = "Unable to retrieve license, please check to make sure System Monitor Service is running on " + myClient.Address + ".";
				}
			}
			catch (Exception)
			{
				// Failures before the service exchange, such as _dal errors, end up here.
				lblError.Text = "There was a problem trying to communicate with the database, please see administrator if the problem continues.";
			}
		}

		/// <summary>
		/// Fills a navigation table with the pages RefID may open in this database and turns it
		/// into menus; any exception text is shown in full in lblError.
		/// </summary>
		private void buildNavigation()
		{
			try
			{
				string DBname = _dal.DBName;
				NavigationDS.NavigationDataTable dtNav = new NavigationDS.NavigationDataTable();
				_dal.getUserAllowedPages((int)Session["RefID"], DBname, dtNav);
				createMenu(dtNav);
			}
			catch (Exception ex)
			{
				lblError.Text = ex.ToString();
			}
		}

		/// <summary>
		/// Builds the Navigation tree from the table, adds a Modules entry for each permitted
		/// module, and stores the three menus in Session as NavMenu, ModMenu and LogOutMenu.
		/// </summary>
		private void createMenu(NavigationDS.NavigationDataTable dtNav)
		{
			MenuItem mNav = new MenuItem();
			mNav.Text = "Navigation";
			mNav.LookId = "NavOther";

			MenuItem mMod = new MenuItem();
			mMod.Text = "Modules";
			mMod.LookId = "NavOther";

			MenuItem mLog = new MenuItem();
			mLog.Text = "Log Off";
			mLog.NavigateUrl = "~/LogOut.aspx";
			mLog.LookId = "NavOther";

			// Rows with a null or 0 Parent are the roots; createChildItem attaches their
			// descendants by recursion.
			foreach (NavigationDS.NavigationRow row in dtNav.Where(x => x.IsParentNull() || x.Parent == 0))
			{
				createChildItem(row.Title, row.Url, row.ID, mNav, dtNav);
			}

			if (_dal.hasModulePermissions(TCModules.Trend, (int)Session["RefID"]))
			{
				MenuItem mChildTrend = new MenuItem();
				mChildTrend.Text = "Trend Viewer";
				mChildTrend.NavigateUrl = "~/TrendViewer.aspx";
				mMod.Items.Add(mChildTrend);
				mChildTrend.LookId = "ChildNavModule";
			}

			if (_dal.hasModulePermissions(TCModules.ConfigurationTrend, (int)Session["RefID"]))
			{
				MenuItem mChildTrend = new MenuItem();
				mChildTrend.Text = "Trend Configuration";
				mChildTrend.NavigateUrl = "~/TrendGroupConfig.aspx";
				mMod.Items.Add(mChildTrend);
				mChildTrend.LookId = "ChildNavModule";
			}

			if (_dal.hasModulePermissions(TCModules.CriticalAlarms, (int)Session["RefID"]))
			{
				MenuItem mChildAlrm = new MenuItem();
				mChildAlrm.Text = "Alarm Viewer";
				mChildAlrm.NavigateUrl = "~/AlarmViewer.aspx";
				mMod.Items.Add(mChildAlrm);
				mChildAlrm.LookId = "ChildNavModule";
			}

			if (_dal.hasModulePermissions(TCModules.Schedules, (int)Session["RefID"]))
			{
				MenuItem mChildSch = new MenuItem();
				mChildSch.Text = "Schedule Viewer";
				mChildSch.NavigateUrl = "~/ScheduleViewer.aspx";
				mMod.Items.Add(mChildSch);
				mChildSch.LookId = "ChildNavModule";

				mChildSch = new MenuItem();
				mChildSch.Text = "Schedule Manager";
				mChildSch.NavigateUrl = "~/ScheduleManager.aspx";
				mMod.Items.Add(mChildSch);
				mChildSch.LookId = "ChildNavModule";

			}

			if (_dal.hasModulePermissions(TCModules.Reporting, (int)Session["RefID"]))
			{

				MenuItem mChildKMDReport = new MenuItem();
				mChildKMDReport.Text = "All Point Report Viewer";
				mChildKMDReport.NavigateUrl = "~/AllPointReportConfig.aspx";
				mMod.Items.Add(mChildKMDReport);
				mChildKMDReport.LookId = "ChildNavModule";


				MenuItem mChildAuditReport = new MenuItem();
				mChildAuditReport.Text = "Audit Report Viewer";
				mChildAuditReport.NavigateUrl = "~/RptAuditReport.aspx";
				mMod.Items.Add(mChildAuditReport);
				mChildAuditReport.LookId = "ChildNavModule";


				MenuItem mChildAuditLog = new MenuItem();
				mChildAuditLog.Text = "Audit Log Viewer";
				mChildAuditLog.NavigateUrl = "~/AuditLogViewer.aspx";
				mMod.Items.Add(mChildAuditLog);
				mChildAuditLog.LookId = "ChildNavModule";

			}

			// Rank 2 or higher adds the web administrator entry; rk is set from getLoginRank at
			// login.
			if ((int)Session["rk"] >= 2)
			{
				MenuItem miAdmin = new MenuItem();
				miAdmin.Text = "Web Administrator";
				miAdmin.NavigateUrl = "~/WebAdmin.aspx";
				mMod.Items.Add(miAdmin);
				miAdmin.LookId = "ChildNavModule";
			}

			Session["NavMenu"] = mNav;
			Session["ModMenu"] = mMod;
			Session["LogOutMenu"] = mLog;
		}

		/// <summary>
		/// Adds one item under mPar, then recurses for every row whose Parent equals nodeID. Items
		/// with children get the folder look and the rest the page look; each call scans the whole
		/// table.
		/// </summary>
		private void createChildItem(string title, string url, int nodeID, MenuItem mPar, NavigationDS.NavigationDataTable dataTable)
		{
			MenuItem mChild = new MenuItem();
			mChild.Text = title;
			mChild.NavigateUrl = url;
			mPar.Items.Add(mChild);
			bool hasChild = false;

			foreach (NavigationDS.NavigationRow row in dataTable.Where(x => !x.IsParentNull() && x.Parent == nodeID))
			{
				createChildItem(row.Title, row.Url, row.ID, mChild, dataTable);
				hasChild = true;
			}
			if (hasChild)
			{
				mChild.LookId = "ChildNavFolder";
			}
			else
			{
				mChild.LookId = "ChildNavPage";
			}
		}

		/// <summary>
		/// A positive default page ID redirects to that site page; otherwise timeout is allowed and
		/// the browser is sent back to Default.aspx.
		/// </summary>
		private void sendUserToDefaultPage(int userID)
		{
			int gs = _dal.ReadUsersDefaultPageID(userID);
			if (gs > 0)
			{
				Response.Redirect("~/sites/" + _dal.DBName + "/" + gs.ToString() + ".aspx", false);
				this.Context.ApplicationInstance.CompleteRequest();
				return;
			}

			// Show Login page
			((TCPortalMas)this.Master).AllowTimeout = true;
			Response.Redirect("Default.aspx", false);
			this.Context.ApplicationInstance.CompleteRequest();
		}

		#endregion
	}

}
