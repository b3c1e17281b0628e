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
    /// <summary>
    /// Character profile page with counts, achievement icons and star ratings embedded in localized
    /// text.
    /// </summary>
    public class PersonBiographyWindow : UIWindowBase
    {
        public void setup(int index)
        {
            setText("secondTitleText", "%biographyPerson" + index + "%");

            setText("leftDataText", "%networkProfile%");

            NIButtonMesh leftButton = getChildByName<NIButtonMesh>("LeftButton");
            leftButton.removeAllListeners();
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

            String text3 = GameServices.localization.translate("%biographyPerson" + index + "TextBlock3%");
            String text5Block = GameServices.localization.translate("%biographyPerson" + index + "TextBlock5%");

            // Only text blocks 3 and 5 feed the height estimate, e.g. 300 characters give 18 + 300
            // * 0.004 = 19.2 outside the Korean locale and 20 + 300 * 0.02 = 26 in it.
            int textSize = text3.Length + text5Block.Length;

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

                ((BaseObject)item).setText("friendsCountText", TabSettings.getIntConstant("biographyFriends" + index) + "");
                ((BaseObject)item).setText("followersCountText", TabSettings.getIntConstant("biographyFollowers" + index) + "");
                ((BaseObject)item).setText("groupsCountText", TabSettings.getIntConstant("biographyGroups" + index) + "");

                MeshAnimatorObject secondIconMesh = item.getChildByName<MeshAnimatorObject>("secondIcon");
                secondIconMesh.setMesh(Str.create("extrarprofileint" + index));
                correctStencilMask(secondIconMesh.myMeshAnimator);

                TextObjectTMP tb1 = item.getChildByName<TextObjectTMP>("textBlock1");
                tb1.setText("%biographyPerson" + index + "TextBlock1%");

                TextObjectTMP tb2 = item.getChildByName<TextObjectTMP>("textBlock2");
                tb2.setText("%biographyPerson" + index + "TextBlock2%");

                float descrIndent = 0.33f;

                TextObjectTMP text1 = item.getChildByName<TextObjectTMP>("title1");
                text1.setText("%biographyPerson" + index + "Title1%");
                Vector3 text1Pos = text1.transform.localPosition;
                // Each section is pushed down by the height of the text above it plus the indent,
                // so the order of these steps follows the vertical layout.
                text1.transform.localPosition = TransformHelper.TransformHelper3(text1Pos, -Mathf.Max(tb1.getTextHeight(), tb2.getTextHeight()) - descrIndent);

                TextObjectTMP text3TextMesh = item.getChildByName<TextObjectTMP>("textBlock3");
                text3TextMesh.setText(text3);
                Vector3 text3Pos = text3TextMesh.transform.localPosition;
                text3TextMesh.transform.localPosition = TransformHelper.TransformHelper3(text3Pos, -text1.getTextHeight() - descrIndent);

                TextObjectTMP text2 = item.getChildByName<TextObjectTMP>("title2");
                text2.setText("%biographyPerson" + index + "Title2%");
                Vector3 text2Pos = text2.transform.localPosition;
                text2.transform.localPosition = TransformHelper.TransformHelper3(text2Pos, -text3TextMesh.getTextHeight() - descrIndent);

                MeshAnimatorObject achieveIcon0 = item.getChildByName<MeshAnimatorObject>("achieveIcon0");
                achieveIcon0.setMesh(TabSettings.getStrConstant("biographyAchieveIcon0_" + index));
                correctStencilMask(achieveIcon0.myMeshAnimator);

                MeshAnimatorObject achieveIcon1 = item.getChildByName<MeshAnimatorObject>("achieveIcon1");
                achieveIcon1.setMesh(TabSettings.getStrConstant("biographyAchieveIcon1_" + index));
                correctStencilMask(achieveIcon1.myMeshAnimator);

                MeshAnimatorObject achieveIcon2 = item.getChildByName<MeshAnimatorObject>("achieveIcon2");
                achieveIcon2.setMesh(TabSettings.getStrConstant("biographyAchieveIcon2_" + index));
                correctStencilMask(achieveIcon2.myMeshAnimator);

                ((BaseObject)item).setText("title3", "%biographyPerson" + index + "Title3%");

                TextObjectTMP text4 = item.getChildByName<TextObjectTMP>("textBlock4");
                // Text block 4 marks star ratings as "{n}" at line starts; the part before the
                // first brace has no rating, so the loop starts at 1.
                string[] text4Blocks = GameServices.localization.translate("%biographyPerson" + index + "TextBlock4%").Split(new char[] { '{' });

                DisplayObject starsHolder1 = item.getChildByName<DisplayObject>("starsHolder1");

                for (int i = 1; i < text4Blocks.Length; i++)
                {
                    string text4Block = text4Blocks[i];

                    int rbPosition = text4Block.IndexOf('}');
                    // The brace and number are stripped from the text, and n stars are placed on
                    // row i-1, 0.31 apart and 0.33 between rows.
                    int numberOfStars = NIMathUtils.ParseToInt(text4Block.Substring(0, rbPosition));
                    text4Blocks[i] = text4Block.Substring(rbPosition + 1);

                    for (int j = 0; j < numberOfStars; j++)
                    {
                        MeshAnimator starMessage = createStar();

                        starsHolder1.addChild(starMessage, new Vector3(j * 0.31f, -(i - 1) * 0.33f, 0), false);
                    }
                }

                text4.setText(string.Join("", text4Blocks));

                Vector3 holder1Pos = starsHolder1.transform.localPosition;
                // Stars are placed just right of the widest text line, 0.5 units past its width.
                starsHolder1.transform.localPosition = new Vector3(text4.getTextWidth() + 0.5f, holder1Pos.y, holder1Pos.z);


                TextObjectTMP text5 = item.getChildByName<TextObjectTMP>("title4");
                text5.setText("%biographyPerson" + index + "Title4%");
                Vector3 text5Pos = text5.transform.localPosition;
                text5.transform.localPosition = TransformHelper.TransformHelper3(text5Pos, -text4.getTextHeight() - descrIndent);

                TextObjectTMP text6TextMesh = item.getChildByName<TextObjectTMP>("textBlock5");
                text6TextMesh.setText(text5Block);

                TextObjectTMP text7TextMesh = item.getChildByName<TextObjectTMP>("textBlock6");
                Vector3 text7Pos = text7TextMesh.transform.localPosition;
                // Block 6 is pushed down by block 5's height plus a fixed gap of 0.45.
                text7TextMesh.transform.localPosition = TransformHelper.TransformHelper3(text7Pos, -text6TextMesh.getTextHeight() - 0.45f);

                // Same "{n}" star syntax as block 4, rendered into the second holder.
                string[] text7Blocks = GameServices.localization.translate("%biographyPerson" + index + "TextBlock6%").Split(new char[] { '{' });

                DisplayObject starsHolder2 = item.getChildByName<DisplayObject>("starsHolder2");

                for (int i = 1; i < text7Blocks.Length; i++)
                {
                    string text4Block = text7Blocks[i];

                    int rbPosition = text4Block.IndexOf('}');
                    int numberOfStars = NIMathUtils.ParseToInt(text4Block.Substring(0, rbPosition));
                    text7Blocks[i] = text4Block.Substring(rbPosition + 1);

                    for (int j = 0; j < numberOfStars; j++)
                    {
                        MeshAnimator star = createStar();

                        starsHolder2.addChild(star, new Vector3(j * 0.31f, -(i - 1) * 0.33f, 0), false);
                    }
                }

                text7TextMesh.setText(string.Join("", text7Blocks));

                Vector3 holder2Pos = starsHolder2.transform.localPosition;
                starsHolder2.transform.localPosition = new Vector3(text7TextMesh.getTextWidth() + 0.5f, holder2Pos.y, holder2Pos.z);

                TextObjectTMP text6 = item.getChildByName<TextObjectTMP>("title5");
                text6.setText("%biographyPerson" + index + "Title5%");
                Vector3 text6Pos = text6.transform.localPosition;
                text6.transform.localPosition = TransformHelper.TransformHelper3(text6Pos, -text7TextMesh.getTextHeight() - 0.72f);
            });

            slideArea.setWheelEnabled(true);
        }

        private static Str str_smallstartimer1 = Str.create("smallstartimer1");

        /// <summary>
        /// Star icons start on the first frame of the idle sequence and get the same stencil setup
        /// as the other meshes.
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
