/*
 * Exercises Default.aspx, Logout.aspx and the master page through the hosted portal, mostly by
 * reading labels with PortalResponse.Text. LogIn submits the real log-on form, while the other
 * tests inject the administrator session directly or send no session. Several tests add users,
 * kiosks and pages or switch site settings by SQL and undo them in finally blocks, because every
 * test shares one database. With the right password, and in anonymous mode, the portal stops at
 * its licence message.
 */
using System.Collections.Generic;
using Xunit;

namespace NortaZo.TC.WebPortal.Tests
{
    /// <summary>The portal's start: log-in page, log-in, log-out, anonymous and kiosk modes, the master page.</summary>
    public class LogInTests
    {
        /// <summary>
        /// Fetches the page first so the post carries its hidden state fields, and bSubmit with
        /// "Log On" marks the log-on button as clicked.
        /// </summary>
        private static PortalResponse LogIn(string user, string password)
        {
            PortalResponse page = Portal.Host.Get("Default.aspx");
            return Portal.Host.Post("Default.aspx", page, new Dictionary<string, string> { { "ctl00$ContentPlaceHolder1$tUser", user }, { "ctl00$ContentPlaceHolder1$tPassword", password }, { "ctl00$ContentPlaceHolder1$bSubmit", "Log On" } });
        }

        [Fact]
        public void LoginPageOpensWithTheSiteNameFromTheDatabase()
        {
            PortalResponse page = Portal.Host.Get("Default.aspx");

            Assert.Equal(200, page.Status);
            // "Web Test Site" is the name Portal writes into the site row when it creates the
            // database.
            Assert.Equal("Log on to Web Test Site", page.Text("ContentPlaceHolder1_lblSignInHeader"));
            Assert.Contains("ContentPlaceHolder1_tUser", page.Body);
        }

        [Fact]
        public void WrongPasswordIsTold()
        {
            Assert.Equal("The username and password are incorrect.", LogIn("Admin", "wrong").Text("ContentPlaceHolder1_lblError"));
        }

        [Fact]
        public void RightPasswordReachesTheLicenceCheckWhichRefuses()
        {
            // The licence message in place of the wrong-password one shows that tcadmin was
            // accepted.
            Assert.Equal("No web licenses are available.", LogIn("Admin", "tcadmin").Text("ContentPlaceHolder1_lblError"));

            // User 91 copies Admin's password hash, so the same password works, and gets an expiry
            // far ahead and membership of Operators. The apostrophe is doubled for SQL, and the
            // test checks that such a name still gets as far as the licence check.
            Portal.Sql("INSERT INTO web_user (id, user_name, pwd_hash, pwd_expires) SELECT 91, 'O''Brien', pwd_hash, '2099-12-31' FROM web_user WHERE user_name = 'Admin'; INSERT INTO user_group SELECT 91, id FROM web_group WHERE name = 'Operators'");
            try
            {
                Assert.Equal("No web licenses are available.", LogIn("O'Brien", "tcadmin").Text("ContentPlaceHolder1_lblError"));
            }
            finally
            {
                Portal.Sql("DELETE FROM web_user WHERE id = 91");
            }
        }

        [Fact]
        public void LogOutClearsTheSessionAndReturnsToTheLoginPageWithItsReason()
        {
            // The injected session yields a logged-in session cookie that the next two requests
            // reuse.
            PortalResponse loggedIn = Portal.Host.Get("Default.aspx", session: Portal.AdminSession());

            // typ carries "Admin|Web session timed out.", and the redirect keeps only the text
            // after '|' as typ for the log-in page.
            PortalResponse logout = Portal.Host.Get("Logout.aspx", "typ=Admin|Web session timed out.", cookie: loggedIn.Cookie);
            Assert.Equal(302, logout.Status);
            Assert.EndsWith("Default.aspx?typ=Web session timed out.", logout.Location);

            // With the same cookie, the reason appears as the error text and the page offers a Log
            // On link again.
            PortalResponse login = Portal.Host.Get("Default.aspx", "typ=Web session timed out.", cookie: loggedIn.Cookie);
            Assert.Equal("Web session timed out.", login.Text("ContentPlaceHolder1_lblError"));
            Assert.Contains(">Log On</a>", login.Body);
        }

        [Fact]
        public void MasterPageShowsTheUserTheSiteAndTheFooter()
        {
            // Switches anonymous access on for this test only; the finally block switches it back.
            Portal.Sql("UPDATE site SET anonymous_access = true");
            try
            {
                PortalResponse page = Portal.Host.Get("Default.aspx", session: Portal.AdminSession());

                Assert.Equal("Logged in as 'Admin'", page.Text("lLogInStatus"));
                Assert.Equal("Web Test Site", page.Text("lblSiteInfo"));
                Assert.Equal("Web Test Site", page.Text("lblFooterSiteName"));
                Assert.Contains("TORDAVEX Controls, all rights reserved", page.Text("LabelCopyright"));
                Assert.StartsWith("TotalControl v", page.Text("lblTCVersion"));
            }
            finally
            {
                Portal.Sql("UPDATE site SET anonymous_access = false");
            }
        }
    
        [Fact]
        public void AnonymousModeStopsAtTheLicenceCheck()
        {
            Portal.Sql("UPDATE site SET anonymous_access = true");
            try
            {
                // Sends no session, so only anonymous mode decides what the page shows.
                PortalResponse page = Portal.Host.Get("Default.aspx");

                Assert.Equal("No web licenses are available.", page.Text("ContentPlaceHolder1_lblError"));
                Assert.Contains("ContentPlaceHolder1_tUser", page.Body);
            }
            finally
            {
                Portal.Sql("UPDATE site SET anonymous_access = false");
            }
        }

        [Fact]
        public void KioskAddressIsRefusedItsPagesBehindTheLicence()
        {
            Portal.Sql("INSERT INTO page (id, title) VALUES (7, 'Lobby'); INSERT INTO kiosk (address) VALUES ('127.0.0.1'); INSERT INTO kiosk_page SELECT id, 7 FROM kiosk");
            try
            {
                PortalResponse page = Portal.Host.Get("Default.aspx");

                Assert.Equal("There are no graphic pages assigned to this kiosk location.", page.Text("ContentPlaceHolder1_lblError"));
                Assert.Equal("Kiosk Mode", page.Text("lLogInStatus"));
            }
            finally
            {
                // Removing the kiosk row ends kiosk mode for the tests that follow.
                Portal.Sql("DELETE FROM kiosk; DELETE FROM page");
            }
        }
    }
}
