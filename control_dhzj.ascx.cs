/// <summary>
/// 导航：中间
/// </summary>
public class control_dhzj : System.Web.UI.UserControl
{
}
