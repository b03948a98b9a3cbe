// Stands in for Telerik.WinControls.UI.RadForm (Telerik UI for WinForms, outside code that can't be had): a plain Form.
// The namespace Telerik.WinControls, imported with nothing used from it, exists as the parent of this one.
namespace Telerik.WinControls.UI
{
    public class RadForm : System.Windows.Forms.Form
    {
    }
}
