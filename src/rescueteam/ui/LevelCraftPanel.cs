/*
 * Shows a column of special-resource counters during a level, up to five at a time, and keeps it
 * updated from game variables. When a level loads, initialize's listener builds one updater per
 * variable in the "special.resource" group, and each updater passes value changes to
 * setSpecialResourceComponentValue. Components are stored by variable name in a pool map, in
 * creation order in a list, and laid out top to bottom with getY. A component whose value drops to
 * 0 or below is destroyed, and the column is laid out again so hidden components move up. One
 * static MapInfoPopup is shared by all components for hover text.
 */
namespace rescueteam.ui
{
    using System.Collections.Generic;
    using ni.ui;
    using ni.utils;
    using ni.utils.calc;
    using ni.game.based;
    using ni.game.gameresources;
    using ni.game.based.ui;
    using UnityEngine;
    using ni.utils.str;
    using ni.ui.input;
    using ni.events;
    using ni.animation;
    using ni.game.based.animation;
    using ni.game.gameresources.events;
    using ni.game.based.timer;
    using ni.game.based.text;
    using ni.utils.math;
    using rescueteam.logic;
    using ni.game.logic;

    public partial class LevelCraftPanel : ni.ui.UIWindowBase
    {
        private static ni.utils.str.Str str_SpecialResourceComponentPath = "Data/Windows/SpecialResourceComponent";
        /// <summary>
        /// Static counter that makes component window names unique across all panels; it is never
        /// reset.
        /// </summary>
        private static int specialResourceComponentID = 0;

        /// <summary>
        /// Keeps creation order, which decides the display order and which components fall beyond
        /// the first five.
        /// </summary>
        private readonly List<ni.utils.str.Str> mySpecialResourceList = new List<ni.utils.str.Str>();

        private readonly PoolMap<ni.utils.str.Str, SpecialResourceComponent> mySpecialResourceComponentsMap =
            new PoolMap<ni.utils.str.Str, SpecialResourceComponent>();

        public bool isUseGameplayTime = true;
        /// <summary>
        /// How many components are currently laid out, at most maxDisplayed;
        /// updateSpecialResourceComponentsPosition recounts it.
        /// </summary>
        private int currentlyDisplayed;
        private const int maxDisplayed = 5;
        private static readonly ni.utils.str.Str strSpecialResources = "special.resource";

        private readonly List<SpecialResourceAmountUpdater> myUpdaters =
            new List<SpecialResourceAmountUpdater>();

        public const float topX = -0.56f;
        private const float centerY = 0f;
        private const float stepY = 0.9f;
        private List<CalcVarBase> myVariables;

        public bool isHoverableIcons;

        public void initialize()
        {
            // The listener holders are kept so the destroy handler can unregister both; otherwise
            // they would call into a destroyed panel.
            var levelLoadedEventListenerHolder = GameServices.Events.registerListener<ni.game.based.LevelLoadedEvent>(
                evn =>
                {
                    createResourcesAmountUpdaters();
                });
            var levelUnLoadedEventListenerHolder = GameServices.Events.registerListener<ni.game.based.LevelUnLoadedEvent>(
                evn =>
                {
                    reset();
                });

            addDestroyHandler(() =>
            {
                levelLoadedEventListenerHolder.unlisten();
                levelUnLoadedEventListenerHolder.unlisten();
                reset();
            });
        }

        public void setSpecialResourceComponentValue(ni.utils.str.Str varName, int varValue)
        {
            // A zero or negative value removes the counter instead of showing x0.
            if (varValue <= 0)
            {
                removeSpecialResourceComponent(varName);
                return;
            }

            var component = mySpecialResourceComponentsMap.get(varName);
            if (component == null)
            {
                component =
                    GameServices.Windows.createAsControl<SpecialResourceComponent>(System.String.Format("SpecialResourceComponent_{0}", specialResourceComponentID));
                specialResourceComponentID++;
                component.loadFromFile(str_SpecialResourceComponentPath);
                component.setIcon(LogicHelper.getIcon2Name(varName), isHoverableIcons);
                component.setVarName(varName);
                mySpecialResourceComponentsMap.put(varName, component);
                mySpecialResourceList.Add(varName);
                // mySpecialResourceList already contains the new name here, so getY works with the
                // new count.
                addChild(component, new Vector3(topX, getY(currentlyDisplayed), 0));

                // Only the first five components get the appear tween and the shown event; later
                // ones are created inactive and stay hidden until a removal frees a slot.
                if (currentlyDisplayed < LevelCraftPanel.maxDisplayed)
                {
                    ++currentlyDisplayed;
                    var tween = TweenFactory.createTween_disapr(component.transform, isUseGameplayTime);
                    tween.play();

                    tween.setCompleteAction(() =>
                    {
                        // The action event carries the variable name, for example
                        // "shown_specialResourceComponent:" followed by it, so listeners can react
                        // to one particular resource.
                        GameServices.Events.fireEvent(new ActionEvent(System.String.Format("shown_specialResourceComponent:{0}", varName)));
                    });

                    TweenManager.registerTween(tween);

                    // Stops and unregisters the tween when the component is destroyed, so the
                    // tween manager never updates a destroyed transform.
                    component.addDestroyHandler(() =>
                    {
                        tween.setActive(false);
                        TweenManager.unregisterTween(tween);
                        tween.destroy(false);
                    });

                    updateSpecialResourceComponentsPosition();
                }
                else
                {
                    component.setActive(false);
                }
            }

            // Runs for both new and existing components, so repeated updates only change the
            // number.
            component.setValue(varValue);
        }

        public void setSpecialResourceComponentProgressBarValue(ni.utils.str.Str varName, float value)
        {
            var component = mySpecialResourceComponentsMap.get(varName);
            if (component != null)
            {
                component.setProgressBarValue(value);
            }
        }

        public void setSpecialResourceComponentProgressBarVisible(ni.utils.str.Str varName, bool isVisible)
        {
            var component = mySpecialResourceComponentsMap.get(varName);
            if (component != null)
            {
                component.setProgressVisible(isVisible);
            }
        }

        /// <summary>
        /// Centres the visible column on centerY. With 3 items the top is (2*0.9)/2 = 0.9, so
        /// indices 0, 1 and 2 sit at 0.9, 0 and -0.9. A count above five is treated as five; one
        /// item or none sits at 0.
        /// </summary>
        private float getY(int componentIndex)
        {
            var count = mySpecialResourceList.Count;
            if (count <= 1)
            {
                return centerY;
            }

            return NIMathUtils.roundXdigits(((System.Math.Min(count, maxDisplayed) - 1) * stepY) / 2f - stepY * componentIndex, 2);
        }

        /// <summary>
        /// Does nothing for an unknown name. Otherwise it removes the name from both collections
        /// before the layout pass, so the layout never looks up a missing component.
        /// </summary>
        public void removeSpecialResourceComponent(ni.utils.str.Str varName)
        {
            var component = mySpecialResourceComponentsMap.get(varName);
            if (component != null)
            {
                mySpecialResourceComponentsMap.remove(varName);
                mySpecialResourceList.Remove(varName);
                component.destroy();
                updateSpecialResourceComponentsPosition();
            }
        }

        /// <summary>
        /// Lays out the first five names in list order and activates them, which brings a hidden
        /// sixth component into view after a removal. Components beyond five are left as they are.
        /// </summary>
        private void updateSpecialResourceComponentsPosition()
        {
            var enumerator = mySpecialResourceList.GetEnumerator();
            currentlyDisplayed = 0;
            while (enumerator.MoveNext())
            {
                if (currentlyDisplayed >= LevelCraftPanel.maxDisplayed)
                {
                    break;
                }

                var comp = mySpecialResourceComponentsMap.get(enumerator.Current);
                comp.setActive(true);
                comp.transform.localPosition = new Vector3(topX, getY(currentlyDisplayed), 0);
                ++currentlyDisplayed;
            }
        }

        /// <summary>
        /// Starts with reset so reloading a level does not keep updaters from the previous one.
        /// </summary>
        private void createResourcesAmountUpdaters()
        {
            reset();

            myVariables = GameServices.Variables.getVariables(strSpecialResources);
            for (int i = 0; i < myVariables.Count; i++)
            {
                myUpdaters.Add(new SpecialResourceAmountUpdater(this, myVariables[i]));
            }
        }

        private class SpecialResourceComponent : UIWindowBase
        {
            private static readonly Vector4 hoverHSBA = new Vector4(0f, 0f, 0.3f, 1f);
            /// <summary>
            /// Static and shared by every component, so only one resource tooltip can be open at a
            /// time.
            /// </summary>
            private static MapInfoPopup mySpecialResourceInfoPopup;

            private TextObjectTMP mySpecialResourceCount;
            private MeshAnimatorObject mySpecialResourceIcon;
            private MeshAnimatorObject mySpecialResourceBack;
            private NIProgressbarMesh myProgressBar;

            private ni.utils.str.Str myVarName;

            protected override void onCreated()
            {
                mySpecialResourceCount = getChildByName<TextObjectTMP>("SpecialResourceCount");
                mySpecialResourceIcon = getChildByName<MeshAnimatorObject>("SpecialResourceIcon");
                mySpecialResourceBack = getChildByName<MeshAnimatorObject>("SpecialResourceBack");
                myProgressBar = getChildByName<NIProgressbarMesh>("ProgressBar");
                // The progress bar starts hidden and is shown only through setProgressVisible.
                setProgressVisible(false);

                if (mySpecialResourceInfoPopup == null)
                {
                    mySpecialResourceInfoPopup = MapInfoPopup.createObject<MapInfoPopup>();
                    mySpecialResourceInfoPopup.initialize(TabSettings.getPopupInfoWidth(), TabSettings.getPopupInfoHeight(), 0.25f);
                    GameServices.registerSystemObject(mySpecialResourceInfoPopup);
                }

                mySpecialResourceInfoPopup.hidePopup(true);

                addDestroyHandler(() =>
                {
                    destroyBlinkingTweens();
                    mySpecialResourceInfoPopup.hidePopup(true);
                });
            }

            public void setVarName(ni.utils.str.Str varName)
            {
                myVarName = varName;
            }

            public void setProgressVisible(bool isVisible)
            {
                if (myProgressBar != null)
                {
                    myProgressBar.setActive(isVisible);
                }
            }

            public void setProgressBarValue(float value)
            {
                if (myProgressBar != null)
                {
                    myProgressBar.setValue(value);
                }
            }

            public void setIcon(ni.utils.str.Str resName, bool isHoverable = false)
            {
                mySpecialResourceIcon.setMesh(resName);
                // Resets the icon's trajectory component and turns off its shadow, so an icon
                // reused from a mesh animation shows still.
                mySpecialResourceIcon.myMeshAnimator.getEntity().getComponent<AnimationWithUVAnimationInfo.TrajectoryComponent>(AnimationWithUVAnimationInfo.TrajectoryComponent.typeId).reset();
                var shadow = mySpecialResourceIcon.myMeshAnimator.getShadow();
                if (shadow != null)
                {
                    shadow.setActive(false);
                }

                if (isHoverable)
                {
                    destroyBlinkingTweens();

                    mySpecialResourceIcon.addCollider();
                    // Clears the hover delegates before adding new ones, so calling setIcon again
                    // replaces the handlers instead of stacking them.
                    mySpecialResourceIcon.clearOnHoverEnterDelegate();
                    mySpecialResourceIcon.addOnHoverEnterDelegate(
                        () =>
                        {
                            if (mySpecialResourceIcon != null)
                            {
                                // Highlights both the icon and its background with hoverHSBA;
                                // leaving restores RendererHolder.DefaultHSBA on both.
                                mySpecialResourceIcon.myMeshAnimator.rendererHolder.setHSBA(hoverHSBA);
                                mySpecialResourceIcon.myMeshAnimator.rendererHolder.updateShader();
                            }

                            if (mySpecialResourceBack != null)
                            {
                                mySpecialResourceBack.myMeshAnimator.rendererHolder.setHSBA(hoverHSBA);
                                mySpecialResourceBack.myMeshAnimator.rendererHolder.updateShader();
                            }

                            mySpecialResourceInfoPopup.hidePopup(true);
                            var pos = mySpecialResourceIcon.transform.position;
                            // The popup text is the variable name wrapped in percent signs, so it
                            // is looked up as a localisation key.
                            mySpecialResourceInfoPopup.setTexts(System.String.Format("%{0}%", myVarName), "", "");
                            // z is fixed at 100 rather than taken from the icon.
                            mySpecialResourceInfoPopup.showPopup(new Vector3(pos.x, pos.y + 0.2f, 100));
                        }
                    );
                    mySpecialResourceIcon.clearOnHoverLeaveDelegate();
                    mySpecialResourceIcon.addOnHoverLeaveDelegate(
                        () =>
                        {
                            if (mySpecialResourceIcon != null)
                            {
                                mySpecialResourceIcon.myMeshAnimator.rendererHolder.setHSBA(RendererHolder.DefaultHSBA);
                                mySpecialResourceIcon.myMeshAnimator.rendererHolder.updateShader();
                            }

                            if (mySpecialResourceBack != null)
                            {
                                mySpecialResourceBack.myMeshAnimator.rendererHolder.setHSBA(RendererHolder.DefaultHSBA);
                                mySpecialResourceBack.myMeshAnimator.rendererHolder.updateShader();
                            }

                            mySpecialResourceInfoPopup.hidePopup(false);
                        }
                    );

                    mySpecialResourceIcon.CheckMeshAnimationSystem = false;

                    mySpecialResourceIcon.setLBClickListener(() =>
                    {
                        // Passes the icon and variable name to listeners through
                        // SpecialResourceIconClickEvent.
                        GameServices.Events.fireEvent(
                            new SpecialResourceIconClickEvent(mySpecialResourceIcon, myVarName));
                    });
                }
                else
                {
                    // Non-hoverable icons lose their hover collider, so no popup or highlight can
                    // fire.
                    mySpecialResourceIcon.clearHoverCollider();
                }
            }

            private void destroyBlinkingTweens()
            {
            }

            public void setValue(int value)
            {
                if (mySpecialResourceCount != null)
                {
                    mySpecialResourceCount.setText("x" + StringUtils.formatInt(value));
                    // The "xN" label is shown only for values above 1, so a single item shows just
                    // the icon.
                    mySpecialResourceCount.setActive(value > 1);
                }
            }
        }

        /// <summary>
        /// Connects one game variable to the panel. It subscribes in its constructor and
        /// unsubscribes in its destroy handler, so destroying the updater stops further updates.
        /// </summary>
        private class SpecialResourceAmountUpdater : DestroyableObject
        {
            private Str myVarName;
            private int myVarValue;
            private LevelCraftPanel myPanel;

            public SpecialResourceAmountUpdater(LevelCraftPanel panel, CalcVarBase calcVar): base(null)
            {
                myPanel = panel;
                myVarName = calcVar.getName();
                var listenerId = calcVar.addValueListener(onVarValueChanged);
                addHandler(() =>
                {
                    calcVar.removeValueListener(listenerId);
                });
            }

            public void onVarValueChanged(CalcVarBase calcVar, float oldValue, float newValue)
            {
                // The float value is converted to an int; values of zero or below make the panel
                // remove the counter.
                myVarValue = TypeConvert.asInt(newValue);
                myPanel.setSpecialResourceComponentValue(myVarName, myVarValue);
            }
        }
    }
}
