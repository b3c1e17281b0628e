/*
 * Builds the criminal tags window. When it is created, it shows each found tag's icon and marks it
 * "new" only on its first showing. It then records every found tag as shown and writes a
 * found/total counter. Its back button and logo placement are adapted to the screen aspect.
 */
namespace rescueteam.ui
{
    using ni.ui;
    using ni.game.based;
    using ni.game.based.text;
    using rescueteam.logic;

    public class CriminalTagsWindow : ni.ui.UIWindowBase
    {
        protected override void onCreated()
        {
            base.onCreated();

            // A tag found but never shown before gets its "new" mark once, then is recorded as
            // shown.
            var foundCount = 0;
            // The tag count is read from settings on each pass; tag i pairs with the child
            // "criminalTag" + i and the mesh "criminaltag" + i.
            for (int i = 0; i < TabSettings.getCriminalTagsCount(); i++)
            {
                if (RescueTeamLogicHelper.isCriminalTagFound(i))
                {
                    var tagIcon = getChildByName<MeshAnimatorObject>("criminalTag" + i);
                    tagIcon.setMesh("criminaltag" + i);
                    // The mark is decided before setCriminalTagShown runs; reversing these two
                    // lines would hide the mark even on a tag's first showing.
                    tagIcon.getChildByName<MeshAnimatorObject>("NewMark").setActive(!RescueTeamLogicHelper.isCriminalTagWasShown(i));
                    RescueTeamLogicHelper.setCriminalTagShown(i);
                    foundCount++;
                }
            }

            // With 3 of 10 tags found, the counter reads "3/10"; unfound tags are not touched.
            getChildByName<TextObjectTMP>("criminalTagsCounterText").setTextAsIs(foundCount + "/" + TabSettings.getCriminalTagsCount());
        }

        protected override void setBackButtonPosition()
        {
            RescueTeamUIHelper.setLeftBottomButtonPosition(myBackButtonMesh);
        }

        protected override void setLogoPosition()
        {
            // On 4:3 or narrower screens the logo is hidden and not positioned.
            if (ni.camera.CameraUtils.isCurrentAspect_4x3_OrLess())
            {
                myLogo.setActive(false);
                return;
            }

            myLogo.setActive(true);
            RescueTeamUIHelper.setSmallLogoPosition(myLogo);
        }
    }
}
