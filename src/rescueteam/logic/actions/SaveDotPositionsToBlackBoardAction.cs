using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action registered as "saveDotPositions".
    /// </summary>
    public class SaveDotPositionsToBlackBoardAction : ActionBase
    {
        public override ActionBase createInstance()
        {
            return new SaveDotPositionsToBlackBoardAction();
        }
    }
}
