using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action registered as "addActorToBase".
    /// </summary>
    public class AddActorToBase : ActionBase
    {
        public override ActionBase createInstance()
        {
            return new AddActorToBase();
        }
    }
}
