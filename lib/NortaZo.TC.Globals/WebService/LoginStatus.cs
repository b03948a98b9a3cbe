using System;

namespace NortaZo.TC.Globals
{
    /// <summary>
    /// What the web service's log-in answers (as an int).
    /// </summary>
    public enum LoginStatus
    {
        Success = 0,
        InvalidUser = 1,
        InvalidServer = 2
    }

    public static partial class Constants
    {
        /// <summary>The time the site database keeps for a time that never comes (an override without end).</summary>
        public static readonly DateTime MAX_DATETIME = new DateTime(9999, 12, 31);

        /// <summary>Where the device knowledge bases are kept.</summary>
        public static readonly string COMMON_APP_DATA_FOLDER_TORDAVEX_KNOWLEDGEBASE =
            System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "TORDAVEX", "KnowledgeBase");
    }
}
