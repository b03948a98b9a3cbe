using System;

namespace NortaZo.TC.Globals
{
    /// <summary>
    /// The kind of licence key a site runs with (the web portal's header shows it).
    /// </summary>
    public enum LicenseType
    {
        None = 0,
        TechSupportLicense = 1,
        DeveloperInstallLicense = 2,
        TORDAVEXBannerLicense = 3
    }

    /// <summary>
    /// Asks the System Monitor for the site's name and licence; answered by <see cref="TORDAVEXSiteInfoResponse"/>.
    /// </summary>
    [Serializable]
    public class TORDAVEXRequestSiteInfo : Request
    {
        public TORDAVEXRequestSiteInfo(int serviceID)
            : base(serviceID)
        {
        }
    }

    [Serializable]
    public class TORDAVEXSiteInfoResponse : TORDAVEXResponse
    {
        public TORDAVEXSiteInfoResponse(Request clientRequest, string siteName, LicenseType keyType, string techName, string expires)
            : base(clientRequest)
        {
            SiteName = siteName;
            KeyType = keyType;
            TechName = techName;
            Expires = expires;
        }

        public string SiteName { get; }

        public LicenseType KeyType { get; }

        public string TechName { get; }

        /// <summary>"never" or the date the licence expires.</summary>
        public string Expires { get; }
    }

    /// <summary>
    /// Asks the System Monitor whether the web session still holds a web licence.
    /// </summary>
    [Serializable]
    public class TORDAVEXRequestCheckWebUser : Request
    {
        private readonly string m_SessionID;
        private readonly string m_HostName;
        private readonly int m_TimeoutSeconds;

        public TORDAVEXRequestCheckWebUser(int serviceID, string sessionID, string hostName, int timeoutSeconds)
            : base(serviceID)
        {
            m_SessionID = sessionID;
            m_HostName = hostName;
            m_TimeoutSeconds = timeoutSeconds;
        }
    }

    /// <summary>
    /// Asks the System Monitor for a web licence for a user logging in.
    /// </summary>
    [Serializable]
    public class TORDAVEXRequestLoginWebUser : Request
    {
        private readonly string m_UserName;
        private readonly string m_SessionID;
        private readonly string m_HostName;
        private readonly int m_TimeoutSeconds;

        public TORDAVEXRequestLoginWebUser(int serviceID, string userName, string sessionID, string hostName, int timeoutSeconds)
            : base(serviceID)
        {
            m_UserName = userName;
            m_SessionID = sessionID;
            m_HostName = hostName;
            m_TimeoutSeconds = timeoutSeconds;
        }
    }

    /// <summary>
    /// Tells the System Monitor a web user logged out, giving the web licence back.
    /// </summary>
    [Serializable]
    public class TORDAVEXRequestExitWebUser : Request
    {
        private readonly string m_UserName;
        private readonly string m_SessionID;
        private readonly string m_HostName;

        public TORDAVEXRequestExitWebUser(int serviceID, string userName, string sessionID, string hostName)
            : base(serviceID)
        {
            m_UserName = userName;
            m_SessionID = sessionID;
            m_HostName = hostName;
        }
    }

    /// <summary>
    /// Asks the System Monitor for a web licence for a kiosk display.
    /// </summary>
    [Serializable]
    public class TORDAVEXRequestAttachKiosk : Request
    {
        private readonly int m_KioskID;
        private readonly string m_SessionID;
        private readonly string m_HostAddress;
        private readonly int m_TimeoutSeconds;

        public TORDAVEXRequestAttachKiosk(int serviceID, int kioskID, string sessionID, string hostAddress, int timeoutSeconds)
            : base(serviceID)
        {
            m_KioskID = kioskID;
            m_SessionID = sessionID;
            m_HostAddress = hostAddress;
            m_TimeoutSeconds = timeoutSeconds;
        }
    }
}
