namespace NortaZo.TC.WebPortal.UserControls
{
  public partial class TimeValueEditControl
  {
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl modalTitle;

    protected global::Telerik.Web.UI.RadComboBox cmbHour;

    protected global::Telerik.Web.UI.RadComboBox cmbMinute;

    protected global::Telerik.Web.UI.RadComboBox cmbAmPm;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl txtValueDiv;

    protected global::Telerik.Web.UI.RadTextBox txtValue;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl cmbValueEnumeratedDiv;

    protected global::Telerik.Web.UI.RadComboBox cmbValueEnumerated;

    protected global::System.Web.UI.HtmlControls.HtmlGenericControl cmbValueBooleanDiv;

    protected global::Telerik.Web.UI.RadComboBox cmbValueBoolean;

    protected global::System.Web.UI.WebControls.RequiredFieldValidator validator2;

    protected global::System.Web.UI.WebControls.ValidationSummary tvValidationSummary;

    protected global::Telerik.Web.UI.RadButton btnCancel;

    protected global::Telerik.Web.UI.RadButton btnSubmit;
  }
}
