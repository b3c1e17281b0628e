/*
 * Window showing the guide for one level. It fills the title, the stars earned, optional
 * three-star and best times, and one scrollable item with guide text, logo and the level's
 * resource counts. Numbers above the regular level count are extra levels and are shown renumbered
 * from 1. openWindow picks the on-level or menu layout and the caller then calls setup. The arrow
 * buttons call setup again with the neighbouring level number.
 */
using System;
using System.Collections.Generic;

using ni.game.based;
using ni.game.based.ui;
using ni.manuscript.expressions;
using ni.utils.str;

using ni.animation.mesh;

using ni.ui;

using ni.core;

using ni.game.logic;

using ni.game.based.text;

using ni.utils.math;

using ni.utils;

using ni.utils.calc;

using FontStyles;
namespace rescueteam.ui.extra
{
    public class LevelGuideWindow : UIWindowBase
    {
        /// <summary>
        /// Loaded with readStartData the first time setup runs in time mode, then reused on later
        /// calls.
        /// </summary>
        private DataModel myGameDataModel;
        private static readonly Str str_DataWindows_ExtraBoxLevelGuide = Str.create("Data/Windows/ExtraBoxLevelGuide");
        private static readonly Str str_DataWindows_ExtraBoxLevelGuideOnLevel = Str.create("Data/Windows/ExtraBoxLevelGuideOnLevel");

        public void setup(int levelNumber)
        {
            // With 30 regular levels, for example, level 32 is labelled as extra level 2.
            if (levelNumber > GameContext.getLevelsCount())
            {
                // The label template's "{}" placeholder is replaced directly, while the title
                // template goes through string.Format.
                setTextAsIs("levelGuideLabel", GameServices.localization.translate("%extra_level_guide_label%").Replace("{}", (levelNumber - GameContext.getLevelsCount()).ToString()));
                setText("secondTitleText", string.Format(GameServices.localization.translate("%level_number%"), levelNumber - GameContext.getLevelsCount()));
            }
            else
            {
                setTextAsIs("levelGuideLabel", GameServices.localization.translate("%level_guide_label%").Replace("{}", levelNumber.ToString()));
                setText("secondTitleText", string.Format(GameServices.localization.translate("%level_number%"), levelNumber));
            }


            setupNavigationButtons(levelNumber);


            Str playerName = GameServices.getPlayerName();
            int starsAmount = GameServices.Profiles.getInt(playerName + "_STARS_LEVEL_" + levelNumber);

            // Star children are shown only where i is below the stored count, so 2 stars shows
            // Star0 and Star1.
            for (int i = 0; i < 3; i++)
            {
                MeshAnimatorObject meshAnimatorObject = this.getChildByName<MeshAnimatorObject>("Star" + i);
                meshAnimatorObject.setActive(i < starsAmount);
            }

            if (GameServices.isTimeModeEnabled())
            {
                if (myGameDataModel == null)
                {
                    myGameDataModel = GameServices.getGame().getGameDataModel();
                    myGameDataModel.readStartData();
                }

                LevelData levelData = myGameDataModel.getLevelData(levelNumber);

                int timeAmount3StarsMilliseconds = 0;

                if (levelData != null)
                {
                    // Level data stores seconds, so the value is scaled to milliseconds. The
                    // newbie bonus is added as is, on top of that millisecond value. Missing level
                    // data leaves the time at 0.
                    timeAmount3StarsMilliseconds = levelData.ThreeStarsLevelTime * 1000;

                    if (GameServices.getCurrentGameplayMode() == RescueTeamStrings.str_newbie)
                        timeAmount3StarsMilliseconds += TabSettings.getNewbieBonusTime();
                }

                setTextAsIs("3starsTime", StringUtils.millisecondsToMMSSTimeString(timeAmount3StarsMilliseconds));

                // The best time is read from the profile already in milliseconds.
                int yourTimeAmountMilliseconds = GameServices.Profiles.getInt(playerName + "_BEST_TIME_LEVEL_" + levelNumber);
                                
                setTextAsIs("yourTime", StringUtils.millisecondsToMMSSTimeString(yourTimeAmountMilliseconds));
            }
            else
            {
                // Outside time mode, all four time labels are hidden. Each one is hidden only if
                // the layout contains it.
                TextObjectTMP threeStarsTimeLabel = this.getChildByName<TextObjectTMP>("3starsTimeLabel");
                if (threeStarsTimeLabel != null)
                    threeStarsTimeLabel.setActive(false);

                TextObjectTMP threeStarsTimeText = this.getChildByName<TextObjectTMP>("3starsTime");
                if (threeStarsTimeText != null)
                    threeStarsTimeText.setActive(false);

                TextObjectTMP yourTimeLabel = this.getChildByName<TextObjectTMP>("yourTimeLabel");
                if (yourTimeLabel != null)
                    yourTimeLabel.setActive(false);

                TextObjectTMP yourTimeText = this.getChildByName<TextObjectTMP>("yourTime");
                if (yourTimeText != null)
                    yourTimeText.setActive(false);
            }

            NISlideAreaNew slideArea = getChildByName<NISlideAreaNew>("LevelGuideSlideArea");
            slideArea.resetContent();
            IGridLayout container = slideArea.getContentContainer();
            container.setGridItemTemplate("Data/Windows/ExtraPassingLevel");
            container.setParameters(1, 0, 0.1f, 0.1f);
            
            string guideTextString = GameServices.localization.translate("%level_" + levelNumber + "_guide%");

            // Uses the same height estimate from text length as the FBI file window.
            if (GameContext.getLocaleKey() == SystemStrings.str_koLocaleKey)
                container.setItemHeight(7.1f + guideTextString.Length * 0.02f);
            else
                container.setItemHeight(7.1f + guideTextString.Length * 0.004f);

            container.setup(1, (id, control) =>
            {
                BaseObject item = (BaseObject)control;

                item.getChildByName<TextObjectTMP>("guide_txt").setText(guideTextString);

                MeshAnimatorObject levelLogoMesh = item.getChildByName<MeshAnimatorObject>("LevelLogo");
                if (levelLogoMesh != null)
                {
                    levelLogoMesh.setMesh(Str.create("extraguide" + levelNumber));
                    correctStencilMask(levelLogoMesh.myMeshAnimator);
                }

                // This callback fetches the data model again and calls readData. It does not use
                // the cached myGameDataModel.
                DataModel gameDataModel = GameServices.getGame().getGameDataModel();
                gameDataModel.readData();

                LevelData levelData = gameDataModel.getLevelData(levelNumber);

                List<CalcVarBase> resourceVariables = GameServices.Variables.getVariables(SystemStrings.str_resource);

                for (int j = 0; j < resourceVariables.Count; j++)
                {
                    Str resourceVariable = resourceVariables[j].getName();
                    int resourceOrder = GameServices.getGame().getGameDataModel().getResourceOrder(resourceVariable);

                    // The resource order chooses which slot shows the resource. A negative order
                    // leaves the resource out, and slot N uses the children resourceIconN and
                    // resourceTextN. For example, order 2 fills resourceIcon2 and resourceText2.
                    if (resourceOrder >= 0)
                    {
                        MeshAnimatorObject levelResourceIconMesh = item.getChildByName<MeshAnimatorObject>("resourceIcon" + resourceOrder);
                        TextObjectTMP levelResourceTextMesh = item.getChildByName<TextObjectTMP>("resourceText" + resourceOrder);

                        // Both children must exist, otherwise the slot is skipped.
                        if (levelResourceTextMesh != null && levelResourceIconMesh != null)
                        {
                            levelResourceIconMesh.setMesh(LogicHelper.getIconName(resourceVariable));
                            correctStencilMask(levelResourceIconMesh.myMeshAnimator);

                            int resourceCount = 0;

                            object oCount = levelData.getVariableValue(resourceVariable);
                            // A resource with no value for this level shows 0.
                            if (oCount != null)
                                resourceCount = TypeConvert.asInt(oCount);

                            levelResourceTextMesh.setTextAsIs(StringUtils.formatInt(resourceCount));
                        }

                    }
                }

            });

            slideArea.setWheelEnabled(true);
        }

        private static void correctStencilMask(MeshAnimator meshAnimator)
        {
            meshAnimator.rendererHolder.StencilMask = 255;
            meshAnimator.rendererHolder.StencilComp = 3;
            meshAnimator.rendererHolder.updateShader();
        }

        private void setupNavigationButtons(int levelNumber)
        {
            NIButtonMesh leftButtonMesh = getChildByName<NIButtonMesh>("LeftButton");
            NIButtonMesh rightButtonMesh = getChildByName<NIButtonMesh>("RightButton");

            if (leftButtonMesh != null && rightButtonMesh != null)
            {
                leftButtonMesh.removeAllListeners();
                rightButtonMesh.removeAllListeners();
                
                
                // The left arrow is enabled from level 2 onward.
                leftButtonMesh.setEnabled(levelNumber > 1);
                leftButtonMesh.addListener((b) =>
                {
                    setup(levelNumber - 1);
                });

                // The right arrow needs the level to be below the regular plus extra level total.
                // The level must also come before the first unpassed level, or debug mode must
                // have all levels unlocked. Because && binds tighter than ||, the debug case
                // replaces only the progress check, not the upper bound. With 40 levels in total
                // and first unpassed level 7, level 6 is enabled and level 7 is not.
                rightButtonMesh.setEnabled(levelNumber < GameContext.getLevelsCount() + GameContext.getExtraLevelsCount() && (levelNumber < LogicHelper.getFirstNotPassedLevel() || GameContext.isDebugMode() && GameContext.isAllLevelsUnlocked()));
                rightButtonMesh.addListener((b) =>
                {
                    setup(levelNumber + 1);
                });
                
            }
        }

        /// <summary>
        /// Both layouts open with fog as system windows using the standard window tween. The caller
        /// still has to call setup on the result.
        /// </summary>
        public static LevelGuideWindow openWindow(bool isOnLevel = false)
        {
            if (isOnLevel)
            {
                return GameServices.Windows.openWindowWithFog<LevelGuideWindow>(str_DataWindows_ExtraBoxLevelGuideOnLevel, WindowType.System, TweenFactory.createWindowTween);
            }
            return GameServices.Windows.openWindowWithFog<LevelGuideWindow>(str_DataWindows_ExtraBoxLevelGuide, WindowType.System, TweenFactory.createWindowTween);
        }

        protected override void setBackButtonPosition()
        {
            RescueTeamUIHelper.setLeftBottomButtonPosition(myBackButtonMesh);
        }
    }
}
