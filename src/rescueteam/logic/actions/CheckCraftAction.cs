using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action registered as "checkCraft".
    /// </summary>
    public class CheckCraftAction : ActionBase
    {
        public override ActionBase createInstance()
        {
            return new CheckCraftAction();
        }
    }
}
