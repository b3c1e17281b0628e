/*
 * Window factory that ignores the requested path and always creates a new CriminalTagsWindow.
 */
using ni.game.based;
using ni.ui;
using ni.utils.str;

namespace rescueteam.ui
{
    public class CriminalTagsWindowFabric : IWindowFabric
    {
        public UIWindowBaseObject createWindow(Str path)
        {
            return BaseObject.createObject<CriminalTagsWindow>();
        }
    }
}
