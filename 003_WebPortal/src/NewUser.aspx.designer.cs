namespace NortaZo.TC.WebPortal
{
    public partial class NewUser
    {
        protected global::Telerik.Web.UI.RadLabel lblHeader;
        protected global::System.Web.UI.UpdatePanel updValidationSummary;
        protected global::System.Web.UI.WebControls.ValidationSummary NUValidationSummary1;
        protected global::System.Web.UI.WebControls.HiddenField H_username;
        protected global::System.Web.UI.WebControls.Label lSuccess;
        protected global::System.Web.UI.UpdatePanel updFields;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divGroup;
        protected global::System.Web.UI.WebControls.DropDownList DD_GROUPS;
        protected global::System.Web.UI.WebControls.CustomValidator ValidateGroup;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divFirstName;
        protected global::Telerik.Web.UI.RadTextBox txtFirstName;
        protected global::System.Web.UI.WebControls.CustomValidator ValidateFirstName;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divLastName;
        protected global::Telerik.Web.UI.RadTextBox txtLastName;
        protected global::System.Web.UI.WebControls.CustomValidator ValidateLastName;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divUserName;
        protected global::Telerik.Web.UI.RadTextBox txtUserName;
        protected global::System.Web.UI.WebControls.CustomValidator ValidateUserName;
        protected global::System.Web.UI.UpdatePanel updPassword;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divPass;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblPassword;
        protected global::Telerik.Web.UI.RadTextBox txtPass1;
        protected global::System.Web.UI.WebControls.CustomValidator ValidatePassword1;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divConfirmPass;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblConfirmPassword;
        protected global::Telerik.Web.UI.RadTextBox txtPass2;
        protected global::System.Web.UI.WebControls.CustomValidator ValidatePassword2;
        protected global::System.Web.UI.WebControls.Label lblPasserror;
        protected global::System.Web.UI.UpdatePanel updPwExpiration;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divPassExp;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lblPasswordExpiration;
        protected global::System.Web.UI.WebControls.DropDownList comboBoxPwdExpiration;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divPassExpDate;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lSearch1;
        protected global::Telerik.Web.UI.RadDatePicker expirationDateCalendar;
        protected global::System.Web.UI.WebControls.CustomValidator ValidateExpDate;
        protected global::System.Web.UI.WebControls.HiddenField HfPassExpiration;
        protected global::System.Web.UI.UpdatePanel updHomePage;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl divHomePage;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl lPageDefault;
        protected global::Telerik.Web.UI.RadMenu RadMenu1;
        protected global::Telerik.Web.UI.RadTextBox TextBoxHomePage;
        protected global::System.Web.UI.UpdatePanel updSecurityQuestion;
        protected global::Telerik.Web.UI.RadCheckBox cbSecurity;
        protected global::System.Web.UI.HtmlControls.HtmlGenericControl pSECQuestion;
        protected global::System.Web.UI.WebControls.DropDownList DD_Question;
        protected global::Telerik.Web.UI.RadTextBox txtAnswer;
        protected global::System.Web.UI.WebControls.CustomValidator ValidateTxtAnswer;
        protected global::System.Web.UI.UpdatePanel updSaveCancel;
        protected global::System.Web.UI.WebControls.HiddenField hfBSaveStatus;
        protected global::Telerik.Web.UI.RadButton bSave;
        protected global::Telerik.Web.UI.RadButton bCancelSave;
        protected global::System.Web.UI.WebControls.Label lPassWarn;
        protected global::System.Web.UI.WebControls.Panel WebPanel2;
        protected global::System.Web.UI.WebControls.DataGrid DG_Groups;
    }
}
