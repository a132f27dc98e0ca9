public partial class admin2_tp1
{
    protected global::System.Web.UI.WebControls.Label Label1;
}
