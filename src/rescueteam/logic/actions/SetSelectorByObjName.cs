using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action registered as "setSelectorByName".
    /// </summary>
    public class SetSelectorByObjName : ActionBase
    {
        public override ActionBase createInstance()
        {
            return new SetSelectorByObjName();
        }
    }
}
