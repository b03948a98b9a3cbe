/*
 * Drives the portal's web service in-process through Portal.Host, in one of two ways. Post sends
 * form fields to a method path, and Soap wraps the arguments in a SOAP 1.2 envelope; both parse
 * the answer body as XML, which Value then searches by element name. Point and Write only build
 * argument dictionaries. Callers are identified either by a cookie from LogIn or by a session
 * dictionary from Portal.AdminSession. Tests that change a point, schedule or setting share that
 * state with the others, so they restore it in finally blocks. The schedule tests seed database
 * rows before each call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using Xunit;

namespace NortaZo.TC.WebPortal.Tests
{
    /// <summary>
    /// The web service TCWebService.asmx as graphic pages and Design Studio call it: HTTP POST with form fields, SOAP 1.2
    /// where arguments are structured or come back as out parameters. Points and schedules are those of the stand-in's
    /// device model (AHU-1: AI1, AV1 commanded at priority 8 with relinquish default 50, schedule 1); each test puts back
    /// what it changes.
    /// </summary>
    public class WebServiceTests
    {
        /// <summary>
        /// Every result element and every SOAP method element lives in this namespace. Value and
        /// Soap both build names from it, so a mismatch makes Value's First() throw instead of
        /// finding the element.
        /// </summary>
        private static readonly XNamespace ns = "http://webportal.example/";
        /// <summary>
        /// Writes append ",-1" and a priority to this, e.g. AV1 + ",-1,8" for priority 8. The error
        /// texts below read the fields as device, object type, instance and property: "1001,2,9,85"
        /// gives "device 1001 has no AV9".
        /// </summary>
        private const string AV1 = "1001,2,1,85";
        /// <summary>
        /// Same device as AV1 with 0 in the second field. It is written without a priority suffix.
        /// </summary>
        private const string AI1 = "1001,0,1,85";

        /// <summary>
        /// Posts the arguments to TCWebService.asmx/method with an empty-bodied PortalResponse that
        /// carries the cookie. A given session dictionary is passed straight through, which is how
        /// tests act as a logged-in caller without LogIn. A body that isn't XML makes Parse throw.
        /// </summary>
        private static XElement Post(string method, Dictionary<string, string> args, string cookie = null, Dictionary<string, object> session = null)
        {
            return XElement.Parse(Portal.Host.Post("TCWebService.asmx/" + method, new PortalResponse { Body = string.Empty, Cookie = cookie }, args, session: session).Body);
        }

        /// <summary>
        /// The envelope is built by concatenation, so args must already be escaped XML in the order
        /// the method expects. The method element takes ns as its default namespace, which puts the
        /// argument elements in it too.
        /// </summary>
        private static XElement Soap(string method, string args, string cookie = null, Dictionary<string, object> session = null)
        {
            string body = "<soap12:Envelope xmlns:soap12=\"http://www.w3.org/2003/05/soap-envelope\"><soap12:Body><" + method + " xmlns=\"" + ns + "\">" + args
                + "</" + method + "></soap12:Body></soap12:Envelope>";
            // The SOAP 1.2 action travels in the content type as ns followed by the method name.
            return XElement.Parse(Portal.Host.Send("TCWebService.asmx", body, "application/soap+xml; charset=utf-8; action=\"" + ns + method + "\"", cookie, session).Body);
        }

        /// <summary>
        /// DescendantsAndSelf lets one helper read both a bare result element and a whole envelope.
        /// A missing name throws from First(), failing the test rather than yielding null.
        /// </summary>
        private static string Value(XElement answer, string name)
        {
            return answer.DescendantsAndSelf(ns + name).First().Value;
        }

        /// <summary>
        /// Read arguments for BACnetService 2 with a staleness of 60. The format key is added only
        /// when non-null, so Point(AV1) sends no format while Point(AV1, "") sends an empty one.
        /// </summary>
        private static Dictionary<string, string> Point(string parameters, string format = null)
        {
            Dictionary<string, string> args = new Dictionary<string, string> { { "serviceType", "BACnetService" }, { "serviceID", "2" }, { "versionString", "1.0" }, { "requestParams", parameters }, { "maxStaleness", "60" } };
            if (format != null)
            {
                args["format"] = format;
            }
            return args;
        }

        /// <summary>
        /// The parameter key here is requestParameters, not Point's requestParams, and there is no
        /// staleness. A null session sends the write unauthenticated, which the access-denied test
        /// relies on.
        /// </summary>
        private static XElement Write(string parameters, string value, string dataType, Dictionary<string, object> session)
        {
            return Post("WriteValue", new Dictionary<string, string> { { "serviceType", "BACnetService" }, { "serviceID", "2" }, { "versionString", "1.0" }, { "requestParameters", parameters }, { "value", value }, { "dataType", dataType } }, session: session);
        }

        /// <summary>
        /// Returns the result code and the cookie joined by '|', e.g. "0|" plus the cookie on
        /// success; callers split on '|' to get the cookie.
        /// </summary>
        private static string LogIn(string password = "tcadmin", string database = null)
        {
            Dictionary<string, string> args = new Dictionary<string, string> { { "strUser", "Admin" }, { "strPwd", password }, { "serviceName", "Web Test Site" }, { "databaseName", database ?? Portal.DbName } };
            PortalResponse answer = Portal.Host.Post("TCWebService.asmx/Login", new PortalResponse { Body = string.Empty }, args);
            // The root element's text is the numeric result code.
            return XElement.Parse(answer.Body).Value + "|" + answer.Cookie;
        }

        [Fact]
        public void LogInKeepsTheCallerAliveUntilLogOut()
        {
            string[] login = LogIn().Split('|');
            Assert.Equal("0", login[0]);
            Assert.Equal("true", Post("IsAlive", new Dictionary<string, string>(), login[1]).Value);

            // The second IsAlive uses the cookie that LogOut hands back, so it checks the state
            // the logout leaves behind.
            PortalResponse logout = Portal.Host.Post("TCWebService.asmx/LogOut", new PortalResponse { Body = string.Empty, Cookie = login[1] }, new Dictionary<string, string>());
            Assert.Equal("false", Post("IsAlive", new Dictionary<string, string>(), logout.Cookie).Value);
        }

        [Fact]
        public void LogInRefusesAWrongPasswordAndAnotherSite()
        {
            // A wrong password yields code 1 with an empty cookie. For an unknown database only
            // the code is checked, since a cookie may follow it.
            Assert.Equal("1|", LogIn("wrong"));
            Assert.Equal("2|", LogIn(database: "another").Substring(0, 2));
        }

        [Fact]
        public void PublishedPageConfigAndImageInChunksLandInTheSiteFolderTillUnpublished()
        {
            string cookie = LogIn().Split('|')[1];
            // Published files land under the hosted folder's sites directory, in a folder named
            // after the database.
            string site = Path.Combine(PortalHost.HostedFolder, "sites", Portal.DbName);
            string b64 = Convert.ToBase64String(new byte[] { 1, 2, 3 });

            // The page is sent as base64 bytes, and the text asserted below is what must come back
            // from disk.
            Assert.Equal("OK", Value(Soap("AddPage", "<siteName>" + Portal.DbName + "</siteName><Filename>7.aspx</Filename><FileData>" + Convert.ToBase64String(new byte[] { 60, 112, 62 }) + "</FileData>", cookie), "AddPageResult"));
            Assert.Equal("OK", Value(Soap("AddConfig", "<siteName>" + Portal.DbName + "</siteName><Filename>7.config</Filename><FileData>" + b64 + "</FileData>", cookie), "AddConfigResult"));
            // Three chunks flagged start, middle and end, each carrying the same three bytes;
            // after a start, each later chunk is appended, so the image ends as nine bytes.
            foreach (string chunk in new[] { "<startOfFile>true</startOfFile><endOfFile>false</endOfFile>", "<startOfFile>false</startOfFile><endOfFile>false</endOfFile>", "<startOfFile>false</startOfFile><endOfFile>true</endOfFile>" })
            {
                Assert.Equal("OK", Value(Soap("AddImage", "<siteName>" + Portal.DbName + "</siteName><filename>7.png</filename><fileData>" + b64 + "</fileData>" + chunk, cookie), "AddImageResult"));
            }
            Assert.Equal("<p>", File.ReadAllText(Path.Combine(site, "7.aspx")));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(site, "Config", "7.config")));
            Assert.Equal(new byte[] { 1, 2, 3, 1, 2, 3, 1, 2, 3 }, File.ReadAllBytes(Path.Combine(site, "Images", "7.png")));
            // An empty site name is refused with false and touches nothing, as the next assert
            // shows.
            Assert.Equal("false", Value(Soap("UnpublishSite", "<siteName></siteName>", cookie), "UnpublishSiteResult"));
            Assert.True(File.Exists(Path.Combine(site, "7.aspx")));

            // bRemoved comes back as an out parameter in the SOAP answer. Removing page 7 deletes
            // every 7.* file under the site, including the config and image subfolders.
            XElement unpublished = Soap("UnpublishPage", "<siteName>" + Portal.DbName + "</siteName><PageID>7</PageID>", cookie);
            Assert.Equal("true", Value(unpublished, "bRemoved"));
            Assert.Empty(Directory.GetFiles(site, "7.*", SearchOption.AllDirectories));
            // Removing the site deletes the whole folder, so this runs after the per-file checks.
            Assert.Equal("true", Value(Soap("UnpublishSite", "<siteName>" + Portal.DbName + "</siteName>", cookie), "UnpublishSiteResult"));
            Assert.False(Directory.Exists(site));
        }

        [Fact]
        public void CustomSiteBannerReplacesTheSitesBannerTillRemoved()
        {
            string cookie = LogIn().Split('|')[1];
            string images = Path.Combine(PortalHost.HostedFolder, "sites", "Banner Site", "Images");
            // "AQID" is the base64 of the three bytes checked below.
            Func<string, string> set = extension => Value(Soap("SetCustomSiteBanner", "<siteName>Banner Site</siteName><fileData>AQID</fileData><fileTypeExtension>" + extension + "</fileTypeExtension>", cookie), "SetCustomSiteBannerResult");

            Assert.Equal("true", set(".gif"));
            // A second banner with another extension replaces the first, so only custom_banner.png
            // is left and no .gif remains.
            Assert.Equal("true", set(".png"));
            Assert.Equal(new[] { "custom_banner.png" }, Directory.GetFiles(images, "custom_banner.*").Select(Path.GetFileName));
            Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(images, "custom_banner.png")));

            Assert.Equal("true", Value(Soap("RemoveCustomSiteBanner", "<siteName>Banner Site</siteName>", cookie), "RemoveCustomSiteBannerResult"));
            Assert.Empty(Directory.GetFiles(images, "custom_banner.*"));
        }

        [Fact]
        public void PublishingIsRefusedWithoutLogInAndAnImageChunkWithoutItsStart()
        {
            // Without a cookie the service answers with an error text in AddPageResult rather than
            // a SOAP fault.
            Assert.Equal("Fail to Add Page: failed to authenticate user", Value(Soap("AddPage", "<siteName>x</siteName><Filename>7.aspx</Filename><FileData>AA==</FileData>"), "AddPageResult"));
            string cookie = LogIn().Split('|')[1];
            // A chunk with startOfFile false, and no start sent for 8.png, is refused as an
            // interrupted upload; the site name "x" never matters.
            Assert.Equal("Fail to AddImage: The upload was interrupted.", Value(Soap("AddImage", "<siteName>x</siteName><filename>8.png</filename><fileData>AA==</fileData><startOfFile>false</startOfFile><endOfFile>true</endOfFile>", cookie), "AddImageResult"));
        }

        [Fact]
        public void PointIsReadDirectlyWithItsType()
        {
            // A direct read with format "0.0" gives one decimal. An unreachable device 1009
            // answers in Message rather than failing the call.
            XElement answer = Post("ReadDirectValueAndType", Point(AV1, "0.0"));

            Assert.Equal("false", Value(answer, "Error"));
            Assert.Equal("55.0", Value(answer, "Message"));
            Assert.Equal("REAL", Value(answer, "DataType"));
            Assert.Equal("Device 1009 does not answer.", Value(Post("ReadDirectValueAndType", Point("1009,2,1,85", "0.0")), "Message"));
        }

        [Fact]
        public void CachedReadAnswersOnceReadAndAWriteReplacesItsValue()
        {
            // The test expects the first cached read of AV1 to report Error true. The loop then
            // polls every 200 ms, at most 50 times (about ten seconds), until an answer without an
            // error arrives.
            Assert.Equal("true", Value(Post("ReadValue", Point(AV1, "0.00")), "Error"));
            XElement cached = null;
            // If no good answer arrives, the assert below runs on the last error answer and fails
            // there.
            for (int i = 0; i < 50 && (cached == null || Value(cached, "Error") == "true"); i++)
            {
                Thread.Sleep(200);
                cached = Post("ReadValue", Point(AV1, "0.00"));
            }
            Assert.Equal("55.00", Value(cached, "Message"));

            Dictionary<string, object> session = Portal.AdminSession();
            try
            {
                // The write at priority 8 replaces the cached value at once. The next ReadValue
                // returns "57" without polling, and unformatted despite "0.00".
                Assert.Equal("57", Value(Write(AV1 + ",-1,8", "57", "REAL", session), "Message"));
                Assert.Equal("57", Value(Post("ReadValue", Point(AV1, "0.00")), "Message"));
            }
            finally
            {
                // Puts 55 back at priority 8, the value the other tests read.
                Write(AV1 + ",-1,8", "55", "REAL", session);
            }
        }

        [Fact]
        public void PrioritiesShowTheCommandedValues()
        {
            // The answer has one element per priority, P1 to P16. P8 holds 55 and unset slots come
            // back as empty strings.
            XElement answer = Post("ReadDirectPrioritiesValue", Point(AV1));

            Assert.Equal("55", Value(answer, "P8"));
            Assert.Equal(string.Empty, Value(answer, "P16"));
            // The priority read fails as a whole when the property's data type is unknown for the
            // object type.
            Assert.Equal("Unable to get object property list Error: The data type of property 85 of object type 17 is not known.", Value(Post("ReadDirectPrioritiesValue", Point("1001,17,1,85")), "Message"));
        }

        [Fact]
        public void SeveralBindingsAreReadAtOnceEachWithItsFormatsAndTheOverrideLicence()
        {
            // Each row is index, service type, service id, request parameters, format and property
            // override, turned into one BindingInfo element; the rows are concatenated.
            string bindings = string.Concat(new[]
            {
                new[] { "0", "BACnetService", "2", AV1, "0.0", "" },
                new[] { "1", "BACnetService", "2", AV1, "", "PA" },
                new[] { "2", "KMDService", "3", "1,1,37,1,85", "0", "" },
                new[] { "3", "BACnetService", "2", "1001,2,9,85", "", "" }
            }.Select(b => "<BindingInfo><BindingIndex>" + b[0] + "</BindingIndex><ServiceType>" + b[1] + "</ServiceType><ServiceId>" + b[2] + "</ServiceId><VersionString>1.0</VersionString><RequestParams>"
                + b[3] + "</RequestParams><MaxStaleness>0</MaxStaleness><Formats><string>" + b[4] + "</string></Formats><OverrideId>0</OverrideId><PropertyOverride>" + b[5] + "</PropertyOverride></BindingInfo>"));

            // Answers are keyed by BindingIndex, so their order doesn't matter. A repeated index
            // would make ToDictionary throw.
            Dictionary<int, XElement> read = Soap("ReadValuesDirect", "<bindingList>" + bindings + "</bindingList>", session: Portal.AdminSession())
                .Descendants(ns + "ReadBindingResponse").ToDictionary(r => int.Parse(Value(r, "BindingIndex")));

            Assert.Equal(new[] { "55.0" }, read[0].Element(ns + "ValueStrings").Elements().Select(v => v.Value));
            Assert.Equal("false", Value(read[0], "ReadOnly"));
            // Binding 0 reads normally but still carries the licence text in DisabledMessage.
            Assert.Equal("The Protocol Gateway is not licensed.", Value(read[0], "DisabledMessage"));
            // Override "PA" returns all 16 priority slots. Element 7 (zero-based) is priority 8,
            // holding 55.
            Assert.Equal("55", read[1].Element(ns + "ValueStrings").Elements().ElementAt(7).Value);
            Assert.Equal(16, read[1].Element(ns + "ValueStrings").Elements().Count());
            // The KMD binding with format "0" reads 180, the value the KMD write test restores.
            Assert.Equal("180", Value(read[2], "ValueStrings"));
            Assert.Equal("DOUBLE", Value(read[2], "DataType"));
            // The missing AV9 marks an error only on its own binding; the other three still
            // answer.
            Assert.Equal("true", Value(read[3], "Error"));
            Assert.Equal("unknown-object: device 1001 has no AV9.", Value(read[3], "ValueStrings"));
        }

        [Fact]
        public void WrittenPriorityCommandsThePointAndRelinquishingFallsBackToTheDefault()
        {
            Dictionary<string, object> session = Portal.AdminSession();
            // WriteValueEx takes a structured writeInfo, hence SOAP. Under BACnet a lower number
            // wins, so priority 6 overrides the 55 at priority 8.
            string info = "<writeInfo><BindingIndex>4</BindingIndex><ServiceType>BACnetService</ServiceType><ServiceId>2</ServiceId><VersionString>1.0</VersionString><RequestParameters>" + AV1
                + ",-1</RequestParameters><Value>60.5</Value><DataType>REAL</DataType><Priority>6</Priority><Formats><string>0.00</string></Formats></writeInfo>";
            try
            {
                XElement written = Soap("WriteValueEx", info, session: session);
                Assert.Equal("false", Value(written, "Error"));
                // The result is formatted with "0.00", giving "60.50", while the direct read with
                // an empty format below gives "60.5".
                Assert.Equal("60.50", Value(written, "FormattedValueStrings"));
                Assert.Equal("60.5", Value(Post("ReadDirectValueAndType", Point(AV1, "")), "Message"));

                // A NULL-typed write with an empty value relinquishes that priority. Dropping 6
                // exposes the 55 at 8, and dropping 8 leaves the relinquish default of 50.
                Write(AV1 + ",-1,6", string.Empty, "BACNET_APPLICATION_TAG_NULL", session);
                Assert.Equal("55", Value(Post("ReadDirectValueAndType", Point(AV1, "")), "Message"));
                Write(AV1 + ",-1,8", string.Empty, "BACNET_APPLICATION_TAG_NULL", session);
                Assert.Equal("50", Value(Post("ReadDirectValueAndType", Point(AV1, "")), "Message"));
            }
            finally
            {
                // Relinquishes 6 even if the test stopped early, then rewrites 55 at 8 so the
                // point is back where it started.
                Write(AV1 + ",-1,6", string.Empty, "BACNET_APPLICATION_TAG_NULL", session);
                Write(AV1 + ",-1,8", "55", "REAL", session);
            }
        }

        [Fact]
        public void WriteNeedsAContributorAndTheValueTypeOfThePoint()
        {
            // With no session the write is denied. With an admin session, a BOOLEAN sent to a REAL
            // point is refused, and the point's type is named in the message.
            Assert.Equal("Write access denied.  Insufficient privileges.", Value(Write(AV1 + ",-1,8", "60", "REAL", null), "Message"));
            Assert.Equal("invalid-data-type: AV1 takes REAL values.", Value(Write(AV1 + ",-1,8", "1", "BOOLEAN", Portal.AdminSession()), "Message"));
        }

        [Fact]
        public void KmdPointIsWrittenAndReadBack()
        {
            Dictionary<string, object> session = Portal.AdminSession();
            // KMD parameters use their own five-field form. The finally block writes 180 back,
            // which the multi-binding test expects on binding 2.
            Dictionary<string, string> write = new Dictionary<string, string> { { "serviceType", "KMDService" }, { "serviceID", "3" }, { "versionString", "1.0" }, { "requestParameters", "1,1,37,1,85" }, { "value", "175" }, { "dataType", "DOUBLE" } };
            Dictionary<string, string> read = new Dictionary<string, string> { { "serviceType", "KMDService" }, { "serviceID", "3" }, { "versionString", "1.0" }, { "requestParams", "1,1,37,1,85" }, { "maxStaleness", "0" }, { "format", "0.0" } };
            try
            {
                Assert.Equal("175", Value(Post("WriteValue", write, session: session), "Message"));
                Assert.Equal("175.0", Value(Post("ReadDirectValueAndType", read), "Message"));
            }
            finally
            {
                write["value"] = "180";
                Post("WriteValue", write, session: session);
            }
        }

        [Fact]
        public void OutOfServiceIsReadAndWrittenAndLetsAnInputTakeAValue()
        {
            Dictionary<string, object> session = Portal.AdminSession();
            // The write uses lower-case "protocol" while the read uses "Protocol" and "ServiceID";
            // the keys are sent exactly as written here.
            Dictionary<string, string> outOfService = new Dictionary<string, string> { { "protocol", "BACnetService" }, { "serviceID", "2" }, { "versionString", "1.0" }, { "requestParams", AI1 }, { "value", "true" } };
            Dictionary<string, string> read = new Dictionary<string, string> { { "Protocol", "BACnetService" }, { "ServiceID", "2" }, { "versionString", "1.0" }, { "requestParams", AI1 }, { "maxStaleness", "0" } };
            // AI1 starts in service, read as "False", and a value write is denied while it stays
            // so.
            Assert.Equal("False", Value(Post("ReadOutOfService", read), "Message"));
            Assert.Equal("write-access-denied: AI1 is in service.", Value(Write(AI1, "60", "REAL", session), "Message"));
            try
            {
                // Setting out of service true answers "WriteRequest used", after which a value
                // write without a priority suffix is accepted.
                Assert.Equal("WriteRequest used", Value(Post("WriteOutOfServiceValue", outOfService, session: session), "Message"));
                Assert.Equal("60", Value(Write(AI1, "60", "REAL", session), "Message"));
                Assert.Equal("60", Value(Post("ReadDirectValueAndType", Point(AI1, "")), "Message"));
            }
            finally
            {
                // The value goes back to 55.4 while AI1 is still out of service. Putting it back
                // in service first would get that write denied.
                Write(AI1, "55.4", "REAL", session);
                outOfService["value"] = "false";
                Post("WriteOutOfServiceValue", outOfService, session: session);
            }
        }
        // Virtual schedule 1 is kept in schedule 1 of AHU-1.
        private static XElement Schedule(string method, string argument = null, string xml = null)
        {
            // ON CONFLICT DO NOTHING lets every call seed the rows without failing on rows an
            // earlier call inserted.
            Portal.Sql("INSERT INTO virtual_schedule (id, name) VALUES (1, 'Supply Air') ON CONFLICT DO NOTHING; "
                + "INSERT INTO schedule_object VALUES (1, true, 2, 1001, 1, 'Supply Air Setpoint Schedule') ON CONFLICT DO NOTHING");
            // The optional argument is built as an XElement holding the XML as text, so the XML is
            // escaped and reaches the service as a string.
            return Soap(method, "<VirtualScheduleID>1</VirtualScheduleID>" + (argument == null ? string.Empty : new XElement(ns + argument, xml).ToString()));
        }

        private static string Message(XElement answer)
        {
            // Checking Error here stops a test at the first call that failed, with that call's
            // answer in the failure.
            Assert.Equal("false", Value(answer, "Error"));
            return Value(answer, "Message");
        }

        [Fact]
        public void ScheduleInfoGivesAndTakesTheEffectivePeriodAndDefault()
        {
            // The text read here is what the finally block writes back.
            string info = Message(Schedule("GetScheduleInfo"));
            Assert.Equal("<General><Period><Date Month='1' Day='1' Year='2024' /><Date Month='255' Day='255' Year='65535' /></Period><DefaultValue Type='REAL'>60</DefaultValue></General>", info);
            try
            {
                string status = Message(Schedule("SetScheduleInfo", "XMLInfo", "<General><Period><Date Month='3' Day='1' Year='2025' /><Date Month='10' Day='31' Year='2025' /></Period><DefaultValue Type='REAL'>62.5</DefaultValue></General>"));
                // The status lists each device object the virtual schedule maps to; Error='False'
                // means that object took the change.
                Assert.Equal("<Status><DeviceObject ServiceID='2' DeviceID='1001' ObjectID='1' DeviceName='' ObjectName='Supply Air Setpoint Schedule' ><ErrorMessage Error='False'></ErrorMessage></DeviceObject></Status>", status);
                Assert.Equal("<General><Period><Date Month='3' Day='1' Year='2025' /><Date Month='10' Day='31' Year='2025' /></Period><DefaultValue Type='REAL'>62.5</DefaultValue></General>", Message(Schedule("GetScheduleInfo")));
            }
            finally
            {
                Schedule("SetScheduleInfo", "XMLInfo", info);
            }
        }

        [Fact]
        public void ScheduleInfoRefusesAnImpossibleDateAndARangeEndingBeforeItStarts()
        {
            string period = "<General><Period><Date Month='{0}' Day='{1}' Year='2025' /><Date Month='1' Day='31' Year='2025' /></Period><DefaultValue Type='REAL'>62.5</DefaultValue></General>";
            // Each message ends with "\n". A 30th of February is rejected as a start date, and a
            // start one day after the end is rejected as a range.
            Assert.Equal("Invalid Start Date: 2/30/2025 is not a date.\n", Value(Schedule("SetScheduleInfo", "XMLInfo", string.Format(period, 2, 30)), "Message"));
            Assert.Equal("Invalid Date Range: The range ends before it starts.\n", Value(Schedule("SetScheduleInfo", "XMLInfo", string.Format(period, 2, 1)), "Message"));
            // Goes through Soap directly, since Schedule seeds rows only for virtual schedule 1;
            // id 99 maps to no object.
            Assert.Equal("This schedule does not reference at least one BACnet schedule object.\n", Value(Soap("GetScheduleInfo", "<VirtualScheduleID>99</VirtualScheduleID>"), "Message"));
        }

        [Fact]
        public void WeeklyScheduleIsReadAndWritten()
        {
            string weekly = Message(Schedule("GetWeeklySchedule"));
            Assert.StartsWith("<WeeklySchedule><Day Number=\"1\"><TimeValue Time=\"07:00:00\" Type=\"REAL\">55</TimeValue><TimeValue Time=\"18:00:00\" Type=\"REAL\">60</TimeValue></Day>", weekly);
            try
            {
                // The replace changes every 07:00:00 in the weekly text, not just day 1's.
                Message(Schedule("SetWeeklySchedule", "XMLWeeklySchedule", weekly.Replace("07:00:00", "06:30:00")));
                // Splitting on the time and subtracting one counts occurrences. Five means the
                // weekly text read at the start held 07:00:00 five times.
                Assert.Equal(5, Message(Schedule("GetWeeklySchedule")).Split(new[] { "06:30:00" }, StringSplitOptions.None).Length - 1);
            }
            finally
            {
                Schedule("SetWeeklySchedule", "XMLWeeklySchedule", weekly);
            }
        }

        [Fact]
        public void ExceptionScheduleIsReadAndWritten()
        {
            string exceptions = Message(Schedule("GetExceptionSchedule"));
            Assert.Equal("<ExceptionSchedule><SpecialEvent Priority=\"10\"><Date>12/25/*</Date><TimeValue Time=\"00:00:00\" Type=\"REAL\">60</TimeValue></SpecialEvent></ExceptionSchedule>", exceptions);
            // A second event with a date range is appended just before the closing tag.
            string added = exceptions.Replace("</ExceptionSchedule>", "<SpecialEvent Priority=\"5\"><DateRange From=\"7/1/2025\" To=\"7/14/2025\" /><TimeValue Time=\"08:00:00\" Type=\"REAL\">58</TimeValue></SpecialEvent></ExceptionSchedule>");
            try
            {
                Message(Schedule("SetExceptionSchedule", "XMLExceptionSchedule", added));
                // The read-back must match the written text exactly, so the service keeps order
                // and attribute formatting.
                Assert.Equal(added, Message(Schedule("GetExceptionSchedule")));
            }
            finally
            {
                Schedule("SetExceptionSchedule", "XMLExceptionSchedule", exceptions);
            }
        }

        [Fact]
        public void TimedOverrideIsRefusedByTheProtocolGatewayLicence()
        {
            string data = "<timedOverrideData><Overridable>true</Overridable><ServiceId>2</ServiceId><ServiceType>BACnetService</ServiceType><BindingString>" + AV1 + ",-1</BindingString>"
                + "<VersionString>1.0</VersionString><OverrideValue>65</OverrideValue><DataType>REAL</DataType><OverrideType>Immediate</OverrideType><OverrideDuration>01:00:00</OverrideDuration>"
                + "<OverridePriority>8</OverridePriority></timedOverrideData>";

            XElement answer = Soap("ScheduleOverride", data, session: Portal.AdminSession());

            Assert.Equal("true", Value(answer, "Error"));
            Assert.Equal("The Protocol Gateway is not licensed.", Value(answer, "ErrorMessage"));
            // The value is still 55.0, showing that a refused override writes nothing.
            Assert.Equal("55.0", Value(Post("ReadDirectValueAndType", Point(AV1, "0.0")), "Message"));

            // Cancelling is refused for the same licence reason, and here the text comes back in
            // Message rather than ErrorMessage.
            XElement cancelled = Soap("CancelTimedOverride", "<overrideId>1</overrideId><serviceId>2</serviceId><requestParams>" + AV1 + ",-1</requestParams>", session: Portal.AdminSession());
            Assert.Equal("true", Value(cancelled, "Error"));
            Assert.Equal("The Protocol Gateway is not licensed.", Value(cancelled, "Message"));
        }

        [Fact]
        public void AlarmCountOfAUserCountsTheAlarmsWaitingForAcknowledgement()
        {
            // The count is taken before inserting, so alarms already in the table don't affect the
            // result.
            int before = int.Parse(Post("AnyAlarmsByUser", new Dictionary<string, string> { { "userId", "1" } }).Value);
            // The first two rows keep the fixed old acknowledgement time and the third is
            // acknowledged now; only the first two add to the count.
            Portal.Sql("INSERT INTO alarm (id, service_id, device_instance, object_mnemonic, time_stamp, message, ack_required, ack_time_user) VALUES "
                + "(901, 2, 1001, 'AI1', now(), 'High', true, '1753-01-01'), (902, 2, 1001, 'AI2', now(), 'Low', true, '1753-01-01'), (903, 2, 1001, 'AV1', now(), 'Acked', true, now())");
            try
            {
                Assert.Equal(before + 2, int.Parse(Post("AnyAlarmsByUser", new Dictionary<string, string> { { "userId", "1" } }).Value));
            }
            finally
            {
                // Deletes exactly the three inserted ids so the table is as it was.
                Portal.Sql("DELETE FROM alarm WHERE id BETWEEN 901 AND 903");
            }
        }

        [Fact]
        public void SessionTimeoutIsReadAndChangedInTheSiteSettings()
        {
            XElement timeout = Soap("GetSessionTimeout", string.Empty);
            Assert.Equal("true", Value(timeout, "GetSessionTimeoutResult"));
            Assert.Equal("1200", Value(timeout, "sessionTimeout"));
            // Reading needs no cookie, but setting without one answers false and leaves 1200.
            Assert.Equal("false", Value(Soap("SetSessionTimeout", "<sessionTimeout>1800</sessionTimeout>"), "SetSessionTimeoutResult"));
            Assert.Equal("1200", Value(Soap("GetSessionTimeout", string.Empty), "sessionTimeout"));
            string cookie = LogIn().Split('|')[1];
            try
            {
                Assert.Equal("true", Value(Soap("SetSessionTimeout", "<sessionTimeout>1800</sessionTimeout>", cookie), "SetSessionTimeoutResult"));
                Assert.Equal("1800", Value(Soap("GetSessionTimeout", string.Empty), "sessionTimeout"));
                // The 1800 seconds are stored in web.config in minutes: 1800 / 60 = 30.
                Assert.Contains("timeout=\"30\"", File.ReadAllText(Path.Combine(PortalHost.HostedFolder, "web.config")));
            }
            finally
            {
                // Restores 1200 with the same cookie, since an unauthenticated set is refused.
                Soap("SetSessionTimeout", "<sessionTimeout>1200</sessionTimeout>", cookie);
            }
        }
    }
}
