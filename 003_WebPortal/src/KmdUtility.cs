using System.Text.RegularExpressions;
using Telerik.Web.UI;
using NortaZo.TC.DAL;
using Nevron.Chart.WebForm;

namespace NortaZo.TC.WebPortal
{
    /// <summary>
    /// Helpers for KMD point data.
    /// </summary>
    public class KmdUtility
    {
        public static void MassageNumberFormat(ReportingDataset.KMD_AllPointDataTable allPointDT)
        {
            Regex NumberFormat;
            Match match;
            foreach (ReportingDataset.KMD_AllPointRow oKmdRow in allPointDT)
            {
                // keep the sign, the integer part and at most two decimals
                NumberFormat = new Regex(@"^([-]{0,1}\d*)([.]{0,1})(\d{0,2})\d*");
                match = NumberFormat.Match(oKmdRow.PresentValue);

                // Text that doesn't start with a sign, digit or point gives an empty match and is
                // left unchanged.
                if (match.Length > 0)
                {
                    // Extra decimals are cut, not rounded: "-12.3456" becomes "-12.34".
                    oKmdRow.PresentValue = match.Groups[1].Value + match.Groups[2].Value + match.Groups[3].Value;
                }
            }
        }
    }
}
