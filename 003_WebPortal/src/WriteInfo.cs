/*
 * Holds one write request for a binding: the target service and its request parameters, the value
 * text and data type, a priority, and the format list.
 */
using System;
using System.Collections.Generic;

using NortaZo.TC.Globals;

namespace NortaZo.TC.WebPortal
{
    public class WriteInfo
    {
        public int BindingIndex;
        public TORDAVEXServiceType ServiceType = TORDAVEXServiceType.Unknown;
        public int ServiceId;
        public string VersionString = String.Empty;
        public string RequestParameters = String.Empty;
        public string Value = String.Empty;
        public string DataType = String.Empty;
        public int Priority;
        public List<string> Formats;
    }
}
