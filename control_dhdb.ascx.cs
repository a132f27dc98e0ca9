/// <summary>
/// 导航：底部
/// </summary>
public class control_dhdb : System.Web.UI.UserControl
{
}
