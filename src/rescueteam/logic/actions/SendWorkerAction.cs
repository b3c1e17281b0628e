using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action registered as "sendWorker".
    /// </summary>
    public class SendWorkerAction : ActionBase
    {
        public override ActionBase createInstance()
        {
            return new SendWorkerAction();
        }
    }
}
