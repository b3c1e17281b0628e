using ni.game.based;
using ni.ui;
using ni.utils.str;
namespace rescueteam.ui
{
    /// <summary>
    /// Shown when a level is completed: stars, time, best time and shop points of the last level.
    /// Its buttons fire REPLAY_LEVEL, PLAY_NEXT_LEVEL and GOTO_MAP from the layout.
    /// </summary>
    public class LevelWinPopup : UIWindowBase
    {
        public void initialize()
        {
            int stars = GameServices.Variables.getVariableValueAsInt(SystemStrings.str_lastLevelStars);
            for (int i = 0; i < 3; i++)
            {
                getChildByName<MeshAnimatorObject>("Star" + i).setActive(i < stars);
            }
            setTextAsIs("TimeText", StringUtils.millisecondsToMMSSTimeString(GameServices.Variables.getVariableValueAsInt(SystemStrings.str_lastLevelTime)));
            setTextAsIs("BestTimeText", StringUtils.millisecondsToMMSSTimeString(GameServices.Variables.getVariableValueAsInt(SystemStrings.str_lastLevelBestTime)));
            setTextAsIs("PointsText", StringUtils.formatInt(GameServices.Variables.getVariableValueAsInt(RescueTeamStrings.str_lastShopPoints)));
        }
    }
}
