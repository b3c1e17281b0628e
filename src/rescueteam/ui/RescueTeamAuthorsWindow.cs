/*
 * The game's own authors window type; it adds nothing to AuthorsWindow.
 */
using ni.ui;
namespace rescueteam.ui
{
    public class RescueTeamAuthorsWindow : AuthorsWindow
    {
    }
}
