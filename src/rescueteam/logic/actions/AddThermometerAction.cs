using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action registered as "addThermometer".
    /// </summary>
    public class AddThermometerAction : ActionBase
    {
        public override ActionBase createInstance()
        {
            return new AddThermometerAction();
        }
    }
}
