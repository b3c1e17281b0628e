/*
 * The game's own tutorial window type; it adds nothing to BaseTutorialWindow.
 */
using ni.game.tutorial;
namespace rescueteam.ui
{
    public class RescueTeamTutorialWindow : BaseTutorialWindow
    {
    }
}
