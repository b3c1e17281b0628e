using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action registered as "fireResourceAddedEvent".
    /// </summary>
    public class FireResourceAddedEvent : ActionBase
    {
        public override ActionBase createInstance()
        {
            return new FireResourceAddedEvent();
        }
    }
}
