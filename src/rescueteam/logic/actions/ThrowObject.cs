using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action registered as "throwObject".
    /// </summary>
    public class ThrowObject : ActionBase
    {
        public override ActionBase createInstance()
        {
            return new ThrowObject();
        }
    }
}
