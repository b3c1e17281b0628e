using ni.game.based;
using ni.ui;
using ni.utils.str;

namespace rescueteam.ui
{
    /// <summary>
    /// Makes the map windows; their layouts hold a button per level that fires PLAY_LEVEL_n.
    /// </summary>
    public class RescueTeamMapWindowFabric : IWindowFabric
    {
        public UIWindowBaseObject createWindow(Str path)
        {
            return BaseObject.createObject<UIWindowBase>();
        }
    }
}
