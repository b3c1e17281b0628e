using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action registered as "delayProgressbar"; keeps the delay it was built with.
    /// </summary>
    public class DelayProgressbarAction : ActionBase
    {
        int myDelay;

        public DelayProgressbarAction(int delay)
        {
            myDelay = delay;
        }

        public override ActionBase createInstance()
        {
            return new DelayProgressbarAction(myDelay);
        }
    }
}
