public partial class PageLoader
{
    protected control_dhdb DatabaseControl;
    protected System.Web.UI.WebControls.Label Label1;
    protected System.Web.UI.WebControls.Label Labeljs;
    protected System.Web.UI.WebControls.Label Label2;
}
