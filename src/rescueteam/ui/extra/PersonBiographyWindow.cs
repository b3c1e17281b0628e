/*
 * Window that pages through person biographies by index. It builds one scrollable item whose
 * blocks come from localization keys and TabSettings constants built with that index. Titles and
 * text blocks are stacked downward, each shifted by the height of the element above plus a gap.
 * For this reason every text is set before any height that depends on it is read. Two blocks
 * contain inline "{N}" markers, which are removed from the text and turned into rows of N star
 * meshes placed to the right of it.
 */
using ni.animation.mesh;
using ni.game.based;
using ni.game.based.ui;
using ni.manuscript.expressions;
using ni.ui;
using ni.utils.str;
using FontStyles;

using ni.game.logic;

using ni.game.based.text;

using UnityEngine;

using ni.utils.math;

using System;

using ni.animation;
namespace rescueteam.ui.extra
{
    public class PersonBiographyWindow : UIWindowBase
    {
        public void setup(int index)
        {
            setText("secondTitleText", "%biographyPerson" + index + "%");

            setText("leftDataText", "%networkProfile%");

            NIButtonMesh leftButton = getChildByName<NIButtonMesh>("LeftButton");
            leftButton.removeAllListeners();
            // Bounds come only from the first and last biography indices; unlike the FBI window,
            // there is no unlock check.
            leftButton.setEnabled(index > TabSettings.getFirstBiographyIndex());
            leftButton.addListener((b) =>
            {
                setup(index - 1);
            });

            NIButtonMesh rightButton = getChildByName<NIButtonMesh>("RightButton");
            rightButton.removeAllListeners();
            rightButton.setEnabled(index < TabSettings.getLastBiographyIndex());
            rightButton.addListener((b) =>
            {
                setup(index + 1);
            });

            NISlideAreaNew slideArea = getChildByName<NISlideAreaNew>("SlideArea");
            slideArea.resetContent();
            IGridLayout container = slideArea.getContentContainer();
            container.setGridItemTemplate("Data/Windows/ExtraBoxPersonBiographyItem");
            container.setParameters(1, 0, 0.1f, 0.1f);

            String textBlock3Text = GameServices.localization.translate("%biographyPerson" + index + "TextBlock3%");
            String textBlock5Text = GameServices.localization.translate("%biographyPerson" + index + "TextBlock5%");

            // The height estimate counts only text blocks 3 and 5. For 300 + 200 characters the
            // height is 18 + 2 = 20, or 20 + 10 = 30 in Korean.
            int textSize = textBlock3Text.Length + textBlock5Text.Length;

            if (GameContext.getLocaleKey() == SystemStrings.str_koLocaleKey)
                container.setItemHeight(20 + textSize * 0.02f);
            else
                container.setItemHeight(18 + textSize * 0.004f);

            container.setup(1, (id, control) =>
            {
                BaseObject item = (BaseObject)control;

                MeshAnimatorObject topIconMesh = item.getChildByName<MeshAnimatorObject>("topIcon");
                topIconMesh.setMesh(Str.create("headerprofile" + index));
                correctStencilMask(topIconMesh.myMeshAnimator);

                // Appending an empty string turns each integer constant into text.
                item.setText("friendsCountText", TabSettings.getIntConstant("biographyFriends" + index) + "");
                item.setText("followersCountText", TabSettings.getIntConstant("biographyFollowers" + index) + "");
                item.setText("groupsCountText", TabSettings.getIntConstant("biographyGroups" + index) + "");

                MeshAnimatorObject secondIconMesh = item.getChildByName<MeshAnimatorObject>("secondIcon");
                secondIconMesh.setMesh(Str.create("extrarprofileint" + index));
                correctStencilMask(secondIconMesh.myMeshAnimator);

                TextObjectTMP textBlock1 = item.getChildByName<TextObjectTMP>("textBlock1");
                textBlock1.setText("%biographyPerson" + index + "TextBlock1%");

                TextObjectTMP textBlock2 = item.getChildByName<TextObjectTMP>("textBlock2");
                textBlock2.setText("%biographyPerson" + index + "TextBlock2%");

                // Vertical gap used below most blocks. The last two gaps use 0.45 and 0.72
                // instead.
                float descrIndent = 0.33f;

                TextObjectTMP title1 = item.getChildByName<TextObjectTMP>("title1");
                title1.setText("%biographyPerson" + index + "Title1%");
                Vector3 title1Pos = title1.transform.localPosition;
                // The offset is the negated height of the taller of textBlock1 and textBlock2,
                // plus the gap. This keeps title1 below whichever of the two blocks is longer.
                title1.transform.localPosition = TransformHelper.TransformHelper3(title1Pos, -Mathf.Max(textBlock1.getTextHeight(), textBlock2.getTextHeight()) - descrIndent);

                TextObjectTMP textBlock3 = item.getChildByName<TextObjectTMP>("textBlock3");
                textBlock3.setText(textBlock3Text);
                Vector3 textBlock3Pos = textBlock3.transform.localPosition;
                textBlock3.transform.localPosition = TransformHelper.TransformHelper3(textBlock3Pos, -title1.getTextHeight() - descrIndent);

                TextObjectTMP title2 = item.getChildByName<TextObjectTMP>("title2");
                title2.setText("%biographyPerson" + index + "Title2%");
                Vector3 title2Pos = title2.transform.localPosition;
                title2.transform.localPosition = TransformHelper.TransformHelper3(title2Pos, -textBlock3.getTextHeight() - descrIndent);

                MeshAnimatorObject achieveIcon0 = item.getChildByName<MeshAnimatorObject>("achieveIcon0");
                achieveIcon0.setMesh(TabSettings.getStrConstant("biographyAchieveIcon0_" + index));
                correctStencilMask(achieveIcon0.myMeshAnimator);

                MeshAnimatorObject achieveIcon1 = item.getChildByName<MeshAnimatorObject>("achieveIcon1");
                achieveIcon1.setMesh(TabSettings.getStrConstant("biographyAchieveIcon1_" + index));
                correctStencilMask(achieveIcon1.myMeshAnimator);

                MeshAnimatorObject achieveIcon2 = item.getChildByName<MeshAnimatorObject>("achieveIcon2");
                achieveIcon2.setMesh(TabSettings.getStrConstant("biographyAchieveIcon2_" + index));
                correctStencilMask(achieveIcon2.myMeshAnimator);

                item.setText("title3", "%biographyPerson" + index + "Title3%");

                TextObjectTMP textBlock4 = item.getChildByName<TextObjectTMP>("textBlock4");
                // Splitting on '{' leaves plain text in part 0, and each later part starts with a
                // number and '}'. For example, "A{3}\nB{2}" splits into "A", "3}\nB" and "2}". The
                // text becomes "A\nB", with 3 stars in row 0 and 2 stars in row 1.
                string[] textBlock4Parts = GameServices.localization.translate("%biographyPerson" + index + "TextBlock4%").Split(new char[] { '{' });

                DisplayObject starsHolder1 = item.getChildByName<DisplayObject>("starsHolder1");

                for (int i = 1; i < textBlock4Parts.Length; i++)
                {
                    string part = textBlock4Parts[i];

                    // Every '{' must have a matching '}'. Otherwise IndexOf returns -1 and
                    // Substring throws.
                    int rbPosition = part.IndexOf('}');
                    int numberOfStars = NIMathUtils.ParseToInt(part.Substring(0, rbPosition));
                    textBlock4Parts[i] = part.Substring(rbPosition + 1);

                    for (int j = 0; j < numberOfStars; j++)
                    {
                        MeshAnimator star = createStar();

                        // Stars are spaced 0.31 apart in a row, and each marker index starts a new
                        // row 0.33 lower.
                        starsHolder1.addChild(star, new Vector3(j * 0.31f, -(i - 1) * 0.33f, 0), false);
                    }
                }

                textBlock4.setText(string.Join("", textBlock4Parts));

                Vector3 holder1Pos = starsHolder1.transform.localPosition;
                // The star holder is moved to just past the text width, with a margin of 0.5, so
                // the stars start after the widest line.
                starsHolder1.transform.localPosition = new Vector3(textBlock4.getTextWidth() + 0.5f, holder1Pos.y, holder1Pos.z);


                TextObjectTMP title4 = item.getChildByName<TextObjectTMP>("title4");
                title4.setText("%biographyPerson" + index + "Title4%");
                Vector3 title4Pos = title4.transform.localPosition;
                title4.transform.localPosition = TransformHelper.TransformHelper3(title4Pos, -textBlock4.getTextHeight() - descrIndent);

                TextObjectTMP textBlock5 = item.getChildByName<TextObjectTMP>("textBlock5");
                textBlock5.setText(textBlock5Text);

                TextObjectTMP textBlock6 = item.getChildByName<TextObjectTMP>("textBlock6");
                Vector3 textBlock6Pos = textBlock6.transform.localPosition;
                // textBlock6 is placed below textBlock5 using the larger 0.45 gap. Its own text is
                // only set after its stars are parsed below.
                textBlock6.transform.localPosition = TransformHelper.TransformHelper3(textBlock6Pos, -textBlock5.getTextHeight() - 0.45f);

                string[] textBlock6Parts = GameServices.localization.translate("%biographyPerson" + index + "TextBlock6%").Split(new char[] { '{' });

                DisplayObject starsHolder2 = item.getChildByName<DisplayObject>("starsHolder2");

                for (int i = 1; i < textBlock6Parts.Length; i++)
                {
                    string part = textBlock6Parts[i];

                    int rbPosition = part.IndexOf('}');
                    int numberOfStars = NIMathUtils.ParseToInt(part.Substring(0, rbPosition));
                    textBlock6Parts[i] = part.Substring(rbPosition + 1);

                    for (int j = 0; j < numberOfStars; j++)
                    {
                        MeshAnimator star = createStar();

                        starsHolder2.addChild(star, new Vector3(j * 0.31f, -(i - 1) * 0.33f, 0), false);
                    }
                }

                textBlock6.setText(string.Join("", textBlock6Parts));

                Vector3 holder2Pos = starsHolder2.transform.localPosition;
                starsHolder2.transform.localPosition = new Vector3(textBlock6.getTextWidth() + 0.5f, holder2Pos.y, holder2Pos.z);

                TextObjectTMP title5 = item.getChildByName<TextObjectTMP>("title5");
                title5.setText("%biographyPerson" + index + "Title5%");
                Vector3 title5Pos = title5.transform.localPosition;
                title5.transform.localPosition = TransformHelper.TransformHelper3(title5Pos, -textBlock6.getTextHeight() - 0.72f);
            });

            slideArea.setWheelEnabled(true);
        }

        private static Str str_smallstartimer1 = Str.create("smallstartimer1");

        /// <summary>
        /// Each star is a new animator created from the star resource. Its stencil is corrected,
        /// and it is fixed on frame 0 of the idle0 sequence.
        /// </summary>
        private MeshAnimator createStar()
        {
            MeshAnimator meshStarTimer = AnimatorRegistry.createFromResource<MeshAnimator>(str_smallstartimer1, false);

            correctStencilMask(meshStarTimer);

            meshStarTimer.setSequence(SystemStrings.str_idle0, SequenceSwitchType.Normal);
            meshStarTimer.setFrame(0);
            meshStarTimer.name = "star";
            return meshStarTimer;
        }

        protected override void setBackButtonPosition()
        {
            RescueTeamUIHelper.setLeftBottomButtonPosition(myBackButtonMesh);
        }

        private static void correctStencilMask(MeshAnimator meshAnimator)
        {
            meshAnimator.rendererHolder.StencilMask = 255;
            meshAnimator.rendererHolder.StencilComp = 3;
            meshAnimator.rendererHolder.updateShader();
        }
    }
}
