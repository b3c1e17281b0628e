using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action registered as "insertBrain".
    /// </summary>
    public class InsertBrain : ActionBase
    {
        public override ActionBase createInstance()
        {
            return new InsertBrain();
        }
    }
}
