using ni.ui;
namespace rescueteam.ui.extra
{
    public class ExtraBoxWindow : UIWindowBase
    {
    }
}
