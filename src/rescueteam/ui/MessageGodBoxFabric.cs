/*
 * Window factory that ignores the given path and always creates a plain UIWindowBase.
 */
using ni.game.based;
using ni.ui;
using ni.utils.str;

namespace rescueteam.ui
{
    public class MessageGodBoxFabric : IWindowFabric
    {
        public UIWindowBaseObject createWindow(Str path)
        {
            return BaseObject.createObject<UIWindowBase>();
        }
    }
}
