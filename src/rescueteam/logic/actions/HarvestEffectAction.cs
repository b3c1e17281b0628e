using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action registered as "harvestEffect".
    /// </summary>
    public class HarvestEffectAction : ActionBase
    {
        public override ActionBase createInstance()
        {
            return new HarvestEffectAction();
        }
    }
}
