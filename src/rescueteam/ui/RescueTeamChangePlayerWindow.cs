using ni.ui;
namespace rescueteam.ui
{
    public class RescueTeamChangePlayerWindow : UIWindowBase
    {
    }
}
