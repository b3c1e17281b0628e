using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action registered as "repeater".
    /// </summary>
    public class RepeaterAction : ActionBase
    {
        public override ActionBase createInstance()
        {
            return new RepeaterAction();
        }
    }
}
