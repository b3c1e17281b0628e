using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action registered as "openFailedMenu".
    /// </summary>
    public class OpenFailedMenuAction : ActionBase
    {
        public override ActionBase createInstance()
        {
            return new OpenFailedMenuAction();
        }
    }
}
