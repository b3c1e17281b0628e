/*
 * The game's own options window type; it adds nothing to OptionsWindow.
 */
using ni.ui;
namespace rescueteam.ui
{
    public class RescueTeamOptionsWindow : OptionsWindow
    {
    }
}
