/*
 * Wires the extra box's buttons when the window is created. LevelGuideButton opens
 * LevelGuideWindow set up with 1. FbiFilesButton and BiographiesButton open FbiFileWindow and
 * PersonBiographyWindow from the two layout paths below, behind fog as system windows with the
 * window tween, each starting at the first index TabSettings gives.
 */
using ni.ui;
using ni.game.based;
using ni.game.based.ui;
using ni.utils.str;
namespace rescueteam.ui.extra
{
    /// <summary>
    /// The extra box: one button for each extra window its layout holds (the layout without extra
    /// content holds only the level guide).
    /// </summary>
    public class ExtraBoxWindow : UIWindowBase
    {
        private static readonly Str str_DataWindows_ExtraBoxFbiFile = Str.create("Data/Windows/ExtraBoxFbiFile");
        private static readonly Str str_DataWindows_ExtraBoxPersonBiography = Str.create("Data/Windows/ExtraBoxPersonBiography");

        protected override void onCreated()
        {
            base.onCreated();

            // The ?. skips any button the layout lacks, so a layout holding only LevelGuideButton
            // gets just that listener.
            getChildByName<NIButtonMesh>("LevelGuideButton")?.addListener((b) => LevelGuideWindow.openWindow().setup(1));
            getChildByName<NIButtonMesh>("FbiFilesButton")?.addListener((b) =>
                GameServices.Windows.openWindowWithFog<FbiFileWindow>(str_DataWindows_ExtraBoxFbiFile, WindowType.System, TweenFactory.createWindowTween).setup(TabSettings.getFirstFbiFileIndex()));
            getChildByName<NIButtonMesh>("BiographiesButton")?.addListener((b) =>
                GameServices.Windows.openWindowWithFog<PersonBiographyWindow>(str_DataWindows_ExtraBoxPersonBiography, WindowType.System, TweenFactory.createWindowTween).setup(TabSettings.getFirstBiographyIndex()));
        }
    }
}
