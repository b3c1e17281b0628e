using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action registered as "createBaseOfWorker".
    /// </summary>
    public class CreateBaseOfWorker : ActionBase
    {
        public override ActionBase createInstance()
        {
            return new CreateBaseOfWorker();
        }
    }
}
