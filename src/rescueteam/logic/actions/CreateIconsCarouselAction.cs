using ni.game.logic.actions;

namespace rescueteam.logic.actions
{
    /// <summary>
    /// Script action registered as "createIconsCarousel".
    /// </summary>
    public class CreateIconsCarouselAction : ActionBase
    {
        public override ActionBase createInstance()
        {
            return new CreateIconsCarouselAction();
        }
    }
}
