using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action registered as "runAround".
    /// </summary>
    public class RunAroundAction : ActionBase
    {
        public override ActionBase createInstance()
        {
            return new RunAroundAction();
        }
    }
}
