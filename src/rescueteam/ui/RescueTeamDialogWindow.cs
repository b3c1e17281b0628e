/*
 * The game's own dialog window type; it adds nothing to BaseDialogWindow.
 */
using ni.ui;
namespace rescueteam.ui
{
    public class RescueTeamDialogWindow : BaseDialogWindow
    {
    }
}
