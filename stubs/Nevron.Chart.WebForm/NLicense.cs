// Stands in for Nevron's licence classes (Nevron.NLicense, Nevron.NLicenseManager) and for the Nevron namespaces
// the portal imports without using anything from them (Nevron, outside code that can't be had); a namespace
// needs one type to be seen from other assemblies, hence the empty internal classes.
namespace Nevron.Dom { internal static class NamespaceAnchor { } }
namespace Nevron.UI.WebForm.Controls { internal static class NamespaceAnchor { } }
namespace Nevron.Chart.Gantt { internal static class NamespaceAnchor { } }
namespace Nevron.Chart.Apollo { internal static class NamespaceAnchor { } }

namespace Nevron
{
    // The stand-in needs no licence: the calls are taken and change nothing.
    public class NLicense
    {
        public NLicense(string key)
        {
        }
    }

    public class NLicenseManager
    {
        public static NLicenseManager Instance { get; } = new NLicenseManager();

        public bool LockLicense { get; set; }

        public void ClearLicense()
        {
        }

        public void SetLicense(NLicense license)
        {
        }
    }
}
