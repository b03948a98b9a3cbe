/*
 * Holds one data binding request as public fields. The TryParse extension in CacheEntry.cs
 * switches on ServiceType and passes ServiceId, VersionString, RequestParams and MaxStaleness to
 * the matching cache entry parser.
 */
using System;
using System.Collections.Generic;

using NortaZo.TC.Globals;

namespace NortaZo.TC.WebPortal
{
    /// <summary>
    /// Lightweight datatype to encapsulate all the information necessary to represent a data binding request.
    /// </summary>
    public class BindingInfo
    {
        public int BindingIndex;
        /// <summary>
        /// Defaults to Unknown. The cache entry TryParse rejects Unknown, like any unsupported
        /// type, with a "not supported" message.
        /// </summary>
        public TORDAVEXServiceType ServiceType = TORDAVEXServiceType.Unknown;
        public int ServiceId;
        public string VersionString = String.Empty;
        public string RequestParams = String.Empty;
        public uint MaxStaleness;
        public List<String> Formats;
        public int OverrideId;
        public string PropertyOverride = String.Empty;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public BindingInfo()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public BindingInfo(int bindingIndex, TORDAVEXServiceType serviceType, int serviceId, string versionString, string requestParams, uint maxStaleness, List<String> formats, int overrideId)
        {
            this.BindingIndex = bindingIndex;
            this.ServiceType = serviceType;
            this.ServiceId = serviceId;
            this.VersionString = versionString;
            this.RequestParams = requestParams;
            this.MaxStaleness = maxStaleness;
            this.Formats = formats;
            // PropertyOverride is not a constructor parameter, so it keeps its empty default.
            // Formats stores the caller's list reference rather than a copy.
            this.OverrideId = overrideId;
        }
    }
}
