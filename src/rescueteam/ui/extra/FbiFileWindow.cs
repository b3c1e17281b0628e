/*
 * Window that pages through FBI file entries by index. It fills the title and one scrollable item
 * from localization keys built with that index. The arrow buttons call setup again with the
 * neighbouring index, so the current index lives only in the button closures.
 */
using ni.animation.mesh;
using ni.game.based;
using ni.game.based.ui;
using ni.game.logic;
using ni.manuscript.expressions;
using ni.ui;
using ni.utils.str;
using FontStyles;

namespace rescueteam.ui.extra
{
    public class FbiFileWindow : UIWindowBase
    {
        public void setup(int index)
        {
            setText("secondTitleText", "%fbiFile" + index + "%");

            setText("leftDataText", "%secretData%");

            NIButtonMesh leftButton = getChildByName<NIButtonMesh>("LeftButton");
            // Old listeners are removed before new ones are added. Otherwise each setup call would
            // stack another handler that jumps to an out-of-date index.
            leftButton.removeAllListeners();
            leftButton.setEnabled(index > TabSettings.getFirstFbiFileIndex());
            leftButton.addListener((b) =>
            {
                setup(index - 1);
            });

            NIButtonMesh rightButton = getChildByName<NIButtonMesh>("RightButton");
            rightButton.removeAllListeners();

            int nextIndex = index + 1;
            int maxLevel = LogicHelper.getFirstNotPassedLevel();
            // The right arrow needs an index below the last file and the next file to be unlocked.
            // A file is unlocked when the first unpassed level reaches that file's
            // "fbiFileNAllowedFromLevel" constant; debug mode skips this check. For example, at
            // index 2 with first unpassed level 5 and fbiFile3AllowedFromLevel 6, the button is
            // disabled.
            rightButton.setEnabled(index < TabSettings.getLastFbiFileIndex() && (GameContext.isDebugMode() || maxLevel >= TabSettings.getIntConstant("fbiFile" + nextIndex + "AllowedFromLevel")));

            rightButton.addListener((b) =>
            {
                setup(index + 1);
            });

            NISlideAreaNew slideArea = getChildByName<NISlideAreaNew>("SlideArea");
            slideArea.resetContent();
            IGridLayout container = slideArea.getContentContainer();
            container.setGridItemTemplate("Data/Windows/ExtraBoxFbiFileItem");
            container.setParameters(1, 0, 0.1f, 0.1f);
            
            string textString = GameServices.localization.translate("%fbiFileDescription" + index + "%");

            // Item height grows with text length, and faster for the Korean locale. For a
            // 500-character text the height is 7.1 + 2.0 = 9.1, or 7.1 + 10 = 17.1 in Korean.
            if (GameContext.getLocaleKey() == SystemStrings.str_koLocaleKey)
                container.setItemHeight(7.1f + textString.Length * 0.02f);
            else
                container.setItemHeight(7.1f + textString.Length * 0.004f);

            container.setup(1, (id, control) =>
            {
                BaseObject item = (BaseObject)control;

                item.setText("descriptionText", textString);

                MeshAnimatorObject topIconMesh = item.getChildByName<MeshAnimatorObject>("topIcon");
                if (topIconMesh != null)
                {
                    topIconMesh.setMesh(Str.create("headefba" + index));
                    correctStencilMask(topIconMesh.myMeshAnimator);
                }
            });

            slideArea.setWheelEnabled(true);
        }

        protected override void setBackButtonPosition()
        {
            RescueTeamUIHelper.setLeftBottomButtonPosition(myBackButtonMesh);
        }

        /// <summary>
        /// Writes the stencil mask and comparison values onto the renderer, then calls updateShader
        /// so they take effect. The same helper is used by the other extra windows.
        /// </summary>
        private static void correctStencilMask(MeshAnimator meshAnimator)
        {
            meshAnimator.rendererHolder.StencilMask = 255;
            meshAnimator.rendererHolder.StencilComp = 3;
            meshAnimator.rendererHolder.updateShader();
        }
    }
}
