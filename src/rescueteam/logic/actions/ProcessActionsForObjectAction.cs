using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action registered as "processActionsForObject".
    /// </summary>
    public class ProcessActionsForObjectAction : ActionBase
    {
        public override ActionBase createInstance()
        {
            return new ProcessActionsForObjectAction();
        }
    }
}
