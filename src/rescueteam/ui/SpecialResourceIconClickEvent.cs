/*
 * An event fired when a hoverable special-resource icon is clicked, carrying the clicked icon and
 * its variable name.
 */
namespace rescueteam.ui
{
    using ni.game.based;
    using ni.events;
    using ni.utils.str;

    public class SpecialResourceIconClickEvent : AbstractEvent
    {
        public MeshAnimatorObject icon;
        public Str varName;

        public SpecialResourceIconClickEvent(MeshAnimatorObject icon, Str varName)
        {
            this.icon = icon;
            this.varName = varName;
        }
    }
}
