using System;

namespace NortaZo.TC.Globals
{
    /// <summary>
    /// The licensed features a service may be asked about.
    /// </summary>
    public enum FeatureID
    {
        BACNET_PROTOCOLGATEWAY_SERVICE_LICENSED = 1
    }

    /// <summary>
    /// Asks a service what kind of service it is; answered by <see cref="TordavexResponseServiceType"/>.
    /// </summary>
    [Serializable]
    public class TordavexRequestServiceType : Request
    {
        public TordavexRequestServiceType(int serviceID)
            : base(serviceID)
        {
        }
    }

    [Serializable]
    public class TordavexResponseServiceType : TORDAVEXResponse
    {
        public TordavexResponseServiceType(Request clientRequest, TORDAVEXServiceType serviceType)
            : base(clientRequest)
        {
            ServiceType = serviceType;
        }

        public TORDAVEXServiceType ServiceType { get; }
    }

    /// <summary>
    /// Asks a service how many of a licensed feature its licence grants; answered by <see cref="PDSResponseLicenseStatus"/>.
    /// </summary>
    [Serializable]
    public class TORDAVEXRequestGetLicenseStatus : Request
    {
        public TORDAVEXRequestGetLicenseStatus(int serviceID, FeatureID feature)
            : base(serviceID)
        {
            Feature = feature;
        }

        public FeatureID Feature { get; }
    }

    [Serializable]
    public class PDSResponseLicenseStatus : TORDAVEXResponse
    {
        public PDSResponseLicenseStatus(Request clientRequest, int featureCount)
            : base(clientRequest)
        {
            FeatureCount = featureCount;
        }

        /// <summary>How many of the feature the licence grants; 0: not licensed.</summary>
        public int FeatureCount { get; }
    }
}
