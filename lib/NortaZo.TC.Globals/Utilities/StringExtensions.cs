using System.Security;

namespace NortaZo.TC.Globals.Utilities
{
    public static class StringExtensions
    {
        /// <summary>The text with the characters XML and HTML give a meaning (&lt; &gt; &amp; &quot; &apos;) escaped.</summary>
        public static string XmlEscape(this string text)
        {
            return SecurityElement.Escape(text);
        }
    }
}
