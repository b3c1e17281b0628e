using ni.ui;
namespace rescueteam.ui
{
    public class CriminalTagsWindow : UIWindowBase
    {
    }
}
