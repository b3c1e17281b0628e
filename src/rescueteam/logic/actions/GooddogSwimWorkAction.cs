using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action registered as "gooddogSwimWorkAction".
    /// </summary>
    public class GooddogSwimWorkAction : ActionBase
    {
        public override ActionBase createInstance()
        {
            return new GooddogSwimWorkAction();
        }
    }
}
