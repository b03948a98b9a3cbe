/*
 * Exposes an ASP.NET ASMX web service for a building-automation portal: it logs users in with
 * forms tickets, stores uploaded site pages, configs and images under the sites folder, and reads
 * and writes device properties through synchronous service clients built from database service
 * rows. Reads either go straight to the device or pass through a static cache that a one-second
 * timer refreshes on thread-pool threads, and writes refresh matching cache entries. The schedule
 * methods work through every BACnet schedule object behind a virtual schedule and fall back to
 * configuration-file writes when a device refuses a direct write or cannot take one. Timed
 * overrides are validated here, written at once when they start now, stored in the database and
 * handed to the protocol gateway service, whose availability is cached in a shared status object.
 */
using System;
using System.Web;
using System.Web.Services;
using System.Globalization;
using System.Data;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Web.Script.Services;
using System.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web.Security;
using System.Xml;
using System.Xml.Serialization;
using System.Linq;
using NortaZo.TC.Globals;
using NortaZo.TC.ServiceClients;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.BACGlobals.ConfigurationFiles;
using NortaZo.TC.KMDGlobals;
using NortaZo.TC.IntegrationGlobals;
using NortaZo.TC.HAL;
using NortaZo.TC.DAL;
using static NortaZo.TC.DAL.TotalControlDBStructure;

namespace NortaZo.TC.WebPortal
{
	/// <summary>
	/// Summary description for WebService
	/// </summary>
	[WebService(Namespace = "http://webportal.example/")]
	[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
	[System.Web.Script.Services.ScriptService]
	public class TCWebService : System.Web.Services.WebService
	{
		/// <summary>
		/// Backing field for Dal. It is static, so one data-access object serves every request and
		/// every background cache read in the application domain.
		/// </summary>
		private static NortaZo.TC.DAL.ITcData m_Dal = null;
		/// <summary>
		/// Creates the SQL Server data-access object on first use from the dbServer and dbName
		/// appSettings and returns that same instance afterwards. AuthenticateWebServer reads m_Dal
		/// directly, so it depends on an earlier access through this property.
		/// </summary>
		private static NortaZo.TC.DAL.ITcData Dal
		{
			get
			{
				if (m_Dal == null)
				{
					m_Dal = new SqlServerData2005(System.Configuration.ConfigurationManager.AppSettings["dbServer"],
															(System.Configuration.ConfigurationManager.AppSettings["dbName"]));
				}
				return m_Dal;
			}
		}

		/// <summary>
		/// Shared gateway-status holder used by ReadValuesDirect, ScheduleOverride and
		/// CancelTimedOverride. Each construction of the service replaces it.
		/// </summary>
		private static ProtocolGatewayServiceStatus pgsStatus;

		/// <summary>
		/// Runs for every instance the ASMX runtime creates, so the knowledge-base folder and the
		/// gateway status holder are set again each time.
		/// </summary>
		public TCWebService()
		{
			// Set the location to the knowledgebases
			string sErrorMsg = String.Empty;
			// Points the BACnet knowledge-base lookups (data types, property lists,
			// configuration-file support) at the shared knowledge-base folder. Nothing acts on any
			// error text returned in sErrorMsg.
			NortaZo.TC.BACGlobals.BACnetDeviceKnowledgeBase.SetXmlFolder(NortaZo.TC.Globals.Constants.COMMON_APP_DATA_FOLDER_TORDAVEX_KNOWLEDGEBASE, ref sErrorMsg);

			// When the session has a RefID it is turned into the database user name; otherwise
			// gateway status checks run as "Anonymous".
			string userName = "Anonymous";
			if (Session != null && Session["RefID"] != null)
			{
				int refId = (int)Session["RefID"];
				userName = Dal.getUserName(refId);
			}
			// Building a new status object also overwrites the static DAL and user name inside
			// ProtocolGatewayServiceStatus, so later gateway checks from any request use the name
			// of the caller constructed most recently.
			pgsStatus = new ProtocolGatewayServiceStatus(Dal, userName);
		}

		/// <summary>
		/// Returns a LoginStatus value cast to int. It is Success when the credentials and the
		/// server identity both match, InvalidServer when the service or database name is wrong,
		/// and InvalidUser otherwise.
		/// </summary>
		[WebMethod]
		public int Login(string strUser, string strPwd, string serviceName, string databaseName)
		{
			// AuthenticateUser runs first, and that also makes the Dal property create m_Dal
			// before AuthenticateWebServer dereferences it. With the two calls swapped, m_Dal
			// would still be null on a cold start.
			string strRank = AuthenticateUser(strUser, strPwd);
			// The server check decides before the user result is looked at, so a wrong service or
			// database name reports InvalidServer even when the credentials are valid.
			if (!AuthenticateWebServer(serviceName, databaseName))
				return (int)LoginStatus.InvalidServer;

			// A null rank string means the password check or its expiry check failed.
			if (strRank != null)
			{
				//Create a new authentication ticket, but don't store it in a cookie.
				FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(
					1, //version
					strUser, // Username to be associated with this ticket
					DateTime.Now, // Date/time issued
					DateTime.Now.AddSeconds(90), // Date/time to expire
					false,  // persistent is False, since we are not using cookies
					strRank); // User data, in this case the roles or rank

				// The encrypted ticket carries the user name and the numeric login rank as user
				// data. It expires 90 seconds after it is issued.
				string hashCookies = FormsAuthentication.Encrypt(ticket);
				HttpCookie cookie = new
					HttpCookie(FormsAuthentication.FormsCookieName, hashCookies); // Hashed ticket
				// The cookie is added without an expiry of its own, so it is a session cookie that
				// matches the non-persistent ticket.
				Context.Response.Cookies.Add(cookie);
				return (int)LoginStatus.Success;//true;
			}
			return (int)LoginStatus.InvalidUser;//false;
		}

		/// <summary>
		/// Removes the forms-authentication ticket and leaves any session data alone.
		/// </summary>
		[WebMethod]
		public void LogOut()
		{
			FormsAuthentication.SignOut();
		}

		/// <summary>
		/// Returns true only while the caller presents a forms ticket that ASP.NET accepted for
		/// this request, so a client can poll it to detect when the ticket has expired.
		/// </summary>
		[WebMethod]
		public bool IsAlive()
		{
			return Context.User.Identity.IsAuthenticated;
		}

		/// <summary>
		/// Adds an aspx, ascx, xslt, or xsl file to the local site folder.
		/// </summary>
		/// <param name="siteName">The name of the site on this webserver.</param>
		/// <param name="Filename">The name of the file with it's extension (e.g. "Default.aspx");</param>
		/// <param name="FileData">The binary contents of the file.</param>
		/// <returns>string</returns>
		[WebMethod]
		public string AddPage(string siteName, string Filename, byte[] FileData)
		{
			// Writes an uploaded page into sites/<siteName>/ in a single call and replaces any
			// existing file of the same name. Failures come back as text starting with "Fail to
			// Add Page:", and success comes back as "OK".
			try
			{
				// Login has to work without a ticket, so each file-changing method makes this
				// check itself.
				if (!Context.User.Identity.IsAuthenticated)
					return "Fail to Add Page: failed to authenticate user";

				// MapPath resolves the virtual path under the application root. Filename may
				// contain subfolder parts, which is why the resolved path is checked next.
				string fullPath = Server.MapPath("sites/" + siteName + "/" + Filename);
				// Rejects a siteName that is not a single folder directly under sites, and any
				// Filename that resolves outside that site folder, for example "../other/x.aspx".
				if (!isInSiteFolder(siteName, fullPath))
					return "Fail to Add Page: invalid site or file name";
				// createFile also creates missing folders and overwrites an existing file. Its
				// exceptions reach the catch below, which returns their message.
				createFile(fullPath, ref FileData);
			}
			catch (Exception ex)
			{
				return "Fail to Add Page: " + ex.Message;
			}
			return "OK";
		}

		/// <summary>
		/// Adds a .config file which belongs to the Config folder of this site.
		/// </summary>
		/// <param name="siteName">The name of the site on this webserver.</param>
		/// <param name="Filename">The name of the file with it's extension (e.g. Default.config);</param>
		/// <param name="FileData"></param>
		/// <returns></returns>
		[WebMethod]
		public string AddConfig(string siteName, string Filename, byte[] FileData)
		{
			// Same flow as AddPage, but the file goes into the site's Config subfolder, which
			// createFile creates on the first upload.
			try
			{
				if (!Context.User.Identity.IsAuthenticated)
					return "Fail to AddConfig: failed to authenticate user";

				string fullPath = Server.MapPath("sites/" + siteName + "/Config/" + Filename);
				if (!isInSiteFolder(siteName, fullPath))
					return "Fail to AddConfig: invalid site or file name";
				createFile(fullPath, ref FileData);
			}
			catch (Exception ex)
			{
				return "Fail to AddConfig: " + ex.Message;
			}
			return "OK";
		}

		/// <summary>
		/// Adds an image to the images subfolder of the site.
		/// </summary>
		/// <param name="siteName">The name of the site on this webserver.</param>
		/// <param name="filename">The name of the file with its extension.</param>
		/// <param name="fileData">The binary contents of the file.</param>
		[WebMethod]
		public string AddImage(string siteName, string filename, byte[] fileData, bool startOfFile, bool endOfFile)
		{
			// Uploads an image into the site's Images folder, either in one call (startOfFile and
			// endOfFile both true) or as a sequence of chunks: a first call with startOfFile only,
			// middle calls with both flags false, and a last call with endOfFile true. Chunks are
			// keyed by caller address plus target path and held in memory until the last one
			// arrives.
			try
			{
				if (!Context.User.Identity.IsAuthenticated)
					return "Fail to AddImage: Failed to Authenticate user";

				string fullPath = Server.MapPath("sites/" + siteName + "/Images/" + filename);
				if (!isInSiteFolder(siteName, fullPath))
					return "Fail to AddImage: invalid site or file name";
				// An upload made of a single chunk does not use the segment table at all.
				if (startOfFile && endOfFile)
				{
					createFile(fullPath, ref fileData);
				}
				else if (startOfFile)
				{
					// The constructor registers the entry in _segmentedFiles itself and replaces
					// any unfinished upload of the same file from the same address, so the
					// instance does not need to be kept here.
					new SegmentedFileEntry(Context.Request.UserHostAddress + fullPath, fullPath, fileData);
				}
				else
				{
					SegmentedFileEntry sfe = null;
					// The same lock guards the table in the SegmentedFileEntry constructor, in
					// Cancel and in the idle timer, so no entry can be removed between the lookup
					// and the append. Update calls Cancel, which takes this lock again on the same
					// thread, and Monitor allows that.
					lock (_segmentedFiles)
					{
						// No entry means one of three things: no start chunk was seen for this
						// address and path, the upload already finished, or it sat idle for five
						// minutes and its timer discarded it.
						if (!_segmentedFiles.TryGetValue(Context.Request.UserHostAddress + fullPath, out sfe))
							return "Fail to AddImage: The upload was interrupted.";

						string errorMessage = string.Empty;
						// Update appends the chunk and, when endOfFile is set, writes the whole
						// file and removes the entry. On any exception it also removes the entry,
						// so the client has to start again with a start chunk.
						if (!sfe.Update(fullPath, fileData, endOfFile, out errorMessage))
							return "Fail to AddImage: " + errorMessage;
					}
				}
			}
			catch (Exception ex)
			{
				return "Fail to AddImage: " + ex.Message;
			}
			return "OK";
		}

		/// <summary>
		/// Deletes every file named &lt;PageID&gt;.&lt;any extension&gt; from the site folder and
		/// from its Config and Images subfolders. It returns false only when the caller is not
		/// authenticated or the site name fails the folder check. bRemoved reports whether any
		/// matching file existed.
		/// </summary>
		[WebMethod]
		public bool UnpublishPage(string siteName, int PageID, out bool bRemoved)
		{
			// Out parameters must be assigned before the early returns.
			bRemoved = false;
			if (!Context.User.Identity.IsAuthenticated)
				return false;
			// With a null path, the check only confirms that siteName names a folder directly
			// under sites.
			if (!isInSiteFolder(siteName, null))
				return false;

			try
			{
				// Each folder has its own try, so a missing Config or Images folder, which makes
				// GetFiles throw, does not stop the cleanup of the other folders.
				string[] strFiles = System.IO.Directory.GetFiles(Server.MapPath("sites/" + siteName), PageID.ToString() + ".*");
				foreach (string strF in strFiles)
				{
					// Existence is recorded before the delete, so bRemoved is true even when the
					// delete then fails silently inside deleteFile.
					bRemoved |= File.Exists(strF);
					deleteFile(strF);
				}
			}
			catch
			{ }

			try
			{
				string[] strFiles = System.IO.Directory.GetFiles(Server.MapPath("sites/" + siteName + "/Config"), PageID.ToString() + ".*");
				foreach (string strF in strFiles)
				{
					bRemoved |= File.Exists(strF);
					deleteFile(strF);
				}
			}
			catch
			{ }

			try
			{
				string[] strFiles = System.IO.Directory.GetFiles(Server.MapPath("sites/" + siteName + "/Images"), PageID.ToString() + ".*");
				foreach (string strF in strFiles)
				{
					bRemoved |= File.Exists(strF);
					deleteFile(strF);
				}
			}
			catch
			{ }
			return true;
		}

		/// <summary>
		/// Removes the whole folder tree of a site. It returns true only when the folder check
		/// passes and the recursive directory delete completes without throwing.
		/// </summary>
		[WebMethod]
		public bool UnpublishSite(string siteName)
		{
			if (!Context.User.Identity.IsAuthenticated)
				return false;

			try
			{
				if (!isInSiteFolder(siteName, null))
					return false;
				// Files are deleted one at a time first, and deleteFile swallows single failures.
				// A file that still cannot be deleted makes Directory.Delete below throw, and the
				// method then returns false.
				string[] allfiles = System.IO.Directory.GetFiles(Server.MapPath("sites/" + siteName), "*.*", SearchOption.AllDirectories);
				foreach (string file in allfiles)
					deleteFile(file);
				Directory.Delete(Server.MapPath("sites/" + siteName), true);

				return true;
			}
			catch
			{ }
			return false;
		}

		/// <summary>
		/// Stores a banner image as Images/custom_banner plus the given extension, so ".png" gives
		/// custom_banner.png. The extension is appended exactly as given, so it needs its leading
		/// dot.
		/// </summary>
		[WebMethod]
		public bool SetCustomSiteBanner(string siteName, byte[] fileData, string fileTypeExtension)
		{
			if (!Context.User.Identity.IsAuthenticated)
				return false;

			try
			{
				string filename = "sites/" + siteName + "/Images/custom_banner" + fileTypeExtension;
				if (!isInSiteFolder(siteName, Server.MapPath(filename)))
					return false;
				// Every custom_banner.* is deleted first so only one banner remains. Switching
				// from .png to .jpg therefore does not leave the old file beside the new one.
				removeCustomSiteBanner(siteName);
				createFile(Server.MapPath(filename), ref fileData);
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Deletes all custom_banner.* files in the site's Images folder. A site with no Images
		/// folder counts as success.
		/// </summary>
		[WebMethod]
		public bool RemoveCustomSiteBanner(string siteName)
		{
			if (!Context.User.Identity.IsAuthenticated)
				return false;

			try
			{
				if (!isInSiteFolder(siteName, null))
					return false;
				removeCustomSiteBanner(siteName);
				return true;
			}
			catch (Exception)
			{ }
			return false;
		}

		/// <summary>
		/// Cached read. It returns the last value polled for this request if that value is no older
		/// than maxStaleness seconds; otherwise it returns an error response with an empty message
		/// while the background timer fetches the value. It queues the DataAndType style, the same
		/// style as ReadValueAndType.
		/// </summary>
		[WebMethod]
		public WebServiceResponse ReadValue(TORDAVEXServiceType serviceType, int serviceID, string versionString, string requestParams, uint maxStaleness, string format)
		{
			return QueueRequest(serviceType, serviceID, versionString, requestParams, maxStaleness, format, WebReadStyle.DataAndType);
		}

		/// <summary>
		/// Cached read whose polled result is a WebServiceResponseEx that includes the data type.
		/// XmlInclude lets the declared base return type carry that subclass over SOAP.
		/// </summary>
		[WebMethod]
		[XmlInclude(typeof(WebServiceResponseEx))]
		public WebServiceResponse ReadValueAndType(TORDAVEXServiceType serviceType, int serviceID, string versionString, string requestParams, uint maxStaleness, string format)
		{
			return QueueRequest(serviceType, serviceID, versionString, requestParams, maxStaleness, format, WebReadStyle.DataAndType);
		}

		/// <summary>
		/// Skips the cache and reads the device on the request thread, returning the value and its
		/// data type.
		/// </summary>
		[WebMethod]
		[XmlInclude(typeof(WebServiceResponseEx))]
		public WebServiceResponse ReadDirectValueAndType(TORDAVEXServiceType serviceType, int serviceID, string versionString, string requestParams, uint maxStaleness, string format)
		{
			return ReadValueAndTypeAsync(serviceType, serviceID, versionString, requestParams, maxStaleness, format);
		}

		/// <summary>
		/// Writes a value directly to a device property. On success it puts the written text into
		/// matching cache entries, so cached reads show it before the next poll. It requires a
		/// session whose login rank is at least 1, and it returns errors in the response instead of
		/// throwing them.
		/// </summary>
		[WebMethod(EnableSession = true)]
		public WebServiceResponse WriteValue(TORDAVEXServiceType serviceType, int serviceID, string versionString, string requestParameters, string value, string dataType)
		{
			try
			{
				string sErrMsg = String.Empty;
				// A serviceID of 0 means the site's default service, which is looked up in the
				// database.
				if (serviceID == 0 && !Dal.GetDefaultServiceID(ref serviceID, ref sErrMsg))
				{
					return FormatResponse(true, sErrMsg);
				}

				ServiceRow serv = null;
				if (!Dal.GetServiceById(serviceID, out serv) || serv == null)
				{
					return FormatResponse(true, "Service with ID " + serviceID.ToString() + " not found");
				}

				// When the session has no RefID, refId stays -1 and the rank check below runs
				// against that id.
				string userName = "Anonymous";
				int refId = -1;
				if (Session != null && Session["RefID"] != null)
				{
					refId = (int)Session["RefID"];
					userName = Dal.getUserName(refId);
				}
				if (Dal.getLoginRank(refId) < 1)
				{
					return FormatResponse(true, "Write access denied.  Insufficient privileges.");
				}
				// Create a synchronous client
				SynchronousServiceClient syncService =
					new SynchronousServiceClient(serviceID, serv.IPAddress, serv.Port, userName);

				// Build the write request
				System.Version vResult = new System.Version(versionString);
				// The adapter builds a protocol-specific write from the version, the
				// comma-separated request parameters, the value text and the data type name. A
				// null result means this service type has no write support here.
				Request request = NortaZo.TC.HAL.ProtocolAdapter.CreateWriteRequest(serviceType, serviceID, vResult, requestParameters, value, dataType);
				if (request == null)
					return FormatResponse(true, "Protocol not supported yet");

				// Execute/send the request
				Response response = syncService.ExecuteSynchronousRequest(request, 10000);

				// Parse the response
				if (NortaZo.TC.HAL.ProtocolAdapter.IsError(response))
				{
					return FormatResponse(true, NortaZo.TC.HAL.ProtocolAdapter.GetErrorMsg(response));
				}

				object message = null;
				// ParseResponse turns the device reply into a message object. The reply from the
				// 10-second synchronous call above has already been checked for protocol errors.
				if (!NortaZo.TC.HAL.ProtocolAdapter.ParseResponse(response, ref message))
					return FormatResponse(true, "Unrecognized PDS response: " + response.ToString());

				// Update device cache
				WebServiceRequestEx readRequest = new WebServiceRequestEx();
				// The cache key only needs the fields that ReplaceChachedValue compares: service
				// type, service id, version and request parameters. DataType is set but that
				// method does not compare it.
				readRequest.ServiceType = serviceType;
				readRequest.ServiceID = serviceID;
				readRequest.VersionString = versionString;
				readRequest.RequestParams = requestParameters;
				readRequest.DataType = dataType;

				// The lock is needed because the timer callback and QueueRequest enumerate and
				// change readBuffer at the same time. A cache entry matches when its parameters
				// equal these or are a prefix of them followed by a comma.
				lock (readBuffer)
					readBuffer.ReplaceChachedValue(readRequest, value);

				// FormatResponse XML-escapes the message.
				return FormatResponse(false, message.ToString());
			}
			catch (Exception ex)
			{
				return FormatResponse(true, "Unexpected WebService Exception: " + ex.Message);
			}
		}

		/// <summary>
		/// Cached read of the 16-slot priority array. Once polled, the result is a
		/// WebServicePriorities object with P1 to P16.
		/// </summary>
		[WebMethod]
		[XmlInclude(typeof(WebServicePriorities))]
		public WebServiceResponse ReadPrioritiesValue(TORDAVEXServiceType serviceType, int serviceID, string versionString, string requestParams, uint maxStaleness)
		{
			return QueueRequest(serviceType, serviceID, versionString, requestParams, maxStaleness, "", WebReadStyle.PriorityArray);
		}
		
		/// <summary>
		/// Direct, uncached read of the priority array on the request thread.
		/// </summary>
		[WebMethod]
		[XmlInclude(typeof(WebServicePriorities))]
		public WebServiceResponse ReadDirectPrioritiesValue(TORDAVEXServiceType serviceType, int serviceID, string versionString, string requestParams, uint maxStaleness)
		{
			return ReadPrioritiesValueAsync(serviceType, serviceID, versionString, requestParams, maxStaleness);
		}

		/// <summary>
		/// Reads the date range and default value of the first BACnet schedule object behind a
		/// virtual schedule and returns them as XML: &lt;General&gt;&lt;Period&gt; with a start and
		/// an end &lt;Date Month Day Year/&gt;, followed by &lt;DefaultValue
		/// Type='...'&gt;value&lt;/DefaultValue&gt;. SetScheduleInfo accepts the same shape back.
		/// </summary>
		[WebMethod]
		public WebServiceResponse GetScheduleInfo(int VirtualScheduleID)
		{
			try
			{
				// Only row 0 is read, even when the virtual schedule spans several objects.
				WebScheduleDataSet.ScheduleObjectDataTable masterSchedule = Dal.getMasterSchedule(VirtualScheduleID);
				if (masterSchedule.Rows.Count <= 0)
				{
					return FormatResponse(true, "This schedule does not reference at least one BACnet schedule object.\n");
				}

				uint deviceId = masterSchedule[0].DeviceID;
				uint objectId = masterSchedule[0].ObjectID;
				int serverId = masterSchedule[0].ServiceID;
				ServiceRow serv;
				// The bool result is ignored; a null row is what signals that the service is
				// missing.
				Dal.GetServiceById(serverId, out serv);
				if (serv == null)
				{
					return FormatResponse(true, "Invalid ServiceID");
				}

				string userName = "Anonymous";
				if (Session != null && Session["RefID"] != null)
				{
					int refId = (int)Session["RefID"];
					userName = Dal.getUserName(refId);
				}
				SynchronousServiceClient syncService =
					new SynchronousServiceClient(serverId, serv.IPAddress, serv.Port, userName);

				// Both requests target the same schedule object through numeric object-type and
				// property ids. Only the first one is sent until the period has been parsed.
				Request datePeriodRequest = NortaZo.TC.HAL.ProtocolAdapter.CreateReadRequest(serverId, 0, deviceId, 17, objectId, 32, 0);
				Request dailyValueRequest = NortaZo.TC.HAL.ProtocolAdapter.CreateReadRequest(serverId, 0, deviceId, 17, objectId, 174, 0);
				if (dailyValueRequest == null || datePeriodRequest == null)
					return FormatResponse(true, "Protocol not supported yet");


				// Each synchronous request here waits at most 10 seconds.
				Response response = syncService.ExecuteSynchronousRequest(datePeriodRequest, 10000);
				if (NortaZo.TC.HAL.ProtocolAdapter.IsError(response))
				{
					return FormatResponse(true, NortaZo.TC.HAL.ProtocolAdapter.GetErrorMsg(response));
				}

				// The XML is built by string concatenation, so any early return throws away the
				// partial text.
				string sXMLReturn = "<General><Period>";
				if (response is BACReadPropertyResponse)
				{
					BACReadPropertyResponse resp = (BACReadPropertyResponse)response;
					if (resp.DataValue is BACnetDateRange)
					{
						BACnetDateRange bdr = (BACnetDateRange)resp.DataValue;
						// Month is cast to its number, so the XML carries numbers, and
						// SetScheduleInfo parses them back with uint.Parse.
						sXMLReturn += "<Date Month='" + ((uint)bdr.startDate.BACMonth).ToString() + "' Day='" + bdr.startDate.BACDay.ToString() + "' Year='" + bdr.startDate.BACYear.ToString() + "' />";
						sXMLReturn += "<Date Month='" + ((uint)bdr.endDate.BACMonth).ToString() + "' Day='" + bdr.endDate.BACDay.ToString() + "' Year='" + bdr.endDate.BACYear.ToString() + "' />";
					}
					else
						return FormatResponse(true, "Not a valid BACnet DateRange");
				}
				else
				{
					return FormatResponse(true, response.ToString());
				}
				sXMLReturn += "</Period>";

				// This reply is not tested with IsError. Anything other than a read-property
				// response returns its ToString as the error.
				response = syncService.ExecuteSynchronousRequest(dailyValueRequest, 10000);
				if (response is BACReadPropertyResponse)
				{
					object dataValue = null;
					string datatypeString = "";
					// This overload also returns a data type name in datatypeString, which becomes
					// the Type attribute below.
					if (!NortaZo.TC.HAL.ProtocolAdapter.ParseResponse(response, ref dataValue, ref datatypeString))
						return FormatResponse(true, "Unrecognized PDS response: " + response.GetType().Name);
					
					// An empty default value gives no usable typed value, so the type is taken
					// from the first object/property that the schedule references.
					if (dataValue.ToString().Length == 0)
					{
						Request dataTypeRequest = NortaZo.TC.HAL.ProtocolAdapter.CreateReadRequest(serverId, 0, deviceId, 17, objectId, 54, 0);
						Response dataTypeResponse = syncService.ExecuteSynchronousRequest(dataTypeRequest, 10000);
						if (dataTypeResponse is BACReadPropertyResponse)
						{
							// The raw value array of the reply is cast directly to property
							// references. A reply of a different shape throws, and the outer catch
							// reports it.
							BACnetDeviceAndObjectPropertyReference[] objPropList = (BACnetDeviceAndObjectPropertyReference[])((BACReadPropertyResponse)dataTypeResponse).m_dataValues;
							if (objPropList != null && objPropList.Length > 0)
							{
								BACstac_Data_Type bacType = default(BACstac_Data_Type);
								// The knowledge base maps the referenced object type and property
								// to a data type. On failure it leaves its error text in
								// datatypeString, and that text is returned.
								if (BACnetDeviceKnowledgeBase.GetDataType(28, objPropList[0].ObjectID.ObjectType, (ValueType)objPropList[0].PropertyID, ref bacType, ref datatypeString))
									sXMLReturn += "<DefaultValue Type='" + bacType.ToString() + "'>";
								else
								{
									return FormatResponse(true, datatypeString);
								}
							}
							else
							{
								// When the schedule references no objects, the default value has
								// no type.
								sXMLReturn += "<DefaultValue Type='DATA_TYPE_NULL'>";
							}
						}
						else
						{
							return FormatResponse(true, dataTypeResponse.ToString());
						}
					}
					else
					{
						BACReadPropertyResponse bResp = (BACReadPropertyResponse)response;
						// Only BOOLEAN, ENUMERATED and REAL defaults are accepted. These match the
						// types SetScheduleInfo can write back, which also accepts DOUBLE.
						if (bResp.m_bacDataType != BACstac_Data_Type.BOOLEAN &&
						    bResp.m_bacDataType != BACstac_Data_Type.ENUMERATED &&
						    bResp.m_bacDataType != BACstac_Data_Type.REAL)
						{
						    return FormatResponse(true, "Unusable data type (" + datatypeString + ") returned for schedule");
						}
						sXMLReturn += "<DefaultValue Type='" + datatypeString + "'>";
					}
					sXMLReturn += dataValue.ToString() + "</DefaultValue>";
				}
				else
				{
					return FormatResponse(true, response.ToString());
				}
				sXMLReturn += "</General>";


				// Built directly rather than through FormatResponse so the XML markup is not
				// escaped.
				return new WebServiceResponse() { Error = false, Message = sXMLReturn };
			}
			catch (Exception ex)
			{
				return FormatResponse(true, "Unexpected WebService Exception: " + ex.Message);
			}
		}

		/// <summary>
		/// Writes a new default value and effective period to every BACnet schedule object behind a
		/// virtual schedule. Each row gets its own Status text and Completed flag, and the result
		/// is the &lt;Status&gt; XML from createStatusXML, where Completed appears as Error. When a
		/// device denies the direct default write and supports configuration files, the row is
		/// written through a configuration file instead.
		/// </summary>
		[WebMethod(EnableSession=true)]
		public WebServiceResponse SetScheduleInfo(int VirtualScheduleID, string XMLInfo)
		{
			try
			{
				WebScheduleDataSet.ScheduleObjectDataTable masterSchedule = Dal.getMasterSchedule(VirtualScheduleID);
				if (masterSchedule.Rows.Count <= 0)
				{
					return FormatResponse(true, "This schedule does not reference at least one BACnet schedule object." + Environment.NewLine);
				}

				XmlDocument xmlDoc = new XmlDocument();
				// XMLInfo must be the document GetScheduleInfo produces, with its root as the
				// first node. A leading XML declaration or comment would shift every FirstChild
				// lookup below.
				xmlDoc.LoadXml(XMLInfo);

				BACDate startDate = new BACDate();
				// The start date is the first child of the first child (Period) of the root.
				// Month, day and year must be plain numbers that fit uint, byte and ushort, or
				// Parse throws into the outer catch.
				startDate.BACMonth = (BACstac_Month)uint.Parse(xmlDoc.FirstChild.FirstChild.FirstChild.Attributes["Month"].Value);
				startDate.BACDay = byte.Parse(xmlDoc.FirstChild.FirstChild.FirstChild.Attributes["Day"].Value);
				startDate.BACYear = ushort.Parse(xmlDoc.FirstChild.FirstChild.FirstChild.Attributes["Year"].Value);
				string sErrMsg = string.Empty;
				if (!startDate.ValidBACnetDate(ref sErrMsg))
					return FormatResponse(true, "Invalid Start Date: " + sErrMsg + Environment.NewLine);

				BACDate endDate = new BACDate();
				// The end date is the second child of Period.
				endDate.BACMonth = (BACstac_Month)uint.Parse(xmlDoc.FirstChild.FirstChild.ChildNodes[1].Attributes["Month"].Value);
				endDate.BACDay = byte.Parse(xmlDoc.FirstChild.FirstChild.ChildNodes[1].Attributes["Day"].Value);
				endDate.BACYear = ushort.Parse(xmlDoc.FirstChild.FirstChild.ChildNodes[1].Attributes["Year"].Value);
				if (!endDate.ValidBACnetDate(ref sErrMsg))
					return FormatResponse(true, "Invalid End Date: " + sErrMsg + Environment.NewLine);

				// The range as a whole is validated as well, before any device is touched.
				BACnetDateRange version2daterange = new BACnetDateRange(startDate, endDate);
				if (!version2daterange.ValidBACnetDateRange(ref sErrMsg))
					return FormatResponse(true, "Invalid Date Range: " + sErrMsg + Environment.NewLine);

				object writeData; 
				BACstac_Data_Type datatype = 0;
				// The Type attribute on the second child of the root (DefaultValue) is optional.
				// Without it, datatype stays 0.
				if (xmlDoc.FirstChild.ChildNodes[1].Attributes["Type"] != null)
				{
					datatype = (BACstac_Data_Type)Enum.Parse(typeof(BACstac_Data_Type), xmlDoc.FirstChild.ChildNodes[1].Attributes["Type"].Value);
				}

				// An empty DefaultValue element or a NULL type clears the default: null is written
				// with data type 0.
				if (xmlDoc.FirstChild.ChildNodes[1].ChildNodes.Count == 0
					|| datatype == BACstac_Data_Type.BACNET_APPLICATION_TAG_NULL /*data type is null*/)
				{
					datatype = 0;
					writeData = null;
				}
				else
				{
					// Each supported type parses the element's text node. For example, Type='REAL'
					// with text "21.5" writes the double 21.5, and bool.Parse accepts "True" or
					// "false" in any letter case.
					switch (datatype)
					{
						case BACstac_Data_Type.BOOLEAN:
							writeData = bool.Parse(xmlDoc.FirstChild.ChildNodes[1].FirstChild.Value);
							break;
						case BACstac_Data_Type.ENUMERATED:
							writeData = uint.Parse(xmlDoc.FirstChild.ChildNodes[1].FirstChild.Value);
							break;
						case BACstac_Data_Type.REAL:
						case BACstac_Data_Type.DOUBLE:
							writeData = double.Parse(xmlDoc.FirstChild.ChildNodes[1].FirstChild.Value);
							break;
						default:
							return FormatResponse(true, "Unsupported datatype" + Environment.NewLine);
					}
				}
				/* Create a synchronous client collections. Some schedule objects
				 * may live on different services. Try to optimize on service use
				 * by caching the SynchrnousServiceClient instance so that the 
				 * connection can be used by other schedule objects
				 * */
				Dictionary<int, SynchronousServiceClient> svcClients = new Dictionary<int, SynchronousServiceClient>();
				// Cache of connected ServiceClients for configuration-file writes, keyed by
				// service id. They are disconnected after the loop.
				Dictionary<int, ServiceClient> fileSvrClients = new Dictionary<int, ServiceClient>();

				// Rows are handled independently: a failure only sets that row's Status and
				// Completed and moves on to the next row.
				foreach (WebScheduleDataSet.ScheduleObjectRow r in masterSchedule.Rows)
				{
					bool bUseWriteFile = false;
					uint fileSvrVersion = 28;
					uint fileSvrApduSize = 480;
					string fileSvrModel = "", fileSvrFirmware = "";
					BACstac_Segmentation fileSvrSegmentation = BACstac_Segmentation.NONE;

					// find the device service.. use the default if specified.
					#region Get Service ID
					int serviceid = r.ServiceID;
					string svcErrMsg = string.Empty;

					// A row service id of 0 is resolved to the default service for that row.
					if (serviceid == 0 && !Dal.GetDefaultServiceID(ref serviceid, ref svcErrMsg))
					{
						r.Status = ("Failed to establish service connection: " + svcErrMsg);
						r.Completed = (true);
						continue;
					}
					#endregion
					#region Find/Create SyncService

					SynchronousServiceClient syncService = null;
					// One synchronous client per service id is reused for all rows on that
					// service.
					if (!svcClients.TryGetValue(serviceid, out syncService))
					{
						ServiceRow svr = null;
						if (!Dal.GetServiceById(serviceid, out svr))
						{
							r.Status = (
									"Failed to establish service connection: The service with ID " +
									serviceid.ToString() + " was not found in the database"
									);
							r.Completed = (true);
							continue;
						}

						string userName = "Anonymous";
						if (Session != null && Session["RefID"] != null)
						{
							int refId = (int)Session["RefID"];
							userName = Dal.getUserName(refId);
						}
						syncService = new SynchronousServiceClient(serviceid, svr.IPAddress, svr.Port, userName);
						if (syncService == null)
						{
							r.Status = ("Failed to establish service connection");
							r.Completed = (true);
							continue;
						}
						svcClients.Add(serviceid, syncService);
					}
					#endregion

					// create the write property request
					Response response = syncService.ExecuteSynchronousRequest(
						new BACWritePropertyRequest(
							serviceid, 
							r.DeviceID, 
							BACstac_Object_Type.SCHEDULE, 
							r.ObjectID, 
							BACstac_Property_ID.SCHEDULE_DEFAULT, 
							datatype, 
							writeData), 
						10000);

					#region Process BACnet response - Use WriteFile if necessary

					// A success response clears the row's status; the effective-period write below
					// may then add to it.
					if (response is BACSuccessResponse)
					{
						r.Status = (string.Empty);
					}
					else if (response is BACErrorWriteAccessDenied)
					{
						// Access denied triggers a read of the device's vendor id, model and
						// firmware, to decide whether a configuration-file write can replace the
						// direct writes.
						if (GetRequiredWriteFileParams(
								syncService, 
								serviceid, 
								r.DeviceID, 
								Context.User.Identity.Name, 
								out fileSvrVersion, 
								out fileSvrApduSize, 
								out fileSvrModel, 
								out fileSvrFirmware, 
								out fileSvrSegmentation))
						{
							// The file path is used only when the knowledge base says this vendor,
							// model and firmware accept configuration files. Otherwise the denial
							// text becomes the row's error.
							if (BACnetDeviceKnowledgeBase.SupportsConfigurationFiles(
								fileSvrVersion, 
								fileSvrModel, 
								fileSvrFirmware))
							{
								bUseWriteFile = true;				
							}
							else
							{
								r.Status = (response.ToString());
								r.Completed = (true);
							}
						}
						else
						{
							r.Status = (response.ToString());
							r.Completed = (true);
						}	
					}
					else
					{
						r.Status = (response.ToString());
						r.Completed = (true);
					}

					// The effective period is written directly whenever the file path is not used,
					// even after a failed default write. Its error text is appended to any earlier
					// status.
					if (!bUseWriteFile)
					{
						// try the write to Effective Period
						response = syncService.ExecuteSynchronousRequest(
							new BACWritePropertyRequest(
									serviceid, 
									r.DeviceID, 
									BACstac_Object_Type.SCHEDULE, 
									r.ObjectID, 
									BACstac_Property_ID.EFFECTIVE_PERIOD, 
									BACstac_Data_Type.BACNET_APPLICATION_TAG_DATERANGE, 
									version2daterange), 
								10000);

						if (response is BACSuccessResponse)
						{
							r.Status = (r.Status ?? "");
						}
						else
						{
							r.Status =(r.Status + response.ToString());
							r.Completed = (true);
						}
					}

					// On the file path both properties go into one configuration file, so the
					// direct effective-period write is skipped.
					if (bUseWriteFile)
					{
						/* check to see if we already have a smaple client for this service
						 * and recreate/cache one if we don't */
						ServiceClient fileSvrClient = null;
						// The file client is created and connected once per service id. A failed
						// connect marks only this row and skips it.
						if (!fileSvrClients.TryGetValue(serviceid, out fileSvrClient))
						{
							int refId = -1;
							string userName = "Anonymous";
							if (Session != null && Session["RefID"] != null)
							{
								refId = (int)Session["RefID"];
								userName = Dal.getUserName(refId);
							}
							fileSvrClient = 
								new ServiceClient(serviceid, syncService.Address, syncService.Port, userName);
							if(!fileSvrClient.Connect())
							{
								r.Status = ("Failed to establish connection required for write file");
								r.Completed = (true);
								continue;
							}
							fileSvrClients.Add(serviceid, fileSvrClient);
						}

						// WriteProperties sets wroteToFile when it actually uploaded a file. Only
						// then does the device need the file-update request below.
						bool wroteToFile = false;
						// load up any properties maintained in a config file.
						Dictionary<ValueType, TORDAVEXPropertyEntry> configProperties = 
							new Dictionary<ValueType, TORDAVEXPropertyEntry>();
						configProperties.Add(BACstac_Property_ID.SCHEDULE_DEFAULT, 
												new TORDAVEXPropertyEntry(
													default(PropertySupport), // no problem
													PropertyWriteMode.WriteProperty, // Write only. This property will not be read when reading a device config file
													PropertyState.None, 
													writeData, // The property value that will be written to the config file
													datatype)); // The data type of the property for the config file

						configProperties.Add(BACstac_Property_ID.EFFECTIVE_PERIOD, 
												new TORDAVEXPropertyEntry(
													default(PropertySupport), // no problem
													PropertyWriteMode.WriteProperty, // Write only. This property will not be read when reading a device config file
													PropertyState.None, 
													version2daterange, // The property value that will be written to the config file
													BACstac_Data_Type.BACNET_APPLICATION_TAG_DATERANGE)); // The data type of the property for the config file


						// Writes both properties of this schedule object into the device's
						// configuration file, using the segmentation, APDU size and device
						// identity read earlier, with a 60-second timeout.
						if (KMCBACnetFiles.WriteProperties(
								fileSvrClient, 
								r.DeviceID, 
								BACstac_Object_Type.SCHEDULE, 
								r.ObjectID, 
								configProperties, 
								fileSvrSegmentation,
								fileSvrApduSize,
								fileSvrVersion, 
								fileSvrModel, 
								fileSvrFirmware,
								null,
								true,
								60000,
								ref wroteToFile))
						{
							r.Status = ("");
						}
						else
						{
							r.Status = ("Failed to write Schedule Default and Effective Period to " + 
										r.DeviceName + "." + r.ObjectName);
						}

						// The update request asks the device to apply the uploaded file. Any reply
						// other than a file-update response is appended to the row's status.
						if (wroteToFile)
						{
							response = syncService.ExecuteSynchronousRequest(
								new BACRequestFileUpdate(serviceid, r.DeviceID, fileSvrVersion), 
								10000);
							if (response is BACResponseFileUpdate)
							{
								r.Status = (r.Status ?? "");
							}
							else
							{
								r.Status= (r.Status + response.ToString());
							}
						}
					}
					#endregion
				}
				// The synchronous clients are only removed from the dictionary, while the
				// connected file clients are disconnected explicitly.
				svcClients.Clear();
				foreach (KeyValuePair<int, ServiceClient> clnt in fileSvrClients)
					clnt.Value.Disconnect();
				fileSvrClients.Clear();

				// Return message... format as xml
				string sXMLReturn = createStatusXML(masterSchedule);

				return new WebServiceResponse() { Error = false, Message = sXMLReturn };
			}
			catch (Exception ex)
			{
				return FormatResponse(true, "Error: " + ex.Message);
			}
		}

		/// <summary>
		/// Reads the weekly schedule of the first schedule object behind a virtual schedule and
		/// returns BACnetDailySchedule.ToXML of it. When a device cannot send the whole array in
		/// one reply, the array is read element by element through readIndexedProperty.
		/// </summary>
		[WebMethod]
		public WebServiceResponse GetWeeklySchedule(int VirtualScheduleID)
		{
			try
			{
				WebScheduleDataSet.ScheduleObjectDataTable masterSchedule = Dal.getMasterSchedule(VirtualScheduleID);
				if (masterSchedule.Rows.Count <= 0)
				{
					return FormatResponse(true, "This schedule does not reference at least one BACnet schedule object.\n");
				}

				uint deviceId = masterSchedule[0].DeviceID;
				uint objectId = masterSchedule[0].ObjectID;
				int serverId = masterSchedule[0].ServiceID;
				ServiceRow serv;
				Dal.GetServiceById(serverId, out serv);
				if (serv == null)
				{
					return FormatResponse(true, "Invalid ServiceID");
				}

				string userName = "Anonymous";
				if (Session != null && Session["RefID"] != null)
				{
					int refId = (int)Session["RefID"];
					userName = Dal.getUserName(refId);
				}
				SynchronousServiceClient syncService =
					new SynchronousServiceClient(serverId, serv.IPAddress, serv.Port, userName);

				// A read of the whole property, built from fixed numeric object-type and property
				// ids.
				Request weekScheduleRequest = NortaZo.TC.HAL.ProtocolAdapter.CreateReadRequest(serverId, 0, deviceId, 17, objectId, 123, 0);
				if (weekScheduleRequest == null)
					return FormatResponse(true, "Protocol not supported yet");

				// The direct read waits 10 seconds; each request of the element-by-element
				// fallback below gets 60 seconds.
				int responseTimeout = 10000;
				// Starts as an empty array, so a read-property reply of an unexpected type still
				// returns valid, empty XML.
				BACnetDailySchedule[] bacSchedule = new BACnetDailySchedule[0];
				Response response = syncService.ExecuteSynchronousRequest(weekScheduleRequest, responseTimeout);
				// Falls back to indexed reads only when the device aborted a read whose index was
				// uint.MaxValue because it cannot segment or its buffer overflowed. Other aborts
				// go to the generic error branch.
				if ((response is BACDeviceAbortResponse) &&
					(response.ClientRequest is BACReadPropertyRequest) &&
					((response.ClientRequest as BACReadPropertyRequest).m_propertyIndex == uint.MaxValue) &&
					(((BACDeviceAbortResponse)response).AbortReason == BACnetDeviceAbortReason.SEGMENTATION_NOT_SUPPORTED
					 || ((BACDeviceAbortResponse)response).AbortReason == BACnetDeviceAbortReason.BUFFER_OVERFLOW))
				{
					// Get the element count by reading the negative of the requested index (index 0)
					BACReadPropertyRequest readRequest = response.ClientRequest as BACReadPropertyRequest;
					// Index 0 of an array property holds its element count, which
					// readIndexedProperty needs to plan the element reads.
					Response sizeResponse = syncService.ExecuteSynchronousRequest(new BACReadPropertyRequest(
																		serverId,
																		readRequest.DeviceInstance,
																		readRequest.ObjectID.ObjectType,
																		readRequest.ObjectID.ObjectInstance,
																		readRequest.m_propertyID,
																		0),
																		responseTimeout);
					Array values = null;
					BACstac_Data_Type dataType = BACstac_Data_Type.BACNET_APPLICATION_TAG_NULL;
					string errorMessage = string.Empty;

					// The true argument lets readIndexedProperty batch the elements into two
					// ReadPropertyMultiple requests when there are more than two.
					if (sizeResponse is BACReadPropertyResponse &&
					    readIndexedProperty(
							syncService, 
							Context.User.Identity.Name, 
							serverId, 
							true, 
							sizeResponse as BACReadPropertyResponse, 
							60000,
							out values, 
							out dataType, 
							out errorMessage))
					{
						// If the result array has a different element type, the cast gives null
						// here instead of throwing.
						bacSchedule = values as BACnetDailySchedule[];                            
					}
					else
					{
						// When the fallback fails, the message comes from the original abort
						// response, not from errorMessage.
						return FormatResponse(true, ProtocolAdapter.GetErrorMsg(response));
					}
				}
				else if (response is BACReadPropertyResponse)
				{
					BACReadPropertyResponse resp = (BACReadPropertyResponse)response;
					if (resp.DataValue is BACnetDailySchedule[])
					{
						bacSchedule = ((BACnetDailySchedule[])resp.DataValue);
					}
				}
				else
				{
					if (NortaZo.TC.HAL.ProtocolAdapter.IsError(response))
					{
						return FormatResponse(true, ProtocolAdapter.GetErrorMsg(response));
					}
					return FormatResponse(true, response.ToString());
				}


				// The ToXML output is returned unescaped because it is the payload itself.
				return new WebServiceResponse() { Error = false, Message = BACnetDailySchedule.ToXML(bacSchedule) };
			}
			catch (Exception ex)
			{
				return FormatResponse(true, "Unexpected WebService Exception: " + ex.Message);
			}
		}

		/// <summary>
		/// Same flow as GetWeeklySchedule, but for the exception schedule, and it produces
		/// BACnetSpecialEvent.ToXML.
		/// </summary>
		[WebMethod]
		public WebServiceResponse GetExceptionSchedule(int VirtualScheduleID)
		{
			try
			{
				WebScheduleDataSet.ScheduleObjectDataTable masterSchedule = Dal.getMasterSchedule(VirtualScheduleID);
				if (masterSchedule.Rows.Count <= 0)
				{
					return FormatResponse(true, "This schedule does not reference at least one BACnet schedule object.\n");
				}

				uint deviceId = masterSchedule[0].DeviceID;
				uint objectId = masterSchedule[0].ObjectID;
				int serverId = masterSchedule[0].ServiceID;
				ServiceRow serv;
				Dal.GetServiceById(serverId, out serv);
				if (serv == null)
				{
					return FormatResponse(true, "Invalid ServiceID");
				}

				string userName = "Anonymous";
				if (Session != null && Session["RefID"] != null)
				{
					int refId = (int)Session["RefID"];
					userName = Dal.getUserName(refId);
				}
				SynchronousServiceClient syncService =
					new SynchronousServiceClient(serverId, serv.IPAddress, serv.Port, userName);

				// Uses a different numeric property id from the weekly read. Everything else,
				// including the abort fallback, mirrors GetWeeklySchedule.
				Request exceptionScheduleRequest = NortaZo.TC.HAL.ProtocolAdapter.CreateReadRequest(serverId, 0, deviceId, 17, objectId, 38, 0);
				if (exceptionScheduleRequest == null)
					return FormatResponse(true, "Protocol not supported yet");

				int responseTimeout = 10000;
				BACnetSpecialEvent[] bacSchedule = new BACnetSpecialEvent[0];
				Response response = syncService.ExecuteSynchronousRequest(exceptionScheduleRequest, responseTimeout);
				if ((response is BACDeviceAbortResponse) &&
					(response.ClientRequest is BACReadPropertyRequest) &&
					((response.ClientRequest as BACReadPropertyRequest).m_propertyIndex == uint.MaxValue) &&
					(((BACDeviceAbortResponse)response).AbortReason == BACnetDeviceAbortReason.SEGMENTATION_NOT_SUPPORTED
					 || ((BACDeviceAbortResponse)response).AbortReason == BACnetDeviceAbortReason.BUFFER_OVERFLOW))
				{
					// Get the element count by reading the negative of the requested index (index 0)
					BACReadPropertyRequest readRequest = response.ClientRequest as BACReadPropertyRequest;
					Response sizeResponse = syncService.ExecuteSynchronousRequest(new BACReadPropertyRequest(
																						serverId,
																						readRequest.DeviceInstance,
																						readRequest.ObjectID.ObjectType,
																						readRequest.ObjectID.ObjectInstance,
																						readRequest.m_propertyID,
																						0),
																						responseTimeout);
					Array values = null;
					BACstac_Data_Type dataType = BACstac_Data_Type.BACNET_APPLICATION_TAG_NULL;
					string errorMessage = string.Empty;

					if (sizeResponse is BACReadPropertyResponse &&
					    readIndexedProperty(
							syncService,
							Context.User.Identity.Name,
							serverId,
							true,
							sizeResponse as BACReadPropertyResponse,
							60000,
							out values,
							out dataType,
							out errorMessage))
					{
						bacSchedule = values as BACnetSpecialEvent[];
					}
					else
					{
						return FormatResponse(true, ProtocolAdapter.GetErrorMsg(response));
					}
				}
				else if (response is BACReadPropertyResponse)
				{
					BACReadPropertyResponse resp = (BACReadPropertyResponse)response;
					if (resp.DataValue is BACnetSpecialEvent[])
					{
						bacSchedule = ((BACnetSpecialEvent[])resp.DataValue);
					}
				}
				else
				{
					if (NortaZo.TC.HAL.ProtocolAdapter.IsError(response))
					{
						return FormatResponse(true, ProtocolAdapter.GetErrorMsg(response));
					}
					return FormatResponse(true, response.ToString());
				}


				// An empty array gives the XML for a schedule with no special events.
				return new WebServiceResponse() { Error = false, Message = BACnetSpecialEvent.ToXML(bacSchedule) };
			}
			catch (Exception ex)
			{
				return FormatResponse(true, "Unexpected WebService Exception: " + ex.Message);
			}
		}

		/// <summary>
		/// Writes an exception schedule, given as XML that BACnetSpecialEvent.FromXML understands,
		/// to every schedule object behind a virtual schedule. For each row it first decides
		/// whether only a configuration file will do. Otherwise it writes the whole array, then
		/// element by element if the request is too long, and finally a configuration file if that
		/// also fails on a device that supports files. It returns the per-row &lt;Status&gt; XML.
		/// </summary>
		[WebMethod(EnableSession = true)]
		public WebServiceResponse SetExceptionSchedule(int VirtualScheduleID, string XMLExceptionSchedule)
		{
			try
			{
				// Read once up front and reused for every client created in the loop.
				string userName = "Anonymous";
				if (Session != null && Session["RefID"] != null)
				{
					int refId = (int)Session["RefID"];
					userName = Dal.getUserName(refId);
				}

				WebScheduleDataSet.ScheduleObjectDataTable masterSchedule = Dal.getMasterSchedule(VirtualScheduleID);
				if (masterSchedule.Rows.Count <= 0)
				{
					return FormatResponse(true, "This schedule does not reference at least one BACnet schedule object.\n");
				}				
				
				// Parsing happens once before the loop, so malformed XML ends the whole call
				// through the catch before any device is written.
				BACnetSpecialEvent[] bacSchedule = BACnetSpecialEvent.FromXML(XMLExceptionSchedule);
				/* Create a synchronous client collections. Some schedule objects
				 * may live on different services. Try to optimize on service use
				 * by caching the SynchrnousServiceClient instance so that the 
				 * connection can be used by other schedule objects
				 * */
				Dictionary<int, SynchronousServiceClient> svcClients = new Dictionary<int, SynchronousServiceClient>();
				Dictionary<int, ServiceClient> fileSvrClients = new Dictionary<int, ServiceClient>();
				Response response;

				// Each row records its outcome in Status and Completed; createStatusXML reports
				// Completed true as Error='True'.
				foreach (WebScheduleDataSet.ScheduleObjectRow r in masterSchedule.Rows)
				{
					#region Get Service ID
					int serviceid = r.ServiceID;

					string sErrMsg = String.Empty;
					if (serviceid == 0 && !Dal.GetDefaultServiceID(ref serviceid, ref sErrMsg))
					{
						r.Status = ("Failed to establish service connection: " + sErrMsg);
						r.Completed = (true);
						continue;
					}

					#endregion

					#region Find/Create SyncService
					SynchronousServiceClient syncService = null;
					// Clients are cached per resolved service id, so several schedule objects on
					// one service share a connection.
					if (!svcClients.TryGetValue(serviceid, out syncService))
					{
						ServiceRow svr = null;
						if (!Dal.GetServiceById(serviceid, out svr))
						{
							r.Status = (
									"Failed to establish service connection: The service with ID " +
									serviceid.ToString() + " was not found in the database"
									);
							r.Completed = (true);
							continue;
						}
						syncService = new SynchronousServiceClient(serviceid, svr.IPAddress, svr.Port, userName);
						svcClients.Add(serviceid, syncService);
					}
					#endregion

					#region Write Schedule or File
					bool bUseWriteFile = false;
					// Defaults used when the device identity read fails;
					// SupportsConfigurationFiles further down is then asked about these defaults.
					uint fileSvrVersion = 28;
					uint fileSvrApduSize = 480;
					string fileSvrModel = "", fileSvrFirmware = "";
					BACstac_Segmentation fileSvrSegmentation = BACstac_Segmentation.NONE;

					// The device identity is read for every row before any write. From that
					// identity and the schedule content, the knowledge base decides whether only a
					// configuration file can hold this schedule.
					if(GetRequiredWriteFileParams(syncService, serviceid, r.DeviceID, Context.User.Identity.Name, out fileSvrVersion, out fileSvrApduSize, out fileSvrModel, out fileSvrFirmware, out fileSvrSegmentation)
						&& BACnetDeviceKnowledgeBase.ExceptionScheduleRequiresWriteFile(fileSvrVersion, fileSvrModel, fileSvrFirmware, bacSchedule))
					{
						bUseWriteFile = true;
					}

					// create the write property request
					if (!bUseWriteFile)
					{
						// Sends the whole special-event array in one WriteProperty.
						response = syncService.ExecuteSynchronousRequest(
							new BACWritePropertyRequest(
									serviceid,
									r.DeviceID,
									BACstac_Object_Type.SCHEDULE,
									r.ObjectID,
									BACstac_Property_ID.EXCEPTION_SCHEDULE,
									BACstac_Data_Type.BACNET_APPLICATION_TAG_SPECIAL_EVENT,
									bacSchedule),
								10000);

						if (response is BACSuccessResponse)
						{
							r.Status = (string.Empty);
							r.Completed = (false);
						}
						else
						{
							// When the request is too long for one write, the array is rewritten
							// through indexed writes: index 0 first gets the array length, then
							// each event goes to indices 1 to n. Three events, for example, take
							// four requests: [0]=3, then [1], [2] and [3].
							if (response is BACErrorRequestTooLong)
							{
								List<BACWritePropertyRequest> expressSchedule = new List<BACWritePropertyRequest>();

								// Set the element count to zero for incremental programming
								expressSchedule.Add(
										new BACWritePropertyRequest(
												r.ServiceID,
												r.DeviceID,
												BACstac_Object_Type.SCHEDULE,
												r.ObjectID,
												BACstac_Property_ID.EXCEPTION_SCHEDULE,
												0,
												BACstac_Data_Type.BACNET_APPLICATION_TAG_UNSIGNED_INT,
												bacSchedule.Length,
												(byte)8));

								// BACnet array indices start at 1, which is why the element writes
								// begin here and not at 0.
								uint index = 1;
								foreach(BACnetSpecialEvent evt in bacSchedule)
								{
									expressSchedule.Add(new BACWritePropertyRequest(
															r.ServiceID,
															r.DeviceID,
															BACstac_Object_Type.SCHEDULE,
															r.ObjectID,
															BACstac_Property_ID.EXCEPTION_SCHEDULE,
															index,
															BACstac_Data_Type.BACNET_APPLICATION_TAG_SPECIAL_EVENT,
															evt));
									index++;
								}
									
								// Execute these requests in order until failure or success
								foreach(BACWritePropertyRequest expRqst in expressSchedule)
								{
									// Each indexed write gets 60 seconds, and the sequence stops
									// at the first reply that is not a write-property response.
									response = syncService.ExecuteSynchronousRequest(expRqst, 60000);

									if(!(response is BACWritePropertyResponse))
									{
										// After a failed indexed write, the file path is taken
										// only when the identity read at the top of the row says
										// files are supported. Otherwise the failure text ends the
										// row.
										if (BACnetDeviceKnowledgeBase.SupportsConfigurationFiles(
											fileSvrVersion,
											fileSvrModel,
											fileSvrFirmware))
										{
											bUseWriteFile = true;
											break;
										}
										else
										{
											r.Status = (response.ToString());
											r.Completed = (true);
											break;
										}
									}
									// Reached after every successful element, so a row that
									// completes the loop ends with an empty status and Completed
									// false.
									r.Status = string.Empty;
									r.Completed = (false);
								}
							}
							else if (response is BACErrorWriteAccessDenied)
							{
								// Access denied on the whole-array write also switches to the
								// configuration file when the device supports it.
								if (BACnetDeviceKnowledgeBase.SupportsConfigurationFiles(
									fileSvrVersion,
									fileSvrModel,
									fileSvrFirmware))
								{
									bUseWriteFile = true;
								}
								else
								{
									r.Status = (response.ToString());
									r.Completed = (true);
								}
							}
							else
							{
								r.Status = (response.ToString());
								r.Completed = (true);
							}
						}
					}

					// Also reached straight from the up-front decision, in which case no direct
					// write was tried.
					if (bUseWriteFile)
					{
						/* check to see if we already have a smaple client for this service
						 * and recreate/cache one if we don't */
						ServiceClient fileSvrClient = null;
						if (!fileSvrClients.TryGetValue(serviceid, out fileSvrClient))
						{
							fileSvrClient =
								new ServiceClient(serviceid, syncService.Address, syncService.Port, userName);
							if (!fileSvrClient.Connect())
							{
								r.Status = ("Failed to establish connection required for write file");
								r.Completed = (true);
								continue;
							}
							fileSvrClients.Add(serviceid, fileSvrClient);
						}

						bool wroteToFile = false;
						// load up any properties maintained in a config file.
						Dictionary<ValueType, TORDAVEXPropertyEntry> configProperties =
							new Dictionary<ValueType, TORDAVEXPropertyEntry>();
						// The whole special-event array goes into the file as a single write-only
						// property entry.
						configProperties.Add(BACstac_Property_ID.EXCEPTION_SCHEDULE,
												new TORDAVEXPropertyEntry(
													default(PropertySupport), // no problem
													PropertyWriteMode.WriteProperty, // Write only. This property will not be read when reading a device config file
													PropertyState.None,
													bacSchedule, // The property value that will be written to the config file
													BACstac_Data_Type.BACNET_APPLICATION_TAG_SPECIAL_EVENT)); // The data type of the property for the config file
						

						// Same configuration-file write as in SetScheduleInfo, with only the
						// exception schedule in it.
						if (KMCBACnetFiles.WriteProperties(
								fileSvrClient,
								r.DeviceID,
								BACstac_Object_Type.SCHEDULE,
								r.ObjectID,
								configProperties,
								fileSvrSegmentation,
								fileSvrApduSize,
								fileSvrVersion,
								fileSvrModel,
								fileSvrFirmware,
								null,
								true,
								60000,
								ref wroteToFile))
						{
							r.Status = ("");
							r.Completed = (false);
						}
						else
						{
							r.Status = ("Failed to write Exception Schedule to " +
										r.DeviceName + "." + r.ObjectName);
							r.Completed = (true);
						}

						// The device only needs to be told to apply the file when a file was
						// actually uploaded. The outcome of that request replaces the status set
						// just above.
						if (wroteToFile)
						{
							response = syncService.ExecuteSynchronousRequest(
								new BACRequestFileUpdate(serviceid, r.DeviceID, fileSvrVersion),
								10000);

							if (response is BACResponseFileUpdate)
							{
								r.Status = "";
								r.Completed = (false);
							}
							else
							{
								r.Status = (response.ToString());
								r.Completed = (true);
							}
						}
					}
					#endregion
				}
				// Only the file clients hold open connections that need Disconnect.
				svcClients.Clear();
				foreach (KeyValuePair<int, ServiceClient> clnt in fileSvrClients)
					clnt.Value.Disconnect();
				fileSvrClients.Clear();

				// Return message... format as xml
				string sXMLReturn = createStatusXML(masterSchedule);

				return new WebServiceResponse() { Error = false, Message = sXMLReturn };
			}
			catch (Exception ex)
			{
				return FormatResponse(true, "Unexpected WebService Exception: " + ex.Message);
			}
		}

		/// <summary>
		/// Writes a weekly schedule, given as XML that BACnetDailySchedule.FromXML understands, to
		/// every schedule object behind a virtual schedule. It tries a whole-array write, then
		/// element-by-element writes if the device reports the request as too long, and only after
		/// a failure checks the device identity for configuration-file support. It returns the
		/// per-row &lt;Status&gt; XML.
		/// </summary>
		[WebMethod(EnableSession = true)]
		public WebServiceResponse SetWeeklySchedule(int VirtualScheduleID, string XMLWeeklySchedule)
		{
			try
			{
				int refId = -1;
				string userName = "Anonymous";
				if (Session != null && Session["RefID"] != null)
				{
					refId = (int)Session["RefID"];
					userName = Dal.getUserName(refId);
				}

				WebScheduleDataSet.ScheduleObjectDataTable masterSchedule = Dal.getMasterSchedule(VirtualScheduleID);
				if (masterSchedule.Rows.Count <= 0)
				{
					return FormatResponse(true, "This schedule does not reference at least one BACnet schedule object.\n");
				}

				// Parsed once before the loop, so invalid XML ends the call before any write.
				BACnetDailySchedule[] bacSchedule = BACnetDailySchedule.FromXML(XMLWeeklySchedule);
				/* Create a synchronous client collections. Some schedule objects
				 * may live on different services. Try to optimize on service use
				 * by caching the SynchrnousServiceClient instance so that the 
				 * connection can be reused by other schedule objects
				 * */
				Dictionary<int, SynchronousServiceClient> svcClients = new Dictionary<int, SynchronousServiceClient>();
				Dictionary<int, ServiceClient> fileSvrClients = new Dictionary<int, ServiceClient>();

				foreach (WebScheduleDataSet.ScheduleObjectRow r in masterSchedule.Rows)
				{
					#region Get Service ID, create Sync Service
					int serviceid = r.ServiceID;
					string sErrMsg = string.Empty;

					if (serviceid == 0 && !Dal.GetDefaultServiceID(ref serviceid, ref sErrMsg))
					{
						r.Status = ("Failed to establish service connection: " + sErrMsg);
						r.Completed = (true);
						continue;
					}

					SynchronousServiceClient syncService = null;
					if (!svcClients.TryGetValue(serviceid, out syncService))
					{
						ServiceRow svr = null;
						if (!Dal.GetServiceById(serviceid, out svr))
						{
							r.Status = (
									"Failed to establish service connection: The service with ID " +
									serviceid.ToString() + " was not found in the database");
							r.Completed = (true);
							continue;
						}
						syncService = new SynchronousServiceClient(serviceid, svr.IPAddress, svr.Port, userName);
						if (syncService == null)
						{
							r.Status = ("Failed to establish service connection");
							r.Completed = (true);
							continue;
						}
						svcClients.Add(serviceid, syncService);
					}
					#endregion

					// create the write property request
					Response response = syncService.ExecuteSynchronousRequest(
						new BACWritePropertyRequest(
							serviceid,
							r.DeviceID,
							BACstac_Object_Type.SCHEDULE,
							r.ObjectID,
							BACstac_Property_ID.WEEKLY_SCHEDULE,
							BACstac_Data_Type.BACNET_APPLICATION_TAG_DAILY_SCHEDULE,
							bacSchedule),
						10000);

					// Unlike SetExceptionSchedule, this method only chooses the file path after a
					// direct write has failed.
					bool bUseWriteFile = false;
					if (response is BACSuccessResponse)
					{
						r.Status = (string.Empty);
						r.Completed = false;
					}
					else
					{
						// Indexed fallback: index 0 gets the number of daily schedules, then each
						// day goes to indices 1 to n, stopping at the first failure.
						if (response is BACErrorRequestTooLong)
						{
							List<BACWritePropertyRequest> expressSchedule = new List<BACWritePropertyRequest>();

							// Set the element count to zero for incremental programming
							expressSchedule.Add(
									new BACWritePropertyRequest(
											r.ServiceID,
											r.DeviceID,
											BACstac_Object_Type.SCHEDULE,
											r.ObjectID,
											BACstac_Property_ID.WEEKLY_SCHEDULE,
											0,
											BACstac_Data_Type.BACNET_APPLICATION_TAG_UNSIGNED_INT,
											bacSchedule.Length,
											(byte)8));

							uint index = 1;
							foreach (BACnetDailySchedule sched in bacSchedule)
							{
								expressSchedule.Add(new BACWritePropertyRequest(
														r.ServiceID,
														r.DeviceID,
														BACstac_Object_Type.SCHEDULE,
														r.ObjectID,
														BACstac_Property_ID.WEEKLY_SCHEDULE,
														index,
														BACstac_Data_Type.BACNET_APPLICATION_TAG_DAILY_SCHEDULE,
														sched));
								index++;
							}

							// Execute these requests in order until failure or success
							foreach (BACWritePropertyRequest expRqst in expressSchedule)
							{
								response = syncService.ExecuteSynchronousRequest(expRqst, 60000);

								// Any failed element switches to the file path without checking
								// support yet; support is checked after the loop.
								if (!(response is BACWritePropertyResponse))
								{
									bUseWriteFile = true;
									break;
								}
								r.Status = string.Empty;
								r.Completed = false;
							}
						}
						else if (response is BACErrorWriteAccessDenied)
						{
							// Access denied takes the same route, while any other error ends the
							// row at once.
							bUseWriteFile = true;
						}
						else
						{
							r.Status = (response.ToString());
							r.Completed = (true);
						}
					}

					// Defaults for the device identity, replaced only when
					// GetRequiredWriteFileParams succeeds below.
					uint fileSvrVersion = 28;
					uint fileSvrApduSize = 480;
					string fileSvrModel = "", fileSvrFirmware = "";
					BACstac_Segmentation fileSvrSegmentation = BACstac_Segmentation.NONE;
					
					if (bUseWriteFile)
					{
						// The identity read and the support check happen together. If either
						// fails, the row's error is the reply from the last direct write.
						if(GetRequiredWriteFileParams(
								syncService, 
								serviceid, 
								r.DeviceID, 
								Context.User.Identity.Name, 
								out fileSvrVersion,
								out fileSvrApduSize, 
								out fileSvrModel, 
								out fileSvrFirmware, 
								out fileSvrSegmentation) 
							&& BACnetDeviceKnowledgeBase.SupportsConfigurationFiles(fileSvrVersion, fileSvrModel, fileSvrFirmware))
						{
							/* check to see if we already have a smaple client for this service
							 * and recreate/cache one if we don't */
							ServiceClient fileSvrClient = null;
							if (!fileSvrClients.TryGetValue(serviceid, out fileSvrClient))
							{
								fileSvrClient =
									new ServiceClient(serviceid, syncService.Address, syncService.Port, userName);
								if (!fileSvrClient.Connect())
								{
									r.Status = ("Failed to establish connection required for write file");
									r.Completed = (true);
									continue;
								}
								fileSvrClients.Add(serviceid, fileSvrClient);
							}

							bool wroteToFile = false;
							// load up any properties maintained in a config file.
							Dictionary<ValueType, TORDAVEXPropertyEntry> configProperties =
								new Dictionary<ValueType, TORDAVEXPropertyEntry>();
							configProperties.Add(BACstac_Property_ID.WEEKLY_SCHEDULE,
													new TORDAVEXPropertyEntry(
														default(PropertySupport), // no problem
														PropertyWriteMode.WriteProperty, // Write only. This property will not be read when reading a device config file
														PropertyState.None,
														bacSchedule, // The property value that will be written to the config file
														BACstac_Data_Type.BACNET_APPLICATION_TAG_DAILY_SCHEDULE)); // The data type of the property for the config file


							if (KMCBACnetFiles.WriteProperties(
									fileSvrClient,
									r.DeviceID,
									BACstac_Object_Type.SCHEDULE,
									r.ObjectID,
									configProperties,
									fileSvrSegmentation,
									fileSvrApduSize,
									fileSvrVersion,
									fileSvrModel,
									fileSvrFirmware,
									null,
									true,
									60000,
									ref wroteToFile))
							{
								r.Status = ("");
								r.Completed = (false);
							}
							else
							{
								r.Status = ("Failed to write Weekly Schedule to " +
											r.DeviceName + "." + r.ObjectName);
								r.Completed = (true);
							}

							if (wroteToFile)
							{
								response = syncService.ExecuteSynchronousRequest(
									new BACRequestFileUpdate(serviceid, r.DeviceID, fileSvrVersion),
									10000);
								if (response is BACResponseFileUpdate)
								{
									r.Status = "";
									r.Completed = (false);
								}
								else
								{
									r.Status = (response.ToString());
									r.Completed = (true);
								}
							}
						}
						else
						{
							// At this point response holds the reply from the last direct or
							// indexed write attempt.
							r.Status = (response.ToString());
							r.Completed = (true);
						}
					}
				}
				svcClients.Clear();
				foreach (KeyValuePair<int, ServiceClient> clnt in fileSvrClients)
					clnt.Value.Disconnect();
				fileSvrClients.Clear();

				// Return message... format as xml
				string sXMLReturn = createStatusXML(masterSchedule);

				// Per-row results, with one <DeviceObject> per schedule object.
				return new WebServiceResponse() { Error = false, Message = sXMLReturn };
			}
			catch (Exception ex)
			{
				return FormatResponse(true, "Unexpected WebService Exception: " + ex.Message);
			}
		}

		/// <summary>
		/// Reads one property of a BACnet object directly from its device. The object comes from
		/// requestParams, the property id is fixed, and maxStaleness is passed on to the read
		/// request.
		/// </summary>
		[WebMethod]
		public WebServiceResponse ReadOutOfService(TORDAVEXServiceType Protocol, int ServiceID, string versionString, string requestParams, uint maxStaleness)
		{
			try
			{
				// The cast expects BACnet request parameters. A parameter object of another
				// protocol makes it throw, and the catch turns that into an error response.
				TORDAVEXBacnetParameters ks = (TORDAVEXBacnetParameters)ProtocolAdapter.CreateTORDAVEXBindParameters(Protocol, ServiceID, requestParams);

				uint deviceId = ks.DeviceInstance;
				uint objectType = (uint)ks.ObjectType;
				uint objectId = ks.ObjectInstance;

				string strTemp = string.Empty;
				// A service id of 0 selects the default service.
				if (ServiceID == 0 && !Dal.GetDefaultServiceID(ref ServiceID, ref strTemp))
				{
					return FormatResponse(true, strTemp);
				}

				ServiceRow serv;
				Dal.GetServiceById(ServiceID, out serv);
				if (serv == null)
				{
					return FormatResponse(true, "Invalid ServiceID");
				}

				string userName = "Anonymous";
				if (Session != null && Session["RefID"] != null)
				{
					int refId = (int)Session["RefID"];
					userName = Dal.getUserName(refId);
				}
				SynchronousServiceClient syncService =
					 new SynchronousServiceClient(ServiceID, serv.IPAddress, serv.Port, userName);

				// Built from the numeric object type and instance. A null result means the
				// protocol has no read support here.
				Request request = NortaZo.TC.HAL.ProtocolAdapter.CreateReadRequest(ServiceID, Protocol, deviceId, objectType, objectId, 81, (int)maxStaleness);
				if (request == null)
					return FormatResponse(true, "Protocol not supported yet");

				Response response = syncService.ExecuteSynchronousRequest(request, 10000);
				// Parse the response
				if (NortaZo.TC.HAL.ProtocolAdapter.IsError(response))
				{
					return FormatResponse(true, NortaZo.TC.HAL.ProtocolAdapter.GetErrorMsg(response));
				}

				object message = null;
				if (!NortaZo.TC.HAL.ProtocolAdapter.ParseResponse(response, ref message))
					return FormatResponse(true, "Unrecognized PDS response: " + response.ToString());

				// On success the parsed value's text is returned, XML-escaped.
				return FormatResponse(false, message.ToString());
			}
			catch (Exception ex)
			{
				return FormatResponse(true, "Unexpected WebService Exception: " + ex.Message);
			}
		}

		/// <summary>
		/// Sets a BACnet object's OUT_OF_SERVICE flag. It first tries an ordinary WriteValue. If
		/// that fails and the caller has write rank, it retries through a configuration-file write
		/// on devices that support it, followed by a file-update request. The success messages say
		/// which route was used.
		/// </summary>
		[WebMethod(EnableSession = true)]
		public WebServiceResponse WriteOutOfServiceValue(TORDAVEXServiceType protocol, int serviceID, string versionString, string requestParams, bool value)
		{
			try
			{
				// The request parameters are parsed so the property can be replaced with
				// OUT_OF_SERVICE while the device, the object and any other fields are kept.
				TORDAVEXBacnetParameters ks = (TORDAVEXBacnetParameters)ProtocolAdapter.CreateTORDAVEXBindParameters(protocol, serviceID, requestParams);
				ks.PropertyId = BACstac_Property_ID.OUT_OF_SERVICE;

				// ParameterString is the parameter set serialised again with the new property.
				// WriteValue does its own session, rank and service checks and updates the read
				// cache.
				WebServiceResponse response = WriteValue(protocol, serviceID, versionString, ks.ParameterString,
					value.ToString(), BACstac_Data_Type.BOOLEAN.ToString());

				// A successful direct write returns early, with its message replaced by
				// "WriteRequest used".
				if (!response.Error)
				{
					response.Message = "WriteRequest used";
					return response;
				}

				int refId = -1;
				string userName = "Anonymous";
				if (Session != null && Session["RefID"] != null)
				{
					refId = (int)Session["RefID"];
					userName = Dal.getUserName(refId);
				}

				// Callers below rank 1 get the original failure from WriteValue, which already
				// holds the access-denied text.
				if (Dal.getLoginRank(refId) < 1)
				{
					return response;
				}

				/*
				 * USE KMCBACnetFiles.WriteProperties if the device supports write files
				 * -----------------------------------
				*/
				DeviceRow devRow;
				// The device identity (vendor, model, firmware, APDU size) comes from the database
				// here, not from the device, and is looked up with serviceID as it was passed in.
				Dal.GetDeviceInfo(serviceID, ks.DeviceInstance, out devRow);
				if (devRow == null)
				{
					return FormatResponse(true, "Unknown Device");
				}
				// Devices without configuration-file support also get the original direct-write
				// failure.
				if (!BACnetDeviceKnowledgeBase.SupportsConfigurationFiles(devRow.VendorID, devRow.Model, devRow.Firmware))
				{
					// return the orginal write response
					return response;
				}

				// Create a client service
				string strTemp = string.Empty;
				if (serviceID == 0 && !Dal.GetDefaultServiceID(ref serviceID, ref strTemp))
				{
					return FormatResponse(true, strTemp);
				}

				ServiceRow serv;
				Dal.GetServiceById(serviceID, out serv);
				if (serv == null)
				{
					return FormatResponse(true, "Invalid ServiceID");
				}

				// As in the schedule methods, WriteProperties is given a connected ServiceClient
				// rather than the synchronous client.
				ServiceClient commClient	=
					new ServiceClient(serviceID, serv.IPAddress, serv.Port, userName);

				if (!commClient.Connect())
				{
					return FormatResponse(true, "Failed to connect to PDS");
				}

				// Write the out of service property
				TORDAVEXPropertyEntry rPropEntry =
					new TORDAVEXPropertyEntry(default(PropertySupport),
										PropertyWriteMode.WriteProperty, 
										PropertyState.None, value, BACstac_Data_Type.BOOLEAN);

				// One write-only entry: OUT_OF_SERVICE with the boolean value.
				Dictionary<ValueType, TORDAVEXPropertyEntry> properties = new Dictionary<ValueType, TORDAVEXPropertyEntry>();
				properties.Add(BACstac_Property_ID.OUT_OF_SERVICE, rPropEntry);
				bool bWriteFileUploaded = false;

				// Segmentation is fixed to NONE, and the APDU size and identity come from the
				// device row. The call may run for up to 60 seconds.
				if (!KMCBACnetFiles.WriteProperties(commClient, ks.DeviceInstance, ks.ObjectType, ks.ObjectInstance, properties,
						BACstac_Segmentation.NONE, devRow.APDUSize, devRow.VendorID, devRow.Model,
						devRow.Firmware, null, true, 60000, ref bWriteFileUploaded))
				{
					return FormatResponse(true, "KMCBACnetFiles.WriteProperties() failed");
				}

				// If the file was written we need to update it
				if (bWriteFileUploaded)
				{
				    // Sends the file-update request for the uploaded file and waits up to 60
				    // seconds. The parsed message of its reply becomes the result.
				    Request request = new BACRequestFileUpdate(
						    serviceID, 
						    ks.DeviceInstance, 
						    devRow.VendorID);

				    Response updateResponse = commClient.ExecuteSynchronousRequest(request, 60000);
				    if (NortaZo.TC.HAL.ProtocolAdapter.IsError(updateResponse))
				    {
					    return FormatResponse(true, NortaZo.TC.HAL.ProtocolAdapter.GetErrorMsg(updateResponse));
				    }

				    object message = null;
				    if (!NortaZo.TC.HAL.ProtocolAdapter.ParseResponse(updateResponse, ref message))
					    return FormatResponse(true, updateResponse.ToString());

				    return FormatResponse(false, message.ToString());
				}
				// Reached when WriteProperties succeeded without uploading a file, and this is
				// still reported as success.
				return FormatResponse(false, "Write " + value.ToString() + " to Out of Service succeeded.");
			}
			catch (Exception ex)
			{
				return FormatResponse(true, "Unexpected WebService Exception: " + ex.Message);
			}
		}

        /// <summary>
        /// Gets the number of active alarms for the user
        /// </summary>
        /// <param name="userId">userId of the logged in user</param>
		[WebMethod]
		public int AnyAlarmsByUser(int userId)
		{
			// Any database failure is reported as 0, which cannot be told apart from having no
			// active alarms.
			try
			{
				return Dal.GetActiveAlarmCount(userId);
			}
			catch (Exception)
			{
				return 0;
			}
		}

		#region Timeout specific
		/// <summary>
		///  Gets the Session timeout from the configuration file.
		///  Older version of the system will return an error.
		/// </summary>
		[WebMethod(EnableSession = true)]
		public bool GetSessionTimeout(out int sessionTimeout, out string errorMessage)
		{
			// Reads the sessionState timeout from the application's web.config and returns it in
			// seconds, so 20 minutes gives 1200. It returns false with the exception text when the
			// configuration cannot be read.
			try
			{
				System.Configuration.Configuration config = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration("~");
				System.Web.Configuration.SystemWebSectionGroup swsg = (System.Web.Configuration.SystemWebSectionGroup)config.GetSectionGroup(@"system.web");
				sessionTimeout = (int)swsg.SessionState.Timeout.TotalSeconds;
				errorMessage = string.Empty;
				return true;
			}
			catch(Exception ex)
			{
				// The fallback uses the live session's timeout, which is in minutes, converted to
				// seconds the same way.
				sessionTimeout = Session.Timeout * 60; 
				errorMessage = ex.Message;
				return false;
			}
		}

		/// <summary>
		/// Adjusts the system wide session timeout.
		/// Change is permanent, not temporary.
		/// Older versions of the system will return an error.
		/// </summary>
		[WebMethod]
		public bool SetSessionTimeout(int sessionTimeout, out string errorMessage)
		{
			// Changes the sessionState timeout in the application's web.config; sessionTimeout is
			// given in seconds. Only authenticated users with login rank 1 or more may change it.
			try
			{
				// Here the rank comes from the user name in the forms ticket, not from the session
				// RefID used elsewhere.
				if (!Context.User.Identity.IsAuthenticated || Dal.getLoginRank(Dal.getUserID(Context.User.Identity.Name)) < 1)
				{
					errorMessage = "Access denied.  Insufficient privileges.";
					return false;
				}
				System.Configuration.Configuration config = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration("~");
				System.Web.Configuration.SystemWebSectionGroup swsg = (System.Web.Configuration.SystemWebSectionGroup)config.GetSectionGroup(@"system.web");
			    swsg.SessionState.Timeout = TimeSpan.FromSeconds(sessionTimeout);
			    // Saving web.config normally makes ASP.NET restart the application. That also
			    // empties all static state, such as the read cache, the upload table and the
			    // gateway status.
			    config.Save();
				errorMessage = string.Empty;
				return true;
			}
			catch (Exception ex)
			{
				errorMessage = ex.Message;
				return false;
			}
		}
		#endregion

		#region Read
		#region Data Structures
		/// <summary>
		/// Selects which direct read ReadNow runs for a cache entry: Data uses ReadValueAsync,
		/// DataAndType uses ReadValueAndTypeAsync, and PriorityArray uses ReadPrioritiesValueAsync.
		/// </summary>
		protected enum WebReadStyle
		{
			Data = 0,
			DataAndType = 1,
			PriorityArray = 2,
		}

		/// <summary>
		/// State of one cache entry: the last response kept for clients, plus timestamps and a flag
		/// that stops the timer from starting a second read of the same entry.
		/// </summary>
		protected class ReadInformation
		{
			private WebServiceResponseEx m_response;
			private WebServicePriorities m_prioityResponse;

			/// <summary>
			/// The two constructors fix which kind of response the entry starts with. QueueRequest
			/// creates entries with a null response and a lastUpdate far in the past.
			/// </summary>
			public ReadInformation(WebServiceResponseEx resp, System.DateTime update, System.DateTime read, WebReadStyle style)
			{
				m_response = resp;
				m_prioityResponse = null;
				lastUpdate = update;
				lastRead = read;
				inprocess = false;
				readStyle = style;
				RetryCount = 0;
			}
			public ReadInformation(WebServicePriorities resp, System.DateTime update, System.DateTime read, WebReadStyle style)
			{
				m_response = null;
				m_prioityResponse = resp;
				lastUpdate = update;
				lastRead = read;
				inprocess = false;
				readStyle = style;
				RetryCount = 0;
			}
			/// <summary>
			/// The getter checks the WebServiceResponseEx slot first, then the WebServicePriorities
			/// slot, and returns null before the first read has been stored.
			/// </summary>
			public WebServiceResponse response
			{
				get
				{
					if (m_response != null)
						return m_response;
					else if (m_prioityResponse != null)
						return m_prioityResponse;
					return null;
				}
				set
				{
					// Setting a subtype replaces the stored response and clears the other kind.
					if (value is WebServiceResponseEx)
					{
						m_response = (WebServiceResponseEx)value;
						m_prioityResponse = null;
					}
					else if (value is WebServicePriorities)
					{
						m_prioityResponse = (WebServicePriorities)value;
						m_response = null;
					}
					else
					{
						// A plain WebServiceResponse, as returned by the error paths of the direct
						// reads, is copied field by field into the WebServiceResponseEx slot.
						// Because the getter checks that slot first, readers see the copied error
						// even if a WebServicePriorities object is still stored.
						if (m_response == null)
							m_response = new WebServiceResponseEx();
						m_response.Error = value.Error;
						m_response.Message = value.Message;
					}
				}
			}
			/// <summary>
			/// Time at which ReadNow last finished, whether the read succeeded or failed.
			/// QueueRequest compares it with maxStaleness, and the timer uses it to schedule
			/// refreshes.
			/// </summary>
			public System.DateTime lastUpdate;
			/// <summary>
			/// Time at which a client last asked for this entry. ReadValuesCallback drops entries
			/// that nobody has asked for in long enough.
			/// </summary>
			public System.DateTime lastRead;
			/// <summary>
			/// True from the moment the timer queues a read until ReadNow finishes.
			/// </summary>
			public bool inprocess;
			public WebReadStyle readStyle;
			/// <summary>
			/// Number of failed reads in a row since the last success.
			/// </summary>
			public int RetryCount;
		}

		/// <summary>
		/// Dictionary from request description to cache entry. It is shared statically and guarded
		/// by locking the instance itself.
		/// </summary>
		protected class webCache : System.Collections.Generic.Dictionary<WebServiceRequestEx, ReadInformation>
		{
			public webCache()
			{
			}

			/// <summary>
			/// Matches with WebServiceRequestEx.Equals over all keys instead of the dictionary's
			/// hash lookup, so it costs one comparison per cached entry.
			/// </summary>
			public bool ContainsKey(WebServiceRequestEx req)
			{
				bool bResult = false;
				foreach (WebServiceRequestEx entry in this.Keys)
				{
					if (req.Equals(entry))
					{
						bResult = true;
						break;
					}
				}
				return bResult;
			}

			/// <summary>
			/// Overwrites the message of every cached read the write affects and marks each one
			/// fresh. It returns whether at least one key matched, even when that key's response
			/// was still null.
			/// </summary>
			public bool ReplaceChachedValue(WebServiceRequestEx req, string DataValue)
			{
				bool bResult = false;
				foreach (WebServiceRequestEx entry in this.Keys)
				{
					// A key matches when service type, id and version are equal and its parameters
					// either equal the write's parameters or are a leading part of them ending at
					// a comma. For example, a cached read of "a,b" matches a write with "a,b,8"
					// but not one with "a,bc".
					if (req.ServiceType == entry.ServiceType &&
						req.ServiceID == entry.ServiceID &&
						req.VersionString == entry.VersionString &&
						(req.RequestParams == entry.RequestParams || req.RequestParams.StartsWith(entry.RequestParams + ",")))
					{
						// update a static value
						if (this[entry].response != null)
						{
							// Only fields of the stored ReadInformation objects change, not the
							// dictionary itself, so enumerating Keys stays valid.
							this[entry].response.Message = DataValue;
							this[entry].lastUpdate = DateTime.Now;
						}
						bResult = true;
					}
				}
				return bResult;
			}
		}

		/// <summary>
		/// Static cache shared by all requests and by the timer callback. Every access in this
		/// class locks on it.
		/// </summary>
		protected static webCache readBuffer = new webCache();
		/// <summary>
		/// The single application-wide timer that drives ReadValuesCallback.
		/// </summary>
		protected static System.Threading.Timer m_readCheckTimer = null;
		protected static System.Threading.TimerCallback m_ReadCheckDelegate = null;

		/// <summary>
		/// Set by StartReadChecks, so QueueRequest only calls it while the flag is still false.
		/// </summary>
		protected static bool bTimerRunning = false;
		/// <summary>
		/// Number of failures in a row that ReadNow hides by keeping the last good value.
		/// </summary>
		protected static int m_RetryCount = 3;

		protected delegate WebServiceResponse ReadValueAsyncStub(TORDAVEXServiceType serviceType, int serviceID, string versionString, string requestParams, uint maxStaleness, string format);
		/// <summary>
		/// Lets ReadValuesCallback run ReadNow on a thread-pool thread through BeginInvoke.
		/// </summary>
		protected delegate void ReadNowAsyncStub(WebServiceRequestEx key);
		#endregion

		#region File Upload Data Structures
		/// <summary>
		/// Chunked image uploads in progress, keyed by caller address followed by the full target
		/// path. It is also the lock object for every change to the table.
		/// </summary>
		static Dictionary<string, SegmentedFileEntry> _segmentedFiles = new Dictionary<string, SegmentedFileEntry>();
		/// <summary>
		/// Buffers one chunked upload in memory. It removes itself from _segmentedFiles when the
		/// upload finishes, fails or is replaced, or when it sits idle for 300000 ms (five
		/// minutes).
		/// </summary>
		protected class SegmentedFileEntry
		{
			System.Threading.Timer _timer;
			string _remoteAddressAndFullPath = string.Empty;
			string _fullPath = string.Empty;
			byte[] _fileData;

			/// <summary>
			/// The new entry is registered at once, and the first chunk becomes the initial
			/// contents of the buffer.
			/// </summary>
			public SegmentedFileEntry(string remoteAddressAndFullPath, string fullPath, byte[] initialChunk)
			{
				_remoteAddressAndFullPath = remoteAddressAndFullPath;
				_fullPath = fullPath;
				_fileData = initialChunk;

				lock (_segmentedFiles)
				{
					SegmentedFileEntry sfe = null;
					// An earlier unfinished upload under the same key is cancelled first. That
					// removes it, so the Add below does not throw on a duplicate key.
					if (_segmentedFiles.TryGetValue(remoteAddressAndFullPath, out sfe))
						sfe.Cancel();
					_segmentedFiles.Add(remoteAddressAndFullPath, this);
					// The idle timer fires only once (its period is Infinite), and each Update
					// pushes it back.
					_timer = new System.Threading.Timer(timerCallback, null, 300000, Timeout.Infinite);
				}
			}
			/// <summary>
			/// Runs on a timer thread and throws away the buffered data.
			/// </summary>
			private void timerCallback(object stateInfo)
			{
				Cancel();
			}
			/// <summary>
			/// AddImage calls this with _segmentedFiles already locked. Each chunk rebuilds the
			/// buffer at the combined length: 4096 buffered bytes plus a 1024-byte chunk give a new
			/// 5120-byte array with the chunk copied at offset 4096.
			/// </summary>
			public bool Update(string fullPath, byte[] nextChunk, bool endOfFile, out string errorMessage)
			{
				try
				{
					// Restarts the five-minute idle window on every chunk.
					_timer.Change(300000, Timeout.Infinite);
					byte[] tmp = _fileData;
					_fileData = new byte[tmp.Length + nextChunk.Length];
					Array.Copy(tmp, _fileData, tmp.Length);
					Array.Copy(nextChunk, 0, _fileData, tmp.Length, nextChunk.Length);

					// The file is written only on the last chunk, through the same createFile used
					// for single uploads, and then the entry is removed.
					if (endOfFile)
					{
						createFile(_fullPath, ref _fileData);
						Cancel();
					}
					errorMessage = string.Empty;
					return true;
				}
				catch (Exception ex)
				{
					// Any failure, including a failed write of the finished file, drops the entry,
					// so a retry has to start over.
					Cancel();
					errorMessage = ex.ToString();
					return false;
				}
			}
			/// <summary>
			/// Stops the timer and removes whatever entry is currently stored under this key.
			/// </summary>
			public void Cancel()
			{
				lock (_segmentedFiles)
				{
					// Changing both times to Infinite stops any further timer callbacks for this
					// entry.
					_timer.Change(Timeout.Infinite, Timeout.Infinite);
					SegmentedFileEntry sfe = null;
					if (_segmentedFiles.TryGetValue(_remoteAddressAndFullPath, out sfe))
						_segmentedFiles.Remove(_remoteAddressAndFullPath);
				}
			}
		}
		#endregion

		#region Read helpers
		/// <summary>
		/// Caches whether the protocol gateway service is present, reachable and licensed, and
		/// keeps a synchronous client to it. All fields are static, so every instance shares one
		/// status, one client, and the DAL and user name of the most recent construction.
		/// </summary>
		protected class ProtocolGatewayServiceStatus
		{
			/// <summary>
			/// Set on every constructor call and used for the service lookup.
			/// </summary>
			private static ITcData _dal = null;
			private static string _userName = string.Empty;
			private static SynchronousServiceClient _pgsClient = null;
			/// <summary>
			/// Starts at the minimum date, so the first IsAvailable call always runs a real check.
			/// </summary>
			private static DateTime _lastUpdated = Constants.MIN_DATETIME;
			private static string _message = string.Empty;
			private static bool _status = false;
			/// <summary>
			/// This timeout is used for caching the Protocol Gateway status.
			/// </summary>
			private const int updatePeriod = 10000;
			/// <summary>
			/// Only stores the DAL and the user name. No check runs until IsAvailable or
			/// SyncPGSServiceClient is called.
			/// </summary>
			public ProtocolGatewayServiceStatus(ITcData dal, string userName)
			{
				_dal = dal;
				_userName = userName;
			}
			/// <summary>
			/// Returns the stored result while the last check is under 10 seconds old; a check at
			/// time t answers every call until t+10 s. After that it runs checkPgsStatus. Failed
			/// results are cached the same way.
			/// </summary>
			public bool IsAvailable(out string message)
			{
				/* Leverage thaow over to checkPGSStatus if the 
				 * last status is over the timeout */
				if ((DateTime.Now - _lastUpdated).TotalMilliseconds < updatePeriod)
				{
					message = _message;
					return _status;
				}
				return checkPgsStatus(out message);
			}

			/// <summary>
			/// Always runs a fresh check and ignores the cache, so a caller about to send requests
			/// gets the result of a check made just now. The client returned is whatever
			/// checkPgsStatus left in _pgsClient.
			/// </summary>
			public bool SyncPGSServiceClient(out SynchronousServiceClient client, out string message)
			{
				// Gets an updated status and passes out the SynchronousServiceClient
				bool status = checkPgsStatus(out message);
				client = _pgsClient;
				return status;
			}


			/// <summary>
			/// Looks up the first gateway-type service in the database, confirms over the network
			/// that it reports the gateway service type, and then asks for the gateway license
			/// feature. A failure at any stage sets a message and a false status, and so does any
			/// exception.
			/// </summary>
			private bool checkPgsStatus(out string message)
			{
				#region Check Protocol Gateway License
				try
				{
					ServiceDataTable servs = null;
					/* Get the protocol gateway service entry for the site */
					_dal.GetServicesByType(TORDAVEXServiceType.KMCSERVICE_PROTOCOL_GATEWAY_SERVICE, out servs);
					// Only the first service row is used when several gateway services are
					// configured.
					if (servs.Rows.Count > 0)
					{
						ServiceRow serv = servs[0];
						/* Check that the hardware allows points to be overridden. 
						 * Note the feature ID used. It will need to change if the
						 * protocol gatway licensing ever change. */
						_pgsClient = new SynchronousServiceClient(
																serv.ServiceID,
																serv.IPAddress,
																serv.Port,
																_userName);

						// Each of the two requests may wait up to 9 seconds.
						int timeOut = 9000; //was 3 seconds, but that seems to be too short in cases where a device is in bad state.

						Response rsp = _pgsClient.ExecuteSynchronousRequest(
							new TordavexRequestServiceType(serv.ServiceID),
							timeOut);
						// Any reply other than a service-type response, such as a timeout, means
						// the gateway could not be reached.
						if (rsp is TordavexResponseServiceType)
						{
							/* make sure the service is really a protocol gateway */
							if ((rsp as TordavexResponseServiceType).ServiceType == TORDAVEXServiceType.KMCSERVICE_PROTOCOL_GATEWAY_SERVICE)
							{
								rsp = _pgsClient.ExecuteSynchronousRequest(
									new TORDAVEXRequestGetLicenseStatus(
										serv.ServiceID, 
										FeatureID.BACNET_PROTOCOLGATEWAY_SERVICE_LICENSED), 
									timeOut);

								// Only an explicit license reply with FeatureCount 0 counts as
								// unlicensed. Any other reply to the license request is treated as
								// available.
								if (rsp is PDSResponseLicenseStatus
									&& (rsp as PDSResponseLicenseStatus).FeatureCount == 0)
								{
									_message = "The Protocol Gateway is not licensed.";
									_status = false;
								}
								else
								{
									_message = string.Empty;
									_status = true;

								}
							}
							else
							{
								// Reached when the configured service answers with a different
								// service type.
								_message = "Service with id " + serv.ServiceID + " at " + serv.IPAddress +
										  " is not a Protocol Gateway.";
								_status = false;
								_pgsClient = null;
							}
						}
						else
						{
							_message = "Could not connect to the Protocol Gateway: " + rsp.ToString();
							_status = false;
							_pgsClient = null;
						}
					}
					else
					{
						_message = "A Protocol Gateway Service is not present in the site.";
						_status = false;
					}
				}
				catch (Exception ex)
				{
					// An exception also clears the client, so it is not handed out again.
					_message = ex.Message;
					_status = false;
					_pgsClient = null;
				}
				#endregion
				// Stamped on every path, success or failure, which starts the 10-second reuse
				// window of IsAvailable.
				_lastUpdated = DateTime.Now;
				message = _message;
				return _status;
			}
		}
		#endregion

		/// <summary>
		/// Reads a value directly from the device and formats it with the given format string.
		/// </summary>
		protected WebServiceResponse ReadValueAsync(TORDAVEXServiceType serviceType, int serviceID, string versionString, string requestParams, uint maxStaleness, string format)
		{
			// ReadNow uses this for the Data style. It resolves the service, sends one read that
			// waits up to 10 seconds, and formats the parsed value with the .NET format string in
			// format, using en-US rules.
			try
			{
				string sErrMsg = String.Empty;
				// A service id of 0 selects the default service.
				if (serviceID == 0 && !Dal.GetDefaultServiceID(ref serviceID, ref sErrMsg))
				{
					return FormatResponse(true, sErrMsg);
				}

				ServiceRow serv;
				if (!Dal.GetServiceById(serviceID, out serv) || serv == null)
				{
					return FormatResponse(true, "Service with ID " + serviceID.ToString() + " not found");
				}

				string userName = "Anonymous";
				if (Session != null && Session["RefID"] != null)
				{
					int refId = (int)Session["RefID"];
					userName = Dal.getUserName(refId);
				}
				// Create a synchronous client
				SynchronousServiceClient syncService =
					new SynchronousServiceClient(serviceID, serv.IPAddress, serv.Port, userName);

				// Build the read request
				System.Version vResult = new System.Version(versionString);
				// maxStaleness is passed to the read request as well as being used by the cache.
				Request request = ProtocolAdapter.CreateReadRequest(serviceType, serviceID, vResult, requestParams, (int)maxStaleness);
				if (request == null)
					return FormatResponse(true, "Protocol not supported yet");

				// Runs synchronously on the calling thread, which for cache refreshes is a
				// thread-pool thread.
				Response response = syncService.ExecuteSynchronousRequest(request, 10000);
				if (ProtocolAdapter.IsError(response))
				{
					return FormatResponse(true, ProtocolAdapter.GetErrorMsg(response));
				}

				// Parse the response
				object dataValue = null;
				// When parsing fails, protocol error responses are reported with their own text
				// and anything else is reported as unrecognized.
				if (!ProtocolAdapter.ParseResponse(response, ref dataValue))
				{
					if (response is KMDErrorResponse || response is BACErrorResponse)
						return FormatResponse(true, response.ToString());
					return FormatResponse(true, "Unrecognized response: " + response.ToString());
				}

				try
				{
					CultureInfo ci = new CultureInfo("en-US");
					// The format goes into a composite format item, so format "F1" with value
					// 21.456 gives "21.5", and an empty format gives the plain value text.
					return FormatResponse(false, string.Format(ci, "{0:" + format + "}", dataValue));
				}
				catch
				{ }
				// Reached when string.Format throws because the format string is invalid for this
				// value.
				return FormatResponse(false, dataValue.ToString());
			}
			catch (Exception ex)
			{
				return FormatResponse(true, "Unexpected WebService Exception: " + ex.Message);
			}
		}

		/// <summary>
		/// Reads a value and its data type directly from the device.
		/// </summary>
		protected WebServiceResponse ReadValueAndTypeAsync(TORDAVEXServiceType serviceType, int serviceID, string versionString, string requestParameters, uint maxStaleness, string format)
		{
			// ReadNow uses this for DataAndType, and ReadDirectValueAndType calls it too. The
			// steps are the same as in ReadValueAsync, but the result is a WebServiceResponseEx
			// whose DataType holds the data type name of the parsed value.
			try
			{
				string sErrMsg = String.Empty;
				if (serviceID == 0 && !Dal.GetDefaultServiceID(ref serviceID, ref sErrMsg))
				{
					return FormatResponse(true, sErrMsg);
				}

				ServiceRow serv;
				if (!Dal.GetServiceById(serviceID, out serv) || serv == null)
				{
					return FormatResponse(true, "Service with ID " + serviceID.ToString() + " not found");
				}

				string userName = "Anonymous";
				if (Session != null && Session["RefID"] != null)
				{
					int refId = (int)Session["RefID"];
					userName = Dal.getUserName(refId);
				}
				// Create a synchronous client
				SynchronousServiceClient syncService =
					new SynchronousServiceClient(serviceID, serv.IPAddress, serv.Port, userName);

				// Build the read request
				System.Version vResult = new System.Version(versionString);
				Request request = ProtocolAdapter.CreateReadRequest(serviceType, serviceID, vResult, requestParameters, (int)maxStaleness);
				if (request == null)
					return FormatResponse(true, "Protocol not supported yet");

				Response response = syncService.ExecuteSynchronousRequest(request, 10000);
				if (ProtocolAdapter.IsError(response))
				{
					// On a protocol error, the response class name is placed in DataType.
					return FormatResponse(true, ProtocolAdapter.GetErrorMsg(response), response.GetType().Name);
				}

				// Parse the response
				object dataValue = null;
				string datatypeString = string.Empty;
				// Every parse failure is reported as unrecognized, without the split into error
				// responses that ReadValueAsync makes.
				if (!ProtocolAdapter.ParseResponse(response, ref dataValue, ref datatypeString))
					return FormatResponse(true, "Unrecognized PDS response: " + response.GetType().Name);

				try
				{
					CultureInfo ci = new CultureInfo("en-US");
					// Same en-US formatting as ReadValueAsync, and the data type string is
					// attached in both outcomes.
					return FormatResponse(false, string.Format(ci, "{0:" + format + "}", dataValue), datatypeString);
				}
				catch
				{ }
				return FormatResponse(false, dataValue.ToString(), datatypeString);
			}
			catch (Exception ex)
			{
				return FormatResponse(true, "Unexpected WebService Exception: " + ex.Message);
			}
		}

		/// <summary>
		/// Reads the priority array of an object directly from the device.
		/// </summary>
		protected WebServiceResponse ReadPrioritiesValueAsync(TORDAVEXServiceType Protocol, int ServiceID, string versionString, string requestParams, uint maxStaleness)
		{
			// ReadNow uses this for PriorityArray, and ReadDirectPrioritiesValue calls it too. It
			// first confirms from the knowledge base that the object type lists a priority array,
			// then reads the device and splits the value text into the 16 priority slots.
			try
			{
				TORDAVEXBacnetParameters ks = (TORDAVEXBacnetParameters)ProtocolAdapter.CreateTORDAVEXBindParameters(Protocol, ServiceID, requestParams);

				uint deviceId = ks.DeviceInstance;
				uint objectType = (uint)ks.ObjectType;
				uint objectId = ks.ObjectInstance;

				// Make sure the object has a priority array
				string strTemp = string.Empty;
				Dictionary<ValueType, TORDAVEXPropertyEntry> propertyList = null;
				// The knowledge-base lookup uses a fixed first argument and an empty model and
				// firmware, so the check depends on the object type, not on the actual device.
				if (!BACnetDeviceKnowledgeBase.GetObjectPropertyList(28, "", "", ks.ObjectType, ks.ObjectInstance, ref propertyList, ref strTemp))
				{
					return FormatResponse(true, "Unable to get object property list Error: " + strTemp);
				}
				// Object types without a priority array fail here, before any network traffic.
				if (!propertyList.ContainsKey(BACstac_Property_ID.PRIORITY_ARRAY))
				{
					return FormatResponse(true, "Priority Array not found in object property list");
				}

				if (ServiceID == 0 && !Dal.GetDefaultServiceID(ref ServiceID, ref strTemp))
				{
					return FormatResponse(true, strTemp);
				}

				ServiceRow serv;
				if (!Dal.GetServiceById(ServiceID, out serv) || serv == null)
				{
					return FormatResponse(true, "Invalid ServiceID");
				}

				string userName = "Anonymous";
				if (Session != null && Session["RefID"] != null)
				{
					int refId = (int)Session["RefID"];
					userName = Dal.getUserName(refId);
				}
				SynchronousServiceClient syncService =
					new SynchronousServiceClient(ServiceID, serv.IPAddress, serv.Port, userName);

				Request request = ProtocolAdapter.CreateReadRequest(ServiceID, Protocol, deviceId, objectType, objectId, 87, (int)maxStaleness);
				if (request == null)
					return FormatResponse(true, "Protocol not supported yet");

				Response response = syncService.ExecuteSynchronousRequest(request, 10000);
				if (ProtocolAdapter.IsError(response))
				{
					return FormatResponse(true, ProtocolAdapter.GetErrorMsg(response));
				}

				// Parse the response
				object dataValue = new object();
				// This overload returns only the value, not its data type.
				if (!ProtocolAdapter.ParseResponse(response, ref dataValue))
					return FormatResponse(true, "Unrecognized PDS response: " + response.GetType().Name);

				try
				{
					// The value text is trimmed of leading and trailing CR/LF and split on '\n'.
					// The 16-value formatter rejects any other count, so 15 lines give "Priority
					// array did not return 16 values". The catch falls back to the raw text.
					return FormatResponse(false, dataValue.ToString().Trim(Environment.NewLine.ToCharArray()).Split('\n'));
				}
				catch
				{ }
				return FormatResponse(false, dataValue.ToString());
			}
			catch (Exception ex)
			{
				return FormatResponse(true, "Unexpected WebService Exception: " + ex.Message);
			}
		}

		/// <summary>
		/// Reads the value for a cached request and stores the result in readBuffer.
		/// </summary>
		protected void ReadNow(WebServiceRequestEx key)
		{
			// Refreshes one cache entry: looks it up, runs the direct read for its style, stores
			// the result and clears inprocess. ReadValuesCallback queues it through BeginInvoke.
			ReadInformation info = null;
			lock (readBuffer)
			{
				// The entry may have been removed after it was queued; if so, there is nothing to
				// update.
				if (!readBuffer.TryGetValue(key, out info))
					return;
			}
			// Locking the entry instead of readBuffer keeps the slow device read from blocking the
			// whole cache. QueueRequest reads the entry's fields under the readBuffer lock only.
			lock (info)
			{
				WebServiceResponse response = null;
				if (info.readStyle == WebReadStyle.DataAndType)
				{
					response = ReadValueAndTypeAsync(key.ServiceType, key.ServiceID, key.VersionString, key.RequestParams, key.MaxStaleness, key.Format);
				}
				else if (info.readStyle == WebReadStyle.PriorityArray)
				{
					response = ReadPrioritiesValueAsync(key.ServiceType, key.ServiceID, key.VersionString, key.RequestParams, key.MaxStaleness);
				}
				else
				{
					response = ReadValueAsync(key.ServiceType, key.ServiceID, key.VersionString, key.RequestParams, key.MaxStaleness, key.Format);
				}

				// Keep the last good value until the retries are used up
				if ((response.Error && info.RetryCount > m_RetryCount) || !response.Error)
				{
					// Keeps the last good response through failures: an error replaces it only
					// when RetryCount is already above m_RetryCount (3). In a run of failures, the
					// first four see RetryCount 0, 1, 2 and 3 and stay hidden; the fifth sees 4
					// and is stored. A success is always stored. A new entry with no response
					// stays empty until one of these stores happens.
					info.response = response;
				}

				// Any success ends the run of failures.
				if (response.Error)
					info.RetryCount++;
				else
					info.RetryCount = 0;

				// Updated even when a failure is hidden, so during the retry window QueueRequest
				// keeps serving the older value as fresh.
				info.lastUpdate = DateTime.Now;
				// Clearing the flag lets the next timer tick queue this entry again.
				info.inprocess = false;
			}
		}

		/// <summary>
		/// This method checks readBuffer to see if the data has timed out and if it is not already
		/// being updated then calls ReadNow() to update the data.
		/// </summary>
		protected void ReadValuesCallback(object stateInfo)
		{
			// Runs on every timer tick, which QueueRequest starts with a one-second period. It
			// drops entries that nobody has asked for recently and queues a background ReadNow for
			// entries that are due a refresh.
			ReadNowAsyncStub FastStub = ReadNow;
			// Removals are collected and applied after the loop, because removing from a
			// Dictionary while enumerating its Keys throws.
			List<WebServiceRequestEx> toRemove = new List<WebServiceRequestEx>();
			int idx = 0;
			lock (readBuffer)
			{
				foreach (WebServiceRequestEx item in readBuffer.Keys)
				{
					// The refresh interval is half the entry's MaxStaleness, but at least 5
					// seconds: MaxStaleness 30 refreshes every 15 s, and MaxStaleness 4 gives 2,
					// which is raised to 5.
					uint slowDelay = item.MaxStaleness / 2;
					slowDelay = slowDelay > 5 ? slowDelay : 5;

					// An entry is dropped when no client has read it for MaxStaleness plus 120
					// seconds and no read is running. With MaxStaleness 30 and a last poll at time
					// t, it is removed after t+150 s.
					if (readBuffer[item].lastRead.AddSeconds(item.MaxStaleness + /*recover time*/ 120) < DateTime.Now && !readBuffer[item].inprocess)
					{
						toRemove.Add(item);
					}
					else if (readBuffer[item].lastUpdate.AddSeconds(slowDelay) < DateTime.Now && !readBuffer[item].inprocess)
					{
						// Set under the readBuffer lock before the read is queued, so the next
						// tick cannot queue the same entry twice.
						readBuffer[item].inprocess = true;
						// ReadNow runs on a thread-pool thread, and the callback does not wait for
						// it.
						IAsyncResult cookie = FastStub.BeginInvoke(item, null, null);
					}
					idx++;
				}

				// Applied while the lock is still held.
				foreach (WebServiceRequestEx key in toRemove)
				{
					readBuffer.Remove(key);
				}
			}
		}

		protected void StartReadChecks(long timeout)
		{
			// Creates the delegate and the timer once per application domain, and after that only
			// restarts the existing timer. In both cases the first tick is immediate and later
			// ticks come every timeout milliseconds.
			if (m_readCheckTimer == null)
			{
				if (m_ReadCheckDelegate == null)
					m_ReadCheckDelegate = new System.Threading.TimerCallback(ReadValuesCallback);
				if (m_readCheckTimer == null)
					m_readCheckTimer = new System.Threading.Timer(m_ReadCheckDelegate, null, 0, timeout);
				else
					m_readCheckTimer.Change(0, timeout);
			}
			else
				m_readCheckTimer.Change(0, timeout);
			// Also set when the timer already existed, so later QueueRequest calls skip this
			// method.
			bTimerRunning = true;
		}

		protected static void StopReadChecks()
		{
			// Disables the timer without disposing it, so StartReadChecks can restart the same
			// instance.
			if (m_readCheckTimer != null)
			{
				m_readCheckTimer.Change(-1, -1);
				bTimerRunning = false;
			}
		}

		/// <summary>
		/// This method sets up the inital data structures to handle all read request method callbacks
		/// </summary>		
		protected WebServiceResponse QueueRequest(TORDAVEXServiceType serviceType, int serviceID, string versionString, string requestParams, uint maxStaleness, string format, WebReadStyle readStyle)
		{
			// Central entry point for cached reads. It builds a key from all request fields and
			// answers from the cache when the value is fresh. Otherwise it returns an error
			// response with an empty message and creates or keeps the entry for the timer to fill.
			// Every call also renews the entry's lastRead, which keeps the entry alive.
			WebServiceResponse response = null;
			// The key carries every field; WebServiceRequestEx.Equals decides which of them make
			// two keys equal.
			WebServiceRequestEx key = new WebServiceRequestEx();
			key.ServiceType = serviceType;
			key.ServiceID = serviceID;
			key.VersionString = versionString;
			key.RequestParams = requestParams;
			key.MaxStaleness = maxStaleness;
			key.Format = format;
			key.ReadStyle = readStyle.ToString();
			lock (readBuffer)
			{
				// Uses webCache's own ContainsKey, which compares with Equals, while the indexer
				// calls that follow use the dictionary's normal lookup.
				if (readBuffer.ContainsKey(key))
				{
					// A change of style switches the entry and reports that no value is available
					// yet. The old response stays until the next read replaces it.
					if (readBuffer[key].readStyle != readStyle)
					{
						readBuffer[key].readStyle = readStyle;
						response = new WebServiceResponse();
						response.Error = true;
						response.Message = "";
					}
					else if (readBuffer[key].lastUpdate.AddSeconds(maxStaleness) >= DateTime.Now && readBuffer[key].response != null)
					{
						// Fresh means lastUpdate plus maxStaleness is not earlier than now. With
						// maxStaleness 10, a value refreshed 8 seconds ago is returned; at 11
						// seconds the caller gets the empty error until the timer refreshes the
						// entry.
						response = readBuffer[key].response;
					}
					else
					{
						// The entry stays in the cache, so the timer refreshes it and a later call
						// can return the value.
						response = new WebServiceResponse();
						response.Error = true;
						response.Message = "";
					}
				}
				else
				{
					// A lastUpdate in year 1 makes the entry due on the first tick, because its
					// refresh time passed long ago.
					ReadInformation info = new ReadInformation((WebServiceResponseEx)null, new DateTime(1, 1, 1), DateTime.Now, readStyle);
					readBuffer.Add(key, info);
					response = new WebServiceResponse();
					response.Error = true;
					response.Message = "";
				}
				// Recorded on every call; ReadValuesCallback drops entries whose lastRead has
				// grown too old.
				readBuffer[key].lastRead = DateTime.Now;
			}
			// The first cached read starts the timer with a one-second period.
			if (!bTimerRunning)
			{
				StartReadChecks(1000);
			}
			return response;
		}
		#endregion

		#region AuthenticateUser()
		/// <summary>
		/// Returns the user's login rank as text when the hashed password matches and the password
		/// expiry date is today or later, and null otherwise. Login stores that text in the ticket.
		/// </summary>
		private static string AuthenticateUser(string strUser, string strPwd)
		{
			DateTime expDate;
			// The password is hashed before it is compared in the database. If the expiry date
			// cannot be looked up, the login is rejected as well.
			if (Dal.login(strUser, SqlServerSecurityData.HashText(strPwd)) &&
				Dal.getPwdExpirationDate(strUser, out expDate) && expDate >= DateTime.Today)
			{
				return Dal.getLoginRank(Dal.getUserID(strUser)).ToString();
			}
			return null;
		}
		#endregion

		#region AuthenticateWebServer()
		private static bool AuthenticateWebServer(string serviceName, string databaseName)
		{
			// Both names must match the database name and site name that the data-access object
			// reports, compared ordinally and case-sensitively. A null databaseName throws.
			return databaseName.Equals(m_Dal.DBName) && serviceName.Equals(m_Dal.getSiteName());
		}

		#endregion

		#region createStatusXML()
		/// <summary>
		/// Produces &lt;Status&gt; with one &lt;DeviceObject ServiceID DeviceID ObjectID DeviceName
		/// ObjectName&gt; per row. Each one holds &lt;ErrorMessage Error='True|False'&gt; with the
		/// row's Status text, where Error is the row's Completed flag; the schedule writers set
		/// that flag to true on failure.
		/// </summary>
		private static string createStatusXML(WebScheduleDataSet.ScheduleObjectDataTable myTable)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("<Status>");
			foreach (WebScheduleDataSet.ScheduleObjectRow r in myTable.Rows)
			{
				sb.Append("<DeviceObject ServiceID='" + r.ServiceID.ToString() + "' ");
				sb.Append("DeviceID='" + r.DeviceID.ToString() + "' ");
				sb.Append("ObjectID='" + r.ObjectID.ToString() + "' ");
				sb.Append("DeviceName='" + r.DeviceName + "' ");
				sb.Append("ObjectName='" + r.ObjectName + "' >");
				sb.Append("<ErrorMessage Error='" + r.Completed.ToString() + "'>");
				sb.Append(r.Status.ToString() + "</ErrorMessage>");
				sb.Append("</DeviceObject>");
			}
			sb.Append("</Status>");
			return sb.ToString();
		}
		#endregion

		#region createFile()
		/// <summary>
		/// Creates the target folder if needed and overwrites any existing file. It only ever
		/// returns true. Failures are rethrown as a new Exception that carries just the message, so
		/// callers can report it as text.
		/// </summary>
		private static bool createFile(string fullPath, ref byte[] fileData)
		{
			try
			{
				if (!Directory.Exists(Path.GetDirectoryName(fullPath)))
					Directory.CreateDirectory(Path.GetDirectoryName(fullPath));
				File.WriteAllBytes(fullPath, fileData);
				return true;
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message);
			}
		}
		#endregion

		#region Remove custom banner
		/// <summary>
		/// Deletes every custom_banner.* file in the site's Images folder, whatever the extension.
		/// </summary>
		private void removeCustomSiteBanner(string siteName)
		{
			string folder = Server.MapPath("sites/" + siteName + "/Images/");
			if (!Directory.Exists(folder)) return; // a new site has none
			string[] files = Directory.GetFiles(folder, "custom_banner.*");
			foreach (var file in files)
				deleteFile(file);
		}

		/// <summary>
		/// Confirms that siteName is exactly one folder level below the application's sites folder
		/// and, when fullPath is given, that the fully resolved file lies strictly inside that site
		/// folder. Both sides are normalised with GetFullPath, so ".." segments are resolved before
		/// the comparison.
		/// </summary>
		private bool isInSiteFolder(string siteName, string fullPath)
		{
			// Trailing separators are trimmed so the comparisons below see every path in the same
			// form.
			string sitesRoot = Path.GetFullPath(Server.MapPath("sites")).TrimEnd(Path.DirectorySeparatorChar);
			string siteRoot = Path.GetFullPath(Server.MapPath("sites/" + siteName)).TrimEnd(Path.DirectorySeparatorChar);
			// First test: the parent of the site root must be the sites root itself, so "a/b" (two
			// levels deep) or ".." (which resolves above sites) fails. Second test: the prefix
			// includes a trailing separator, so a site "abc" does not accept files in a sibling
			// folder "abcd", and the site folder itself does not count as a file inside it.
			// Comparisons are ordinal, so a difference in letter case fails.
			return string.Equals(Path.GetDirectoryName(siteRoot), sitesRoot, StringComparison.Ordinal)
				&& (fullPath == null || Path.GetFullPath(fullPath).StartsWith(siteRoot + Path.DirectorySeparatorChar, StringComparison.Ordinal));
		}
		#endregion

		#region deleteFile()
		/// <summary>
		/// Returns false instead of throwing when the delete fails. File.Delete does not treat a
		/// file that does not exist as an error.
		/// </summary>
		private static bool deleteFile(string filePath)
		{
			try
			{
				File.Delete(filePath);
			}
			catch
			{
				return false;
			}
			return true;
		}
		#endregion

		#region FormatResponse()
		/// <summary>
		/// Every message is XML-escaped with SecurityElement.Escape, so "a&lt;b &amp; c" becomes
		/// "a&amp;lt;b &amp;amp; c". Callers that return raw XML build their response without this
		/// helper.
		/// </summary>
		private static WebServiceResponse FormatResponse(bool bError, string Msg)
		{
			return new WebServiceResponse() { Error = bError, Message = SecurityElement.Escape(Msg) };
		}

		/// <summary>
		/// Same escaping for the message and the data type, returning the extended response type
		/// that the data-and-type reads use.
		/// </summary>
		private static WebServiceResponseEx FormatResponse(bool bError, string Msg, string DataType)
		{
			return new WebServiceResponseEx() { Error = bError, Message = SecurityElement.Escape(Msg), DataType = SecurityElement.Escape(DataType) };
		}

		/// <summary>
		/// Verify Priority array contains 16 values, and return tehm as seperate atributes in the object
		/// </summary>
		private static WebServicePriorities FormatResponse(bool bError, string[] Values)
		{
			WebServicePriorities ret = new WebServicePriorities();
			// Exactly 16 entries are required. Any other count gives an error response with every
			// priority field left unset.
			if (Values.GetLength(0) != 16)
			{
				ret.Error = true;
				ret.Message = "Priority array did not return 16 values";
			}
			else
			{
				ret.Error = false;
				ret.Message = string.Empty;
				// A slot whose text is the literal "null" becomes an empty string; the text of
				// other slots is XML-escaped.
				ret.P1 = (Values[0] == "null") ? string.Empty : SecurityElement.Escape(Values[0]);
				ret.P2 = (Values[1] == "null") ? string.Empty : SecurityElement.Escape(Values[1]);
				ret.P3 = (Values[2] == "null") ? string.Empty : SecurityElement.Escape(Values[2]);
				ret.P4 = (Values[3] == "null") ? string.Empty : SecurityElement.Escape(Values[3]);
				ret.P5 = (Values[4] == "null") ? string.Empty : SecurityElement.Escape(Values[4]);
				ret.P6 = (Values[5] == "null") ? string.Empty : SecurityElement.Escape(Values[5]);
				ret.P7 = (Values[6] == "null") ? string.Empty : SecurityElement.Escape(Values[6]);
				ret.P8 = (Values[7] == "null") ? string.Empty : SecurityElement.Escape(Values[7]);
				ret.P9 = (Values[8] == "null") ? string.Empty : SecurityElement.Escape(Values[8]);
				ret.P10 = (Values[9] == "null") ? string.Empty : SecurityElement.Escape(Values[9]);
				ret.P11 = (Values[10] == "null") ? string.Empty : SecurityElement.Escape(Values[10]);
				ret.P12 = (Values[11] == "null") ? string.Empty : SecurityElement.Escape(Values[11]);
				ret.P13 = (Values[12] == "null") ? string.Empty : SecurityElement.Escape(Values[12]);
				ret.P14 = (Values[13] == "null") ? string.Empty : SecurityElement.Escape(Values[13]);
				ret.P15 = (Values[14] == "null") ? string.Empty : SecurityElement.Escape(Values[14]);
				ret.P16 = (Values[15] == "null") ? string.Empty : SecurityElement.Escape(Values[15]);
				// L and H are always "0" and "8", whatever the device returned.
				ret.L = "0";
				ret.H = "8";
			}
			return ret;
		}
		#endregion

		#region ProcessRequest()
		/// <summary>
		/// Delegate shape that matches ProcessRequest below.
		/// </summary>
		protected delegate Response ProcessRequestDelegate(Request request, IKMCSynchronousServiceClient syncService, int timeout, string userName);

		/// <summary>
		/// Reads the device object's vendor identifier, model name and firmware revision in one
		/// ReadPropertyMultiple, so callers can ask the knowledge base about configuration-file
		/// support. It returns false when the reply is not a multiple-read response or when any
		/// property came back invalid.
		/// </summary>
		public static Boolean GetRequiredWriteFileParams(
			IKMCSynchronousServiceClient syncService, 
			int serviceID, 
			uint deviceInstance, 
			string userName, 
			out uint vendorID, 
			out uint maxAPDU, 
			out string modelName, 
			out string firmwareRevision, 
			out BACstac_Segmentation segmentation)
		{
			// Defaults are assigned first so every out parameter has a value on the false paths.
			// maxAPDU and segmentation are not read from the device and always keep these values.
			vendorID = 28;
			maxAPDU = 480;
			modelName = "";
			firmwareRevision = "";
			segmentation = BACstac_Segmentation.NONE;

			Response response = syncService.ExecuteSynchronousRequest(
				new BACReadPropertyMultipleRequest(
					serviceID,
					deviceInstance,
					new ReadPropertyMultipleRequestInfo[] 
					{
						new ReadPropertyMultipleRequestInfo(
							new BACObjectIdentifier(BACstac_Object_Type.DEVICE, deviceInstance),
							new PropertyReference[] 
							{
								new PropertyReference(BACstac_Property_ID.VENDOR_IDENTIFIER),
								new PropertyReference(BACstac_Property_ID.MODEL_NAME),
								new PropertyReference(BACstac_Property_ID.FIRMWARE_REVISION)
							})
					}), 
					10000);

			if (response is BACReadPropertyMultipleResponse)
			{
				BACReadPropertyMultipleResponse rpmRsp = (BACReadPropertyMultipleResponse)response;
				// Only the first result block is examined, since only one object was requested.
				// Each result is matched by its property id.
				for (int i = 0; i < rpmRsp.m_rpmResultInfo[0].m_propertyResults.Length; i++)
				{
					// One invalid property ends the method with false; outs already filled from
					// earlier results keep those values.
					if (rpmRsp.m_rpmResultInfo[0].m_propertyResults[i].m_bValid == false)
					{
						return false;
					}
					
					if (rpmRsp.m_rpmResultInfo[0].m_propertyResults[i].m_propertyID == BACstac_Property_ID.VENDOR_IDENTIFIER)
					{
						// The casts expect the vendor identifier as a uint and the other two
						// values as strings. Any other type throws InvalidCastException to the
						// caller.
						vendorID = (uint)rpmRsp.m_rpmResultInfo[0].m_propertyResults[i].DataValue;
					}
					else if (rpmRsp.m_rpmResultInfo[0].m_propertyResults[i].m_propertyID == BACstac_Property_ID.MODEL_NAME)
					{
						modelName = (string)rpmRsp.m_rpmResultInfo[0].m_propertyResults[i].DataValue;
					}
					else if (rpmRsp.m_rpmResultInfo[0].m_propertyResults[i].m_propertyID == BACstac_Property_ID.FIRMWARE_REVISION)
					{
						firmwareRevision = (string)rpmRsp.m_rpmResultInfo[0].m_propertyResults[i].DataValue;
					}
				}
			}
			else
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Sends one request synchronously with the given timeout and returns the reply unchanged.
		/// </summary>
		protected static Response ProcessRequest(Request request, IKMCSynchronousServiceClient syncService, int timeout, string userName)
		{
			Response response = syncService.ExecuteSynchronousRequest(request, timeout);
			return response;
		}
		#endregion

		#region  readIndexedProperty
		/// <summary>
		/// Reads an array property element by element after a read of the whole array failed,
		/// starting from the reply to its index-0 read. It plans either two ReadPropertyMultiple
		/// requests or one ReadProperty per element, and lets executeAndParse fill values, whose
		/// length is the element count.
		/// </summary>
		protected virtual bool readIndexedProperty(
			IKMCSynchronousServiceClient syncPDSClient,
			string userName,
			int serviceID,
			bool bSupportsRPM,
			BACReadPropertyResponse sizeResponse,
			int timeout,
			out Array values,
			out BACstac_Data_Type dataType,
			out string errorMessage)
		{
			values = null;
			dataType = BACstac_Data_Type.BACNET_APPLICATION_TAG_NULL;
			errorMessage = string.Empty;

			// The response being passed in is the size, so first determine the number of elements
			uint iElementCount = 0;
			// The count may arrive as either a uint or an int.
			if (sizeResponse.DataValue is uint)
			{
				iElementCount = (uint)sizeResponse.DataValue;
			}
			else if (sizeResponse.DataValue is int)
			{
				iElementCount = (uint)(int)sizeResponse.DataValue;
			}
			else
			{
				errorMessage = "Unexpected data type returned for element count of value array.";
				return false;
			}

			// A count of zero is an error, since a property whose value overflowed the APDU is
			// expected to have elements.
			if (iElementCount == 0)
			{
				errorMessage = "Unexpected element count = 0 returned for property whose value(s) exceeded the APDU.";
				return false;
			}

			// Read each element of the property (individual BACnet ReadProperty request/response)
			List<BACRequest> requests = new List<BACRequest>();

			#region Read each element of property value separately
			
			#region Create the requests plan

			// With more than two elements and multiple-read support, the indices are split into
			// two halves: the first half gets count/2 rounded down and the second gets the rest.
			// Seven elements, for example, give indices 1–3 and 4–7. With two or fewer elements,
			// single reads are used.
			if (iElementCount > 2 && bSupportsRPM == true)
			{
				// Do the read property multiples
				PropertyReference[] propRefListA = new PropertyReference[iElementCount / 2];
				PropertyReference[] propRefListB = new PropertyReference[iElementCount - propRefListA.Length];

				int idxA = 0, idxB = 0;
				// Indices start at 1 because index 0 holds the count.
				for (uint i = 1; i <= iElementCount; i++)
				{
					if (idxA < propRefListA.Length)
					{
						propRefListA[idxA++] = new PropertyReference(sizeResponse.m_propertyID, i);
					}
					else
					{
						propRefListB[idxB++] = new PropertyReference(sizeResponse.m_propertyID, i);
					}
				}
				requests.Add(
					new BACReadPropertyMultipleRequest(
						serviceID,
						sizeResponse.DeviceInstance,
						new ReadPropertyMultipleRequestInfo(
							new BACObjectIdentifier(sizeResponse.m_objectType, sizeResponse.m_objectInstance),
							propRefListA)));
				requests.Add(
					new BACReadPropertyMultipleRequest(
						serviceID,
						sizeResponse.DeviceInstance,
						new ReadPropertyMultipleRequestInfo(
							new BACObjectIdentifier(sizeResponse.m_objectType, sizeResponse.m_objectInstance),
							propRefListB)));
			}
			else
			{
				// One ReadProperty per index, from 1 to the count inclusive.
				for (uint i = 1; i <= iElementCount; i++)
					requests.Add(new BACReadPropertyRequest(
							serviceID,
							sizeResponse.DeviceInstance,
							sizeResponse.m_objectType,
							sizeResponse.m_objectInstance,
							sizeResponse.m_propertyID,
							i));
			}
			#endregion

			// values, dataType and errorMessage come straight from executeAndParse.
			if (!executeAndParse(syncPDSClient, userName, requests, iElementCount, timeout, ref values, ref dataType, out errorMessage))
				return false;
			#endregion
			return true;
		}
		#endregion

		#region executeAndParse
		/// <summary>
		/// Runs the planned requests in order and stores each returned element at its index minus 1
		/// in values. The array is created on the first element, with that element's runtime type
		/// and a length of elementCount. When a multiple-read request gets a reply that is not a
		/// multiple-read response, the request is split and the parts are run recursively; any
		/// other reply is an error.
		/// </summary>
		protected virtual bool executeAndParse(
			IKMCSynchronousServiceClient syncPDSClient,
			string userName,
			List<BACRequest> requests,
			uint elementCount,
			int timeout,
			ref Array values,
			ref BACstac_Data_Type dataType,
			out string errorMessage)
		{
			errorMessage = string.Empty;
			foreach (BACRequest request in requests)
			{
				// Each request uses the caller's timeout; the schedule readers pass 60 seconds.
				Response execResponse = syncPDSClient.ExecuteSynchronousRequest(request, timeout);
				// If this is single property response: Read Property, Property Multiple or Combination then determine the array element count
				if (execResponse is BACReadPropertyMultipleResponse)
				{
					BACReadPropertyMultipleResponse response = execResponse as BACReadPropertyMultipleResponse;

					// Create the value array for each value in the response
					foreach (ReadPropertyMultipleResultInfo resultInfo in response.m_rpmResultInfo)
					{
						foreach (PropertyResult propResult in resultInfo.m_propertyResults)
						{
							// One failed element ends the whole read with that element's error
							// text.
							if (propResult.Valid == false)
							{
								errorMessage = propResult.m_errorString;
								return false;
							}
							// Pack the result
							if (values == null)
							{
								// The first element fixes both the reported data type and the
								// element type of the array. A later element of an incompatible
								// type makes SetValue throw.
								dataType = propResult.m_bacDataType;
								values = Array.CreateInstance((propResult.m_dataValues as Array).GetValue(0).GetType(), elementCount);
							}

							// Index n goes into slot n−1, so element 3 lands in values[2]. Only
							// the first item of each element's value array is used.
							values.SetValue((propResult.m_dataValues as Array).GetValue(0), propResult.PropertyIndex - 1);
						}
					}
				}
				else if (execResponse is BACReadPropertyResponse)
				{
					// Pack the result
					if (values == null)
					{
						dataType = (execResponse as BACReadPropertyResponse).m_bacDataType;
						values = Array.CreateInstance(((execResponse as BACReadPropertyResponse).m_dataValues as Array).GetValue(0).GetType(), elementCount);
					}

					values.SetValue(((execResponse as BACReadPropertyResponse).m_dataValues as Array).GetValue(0), (execResponse as BACReadPropertyResponse).m_propertyIndex - 1);
				}				
				else if (execResponse.ClientRequest is BACReadPropertyMultipleRequest) 
				{
					// Split() produces a list of requests from the original one, and they run
					// through this same method. Their results still land by index, so the order of
					// replies does not matter.
					if (!executeAndParse(syncPDSClient, userName, ((BACReadPropertyMultipleRequest)execResponse.ClientRequest).Split(), 
						elementCount, timeout, ref values, ref dataType, out errorMessage))
						return false;
				}
				else
				{
					// Unexpected replies, such as errors for single reads, stop the read with the
					// reply's text.
					errorMessage = execResponse.ToString();
					return false;
				}
			}
			return true;
		}
		#endregion

		#region Read using direct calls
		/// <summary>
		/// Same as QueueRequest, but is instead processing directly via hub-hub
		/// </summary>
		[WebMethod(EnableSession = true)]
		[XmlInclude(typeof(ReadBindingResponse))]
		public ReadBindingResponse[] ReadValuesDirect(BindingInfo[] bindingList)
		{
			// Reads many bindings at once, straight from the devices and in parallel, and returns
			// one ReadBindingResponse per binding tagged with its BindingIndex. For BACnet and KMD
			// point reads it also fills in timed-override metadata, based on the caller's rank,
			// override permission and gateway availability, which are worked out once before the
			// reads.
			try
			{
				int refId = -1;
				string userName = "Anonymous";
				if (Session != null && Session["RefID"] != null)
				{
					refId = (int)Session["RefID"];
					userName = Dal.getUserName(refId);
				}
				// readOnly is worked out once from the session's rank and attached to the response
				// of every binding.
				var readOnly = Dal.getLoginRank(refId) < 1;
				string disabledMsg = string.Empty;
				// disabledMsg explains why overrides are not available, and it is shown on
				// bindings when the override privilege is missing.
				var haveOverridePriv = Dal.hasTimedOverridePermission(refId, out disabledMsg);

				// Permission alone is not enough; the gateway must also be present and licensed,
				// checked through the cached status, which is at most 10 seconds old.
				if (haveOverridePriv)
				{
					haveOverridePriv = pgsStatus.IsAvailable(out disabledMsg);
				}

				// Shared by all the parallel actions, and every Add happens under a lock on the
				// list.
				List<ReadBindingResponse> bindingResponses = new List<ReadBindingResponse>();

				// One action per binding runs on the thread pool, and Invoke returns when all of
				// them have finished. Each action adds one response on every one of its paths,
				// including its own catch, so the result holds one entry per binding, in order of
				// completion rather than input order.
				Parallel.Invoke(
					bindingList
					.Select(binding => (Action)(() =>
						{
							try
							{
								WebServiceResponse webResponse = null;
								string sErrMsg = String.Empty;
								// Each binding resolves a service id of 0 to the default service
								// on its own.
								int serviceId = binding.ServiceId;
								if (serviceId == 0 && !Dal.GetDefaultServiceID(ref serviceId, ref sErrMsg))
								{
									webResponse = FormatResponse(true, sErrMsg);
									lock (bindingResponses)
									{
										bindingResponses.Add(new ReadBindingResponse(binding.BindingIndex, readOnly, true, false, string.Empty, new List<string>() { sErrMsg }, DateTime.Now, binding.PropertyOverride));
									}
									return;
								}

								ServiceRow serv;
								if (!Dal.GetServiceById(serviceId, out serv) || serv == null)
								{
									webResponse = FormatResponse(true, "Service with ID " + serviceId.ToString() + " not found");
									lock (bindingResponses)
									{
										bindingResponses.Add(new ReadBindingResponse(binding.BindingIndex, readOnly, true, false, string.Empty, new List<string>() { webResponse.Message }, DateTime.Now, binding.PropertyOverride));
									}
									return;
								}

								// An invalid VersionString throws, and the action's catch turns
								// that into an error response for this binding only.
								System.Version versionResult = new System.Version(binding.VersionString);

								// Create a synchronous client
								SynchronousServiceClient syncService =
										new SynchronousServiceClient(
												serviceId, serv.IPAddress, serv.Port, userName);

								// Build the read request
								Request request =
									ProtocolAdapter.CreateReadRequest(
																		binding.ServiceType,
																		serviceId,
																		versionResult,
																		binding.RequestParams,
																		(int)binding.MaxStaleness);
								if (request == null)
								{
									lock (bindingResponses)
									{
										bindingResponses.Add(new ReadBindingResponse(binding.BindingIndex, readOnly, true, false, string.Empty, new List<string>() { "Protocol not supported yet" }, DateTime.Now, binding.PropertyOverride));
									}
									return;
								}

								// Starts with default values and is attached to the responses from
								// this point on. It keeps its defaults for bindings that are
								// neither BACnet nor KMD point reads.
								TimedOverrideData timedOverrideData = new TimedOverrideData();

								// PropertyOverride can redirect BACnet reads: "OOS", "PA" and "RD"
								// replace the requested property, and no override metadata is
								// computed for those.
								var readRequest = request as BACReadPropertyRequest;
								if (readRequest != null)
								{
									if (binding.PropertyOverride == "OOS")
									{
										readRequest.m_propertyID = BACstac_Property_ID.OUT_OF_SERVICE;
									}
									else if (binding.PropertyOverride == "PA")
									{
										readRequest.m_propertyID = BACstac_Property_ID.PRIORITY_ARRAY;
									}
									else if (binding.PropertyOverride == "RD")
									{
										readRequest.m_propertyID = BACstac_Property_ID.RELINQUISH_DEFAULT;
									}
									else
									{
										int overrideId = binding.OverrideId;
										bool inProgress = false;
										DateTime startDateTime = Constants.MIN_DATETIME;
										DateTime stopDateTime = Constants.MAX_DATETIME;
										bool isTimed = true;
										string value = string.Empty;
										byte priority = 8;
										string restore = string.Empty;
										string toolTip = string.Empty;

										// A binding is overridable when the caller has override
										// privilege (which includes gateway availability), the
										// object is a value or output object, and the property is
										// present value, relinquish default or out of service.
										if (haveOverridePriv && (readRequest.ObjectID.IsValue || readRequest.ObjectID.IsOutput)
											&& (readRequest.m_propertyID == BACstac_Property_ID.PRESENT_VALUE
											|| readRequest.m_propertyID == BACstac_Property_ID.RELINQUISH_DEFAULT
											|| readRequest.m_propertyID == BACstac_Property_ID.OUT_OF_SERVICE))
										{
											timedOverrideData.Overridable = true;
										}
										else
										{
											timedOverrideData.Overridable = false;
										}

										// The database is queried for an existing override only
										// for overridable bindings.
										if (timedOverrideData.Overridable)
										{
											var readRequest2 = request as BACReadPropertyRequest;

											if (readRequest2.m_propertyID == BACstac_Property_ID.PRESENT_VALUE)
											{
												if (readRequest2.ObjectID.IsOutput || readRequest2.ObjectID.IsValue)
												{
													timedOverrideData.ShowPriorities = true;
												}
											}
											// Properties other than present value need a restore
											// value when overridden, so the client is told to show
											// it.
											timedOverrideData.ShowRestoreValue = (readRequest2.m_propertyID != BACstac_Property_ID.PRESENT_VALUE);

											// Looks up the stored override for this binding. A
											// failed lookup marks the metadata as errored, but the
											// read still goes ahead.
											if (Dal.GetTimedOverride(ref overrideId, binding.ServiceId, binding.RequestParams, ref inProgress, ref startDateTime, ref stopDateTime, ref isTimed, ref value, ref priority, ref restore, ref toolTip, ref sErrMsg))
											{
												if (inProgress)
												{
													timedOverrideData.OverrideId = overrideId;
													timedOverrideData.Overridden = inProgress;
													// InProgress becomes true only once the start time
													// has passed; a scheduled override that has not
													// started yet is Overridden but not InProgress.
													timedOverrideData.InProgress = startDateTime < DateTime.Now;
													timedOverrideData.OverrideStartDateTime = startDateTime;
													// ScheduleOverride stores immediate overrides with
													// MIN_DATETIME as their start.
													timedOverrideData.OverrideType = startDateTime == Constants.MIN_DATETIME ? "Immediate" : "Scheduled";
													if (isTimed)
													{
														// Duration text is "Permanent" when the stop time is
														// MAX_DATETIME, the time left until stop for
														// immediate overrides, and stop minus start for
														// scheduled ones. A start of 08:00 and a stop of
														// 09:30, for example, give "01:30:00".
														timedOverrideData.OverrideDuration = stopDateTime == Constants.MAX_DATETIME ? "Permanent" : startDateTime == Constants.MIN_DATETIME ? String.Format("{0:hh\\:mm\\:ss}", stopDateTime - DateTime.Now) : String.Format("{0:hh\\:mm\\:ss}", stopDateTime - startDateTime);
													}
													else
													{
														// Overrides with an absolute end time are sent back
														// as "s" followed by the end in "H:mm:ss
														// yyyy/MM/dd", which is the form ScheduleOverride
														// parses.
														timedOverrideData.OverrideDuration = "s" + stopDateTime.ToString("H:mm:ss yyyy/MM/dd");
													}
													timedOverrideData.OverrideValue = value;
													timedOverrideData.OverridePriority = priority;
													timedOverrideData.Tooltip = toolTip;
													timedOverrideData.RestoreValue = restore;
												}
											}
											else
											{
												timedOverrideData.Error = true;
												timedOverrideData.ErrorMessage = sErrMsg;
											}
											timedOverrideData.DisabledMessage = string.Empty;
										}
										else if (!haveOverridePriv)
										{
											timedOverrideData.DisabledMessage = disabledMsg;
										}
									}
								}
								else
								{
									int overrideId = binding.OverrideId;
									bool inProgress = false;
									DateTime startDateTime = Constants.MIN_DATETIME;
									DateTime stopDateTime = Constants.MAX_DATETIME;
									bool isTimed = true;
									string value = string.Empty;
									byte priority = 8;
									string restore = string.Empty;
									string toolTip = string.Empty;
									// KMD reads go through the same override logic, limited to
									// analog value and analog output objects and to the present
									// value or out of service properties.
									var kmdReadRequest = request as KMDRequestReadProperty;
									if (kmdReadRequest != null)
									{
										if (haveOverridePriv && (kmdReadRequest.ObjectType == KMDObjectType.ANALOG_VALUE || kmdReadRequest.ObjectType == KMDObjectType.ANALOG_OUTPUT)
											&& (kmdReadRequest.PropertyID == KMDPropertyID.PROP_PRESENT_VALUE
											|| kmdReadRequest.PropertyID == KMDPropertyID.PROP_OUT_OF_SERVICE))
										{
											timedOverrideData.Overridable = true;
										}
										else
										{
											timedOverrideData.Overridable = false;
										}
										// The restore value is only requested for overridable
										// properties other than present value.
										timedOverrideData.ShowRestoreValue = (timedOverrideData.Overridable && (kmdReadRequest.PropertyID != KMDPropertyID.PROP_PRESENT_VALUE));
									}
									if (timedOverrideData.Overridable)
									{
										if (Dal.GetTimedOverride(ref overrideId, binding.ServiceId, binding.RequestParams, ref inProgress, ref startDateTime, ref stopDateTime, ref isTimed, ref value, ref priority, ref restore, ref toolTip, ref sErrMsg))
										{
											if (inProgress)
											{
												timedOverrideData.OverrideId = overrideId;
												timedOverrideData.Overridden = inProgress;
												timedOverrideData.InProgress = startDateTime < DateTime.Now;
												timedOverrideData.OverrideStartDateTime = startDateTime;
												timedOverrideData.OverrideType = startDateTime == Constants.MIN_DATETIME ? "Immediate" : "Scheduled";
												if (isTimed)
												{
													timedOverrideData.OverrideDuration = stopDateTime == Constants.MAX_DATETIME ? "Permanent" : startDateTime == Constants.MIN_DATETIME ? String.Format("{0:hh\\:mm\\:ss}", stopDateTime - DateTime.Now) : String.Format("{0:hh\\:mm\\:ss}", stopDateTime - startDateTime);
												}
												else
												{
													timedOverrideData.OverrideDuration = "s" + stopDateTime.ToString("H:mm:ss yyyy/MM/dd");
												}
												timedOverrideData.OverrideValue = value;
												timedOverrideData.OverridePriority = priority;
												timedOverrideData.Tooltip = toolTip;
												timedOverrideData.RestoreValue = restore;
											}
										}
										else
										{
											timedOverrideData.Error = true;
											timedOverrideData.ErrorMessage = sErrMsg;
										}
										timedOverrideData.DisabledMessage = string.Empty;
									}
									else if (!haveOverridePriv)
									{
										timedOverrideData.DisabledMessage = disabledMsg;
									}
								}

								// Execute the read request
								Response response = syncService.ExecuteSynchronousRequest(request, 3000);
								// Synchronoustimeout
								if (response is TORDAVEXErrorResponseSyncTimeout)
								{
									// A synchronous timeout is flagged separately from an error
									// (the third flag false, the fourth true) and keeps the
									// override metadata. The read waits at most 3 seconds.
									lock (bindingResponses)
									{
										bindingResponses.Add(new ReadBindingResponse(binding.BindingIndex, readOnly, false, true, string.Empty, new List<string>() { response.ToString() }, response.TimeStamp, binding.PropertyOverride, timedOverrideData));
									}
									return;
								}
								else if (ProtocolAdapter.IsError(response))
								{
									lock (bindingResponses)
									{
										bindingResponses.Add(new ReadBindingResponse(binding.BindingIndex, readOnly, true, false, string.Empty, new List<string>() { ProtocolAdapter.GetErrorMsg(response) }, response.TimeStamp, binding.PropertyOverride, timedOverrideData));
									}
									return;
								}

								// Parse the response
								object Value = null;
								// The "PA" branch returns the 16 priority slots as the value list
								// instead of formatted values.
								if (binding.PropertyOverride == "PA")
								{
									if (!ProtocolAdapter.ParseResponse(response, ref Value))
									{
										lock (bindingResponses)
										{
											bindingResponses.Add(new ReadBindingResponse(binding.BindingIndex, readOnly, true, false, string.Empty, new List<string>() { "Unrecognized PDS response: " + response.GetType().Name }, response.TimeStamp, binding.PropertyOverride));
										}
										return;
									}

									try
									{
										// Split the same way as in ReadPrioritiesValueAsync:
										// trimmed of CR/LF at both ends and split on '\n'.
										string[] vals = Value.ToString().Trim(Environment.NewLine.ToCharArray()).Split('\n');
										if (vals.Length != 16)
										{
											lock (bindingResponses)
											{
												bindingResponses.Add(new ReadBindingResponse(binding.BindingIndex, readOnly, true, false, string.Empty, new List<string>() { "Priority array did not return 16 values" }, response.TimeStamp, binding.PropertyOverride));
											}
											return;
										}
								
										for (int i = 0; i < vals.Length; i++)
										{
											// Empty slots arrive from the device as the text
											// "null" and are blanked.
											if (vals[i] == "null")
												vals[i] = string.Empty;
										}

										lock (bindingResponses)
										{
											bindingResponses.Add(new ReadBindingResponse(binding.BindingIndex, readOnly, false, false, string.Empty, vals.ToList<string>(), response.TimeStamp, binding.PropertyOverride));
										}
									}
									catch
									{
										lock (bindingResponses)
										{
											bindingResponses.Add(new ReadBindingResponse(binding.BindingIndex, readOnly, false, false, string.Empty, new List<string>() { Value.ToString() }, response.TimeStamp, binding.PropertyOverride));
										}
									}
								}
								else
								{
									// Regular reads return the parsed value once for each format
									// in binding.Formats, together with the value's data type
									// name.
									string datatypeStr = string.Empty;

									if (!ProtocolAdapter.ParseResponse(response, ref Value, ref datatypeStr))
									{
										if (response is KMDErrorResponse || response is BACErrorResponse)
										{
											lock (bindingResponses)
											{
												bindingResponses.Add(new ReadBindingResponse(binding.BindingIndex, readOnly, true, false, string.Empty, new List<string>() { response.ToString() }, response.TimeStamp, binding.PropertyOverride, timedOverrideData));
											}
										}
										else
										{
											lock (bindingResponses)
											{
												bindingResponses.Add(new ReadBindingResponse(binding.BindingIndex, readOnly, true, false, string.Empty, new List<string>() { "Unrecognized response: " + response.ToString() }, response.TimeStamp, binding.PropertyOverride, timedOverrideData));
											}
										}
										return;
									}

									var formattedValues = new List<string>();
									// Each format is applied separately. A format that throws
									// falls back to the plain value text for that entry only, so
									// the list keeps one entry per format.
									foreach (var format in binding.Formats)
									{
										try
										{
											var ci = new CultureInfo("en-US");
											formattedValues.Add(string.Format(ci, "{0:" + format + "}", Value));
										}
										catch
										{
											formattedValues.Add(Value.ToString());
										}
									}

									lock (bindingResponses)
									{
										bindingResponses.Add(new ReadBindingResponse(binding.BindingIndex, readOnly, false, false, datatypeStr, formattedValues, response.TimeStamp, binding.PropertyOverride, timedOverrideData));
									}
								}
							}
							catch (Exception ex)
							{
								string strErrorMsg = ex.Message;
								lock (bindingResponses)
								{
									bindingResponses.Add(new ReadBindingResponse(binding.BindingIndex, readOnly, true, false, string.Empty, new List<string>() { strErrorMsg }, DateTime.Now, binding.PropertyOverride));
								}
							}
						}))
						.ToArray()
					);
				// Invoke has returned after every action completed, so nothing writes to the list
				// any more.
				return bindingResponses.ToArray();
			}
			catch (AggregateException ae)
			{
				// Parallel.Invoke wraps exceptions that escape the actions in an
				// AggregateException. All their messages go into one error response with
				// BindingIndex 0 and readOnly true.
				var msgs = new List<string>();
				foreach (Exception ex in ae.InnerExceptions)
				{
					msgs.Add(ex.Message);
				}
				ReadBindingResponse[] readBindingResponse = 
					{
						new ReadBindingResponse(0, true, true, false, string.Empty, msgs, DateTime.Now, string.Empty)
					};
				return readBindingResponse;
			}
			catch (Exception ex)
			{
				// Any other failure, such as an exception from the permission lookups before the
				// parallel part, also returns a single response with BindingIndex 0 that carries
				// the full exception text.
				ReadBindingResponse[] readBindingResponse =
					{
						new ReadBindingResponse(0, true, true, false, string.Empty, new List<string>() { ex.ToString() }, DateTime.Now, string.Empty)
					};
				return readBindingResponse;
			}
		}

		/// <summary>
		/// Writes a value at the given priority and returns the written value formatted with each of the binding's format strings.
		/// </summary>
		[WebMethod(EnableSession = true)]
		public WriteBindingResponse WriteValueEx(WriteInfo writeInfo)
		{
			// Works like WriteValue, with three differences: the write priority is appended to the
			// request parameters, the cache is updated with the parameters without the priority,
			// and the parsed reply is returned once for each format in writeInfo.Formats.
			try
			{
				int serviceId = writeInfo.ServiceId;
				string sErrMsg = String.Empty;
				if (serviceId == 0 && !Dal.GetDefaultServiceID(ref serviceId, ref sErrMsg))
				{
					return new WriteBindingResponse(writeInfo.BindingIndex, true, new List<string>() { sErrMsg }, DateTime.Now, writeInfo.Priority);
				}

				ServiceRow serv = null;
				if (!Dal.GetServiceById(serviceId, out serv) || serv == null)
				{
					return new WriteBindingResponse(writeInfo.BindingIndex, true, new List<string>() { "Service with ID " + serviceId.ToString() + " not found" }, DateTime.Now, writeInfo.Priority);
				}

				string userName = "Anonymous";
				int refId = -1;
				if (Session != null && Session["RefID"] != null)
				{
					refId = (int)Session["RefID"];
					userName = Dal.getUserName(refId);
				}
				// A rank below 1 is refused before any contact with the device.
				if (Dal.getLoginRank(refId) < 1)
				{
					return new WriteBindingResponse(writeInfo.BindingIndex, true, new List<string>() { "Write access denied.  Insufficient privileges." }, DateTime.Now, writeInfo.Priority);
				}

				// Create a synchronous client
				SynchronousServiceClient syncService =
					new SynchronousServiceClient(serviceId, serv.IPAddress, serv.Port, userName);

				// Build the write request
				System.Version vResult = new System.Version(writeInfo.VersionString);
				// The priority becomes an extra trailing comma field, so parameters "a,b" at
				// priority 8 become "a,b,8".
				Request request = ProtocolAdapter.CreateWriteRequest(writeInfo.ServiceType, serviceId, vResult, writeInfo.RequestParameters + "," + writeInfo.Priority, writeInfo.Value, writeInfo.DataType);
				if (request == null)
				{
					return new WriteBindingResponse(writeInfo.BindingIndex, true, new List<string>() { "Protocol not supported yet" }, DateTime.Now, writeInfo.Priority);
				}

				// Execute/send the request
				Response response = syncService.ExecuteSynchronousRequest(request, 10000);
				if (ProtocolAdapter.IsError(response))
				{
					return new WriteBindingResponse(writeInfo.BindingIndex, true, new List<string>() { ProtocolAdapter.GetErrorMsg(response) }, response.TimeStamp, writeInfo.Priority);
				}

				// Parse the response
				object dataValue = null;
				if (!ProtocolAdapter.ParseResponse(response, ref dataValue))
				{
					return new WriteBindingResponse(writeInfo.BindingIndex, true, new List<string>() { "Unrecognized PDS response: " + response.ToString() }, response.TimeStamp, writeInfo.Priority);
				}

				// Update device cache
				WebServiceRequestEx readRequest = new WebServiceRequestEx();
				readRequest.ServiceType = writeInfo.ServiceType;
				readRequest.ServiceID = serviceId;
				readRequest.VersionString = writeInfo.VersionString;
				// The parameters are stored without the priority, so cached reads keyed on the
				// same parameters match exactly in ReplaceChachedValue.
				readRequest.RequestParams = writeInfo.RequestParameters;
				readRequest.DataType = writeInfo.DataType;

				lock (readBuffer)
					readBuffer.ReplaceChachedValue(readRequest, writeInfo.Value);

				List<string> formattedValues = new List<string>();
				// Formats the value parsed from the device's reply, not writeInfo.Value, with
				// en-US rules. A format that fails falls back to plain text for that entry.
				foreach (string format in writeInfo.Formats)
				{
					try
					{
						CultureInfo ci = new CultureInfo("en-US");
						formattedValues.Add(string.Format(ci, "{0:" + format + "}", dataValue));
					}
					catch
					{
						formattedValues.Add(dataValue.ToString());
					}
				}

				// On success, the reply's timestamp and the requested priority go back to the
				// client.
				return new WriteBindingResponse(writeInfo.BindingIndex, false, formattedValues, response.TimeStamp, writeInfo.Priority);
			}
			catch (Exception ex)
			{
				return new WriteBindingResponse(writeInfo.BindingIndex, true, new List<string>() { "Unexpected WebService Exception: " + ex.Message }, DateTime.Now, writeInfo.Priority);
			}
		}

        /// <summary>
        /// This function prepares for time override of a property specified by the properties in timedOverideData. Since this activity is
        /// directly started from the UI having a user session helps perform security validation and the call takes place
        /// within the same application
        /// For overriding, the service should be a supported type, the compound key committed to database and process agent
        /// should be instructed to run the process. The process agent will call UpdateOverride method after the start or end timers
        /// </summary>
        /// <param name="timedOverrideData">Time Override</param>
        /// <returns>Time override data populated with status</returns>
		[WebMethod(EnableSession = true)]
		public TimedOverrideData ScheduleOverride(TimedOverrideData timedOverrideData)
		{
			#region Variable Declarations
			// Validates and schedules a timed override. The order is: gateway available, start and
			// end times parsed, permission and a fresh gateway client, service type and service
			// row, then the value parsed for the binding's data type. An immediate start is
			// written to the device right away. Unless the override is both immediate and
			// permanent, it is then stored in the database and the gateway is told to process it.
			// Errors return the same object with Error and ErrorMessage set.
			string errorMessage = string.Empty;
			CultureInfo ci = new CultureInfo("en-US");
			// A start of MIN_DATETIME means start now, and a stop of MAX_DATETIME means no end.
			DateTime actionStart = Constants.MIN_DATETIME, actionStop = Constants.MAX_DATETIME;
			TimeSpan interval;
			bool isTimed;
			SynchronousServiceClient pgsClient;
			TORDAVEXServiceType svcType;
			int serviceId;
			ServiceRow svr;
			#endregion
			#region Check hardware license
			// This check uses the cached status, which is at most 10 seconds old;
			// SyncPGSServiceClient forces a fresh check later.
			if (!pgsStatus.IsAvailable(out errorMessage))
			{
				timedOverrideData.Error = true;
				timedOverrideData.ErrorMessage = errorMessage;
				return timedOverrideData;
			}            
			#endregion
			#region Parse time values
			// check if start time is valid
			if (timedOverrideData.OverrideType != "Immediate" && 
				!DateTime.TryParseExact(timedOverrideData.OverrideStart, "H:mm:ss yyyy/MM/dd", ci, DateTimeStyles.None, out actionStart))
			{
				timedOverrideData.Error = true;
				timedOverrideData.ErrorMessage = "'" + timedOverrideData.OverrideStart + "' is not a valid time and date.  Enter a valid time and date in the following format: H:mm:ss yyyy/MM/dd";
				return timedOverrideData;
			}

			// A scheduled start more than one second in the past is rejected.
			if (timedOverrideData.OverrideType != "Immediate" &&
				actionStart < DateTime.Now.AddSeconds(-1))
			{
				timedOverrideData.Error = true;
				timedOverrideData.ErrorMessage = "Start time has already passed. Please specify either \"Immediate\" or a start time that has not yet passed.";
				return timedOverrideData;
			}

			if (timedOverrideData.OverrideType != "Immediate" &&
				actionStart >= DateTime.Now.AddSeconds(-1) &&
				actionStart <= DateTime.Now.AddSeconds(1))
			{
				// A scheduled start within a second of the current time is treated as an immediate start
				actionStart = Constants.MIN_DATETIME;
			}

			// check if end time is valid
			actionStop = Constants.MAX_DATETIME;
			// OverrideDuration comes in three forms: "s" followed by an end time in "H:mm:ss
			// yyyy/MM/dd", "Permanent" in any letter case, or a TimeSpan in the "g" form such as
			// "1:30:00".
			string sDuration = timedOverrideData.OverrideDuration;
			// TimeSpan.MaxValue stands for no duration, and that value is how an immediate
			// permanent override is recognised later.
			interval = TimeSpan.MaxValue;
			isTimed = true;
			if (sDuration.StartsWith("s"))
			{
				// parse end time if timerequired
				sDuration = sDuration.Substring(1);
				// The text after the "s" must match the format exactly; a one-digit hour is
				// allowed, as in "s9:05:00" followed by a space and the date as year/month/day.
				if (!DateTime.TryParseExact(sDuration, "H:mm:ss yyyy/MM/dd", ci, DateTimeStyles.None, out actionStop))
				{
					timedOverrideData.Error = true;
					timedOverrideData.ErrorMessage =  "'" + sDuration + "' is not a valid time and date.  Enter a valid time and date in the following format: H:mm:ss yyyy/MM/dd";
					return timedOverrideData;
				}
				// Determine timespan from current time to override end. This takes care of override while update
				if (timedOverrideData.OverrideType == "Immediate")
					interval = actionStop.TimeOfDay - DateTime.Now.TimeOfDay;
				else
					// Determine timespan as difference for override start to end
					interval = actionStop.TimeOfDay - actionStart.TimeOfDay;
				// isTimed false marks an absolute end time. It is stored with the override, and
				// ReadValuesDirect reads it back to produce the "s" form again. The interval above
				// subtracts only time-of-day values, so the dates of start and end do not affect
				// it.
				isTimed = false;
			}
			else
			{
				// parse durationtime (if duration is spcied)
				if (sDuration.ToLower() != "permanent" && !TimeSpan.TryParseExact(sDuration, "g", ci, out interval))
				{
					timedOverrideData.Error = true;
					timedOverrideData.ErrorMessage = "'" + sDuration + "' is not a valid timespan.  Enter a valid timespan in the following format: hh:mm:ss";
					return timedOverrideData;
				}

				// Negative durations parse successfully as "g" TimeSpans, so the sign has to be
				// checked separately.
				if (sDuration.StartsWith("-"))
				{
					timedOverrideData.Error = true;
					timedOverrideData.ErrorMessage = "Duration may not be a negative value. Please specify either \"Permanent\" or a positive time in the format hh:mm:ss";
					return timedOverrideData;
				}

				// A permanent override keeps its stop at MAX_DATETIME. Otherwise the stop is start
				// plus duration, or now plus duration for an immediate start, so "0:15:00" with an
				// immediate start ends 15 minutes from now.
				if (interval != TimeSpan.MaxValue)
				{
					actionStop = (actionStart == Constants.MIN_DATETIME) ? DateTime.Now.Add(interval) : actionStart.Add(interval);
				}
			}
			#endregion
			#region Get protocol gateway client
			// User name for the audit entries and the device clients; refId stays -1 when there is
			// no session.
			int refId = -1;
			string userName = "Anonymous";
			if (Session != null && Session["RefID"] != null)
			{
				refId = (int)Session["RefID"];
				userName = Dal.getUserName(refId);
			}

			// Permission is checked against the session user, and the gateway client comes from a
			// fresh status check. Because of short-circuit evaluation, errorMessage holds the
			// message of whichever check failed.
			if (!Dal.hasTimedOverridePermission(refId, out errorMessage) || 
				!pgsStatus.SyncPGSServiceClient(out pgsClient,  out errorMessage))
			{
				timedOverrideData.Error = true;
				timedOverrideData.ErrorMessage = errorMessage;
				timedOverrideData.DisabledMessage = errorMessage;
				return timedOverrideData;
			}
			#endregion
			#region Validate override
			// ServiceType must parse to either the BACnet or the KMD service type.
			if (!Enum.TryParse<TORDAVEXServiceType>(timedOverrideData.ServiceType, out svcType) ||
				(svcType != TORDAVEXServiceType.KMCSERVICE_BACNET_SERVICE && svcType != TORDAVEXServiceType.KMCSERVICE_KMD_SERVICE))
			{
				timedOverrideData.Error = true;
				timedOverrideData.ErrorMessage = "Service Type '" + timedOverrideData.ServiceType + "' is not supported.";
				return timedOverrideData;
			}

			serviceId = timedOverrideData.ServiceId;
			svr = null;
			if (serviceId == 0 && !Dal.GetDefaultServiceID(ref serviceId, ref errorMessage))
			{
				timedOverrideData.Error = true;
				timedOverrideData.ErrorMessage = errorMessage;
				return timedOverrideData;
			}
			if (!Dal.GetServiceById(serviceId, out svr) || svr == null)
			{
				timedOverrideData.Error = true;
				timedOverrideData.ErrorMessage = "Service with ID " + serviceId.ToString() + " was not found";
				return timedOverrideData;
			}
			// The stored type of the resolved service must match the requested type.
			if (svr.ServiceType != svcType)
			{
				timedOverrideData.Error = true;
				timedOverrideData.ErrorMessage = "Service with ID " + serviceId.ToString() + " is not a '" + timedOverrideData.ServiceType + "' service";
				return timedOverrideData;
			}

			// Blank values are rejected before any parsing.
			if (string.IsNullOrWhiteSpace(timedOverrideData.OverrideValue))
			{
				timedOverrideData.Error = true;
				timedOverrideData.ErrorMessage = "Override value should not be empty";
				return timedOverrideData;
			}
			#endregion
			#region Conversion and type validation

			int overrideTypeInt = 0;
			uint objectType = 0;
			uint propertyId = 0;
			uint objectInstance = 0;
			object overrideValue = null;
			object restoreValue = null;
			string toolTip = timedOverrideData.Tooltip;

			// BindingString is comma-separated. Empty fields are removed, which shifts the later
			// positions when the string contains ",,".
			string[] bindingElements = timedOverrideData.BindingString.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

			if (svcType == TORDAVEXServiceType.KMCSERVICE_BACNET_SERVICE)
			{
				BACstac_Data_Type bacOverrideType = default(BACstac_Data_Type);
				// BACnet binding layout used here: [0] goes only into the tooltip, [1] is the
				// object type, [2] the object instance and [3] the property id, and more than four
				// fields are required. DataType must name a BACnet data type enum value.
				if (bindingElements.Length > 4 && uint.TryParse(bindingElements[1], out objectType) && 
					uint.TryParse(bindingElements[3], out propertyId) && 
					Enum.TryParse<BACstac_Data_Type>(timedOverrideData.DataType, out bacOverrideType))
				{
					overrideTypeInt = (int)bacOverrideType;
				}
				else
				{
					timedOverrideData.Error = true;
					timedOverrideData.ErrorMessage = "Couldn't find the data type.";
					return timedOverrideData;
				}

				if (uint.TryParse(bindingElements[2], out objectInstance))
				{
					// The tooltip built here appears only in the final audit message; the database
					// gets timedOverrideData.Tooltip as the client sent it.
					toolTip = serviceId.ToString() + "." + bindingElements[0] + "." + BACObjectIdentifier.ToMnemonic(objectType, objectInstance) + "." + ((BACstac_Property_ID)propertyId).ToString();
				}

				// Parsing checks that the text is valid for the data type. The device write and
				// the database later use the original text.
				if (!parseBacData(
								bacOverrideType,
								timedOverrideData.OverrideValue,
								(BACstac_Object_Type)objectType,
								(BACstac_Property_ID)propertyId,
								out overrideValue,
								out errorMessage))
				{
					timedOverrideData.Error = true;
					timedOverrideData.ErrorMessage = errorMessage;
					return timedOverrideData;
				}

				// Properties other than present value need a restore value that parses under the
				// same type.
				if (propertyId != (uint)BACstac_Property_ID.PRESENT_VALUE)
				{
					if (string.IsNullOrWhiteSpace(timedOverrideData.RestoreValue))
					{
						timedOverrideData.Error = true;
						timedOverrideData.ErrorMessage = "Restore value should be given to override properties other than present value.";
						return timedOverrideData;
					}
					if (!parseBacData(
								bacOverrideType,
								timedOverrideData.RestoreValue,
								(BACstac_Object_Type)objectType,
								(BACstac_Property_ID)propertyId,
								out restoreValue,
								out errorMessage))
					{
						timedOverrideData.Error = true;
						timedOverrideData.ErrorMessage = errorMessage;
						return timedOverrideData;
					}
				}
			}
			else
			{
				KMDDataType kmdOverrideType = 0;
				// KMD binding layout: [1] is the device, [2] the object type, [3] the object
				// instance and [4] the property id, with at least five fields required.
				if (bindingElements.Length >= 5 && uint.TryParse(bindingElements[2], out objectType) &&
					uint.TryParse(bindingElements[4], out propertyId) &&
					Enum.TryParse<KMDDataType>(timedOverrideData.DataType, out kmdOverrideType))
				{
					overrideTypeInt = (int)kmdOverrideType;
				}
				else
				{
					timedOverrideData.Error = true;
					timedOverrideData.ErrorMessage = "Couldn't find the data type.";
					return timedOverrideData;
				}

				uint deviceInstance = 0;
				objectInstance = 0;
				// The tooltip is only rebuilt when both the device and the instance parse;
				// otherwise the client's tooltip is kept for the audit message.
				if (uint.TryParse(bindingElements[1], out deviceInstance) && uint.TryParse(bindingElements[3], out objectInstance))
				{
					toolTip =  serviceId.ToString() + "." + bindingElements[0] + "." + new KMDDeviceID(deviceInstance).Mnemonic + "." + KMDObjectID.ToMnemonic(objectType, objectInstance) + "." + ((KMDPropertyID)propertyId).ToString();
				}

				if (!parseKmdData(
								kmdOverrideType,
								timedOverrideData.OverrideValue,
								(KMDObjectType)objectType,
								(KMDPropertyID)propertyId,
								out overrideValue,
								out errorMessage))
				{
					timedOverrideData.Error = true;
					timedOverrideData.ErrorMessage = errorMessage;
					return timedOverrideData;
				}

				if (propertyId != (uint)KMDPropertyID.PROP_PRESENT_VALUE)
				{
					if (string.IsNullOrWhiteSpace(timedOverrideData.RestoreValue))
					{
						timedOverrideData.Error = true;
						timedOverrideData.ErrorMessage = "Restore value should be given to override properties other than present value.";
						return timedOverrideData;
					}
					if (!parseKmdData(
								kmdOverrideType,
								timedOverrideData.RestoreValue,
								(KMDObjectType)objectType,
								(KMDPropertyID)propertyId,
								out restoreValue,
								out errorMessage))
					{
						timedOverrideData.Error = true;
						timedOverrideData.ErrorMessage = errorMessage;
						return timedOverrideData;
					}
				}
			}
			#endregion
			// Passed by ref to CreateOrUpdateTimedOverride, which returns the id of the stored
			// override in it.
			int overrideId = timedOverrideData.OverrideId;
			// Send write request if override is timed. If the override is not timed assume that a binding is available
			// and new values can be written to giver user feedback
			if (actionStart == Constants.MIN_DATETIME)
			{
				// Create a synchronous client
				SynchronousServiceClient syncService =
					new SynchronousServiceClient(serviceId, svr.IPAddress, svr.Port, userName);

				System.Version versionResult = new System.Version(timedOverrideData.VersionString);
				// The binding's priority is appended as a trailing field, as in WriteValueEx.
				Request request =
					ProtocolAdapter.CreateWriteRequest(
														svcType,
														serviceId,
														versionResult,
														timedOverrideData.BindingString + "," + timedOverrideData.OverridePriority,
														timedOverrideData.OverrideValue,
														timedOverrideData.DataType);
				if (request == null)
				{
					timedOverrideData.Error = true;
					timedOverrideData.ErrorMessage = "Protocol not supported yet";
					return timedOverrideData;
				}
				// The audit text is extended below with the target, such as the device, object
				// mnemonic and property for BACnet.
				string auditMsg = "Timed override started immediately: " + timedOverrideData.OverrideValue + " is written to " + serviceId.ToString() + ".";
				if (request is BACWritePropertyRequest)
				{
					BACWritePropertyRequest writeRequest = request as BACWritePropertyRequest;
					auditMsg = auditMsg + writeRequest.DeviceInstance + "." + writeRequest.ObjectID.ToMnemonic() + "." + writeRequest.m_propertyID.ToString();
					// For present-value writes, the knowledge-base property list of the object
					// type decides what happens. If a priority array is available, the value is
					// written at the given priority; otherwise, if out of service is available,
					// that property is set to true before the write.
					if (writeRequest.m_propertyID == BACstac_Property_ID.PRESENT_VALUE)
					{
						Dictionary<ValueType, TORDAVEXPropertyEntry> overrideProperties = null;
						if (!BACnetDeviceKnowledgeBase.GetObjectPropertyList(28, string.Empty, string.Empty, writeRequest.m_objectType, writeRequest.m_objectInstance, ref overrideProperties, ref errorMessage))
						{
							timedOverrideData.Error = true;
							timedOverrideData.ErrorMessage = "BACnetOutput.IWritable.WriteOverride() Error: " + errorMessage;
							return timedOverrideData;
						}
						TORDAVEXPropertyEntry tordavexPropertyEntry = null;
						if (overrideProperties.TryGetValue(BACstac_Property_ID.PRIORITY_ARRAY, out tordavexPropertyEntry) && tordavexPropertyEntry != null && tordavexPropertyEntry.Support != PropertySupport.PropertyNotAvailable)
						{
							auditMsg = auditMsg + " at priority " + timedOverrideData.OverridePriority;
						}
						else if (overrideProperties.TryGetValue(BACstac_Property_ID.OUT_OF_SERVICE, out tordavexPropertyEntry) && tordavexPropertyEntry != null && tordavexPropertyEntry.Support != PropertySupport.PropertyNotAvailable)
						{
							// Have the device write out of sevice to change the value
							BACWritePropertyRequest outOfSevrvice = new BACWritePropertyRequest(
								request.ServiceID,
								writeRequest.DeviceInstance,
								writeRequest.ObjectID.ObjectType,
								writeRequest.ObjectID.ObjectInstance,
								BACstac_Property_ID.OUT_OF_SERVICE,
								BACstac_Data_Type.BACNET_APPLICATION_TAG_BOOLEAN,
								true);

							// Only a TORDAVEXErrorResponse stops the method here; any other reply
							// to the out-of-service write lets the value write go ahead.
							Response response = syncService.ExecuteSynchronousRequest(outOfSevrvice, 10000);
							if(response is TORDAVEXErrorResponse)
							{
								timedOverrideData.Error = true;
								timedOverrideData.ErrorMessage = response.ToString();
								return timedOverrideData;
							}
						}
					}
					else
					{
						auditMsg = auditMsg + " with restore value of " + timedOverrideData.RestoreValue;
					}
				}
				else if (request is KMDRequestWriteProperty)
				{
					KMDRequestWriteProperty writeRequest = request as KMDRequestWriteProperty;
					auditMsg = auditMsg + writeRequest.NetworkID + "." + writeRequest.DeviceID.ToString() + "." + ((KMDObjectID)writeRequest.Object).ToMnemonic() + "." + writeRequest.PropertyID.ToString();
					// For KMD present-value overrides, out of service is always set to true before
					// the value is written.
					if (writeRequest.PropertyID == NortaZo.TC.KMDGlobals.KMDPropertyID.PROP_PRESENT_VALUE)
					{
						 KMDRequestWriteProperty writeOOS = new KMDRequestWriteProperty(
							request.ServiceID,
							writeRequest.NetworkID,
							writeRequest.DeviceID,
							new KMDObjectID(
								writeRequest.ObjectType, 
								writeRequest.ObjectInstance),
							NortaZo.TC.KMDGlobals.KMDPropertyID.PROP_OUT_OF_SERVICE, 
							true, 
							KMDDataType.BOOL);

						Response response = syncService.ExecuteSynchronousRequest(writeOOS, 10000);
						if(response is TORDAVEXErrorResponse)
						{
							timedOverrideData.Error = true;
							timedOverrideData.ErrorMessage = response.ToString();
							return timedOverrideData;
						}
					}
					else
					{
						auditMsg = auditMsg + " with restore value of " + timedOverrideData.RestoreValue;
					}
				}
				// The actual override write, which waits up to 10 seconds.
				Response immediateResponse = syncService.ExecuteSynchronousRequest(request, 10000);
				if (ProtocolAdapter.IsError(immediateResponse))
				{
					timedOverrideData.Error = true;
					timedOverrideData.ErrorMessage = ProtocolAdapter.GetErrorMsg(immediateResponse);
					return timedOverrideData;
				}

				// Parse the response
				object Value = null;
				if (!ProtocolAdapter.ParseResponse(immediateResponse, ref Value))
				{
					timedOverrideData.Error = true;
					timedOverrideData.ErrorMessage = "Unrecognized PDS response: " + immediateResponse.ToString();
					return timedOverrideData;
				}
				// The formatted values of the reply give the client immediate feedback, one for
				// each entry in FormatStrings.
				List<string> formattedValues = new List<string>();
				foreach (var format in timedOverrideData.FormatStrings)
				{
					try
					{
						var formatCulture = new CultureInfo("en-US");
						formattedValues.Add(string.Format(formatCulture, "{0:" + format + "}", Value));
					}
					catch
					{
						formattedValues.Add(Value.ToString());
					}
				}
				timedOverrideData.FormattedValueStrings = formattedValues;


				((IAuditDal)Dal).CreateAuditLogAction(
					DateTime.Now,       //date
					TordavexModule.DataPoint, //module
					userName,           //userName
					auditMsg,   //ActionMessage
					ref errorMessage);

				// An immediate permanent override ends here. The value has been written and
				// audited, but no override record is stored and no gateway process is started.
				if (interval.Equals(TimeSpan.MaxValue))
					return timedOverrideData;
				else
				{
					timedOverrideData.Overridden = true;
					timedOverrideData.InProgress = true;
				}
			}
			#region Update timed override table
			// Stores or updates the override with its start, stop, isTimed flag, value, priority,
			// restore value and numeric data type; overrideId comes back set.
			if (Dal.CreateOrUpdateTimedOverride(
									ref overrideId,
									timedOverrideData.Tooltip,
									(int)svcType,
									serviceId,
									timedOverrideData.BindingString,
									actionStart, actionStop, isTimed,
									timedOverrideData.OverrideValue,
									timedOverrideData.OverridePriority,
									timedOverrideData.RestoreValue,
									overrideTypeInt,
									ref errorMessage))
			{
				timedOverrideData.Overridden = true;
				timedOverrideData.OverrideId = overrideId;
			}
			else
			{
				timedOverrideData.Error = true;
				timedOverrideData.ErrorMessage = errorMessage;
				return timedOverrideData;
			}
			#endregion
			#region Send update process command to PGS and process agent

			// This is the local toolTip, not the stored one.
			string overrideStatus = toolTip;

			// Send the command to the Protocol Gateway Service
			if (!sendUpdateProcessRequest(pgsClient, overrideId, out errorMessage))
			{
				timedOverrideData.Error = true;
				timedOverrideData.ErrorMessage = errorMessage;
				return timedOverrideData;
			}

			// log the timedOverride request
			string resultMsg = "Override " + overrideStatus + " to " + timedOverrideData.OverrideValue + " is scheduled to " +
				(actionStart == Constants.MIN_DATETIME ? "" : "start at " + actionStart + (actionStop == Constants.MAX_DATETIME ? "" : " and ")) +
				(actionStop == Constants.MAX_DATETIME ? "" : ("end at " + actionStop));

			// Nothing acts on the audit result; the override counts as scheduled either way.
			if (!((IAuditDal)Dal).CreateAuditLogAction(
					DateTime.Now,									//date
					TordavexModule.DataPoint,							//module
					userName,										//userName
					resultMsg,										//ActionMessage
					ref errorMessage))
			{
			}
			// Returned with Overridden true and the stored OverrideId.
			return timedOverrideData;
			#endregion
		}
		/// <summary>
		/// This function cancels timed override. Signature is based on main entity (service) and identifying attribute - requestParams
		/// to keep the bindings compatybile with earlier versions
		/// </summary>
        /// <param name="overrideId">Identity of entry in TimedOverride table containing override</param>
        /// <param name="serviceId">ID of PDS (not PGS)</param>
        /// <param name="requestParams">Request parameters used to identify property to override</param>
		/// <returns>Error message</returns>
		[WebMethod(EnableSession = true)]
		public WebServiceResponse CancelTimedOverride(int overrideId, int serviceId, string requestParams)
		{
			// Cancels a timed override: it asks the gateway to remove its process, writes an audit
			// entry and deletes the database row. It returns an error flag and a message.
			string errorMessage;
			bool error = false;

			int refId = -1;
			string userName = "Anonymous";
			if (Session != null && Session["RefID"] != null)
			{
				refId = (int)Session["RefID"];
				userName = Dal.getUserName(refId);
			}

			SynchronousServiceClient pgsClient;
			// Both permission and a fresh gateway client are required; whichever check fails
			// leaves its message in errorMessage.
			if (Dal.hasTimedOverridePermission(refId, out errorMessage)
				&& pgsStatus.SyncPGSServiceClient(out pgsClient, out errorMessage))
			{
				// Removal request to the gateway, waiting up to 60 seconds.
				var rsp = pgsClient.ExecuteSynchronousRequest(
					new IntegrationRequestProcessRemove(pgsClient.ServiceID, overrideId),
					60000);

				if (rsp is IntegrationResponseProcessRemove)
				{
					((IAuditDal)Dal).CreateAuditLogAction(
							DateTime.Now,									//date
							TordavexModule.DataPoint,							//module
							userName,										//userName
							"Timed Override(" + overrideId + ") has been cancelled by " + userName,// ActionMessage
							ref errorMessage);

					// The database row is deleted only after the gateway has confirmed the
					// removal; if the delete fails, its message is returned.
					error = !Dal.DeleteTimedOverride(overrideId, ref errorMessage);
					// On success the message is cleared, which also throws away any error text
					// from the audit log.
					if (!error) errorMessage = string.Empty;
				}
				else
				{
					error = true;
					errorMessage = rsp.ToString();
				}
			}
			else
			{
				error = true;
			}

			// Error false with an empty message means the override is gone from both the gateway
			// and the database.
			return new WebServiceResponse(error, errorMessage);
		}

        /// <summary>
        /// Given number value of dateTime format and some additional seconds, this function parses and inrements date and time and 
        /// returns new number in orginal format
        /// </summary>
        /// <param name="parseAndIncrementDateTimeData"></param>
        /// <param name="additionalTime"></param>
        /// <returns></returns>
        [WebMethod]
        public ParseAndIncrementDateTimeResponse ParseAndIncrementDateTime(ParseAndIncrementDateTimeResponse parseAndIncrementDateTimeData, int additionalTime)
        {
			// Parses "H:mm:ss yyyy/MM/dd" with en-US rules, adds additionalTime seconds (a
			// negative value subtracts), and writes the result back into the same field.
			CultureInfo ci = new CultureInfo("en-US");
            DateTime dateTime = Constants.MIN_DATETIME;
            if (!DateTime.TryParseExact(parseAndIncrementDateTimeData.DateTime, "H:mm:ss yyyy/MM/dd", ci, DateTimeStyles.None, out dateTime))
            {
                parseAndIncrementDateTimeData.Error = true;
                parseAndIncrementDateTimeData.ErrorMessage = "'" + parseAndIncrementDateTimeData.DateTime + "' is not a valid time and date. Enter a valid time and date in the following format: H:mm:ss yyyy/MM/dd";
                return parseAndIncrementDateTimeData;
            }
            parseAndIncrementDateTimeData.Error = false;
            parseAndIncrementDateTimeData.ErrorMessage = "";
            dateTime = dateTime.AddSeconds(additionalTime);
            // TimeOfDay.ToString gives a two-digit hour, so 9:05:00 comes back as "09:05:00", and
            // the month and day are zero-padded. For example, 23:59:50 plus 20 seconds gives
            // 00:00:10 on the next day, crossing into a new month or year the way DateTime does.
            parseAndIncrementDateTimeData.DateTime = dateTime.TimeOfDay.ToString() + " " + dateTime.Year.ToString() + "/" + dateTime.Month.ToString("d2") + "/" + dateTime.Day.ToString("d2");
            return parseAndIncrementDateTimeData;
        }
		/// <summary>
		///	Converts a value into BACnet write data of the given data type
		/// </summary>
		/// <param name="dataType"></param>
		/// <param name="dataValue"></param>
		/// <param name="objectType"></param>
		/// <param name="propertyId"></param>
		/// <param name="writeData"></param>
		/// <param name="errorMessage"></param>
		/// <returns></returns>
		private bool parseBacData(BACstac_Data_Type dataType, object dataValue, BACstac_Object_Type objectType, BACstac_Property_ID propertyId, out object writeData, out string errorMessage)
		{
			// Converts user text into a BACnet write value of the given type. Success means
			// writeData is not null, so every failure path leaves it null and sets errorMessage.
			writeData = null;
			errorMessage = string.Empty;
			try
			{
				switch (dataType)
				{
					case BACstac_Data_Type.BOOLEAN:
						{
							// Booleans are given as numbers and any value above 0 is true: "1" or
							// "0.5" gives true, "0" or "-1" gives false. Text such as "true"
							// throws a FormatException, which the catch below handles.
							double doubleValue = Convert.ToDouble(dataValue);
							writeData = false;
							if (doubleValue > 0)
							{
								writeData = true;
							}
						}
						break;
					case BACstac_Data_Type.ENUMERATED:
						{
							uint number;
							// Enumerations accept either a number or a member name of the enum
							// type that the knowledge base assigns to this object type and
							// property, matched without regard to letter case.
							if (uint.TryParse(dataValue.ToString(), out number))
							{
								writeData = number;
							}
							else
							{
								System.Type eType = BACnetDeviceKnowledgeBase.GetEnumType(objectType, propertyId);
								try
								{
									// A name that is not a member leaves writeData null, so the
									// method returns false with the parse message.
									writeData = Enum.Parse(eType, dataValue.ToString(), true);
								}
								catch (Exception ex)
								{									
									errorMessage = ex.Message;
								}
							}
						}
						break;
					case BACstac_Data_Type.UNSIGNED_INTEGER:
						writeData = Convert.ToUInt32(dataValue);
						break;
					case BACstac_Data_Type.INTEGER:
						writeData = Convert.ToInt32(dataValue);
						break;
					case BACstac_Data_Type.REAL:
					case BACstac_Data_Type.DOUBLE:
						writeData = Convert.ToDouble(dataValue);
						break;
					// Strings are passed through unchanged.
					case BACstac_Data_Type.CHARACTER_STRING:
						writeData = dataValue;
						break;
					// Date and time types go through the BACnet date/time parsers; a parse failure
					// leaves writeData null.
					case BACstac_Data_Type.BACNET_APPLICATION_TAG_DATE:
						try
						{
							writeData = BACDate.Parse(dataValue.ToString());
						}
						catch
						{
							errorMessage = "'" + dataValue + "' is not a valid BACnet DATE value.";
						}
						break;
					case BACstac_Data_Type.BACNET_APPLICATION_TAG_DATETIME:
						try
						{
							writeData = BACDateTime.Parse(dataValue.ToString());
						}
						catch
						{
							errorMessage = "'" + dataValue + "' is not a valid BACnet DATE value.";
						}
						break;
					case BACstac_Data_Type.BACNET_APPLICATION_TAG_TIME:
						try
						{
							writeData = BACTime.Parse(dataValue.ToString());
						}
						catch
						{
							errorMessage = "'" + dataValue + "' is not a valid BACnet DATE value.";
						}
						break;
					// Any other type is reported as unsupported.
					default:
						errorMessage = "Datatype " + dataType + " is not supported";
						break;
				}
			}
			catch (Exception ex)
			{
				// Conversion exceptions end here with writeData still null; Convert.ToUInt32 on
				// "-5", for example, throws an overflow.
				errorMessage = "Exception on parsing \"" + dataValue + "\" : " + ex.Message;
			}

			return (writeData != null);
		}
		/// <summary>
		///	Converts a value into KMD write data of the given data type
		/// </summary>
		/// <param name="kmdDataType"></param>
		/// <param name="dataValue"></param>
		/// <param name="objectType"></param>
		/// <param name="propertyId"></param>
		/// <param name="writeData"></param>
		/// <param name="errorMessage"></param>
		/// <returns></returns>
		private bool parseKmdData(KMDDataType kmdDataType, object dataValue, KMDObjectType objectType, KMDPropertyID propertyId, out object writeData, out string errorMessage)
		{
			// KMD counterpart of parseBacData, where success is the bSuccess flag that each case
			// sets.
			bool bSuccess = false;
			errorMessage = string.Empty;
			writeData = null;
			try
			{
				switch (kmdDataType)
				{
					// Same numeric boolean rule as the BACnet parser: a value above 0 is true.
					case KMDDataType.BOOL:
						double doubleValue = Convert.ToDouble(dataValue);
						writeData = false;
						if (doubleValue > 0)
						{
							writeData = true;
						}
						bSuccess = true;
						break;
					case KMDDataType.ENUM:
						uint number;
						if (uint.TryParse(dataValue.ToString(), out number))
						{
							writeData = number;
						}
						else
						{
							System.Type eType = KMDDeviceKnowledgeBase.GetEnumType(objectType, propertyId);
							try
							{
								writeData = Enum.Parse(eType, dataValue.ToString(), true);
							}
							catch (Exception ex)
							{
								errorMessage = ex.Message;
							}
						}
						bSuccess = true;
						break;
					case KMDDataType.BYTE:
						writeData = Convert.ToByte(dataValue);
						bSuccess = true;
						break;
					case KMDDataType.INT:
						writeData = Convert.ToInt32(dataValue);
						bSuccess = true;
						break;
					case KMDDataType.UNSIGNED:
					case KMDDataType.WORD:
						writeData = Convert.ToUInt32(dataValue);
						bSuccess = true;
						break;
					// DATE values are numbers here and are converted to double, the same as
					// DOUBLE.
					case KMDDataType.DOUBLE:
					case KMDDataType.DATE:
						writeData = Convert.ToDouble(dataValue);
						bSuccess = true;
						break;
					case KMDDataType.STRING:
						writeData = dataValue.ToString();
						bSuccess = true;
						break;
					// TIME and DATETIME use DateTime.TryParse with the server's current culture.
					case KMDDataType.TIME:
					case KMDDataType.DATETIME:
						DateTime dt;
						if (DateTime.TryParse(dataValue.ToString(), out dt))
						{
							writeData = dt;
							bSuccess = true;
						}
						else
						{
							errorMessage = "'" + dataValue.ToString() + "' is not in the format of " + kmdDataType.ToString();
						}
						break;
					default:
						errorMessage = "Data type " + kmdDataType + " is not supported";
						break;
				}
			}
			catch (Exception ex)
			{
				errorMessage = "Exception on parsing \"" + dataValue + "\" : " + ex.Message;
			}

			// Exceptions from Convert leave bSuccess false.
			return bSuccess;
		}
		/// <summary>
		/// Send a PDS request to PGS to update the drivers and controller with the override changes read from the database
		/// </summary>
        /// <param name="pgsClient">Protocol Gateway Service where processes are executed</param>
        /// <param name="processId">Id of a entry in the TimedOverride table pointing to driver and controller changes</param>
        /// <param name="errorMessage">Out parameter returning error message</param>
        /// <returns>If the command to update is accepted</returns>
		private bool sendUpdateProcessRequest(SynchronousServiceClient pgsClient, int processId, out string errorMessage)
		{
			// Asks the gateway to run or refresh the process for the stored override id, waiting
			// up to 60 seconds. It returns true only for an update-process reply.
			try
			{
				Response rsp = pgsClient.ExecuteSynchronousRequest(
						new IntegrationRequestProcessUpdate(pgsClient.ServiceID, processId),
						60000);
				if (rsp is IntegrationResponseProcessUpdate)
				{
					errorMessage = string.Empty;
					return true;
				}
				else
				{
					errorMessage = rsp.ToString();
				}
			}
			catch (Exception ex)
			{
				errorMessage = ex.Message;
			}
			return false;
		}

		#endregion

		/// <summary>
		/// Works out where a stepper control lands after adding increment, clamped to
		/// [minimumValue, maximumValue]. Current 70 with increment 5 and maximum 72 gives "72"; a
		/// result inside the range, such as 75 with maximum 80, is returned unchanged.
		/// </summary>
		[WebMethod(Description = "Get the parameters needed to move a stepper by [increment]")]
		public StepResponseParameters StepperStep(double increment, double minimumValue, double maximumValue, double currentValue, string dataType)
		{
			bool error = false;
			string errorMessage = string.Empty;
			try
			{
				double afterStep = currentValue + increment;
				if (afterStep < minimumValue)
				{
					errorMessage = minimumValue.ToString();
				}
				else if (afterStep > maximumValue)
				{
					errorMessage = maximumValue.ToString();
				}
				else
				{
					errorMessage = afterStep.ToString();
				}
			}
			catch (Exception ex)
			{
				// If there was an error stop
				error = true;
				errorMessage = ex.Message;
			}

			// The clamped value travels in the second argument, and the third argument is the
			// unchanged current value as text. Both are formatted with the server's current
			// culture.
			return new StepResponseParameters(error, errorMessage, currentValue.ToString());
		}

		/// <summary>
		/// Simple pair of an error flag and a message; a new instance has Error false and Message
		/// empty.
		/// </summary>
		public class ErrorMessage
		{
			private bool _error;
			private string _message = string.Empty;

			/// <summary>
			/// Lets derived types create an instance and set the properties afterwards.
			/// </summary>
			protected ErrorMessage()
			{
			}

			public ErrorMessage(bool error, string message)
			{
				_error = error;
				_message = message;
			}

			public bool Error
			{
				get { return _error; }
				set { _error = value; }
			}

			public string Message
			{
				get { return _message; }
				set { _message = value; }
			}
		}
	}
}
