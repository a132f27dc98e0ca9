public partial class admin2_xt3
{
    protected global::System.Web.UI.WebControls.Label Label1;

    protected global::System.Web.UI.WebControls.TextBox SettingBox1;

    protected global::System.Web.UI.WebControls.TextBox SettingBox2;

    protected global::System.Web.UI.WebControls.TextBox SettingBox3;

    protected global::System.Web.UI.WebControls.TextBox SettingBox4;

    protected global::System.Web.UI.WebControls.TextBox SettingBox5;

    protected global::System.Web.UI.WebControls.TextBox SettingBox6;

    protected global::System.Web.UI.WebControls.TextBox SettingBox7;

    protected global::System.Web.UI.WebControls.TextBox SettingBox8;

    protected global::System.Web.UI.WebControls.TextBox SettingBox9;

    protected global::System.Web.UI.WebControls.TextBox SettingBox10;

    protected global::System.Web.UI.WebControls.Label ReportLabel;

    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
}
