/*
 * Declares the game's data model, which adds nothing to the base DataModel.
 */
using ni.core;

namespace rescueteam
{
    public class RescueTeamGameDataModel : DataModel
    {
    }
}
