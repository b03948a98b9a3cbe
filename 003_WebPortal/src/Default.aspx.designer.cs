namespace NortaZo.TC.WebPortal
{
	public partial class Default
	{
		protected global::System.Web.UI.WebControls.Label lblError;

		protected global::System.Web.UI.WebControls.Panel pLogin;

		protected global::System.Web.UI.WebControls.Label lblSignInHeader;

		protected global::System.Web.UI.WebControls.Label Label1;

		protected global::System.Web.UI.WebControls.TextBox tUser;

		protected global::System.Web.UI.WebControls.Label Label2;

		protected global::System.Web.UI.WebControls.TextBox tPassword;

		protected global::System.Web.UI.WebControls.Button bSubmit;
	}
}
