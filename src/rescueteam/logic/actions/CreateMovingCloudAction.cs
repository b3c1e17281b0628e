using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action registered as "createMovingCloud".
    /// </summary>
    public class CreateMovingCloudAction : ActionBase
    {
        public override ActionBase createInstance()
        {
            return new CreateMovingCloudAction();
        }
    }
}
