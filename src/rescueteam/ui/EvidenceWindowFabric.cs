/*
 * Window factory that ignores the requested path and always creates a new EvidenceWindow.
 */
using ni.game.based;
using ni.ui;
using ni.utils.str;

namespace rescueteam.ui
{
    public class EvidenceWindowFabric : IWindowFabric
    {
        public UIWindowBaseObject createWindow(Str path)
        {
            return BaseObject.createObject<EvidenceWindow>();
        }
    }
}
