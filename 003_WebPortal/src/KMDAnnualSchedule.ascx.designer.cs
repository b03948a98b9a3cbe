namespace NortaZo.TC.WebPortal
{
    public partial class KMDAnnualSchedule
    {
        protected global::System.Web.UI.WebControls.Panel Panel1;

        protected global::System.Web.UI.WebControls.TextBox TextBoxDescription;

        protected global::System.Web.UI.WebControls.CheckBox CheckBoxManual;

        protected global::System.Web.UI.WebControls.TextBox TextBoxLabel;

        protected global::System.Web.UI.WebControls.DropDownList DropDownListOutput;

        protected global::System.Web.UI.WebControls.Panel Panel2;

        protected global::System.Web.UI.WebControls.Calendar Calendar1;

        protected global::System.Web.UI.WebControls.Calendar Calendar2;

        protected global::System.Web.UI.WebControls.Calendar Calendar3;

        protected global::System.Web.UI.WebControls.Calendar Calendar4;

        protected global::System.Web.UI.WebControls.Calendar Calendar5;

        protected global::System.Web.UI.WebControls.Calendar Calendar6;

        protected global::System.Web.UI.WebControls.Calendar Calendar7;

        protected global::System.Web.UI.WebControls.Calendar Calendar8;

        protected global::System.Web.UI.WebControls.Calendar Calendar9;

        protected global::System.Web.UI.WebControls.Calendar Calendar10;

        protected global::System.Web.UI.WebControls.Calendar Calendar11;

        protected global::System.Web.UI.WebControls.Calendar Calendar12;

        protected global::System.Web.UI.WebControls.Button ButtonSave;

        protected global::System.Web.UI.WebControls.Button ButtonErase;

        protected global::System.Web.UI.WebControls.Button ButtonRefresh;

        protected global::System.Web.UI.WebControls.Label LabelError;
    }
}
