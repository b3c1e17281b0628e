/*
 * Bootstraps and runs a Unity rescue game on top of the shared boot framework. Start-up registers
 * game-specific features, script actions and a click-condition hook, then queues loading jobs that
 * bind cursors, difficulty modes, game logic and GUI in that order. Game-logic setup builds the
 * persistent windows, the fireworks rocket and the side screen borders, and installs role handlers
 * that give each character speed and job-speed providers. At run time, ActionEvent strings are
 * routed to menus, maps, pause and level starts. Level load applies purchased shop upgrades to
 * timing variables, and level completion records stars, times and finds in the player profile
 * before showing the win popup.
 */
using System.Collections.Generic;
using UnityEngine;
using ni.game.based;
using ni.utils;
using ni.utils.str;
using ni.animation;
using ni.core;
using ni.events;
using ni.game.gameresources.events;
using ni.manuscript;
using ni.animation.mesh;
using ni.game.achievements;
using ni.game.logic;
using ni.game.logic.actions;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.ui;
using ni.utils.mesh;
using ni.utils.math;
using ni.utils.material;
using ni.utils.calc;
using rescueteam.manuscript;
using rescueteam.ui;
using rescueteam.ui.extra;
using ni.utils.debug;
using rescueteam.logic;
using rescueteam.logic.actions;
using ni.game.tutorial;
using ni.camera;
using rescueteam.logic.features;
using FontStyles;
using b;
using c;
using D;
using e;
using E;

namespace rescueteam
{
    /// <summary>
    /// Game-specific boot manager. The base class calls its overrides at fixed points of start-up,
    /// level load and unload, and player change. Much of its state is static so that other game
    /// code can reach the main UI window and fireworks without holding an instance.
    /// </summary>
    public class RescueTeamBootManager : BaseBootManager
    {
        /// <summary>
        /// Resource paths of window layouts. They are passed to window opening and factory
        /// registration, and compared against UIWindowLoadedEvent.windowPath to tell when a main
        /// menu has finished loading.
        /// </summary>
        static readonly Str str_DataWindows_PauseGameBoxCollector = Str.create("Data/Windows/PauseGameBoxCollector");
        static readonly Str str_DataWindows_PauseGameBoxStandard = Str.create("Data/Windows/PauseGameBoxStandard");
        static readonly Str str_DataWindows_options = Str.create("Data/Windows/options");
        static readonly Str str_DataWindows_achieves = Str.create("Data/Windows/achieves");
        static readonly Str str_DataWindows_ShopBox = Str.create("Data/Windows/ShopBox");
        static readonly Str str_DataWindows_AchieveFound = Str.create("Data/Windows/AchieveFound");
        static readonly Str str_DataWindows_CraftCompleteWindow = Str.create("Data/Windows/CraftCompleteWindow");
        static readonly Str str_DataWindows_LevelWinPopup = Str.create("Data/Windows/LevelWinPopup");
        static readonly Str str_DataWindows_authors = Str.create("Data/Windows/authors");
        static readonly Str str_DataWindows_changePlayerWindow = Str.create("Data/Windows/changePlayerWindow");
        static readonly Str str_DataWindows_mainMenuStandard = Str.create("Data/Windows/mainMenuStandard");
        static readonly Str str_DataWindows_mainMenuCollector = Str.create("Data/Windows/mainMenuCollector");
        static readonly Str str_DataWindows_mapExtra = Str.create("Data/Windows/mapExtra");
        static readonly Str str_DataWindows_map = Str.create("Data/Windows/map");
        static readonly Str str_DataWindows_debugMap = Str.create("Data/Windows/debugMap");
        static readonly Str str_DataWindows_infoWindow = Str.create("Data/Windows/infoWindow");
        static readonly Str str_DataWindows_evidence = Str.create("Data/Windows/evidence");
        static readonly Str str_DataWindows_criminalTags = Str.create("Data/Windows/criminalTags");
        static readonly Str str_DataWindows_MessageGodBox = Str.create("Data/Windows/MessageGodBox");
        static readonly Str str_DataWindows_ExtraBox = Str.create("Data/Windows/ExtraBox");
        static readonly Str str_DataWindows_ExtraBox1 = Str.create("Data/Windows/ExtraBox1");
        
        /// <summary>
        /// Keys of per-level strings holding fire durations. When shop item 4 is owned,
        /// onLevelLoadedHandler rescales each one through correctLevelStringValue.
        /// </summary>
        static readonly Str str_fire1_1Time = Str.create("fire1_1Time");
        static readonly Str str_fire1_2Time = Str.create("fire1_2Time");
        static readonly Str str_fire1_3Time = Str.create("fire1_3Time");
        static readonly Str str_fire1_4Time = Str.create("fire1_4Time");
        static readonly Str str_fire1_5Time = Str.create("fire1_5Time");
        static readonly Str str_fire1_6Time = Str.create("fire1_6Time");
        static readonly Str str_fire1_7Time = Str.create("fire1_7Time");
        static readonly Str str_fire1_8Time = Str.create("fire1_8Time");
        static readonly Str str_fire1_9Time = Str.create("fire1_9Time");
        static readonly Str str_fire1_10Time = Str.create("fire1_10Time");
        static readonly Str str_fire2_1Time = Str.create("fire2_1Time");
        static readonly Str str_fire2_2Time = Str.create("fire2_2Time");
        static readonly Str str_fire2_3Time = Str.create("fire2_3Time");
        static readonly Str str_fire2_4Time = Str.create("fire2_4Time");
        static readonly Str str_fire3_1Time = Str.create("fire3_1Time");
        static readonly Str str_fire3_2Time = Str.create("fire3_2Time");
        static readonly Str str_fire3_3Time = Str.create("fire3_3Time");

        /// <summary>
        /// Names of global timing variables. On every level load, each is either reset to its
        /// default or set to its default times a shop coefficient, depending on which shop item is
        /// owned.
        /// </summary>
        static readonly Str str_workTimeCave = Str.create("workTimeCave");
        static readonly Str str_workTimeForWorker2k = Str.create("workTimeForWorker2k");
        static readonly Str str_workTimeForWorker3k = Str.create("workTimeForWorker3k");
        static readonly Str str_workTimeForWorker4k = Str.create("workTimeForWorker4k");
        static readonly Str str_workTimeForWorkerBuild4k = Str.create("workTimeForWorkerBuild4k");
        static readonly Str str_workTimeForWorkerBuild6k = Str.create("workTimeForWorkerBuild6k");
        static readonly Str str_thermometerTimeLVL29 = Str.create("thermometerTimeLVL29");
        static readonly Str str_thermometerTimeLVL31 = Str.create("thermometerTimeLVL31");

        /// <summary>
        /// Main in-level UI. It is created inactive in initGameLogic. toggleShowUI checks it for
        /// null, but showUI uses it directly, so showUI requires initGameLogic to have run.
        /// </summary>
        public static LevelMainUIWindow myLevelMainUIWindow;
        /// <summary>
        /// Parent of the four screen-border pieces. setOuterBordersVisible toggles all of them at
        /// once through this holder.
        /// </summary>
        static BaseObject myScreenBordersHolder;
        /// <summary>
        /// Win popup. It is opened hidden and kept persistent in initGameLogic, then initialized
        /// and shown at the end of completeLevel.
        /// </summary>
        public LevelWinPopup myLevelWinPopup;
        /// <summary>
        /// Pause window. The collector or standard layout is chosen once in initGameLogic. Both
        /// pause paths refuse to act while it is null.
        /// </summary>
        UIWindowPauseObject myPauseWindow;
        /// <summary>
        /// Achievement toast. isCanOpenPauseMenu refuses to pause while it is active, while the
        /// PAUSE_GAME action cancels it instead.
        /// </summary>
        AchieveFoundWindow myAchieveFoundTooltip;
        CraftCompleteWindow myCraftCompleteWindow;
        /// <summary>
        /// Left and right side decorations, both built from the same mesh resource, with the right
        /// one mirrored.
        /// </summary>
        MeshAnimator myScreenBorderObjectLeft;
        MeshAnimator myScreenBorderObjectRight;
        /// <summary>
        /// Width of the left decoration measured at scale 1. It is the reference
        /// updateOuterBordersSizeAndPosition divides by when stretching the borders for wide
        /// screens.
        /// </summary>
        float myScreenBorderObjectOriginalWidth;
        /// <summary>
        /// Fireworks prefab and its particle system. They are static and created only once:
        /// initGameLogic skips creation when the rocket already exists, and the rocket is
        /// registered as persistent.
        /// </summary>
        static PrefabObject myRocket;
        static ParticleSystem myRocketParticleSystem;

        /// <summary>
        /// The loaded data model needs no game-specific processing, so this override does nothing.
        /// </summary>
        protected override void onProcessDataModel(DataModel model)
        {

        }

        /// <summary>
        /// Shows the pause window when isCanOpenPauseMenu allows it and returns whether it did. It
        /// stores the current enabled state of tutorial scripts in
        /// OptionsWindow.lastTutorialScriptsState before switching them off, so they can be
        /// restored to that state later rather than blindly re-enabled.
        /// </summary>
        public override bool openPauseMenu()
        {
            if (isCanOpenPauseMenu() == true)
            {
                OptionsWindow.lastTutorialScriptsState = ManuscriptEngine.isEnabledScriptsForType(SystemStrings.str_tutorial);
                if (OptionsWindow.lastTutorialScriptsState == true)
                {
                    ManuscriptEngine.enableScriptsForType(SystemStrings.str_tutorial, false);
                }
                myPauseWindow.showNow();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Pausing is allowed only when every one of these holds: the pause window exists; the game
        /// is not already paused; no tutorial is active; the level start window is absent or
        /// inactive; the level has no foreword comic; and the achievement toast is absent or
        /// inactive. Note that LevelObject.getLevelObject() is dereferenced here, so this expects a
        /// level to exist.
        /// </summary>
        bool isCanOpenPauseMenu()
        {
            if (myPauseWindow && !a.GamePauseState.isPaused() && !TutorialManager.isTutorialActive() && 
                (!RescueTeamLevel.myLevelStartWindow || RescueTeamLevel.myLevelStartWindow.isActive() == false) && LevelObject.getLevelObject().getForewordComics() == null && 
                (!myAchieveFoundTooltip || myAchieveFoundTooltip.isActive() == false))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Supplies the game's own data model type to the base class, which decides when to create
        /// it.
        /// </summary>
        protected override DataModel createDataModel()
        {
            return new RescueTeamGameDataModel();
        }

        /// <summary>
        /// Forwards the UI show/hide toggle to the main level window, doing nothing before that
        /// window exists.
        /// </summary>
        public override void toggleShowUI()
        {
            if (myLevelMainUIWindow != null)
            {
                myLevelMainUIWindow.toggleShowUI();
            }
        }

        /// <summary>
        /// Keeps the level UI hidden in editor mode whatever isShow is. For example, showUI(true)
        /// in the editor still passes false.
        /// </summary>
        public override void showUI(bool isShow)
        {
            myLevelMainUIWindow.showUI(!GameServices.isEditorMode() && isShow);
        }

        /// <summary>
        /// First start-up phase. It registers the factories and hooks that scripts and logic will
        /// look up by name later, so it must run before any level or script is loaded.
        /// </summary>
        protected override void onStartBeginProcess()
        {
            FeatureFabric.registerFeatureFabric(SystemStrings.str_workCompleted, delegate
            {
                return new WorkCompletedFeature();
            });
            FeatureFabric.registerFeatureFabric(RescueTeamStrings.str_gooddogWorkerBaseFeature, delegate
            {
                return new GooddogWorkerBaseFeature();
            });

            // Global click filter. For every feature except the booster-upgrade one: when the
            // feature's conditions failed and at least one rescue base exists, it finds and
            // highlights a worker path to the clicked entity and fires CantDoActionsEvent. Then,
            // if click actions are disabled on the entity, it returns false even when the
            // conditions passed. In all other cases it returns the original condition result.
            FeatureBase.myClickConditionHook = delegate (D.Entity entity, FeatureBase feature, bool allConditionsCheckState)
            {
                if (feature.getName() != RescueTeamStrings.str_boosterUpgradeProduction)
                {
                    if (allConditionsCheckState == false)
                    {
                        List<D.Entity> rescueBases = GameServices.Logic.getEntitiesWithRole(RescueTeamStrings.str_rescuebase);
                        if (rescueBases != null && rescueBases.Count != 0)
                        {
                            WorkerBaseFeature workerBaseFeature;
                            // findPathTo also returns, through its out parameter, the worker base
                            // feature the path was sought from; showImpassablePath receives both
                            // to draw the blocked route.
                            WorkerBaseFeature.showImpassablePath(WorkerBaseFeature.findPathTo(entity, out workerBaseFeature, SystemStrings.str_worker, true, false), workerBaseFeature);
                            GameServices.Events.fireEvent(new ni.game.logic.workqueue.CantDoActionsEvent(null));
                        }                        
                    }
                    if (EntityUtils.isClickActionsDisabled(entity) == true)
                    {
                        return false;
                    }
                }
                return allConditionsCheckState;
            };

            // Maps the action names used by script data to action instances. A script that refers
            // to a name not registered here or elsewhere will not find an action.
            ActionFabric.registerAction(Str.create("setSelectorByName"), new SetSelectorByObjName());
            ActionFabric.registerAction(Str.create("fireResourceAddedEvent"), new FireResourceAddedEvent());
            ActionFabric.registerAction(Str.create("createBaseOfWorker"), new CreateBaseOfWorker());
            ActionFabric.registerAction(Str.create("insertBrain"), new InsertBrain());
            ActionFabric.registerAction(Str.create("runAround"), new RunAroundAction());
            ActionFabric.registerAction(Str.create("delayProgressbar"), new DelayProgressbarAction(0));
            ActionFabric.registerAction(Str.create("harvestEffect"), new HarvestEffectAction());
            ActionFabric.registerAction(Str.create("createIconsCarousel"), new CreateIconsCarouselAction());
            ActionFabric.registerAction(Str.create("createMovingCloud"), new CreateMovingCloudAction());
            ActionFabric.registerAction(Str.create("repeater"), new RepeaterAction());
            ActionFabric.registerAction(Str.create("checkCraft"), new CheckCraftAction());
            ActionFabric.registerAction(Str.create("addActorToBase"), new AddActorToBase());
            ActionFabric.registerAction(Str.create("processActionsForObject"), new ProcessActionsForObjectAction());
            ActionFabric.registerAction(Str.create("saveDotPositions"), new SaveDotPositionsToBlackBoardAction());
            ActionFabric.registerAction(Str.create("changePart"), new ChangePartAction());
            ActionFabric.registerAction(Str.create("gooddogSwimWorkAction"), new GooddogSwimWorkAction());
            ActionFabric.registerAction(Str.create("addThermometer"), new AddThermometerAction());
            ActionFabric.registerAction(Str.create("circlesEffect"), new CirclesEffectAction());
            ActionFabric.registerAction(Str.create("openFailedMenu"), new OpenFailedMenuAction());
            ActionFabric.registerAction(Str.create("sendWorker"), new SendWorkerAction());
            ActionFabric.registerAction(Str.create("throwObject"), new ThrowObject());

            // With vsync on, the target frame rate is set to -1, the platform default, and vsync
            // paces frames. With vsync count 0, the configured target frame rate caps rendering
            // instead.
            QualitySettings.vSyncCount = GameContext.getVSyncCount();
            if (GameContext.getVSyncCount() == 0)
            {
                Application.targetFrameRate = GameContext.getTargetFrameRate(); 
            }
            else
            {
                Application.targetFrameRate = -1; 
            }

            // AI setup runs last in this phase, after all features and actions above are
            // registered.
            rescueteam.ai.RescueTeamAI.initAI();
        }

        public override System.Type getTutorialWindowClass()
        {
            return typeof(RescueTeamTutorialWindow);
        }

        protected override System.Type getLevelType()
        {
            return typeof(RescueTeamLevel);
        }

        /// <summary>
        /// Second start-up phase. The loading jobs run in the order they are added: cursors, then
        /// difficulty modes, then initGameLogic, then initGUI, then started. Later jobs rely on
        /// earlier ones; for example, started runs after the persistent windows exist. The two
        /// event listeners and the level type are set up immediately, not as jobs.
        /// </summary>
        protected override void onStartEndProcess()
        {
            addLoadingJob(new JobCallback(() =>
            {
                GameServices.Cursors.readCursorTextures(IdleCursorFrames.GetFrames());
            }));

            addLoadingJob(new JobCallback(() => {
                // Registers three difficulty modes with ids 0, 1 and 2. The relax mode differs
                // from the other two only in its first flag, which is false.
                GameServices.registerDifficultyMode(0, RescueTeamStrings.str_newbie, true, true);
                GameServices.registerDifficultyMode(1, RescueTeamStrings.str_expert, true, true);
                GameServices.registerDifficultyMode(2, RescueTeamStrings.str_relax, false, true);
            }));

            addLoadingJob(new JobCallback(delegate {
                initGameLogic();
            }));

            addLoadingJob(new JobCallback(delegate {
                initGUI();
            }));

            addLoadingJob(new JobCallback(delegate {
                started();
            }));

            GameServices.Events.registerListener<UIWindowLoadedEvent>(new EventCallback<UIWindowLoadedEvent>(delegate(UIWindowLoadedEvent evt)
            {
                // Every loaded window triggers a half-second unshading tween. Only the two
                // main-menu layouts go on to load the profile, fade in and possibly auto-start a
                // level.
                GameServices.Levels.createUnshadingTween(0.5f);
                if (evt.windowPath == str_DataWindows_mainMenuStandard || evt.windowPath == str_DataWindows_mainMenuCollector)
                {
                    onMainMenuLoaded(evt.windowObject);
                    GameServices.Levels.fadingOn();
                    // Auto-play reuses the normal action path. For example, level 7 fires
                    // "PLAY_LEVEL_7", which the default branch of onActionEvent turns into
                    // playLevel("7"). A negative level number disables this.
                    if (GameContext.isAutoPlayLevelEnabled() && GameContext.getAutoPlayLevel() >= 0)
                    {
                        GameServices.Events.fireEvent(new ActionEvent("PLAY_LEVEL_" + GameContext.getAutoPlayLevel(), null));
                    }
                }
            }));

            // Any resolution change re-stretches and repositions the side borders.
            GameServices.Events.registerListener<ChangeResolutionEvent>(new EventCallback<ChangeResolutionEvent>(delegate {
                onChangeScreenSize();
            }));

            GameServices.Levels.setLevelObjectType(typeof(RescueTeamLevel));
        }

        /// <summary>
        /// Called at the start of each Update. It does nothing outside a level, without a level
        /// object, or while the level is not accepting events. On a click, it ignores clicks that
        /// land on an object belonging to any window, and otherwise uses the first qualifying click
        /// of a level to lift the gameplay pause.
        /// </summary>
        void processShortcuts()
        {
            if (LevelManager.InLevel == false)
            {
                return;
            }
            LevelObject level = LevelObject.getLevelObject();
            if (level == null)
            {
                return;
            }
            if (GameServices.Windows.isWindowAccessibleForEvents(level) == false)
            {
                return;
            }
            if (GameServices.Windows.isAnyClicked() == true)
            {
                // getTopCollision gives the topmost hit this frame. Its collider is mapped back to
                // the framework object so the object's window ancestry can be inspected.
                Collider topCollider = GameServices.Windows.getTopCollision().collider;
                if (topCollider != null)
                {
                    BaseObject collidedObject = GameServices.Windows.getRegisteredCollider(topCollider);
                    if (collidedObject != null)
                    {
                        // Walks up to the outermost parent window. After the loop, prevParent
                        // holds that window, and is null only when the object has no parent window
                        // at all. Any window ancestry means the click was meant for UI, so the
                        // method leaves early.
                        UIWindowBaseObject topMostParent = collidedObject.getParentWindow();
                        UIWindowBaseObject prevParent = null;
                        while (topMostParent != null)
                        {
                            prevParent = topMostParent;
                            topMostParent = topMostParent.getParentWindow();
                        }
                        if (prevParent != null)
                        {
                            return;
                        }
                    }
                }
                // myWaitForFirstClick is re-armed by the gameplay-started job in
                // onLevelLoadedHandler and cleared here, so only one click per level start
                // schedules an unpause. The unpause itself runs 100 ms later as a job. The check
                // on RescueTeamLevel means nothing happens until the level's pause listener
                // exists.
                if (myWaitForFirstClick && RescueTeamLevel.isGameplayPauseEventListenerInitialized())
                {
                    myWaitForFirstClick = false;
                    GameServices.Jobs.addJob(100, delegate
                    {
                        a.GamePauseState.setPaused(false);
                    }, "unpause");
                }
            }
        }

        /// <summary>
        /// Runs as a loading job after initGameLogic. It forces quality level 0, and the second
        /// argument also applies its expensive settings immediately.
        /// </summary>
        public void initGUI()
        {
            QualitySettings.SetQualityLevel(0, true);
        }

        /// <summary>
        /// Runs once as a loading job. It installs descriptor bind hooks, window and script
        /// factories and the ActionEvent router, then creates the objects that live across levels:
        /// the main UI, the rocket, the achievement toast, the craft-complete window, the borders,
        /// the win popup and the pause window. Each of these windows is opened hidden and
        /// registered as persistent. It finally installs event listeners and role handlers that
        /// later code depends on.
        /// </summary>
        public void initGameLogic()
        {
            GameObjectDescriptorManager.bindHook = new GameObjectDescriptorManager.DelegateBindingHook(bindHandler);
            GameObjectDescriptorManager.unbindHook = new GameObjectDescriptorManager.DelegateBindingHook(unbindHandler);
            registerWindowFabrics();
            registerManuscriptFabrics();
            GameServices.Events.registerListener<ActionEvent>(new EventCallback<ActionEvent>(onActionEvent));
            // The main UI starts inactive and is parented to the boot manager.
            // onLevelLoadedHandler initializes and shows it for each level.
            myLevelMainUIWindow = BaseObject.createObject<LevelMainUIWindow>();
            myLevelMainUIWindow.setActive(false);
            myLevelMainUIWindow.transform.parent = this.transform;

            // The rocket fields are static, so this check stops a second boot from building
            // another rocket. The particle system is stopped at once so fireworks play only when
            // startFireworks asks.
            if (myRocket == null)
            {
                myRocket = BaseObject.createObject<PrefabObject>();
                myRocket.setFromResource(Str.create("Prefabs/Rocket"));
                GameServices.registerPersistentObject(myRocket);
                myRocket.transform.localPosition = new Vector3(0, -5, 510);
                myRocket.setActive(false);
                myRocketParticleSystem = myRocket.getPrefabInstance().GetComponent<ParticleSystem>();
                myRocketParticleSystem.Stop();
            }

            myAchieveFoundTooltip = GameServices.Windows.openWindow<AchieveFoundWindow>(str_DataWindows_AchieveFound, WindowType.SystemTopNoModal, null, false);
            // The toast's vertical offset comes from the settings table, while the horizontal
            // offset and depth are fixed.
            myAchieveFoundTooltip.myPositionOffset = new Vector3(0.29f, TabSettings.getAchieveTooltipOffsetY(), -1);
            myAchieveFoundTooltip.hideNow();
            GameServices.registerPersistentObject(myAchieveFoundTooltip);
            myCraftCompleteWindow = GameServices.Windows.openWindow<CraftCompleteWindow>(str_DataWindows_CraftCompleteWindow, WindowType.SystemTop, null, false);
            myCraftCompleteWindow.hideNow();
            GameServices.registerPersistentObject(myCraftCompleteWindow);
            createOuterBorders();
            // After each resolution adjustment the borders are shown, except in editor mode, where
            // they stay hidden.
            GameServices.Events.registerListener<ResolutionAdjustedEvent>(new EventCallback<ResolutionAdjustedEvent>(delegate {
                setOuterBordersVisible(!GameServices.isEditorMode());
            }));
            myLevelWinPopup = GameServices.Windows.openWindow<LevelWinPopup>(str_DataWindows_LevelWinPopup, WindowType.System, null, false);
            myLevelWinPopup.hideNow();
            GameServices.registerPersistentObject(myLevelWinPopup);
            // The collector pause layout is used only when the edition is the collector one and
            // extra content is enabled; otherwise the standard layout is used.
            if (GameContext.isCollectorEdition() && TabSettings.isExtraContentEnabled() == true)
            {
                myPauseWindow = GameServices.Windows.openWindow<UIWindowPauseObject>(str_DataWindows_PauseGameBoxCollector, WindowType.System, null, false);
            }
            else
            {
                myPauseWindow = GameServices.Windows.openWindow<UIWindowPauseObject>(str_DataWindows_PauseGameBoxStandard, WindowType.System, null, false);
            }
            myPauseWindow.hideNow();
            GameServices.registerPersistentObject(myPauseWindow);
            // Reacts to completed script triggers. craft.open expects a string parameter naming a
            // recipe, marks that recipe as opened by the user and announces it. achieveCompleted
            // expects an int achievement id. levelCompleted defers completeLevel by 500 ms on the
            // tick job queue. A parameter of any other type makes its cast throw, and unknown
            // triggers are ignored.
            GameServices.Events.registerListener<TriggerCompletedEvent>(new EventCallback<TriggerCompletedEvent>(delegate(TriggerCompletedEvent action) {
                switch (action.TRIGGER_ACTION)
                {
                    case "craft.open":
                        GameServices.Logic.getCraftRecipeByName(Str.create((string)action.myParameter)).setIsOpenByUser(true);
                        GameServices.Events.fireEvent(new ni.game.logic.craft.CraftRecipeOpenEvent((string)action.myParameter));
                        break;
                    case "achieveCompleted":
                        AchieveManager.setAchieveCompleted((int)action.myParameter, true);
                        break;
                    case "levelCompleted":
                        GameServices.TickJobs.addJob(500, delegate {
                            completeLevel();
                        }, "completeLevel");
                        break;
                }
            }));
            // Mirrors each resource amount into the calc variable of the same name, when such a
            // variable exists. This keeps formulas that read the variable in step with the
            // resource.
            GameServices.Events.registerListener<ResourceSetEvent>(new EventCallback<ResourceSetEvent>(delegate(ResourceSetEvent evt)
            {
                CalcVarBase calcVarBase = GameServices.Variables.tryGetVariable(evt.RESOURCE_NAME);
                if (calcVarBase != null)
                {
                    calcVarBase.setValue(evt.AMOUNT);
                }
            }));
            // Character-role handler. It looks up the work and speed components by their fixed key
            // first, then by the key registered with the component service. The five named animal
            // meshes get speeds computed once, at the moment the handler runs, and frozen into the
            // providers. Every other mesh gets providers that recompute from the role each time
            // they are read. The animal speeds here are multiplied by the character run
            // coefficient, unlike the animal branches of getRunSpeedByRole.
            GameServices.Logic.registerRoleTypeHandler(SystemStrings.str_character, (D.Entity character, Str role) => {
                UnitWorkComponent unitWorkComponent = character.getComponent<UnitWorkComponent>(UnitWorkComponent.KEY) ?? character.getComponent<UnitWorkComponent>(GameServices.Components.getKey<UnitWorkComponent>());
                SpeedComponent speedComponent = character.getComponent<SpeedComponent>(SpeedComponent.KEY) ?? character.getComponent<SpeedComponent>(GameServices.Components.getKey<SpeedComponent>());
                switch (EntityUtils.getMeshAnimatorName(character).String)
                {
                    case "dog":
                        setupSpeedAndUnitWorkComponents(speedComponent, unitWorkComponent, TabSettings.getDogRunSpeed() * EELevelObject.myCharacterRunSpeedCoeff, EELevelObject.myCharacterJobSpeedCoeff);
                        break;
                    case "cat":
                        setupSpeedAndUnitWorkComponents(speedComponent, unitWorkComponent, TabSettings.getCatRunSpeed() * EELevelObject.myCharacterRunSpeedCoeff, EELevelObject.myCharacterJobSpeedCoeff);
                        break;
                    case "kangaroo":
                        setupSpeedAndUnitWorkComponents(speedComponent, unitWorkComponent, TabSettings.getKangarooRunSpeed() * EELevelObject.myCharacterRunSpeedCoeff, EELevelObject.myCharacterJobSpeedCoeff);
                        break;
                    case "panda":
                        setupSpeedAndUnitWorkComponents(speedComponent, unitWorkComponent, TabSettings.getPandaRunSpeed() * EELevelObject.myCharacterRunSpeedCoeff, EELevelObject.myCharacterJobSpeedCoeff);
                        break;
                    case "bear":
                        setupSpeedAndUnitWorkComponents(speedComponent, unitWorkComponent, TabSettings.getBearRunSpeed() * EELevelObject.myCharacterRunSpeedCoeff, EELevelObject.myCharacterJobSpeedCoeff);
                        break;
                    default:
                        setupSpeedAndUnitWorkComponents(speedComponent, unitWorkComponent, role);
                        break;
                }
            });

            // People use providers that read the table speed and coefficients on every call, so
            // later changes to EELevelObject's coefficients take effect for them immediately.
            GameServices.Logic.registerRoleTypeHandler(RescueTeamStrings.str_people, (D.Entity character, Str role) => {
                UnitWorkComponent unitWorkComponent = character.getComponent<UnitWorkComponent>(UnitWorkComponent.KEY) ?? character.getComponent<UnitWorkComponent>(GameServices.Components.getKey<UnitWorkComponent>());
                SpeedComponent speedComponent = character.getComponent<SpeedComponent>(SpeedComponent.KEY) ?? character.getComponent<SpeedComponent>(GameServices.Components.getKey<SpeedComponent>());
                speedComponent.speedProvider = delegate () {
                    return TabSettings.getPeopleRunSpeed() * EELevelObject.myCharacterRunSpeedCoeff;
                };
                unitWorkComponent.jobSpeedProvider = delegate () {
                    return EELevelObject.myCharacterJobSpeedCoeff;
                };
            });
        }

        /// <summary>
        /// Ends the current level. It covers the screen with a fog, marks the level completed and
        /// announces it. A zero-delay job then records results and starts fireworks. A second job,
        /// delayed by the configured completion delay, pauses the game, clears the fog and
        /// fireworks, and shows the afterword followed by the win popup.
        /// </summary>
        void completeLevel()
        {
            BaseObject fogScreen = GameServices.Windows.createFogScreen(WindowType.SystemTop);
            // The name only labels the fog object; the delayed job below destroys the fog through
            // its captured reference.
            fogScreen.name = "fog: levelCompleted";
            LevelObject levelObject = LevelObject.getLevelObject();
            Guard.NullLocalVariable(levelObject, "levelObject");
            levelObject.setCompleted(true);
            // levelTime stays 0 when the level number is negative or the level timer never
            // started. A negative level number also skips all result recording in the job below.
            int levelTime = 0;
            int levelNum = levelObject.getLevelNum();
            if (levelNum >= 0 && GameServices.isLevelTimerStarted())
            {
                levelTime = (int)GameServices.getLevelTime();
            }
            // Broadcast to all ActionEvent listeners. This class's own router has no case for it,
            // and it does not start with the PLAY_LEVEL_ prefix, so the router ignores it.
            GameServices.Events.fireEvent(new ActionEvent("levelCompleted", null));
            GameServices.Jobs.addJob(0, delegate
            {
                if (levelNum >= 0)
                {
                    startFireworks(true);
                    // The sound name carries the star count. For example, 3 stars plays
                    // "level_finish_joy_3".
                    GameServices.Sounds.playSound("level_finish_joy_" + RescueTeamLogicHelper.getLevelStarsAmount(levelTime, levelObject), false, 8);
                    // Two bursts three seconds apart. With the offsets in playFireworksSound, the
                    // salutes sound at 0, 1500, 2250, 2500, 3000, 4500, 5250 and 5500 ms.
                    playFireworksSound(0);
                    playFireworksSound(3000);
                    if (GameServices.isLevelTimerStarted())
                    {
                        // The timer is read again inside the job so the recorded time includes the
                        // time elapsed before the job ran.
                        levelTime = (int)GameServices.getLevelTime();
                    }
                    GameServices.Variables.setVariableValue(SystemStrings.str_lastLevelTime, levelTime);
                    int stars = RescueTeamLogicHelper.getLevelStarsAmount(levelTime, levelObject);
                    GameServices.Variables.setVariableValue(SystemStrings.str_lastLevelStars, stars);
                    string playerName = GameServices.getPlayerName().String;
                    // Shop points grow only by the improvement over the stored best star count.
                    // For example, stored 1 and now 3 adds 2 points and sets lastShopPoints to 2.
                    // A replay that earns 3 again adds nothing and leaves lastShopPoints
                    // unchanged.
                    int prevStarsCount = GameServices.Profiles.getInt(playerName + "_STARS_LEVEL_" + levelNum);
                    if (stars > prevStarsCount)
                    {
                        GameServices.Profiles.setValue(playerName + "_STARS_LEVEL_" + levelNum, stars);
                        int shopPoints = GameServices.Profiles.getInt(playerName + "_SHOP_POINTS");
                        shopPoints += stars - prevStarsCount;
                        GameServices.Profiles.setValue(playerName + "_SHOP_POINTS", shopPoints);
                        GameServices.Variables.setVariableValue(RescueTeamStrings.str_lastShopPoints, stars - prevStarsCount);
                        GameServices.Profiles.setValue(playerName + "_STARS_LEVEL_" + levelNum, stars);
                    }
                    // Extra-mode levels have their own completion flags, so normal and extra level
                    // numbers never share profile keys.
                    if (LogicHelper.isExtraMode() == true)
                    {
                        GameServices.Profiles.setValue(playerName + "_WAS_LAST_PLAYED_EXTRA_LEVEL_COMPLETED", true);
                        GameServices.Profiles.setValue(playerName + "_COMPLETED_EXTRA_LEVEL_" + levelNum, true);
                    }
                    else
                    {
                        GameServices.Profiles.setValue(playerName + "_WAS_LAST_PLAYED_LEVEL_COMPLETED", true);
                        GameServices.Profiles.setValue(playerName + "_COMPLETED_LEVEL_" + levelNum, true);
                    }

                    // Play count is per player and level. A missing key reads through getInt, so
                    // the first completion stores 1 when that read gives 0.
                    int playTimes = GameServices.Profiles.getInt(playerName + "_PLAY_TIMES_LEVEL_" + levelNum);
                    GameServices.Profiles.setValue(playerName + "_PLAY_TIMES_LEVEL_" + levelNum, playTimes + 1);
                    int bestTime = GameServices.Profiles.getInt(playerName + "_BEST_TIME_LEVEL_" + levelNum);
                    // A new best time is stored when there is no stored best (0 or less), or when
                    // both times are positive and the new one is smaller. For example, stored 0
                    // and new 0 stores 0; stored 120 and new 95 stores 95; stored 120 and new 0
                    // keeps 120.
                    if ((bestTime > 0 && levelTime > 0 && levelTime < bestTime) || bestTime <= 0)
                    {
                        GameServices.Profiles.setValue(playerName + "_BEST_TIME_LEVEL_" + levelNum, levelTime);
                        bestTime = levelTime;
                    }
                    GameServices.Variables.setVariableValue(SystemStrings.str_lastLevelBestTime, bestTime);
                    // Evidence and criminal-tag finds are only ever set to true here, so an item
                    // found in any completed level stays marked even if a later run misses it.
                    for (int i = 0; i < TabSettings.getEvidenceCount(); i++)
                    {
                        if (RescueTeamLogicHelper.getEvidenceVariableValue(i) > 0)
                        {
                            GameServices.Profiles.setValue(playerName + "_EVIDENCE_FOUND_" + i, true);
                        }
                    }
                    for (int i = 0; i < TabSettings.getCriminalTagsCount(); i++)
                    {
                        if (RescueTeamLogicHelper.getCriminalTagVariableValue(i) > 0)
                        {
                            GameServices.Profiles.setValue(playerName + "_CRIMINAL_TAG_FOUND_" + i, true);
                        }
                    }
                }
            }, "levelCompleted");
            // Brings the level UI back during the completion sequence.
            showUI(true);
            // tillTime is the configured delay minus the milliseconds elapsed since startTimeSec,
            // clamped at zero. For example, a delay of 3000 with 0 ms elapsed waits 3000 ms, and a
            // negative result becomes 0.
            int delayTime = TabSettings.getLevelCompletedDelay();
            float startTimeSec = Time.realtimeSinceStartup;
            int prcTime = (int)((Time.realtimeSinceStartup - startTimeSec) * 1000.0f);
            int tillTime = delayTime - prcTime;
            if (tillTime < 0)
            {
                tillTime = 0;
            }
            // Runs on the tick job queue after the delay. The fog reference may be null, so it is
            // checked before being destroyed. The win popup appears only after processAfterword
            // calls back.
            RunnerJob jobLevelCompleted = GameServices.TickJobs.addJob(tillTime, delegate
            {
                a.GamePauseState.setPaused(true);
                if (fogScreen != null)
                {
                    fogScreen.destroy();
                }
                stopAndHideFireworks();
                processAfterword(levelObject, delegate
                {
                    // Achievement tracking stops before the popup so nothing can unlock while the
                    // results are shown.
                    AchieveManager.stopListen();
                    myLevelWinPopup.initialize();
                    myLevelWinPopup.show();

                    // All current sounds are stopped, background music restarts, and the win
                    // jingle plays over it.
                    GameServices.Sounds.stopSounds(false);
                    GameServices.Sounds.playBackgroundMusic();
                    GameServices.Sounds.playSound("win_window", false, 8);
                });
            }, "LevelCompletedJob");
            // If the level object is destroyed before the delayed job fires, the job is removed so
            // the popup never opens over a different screen.
            levelObject.addDestroyHandler(new HookHandler(() => {
                GameServices.TickJobs.removeJob(jobLevelCompleted);
            }));
        }

        /// <summary>
        /// Job-speed multiplier for a role. Workers use the worker coefficient; the five character
        /// roles use the character coefficient; each vehicle role multiplies the character
        /// coefficient by its own RescueTeamLevel coefficient; any other role falls back to the
        /// character coefficient. For example, with a character coefficient of 1.2 and a boat
        /// coefficient of 0.5, a boat works at 0.6.
        /// </summary>
        static float getJobSpeedByRole(Str role)
        {
            if (role == SystemStrings.str_worker)
            {
                return EELevelObject.myWorkerJobSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_agent
                || role == RescueTeamStrings.str_fireman
                || role == RescueTeamStrings.str_medic
                || role == RescueTeamStrings.str_policeman
                || role == RescueTeamStrings.str_gooddog)
            {
                return EELevelObject.myCharacterJobSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_boat)
            {
                return EELevelObject.myCharacterJobSpeedCoeff * RescueTeamLevel.myBoatJobSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_helicopter)
            {
                return EELevelObject.myCharacterJobSpeedCoeff * RescueTeamLevel.myHelicopterJobSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_bulldozer)
            {
                return EELevelObject.myCharacterJobSpeedCoeff * RescueTeamLevel.myBulldozerJobSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_cranemachine)
            {
                return EELevelObject.myCharacterJobSpeedCoeff * RescueTeamLevel.myCraneJobSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_liftcabine)
            {
                return EELevelObject.myCharacterJobSpeedCoeff * RescueTeamLevel.myLiftCabineJobSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_plane)
            {
                return EELevelObject.myCharacterJobSpeedCoeff * RescueTeamLevel.myPlaneJobSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_train)
            {
                return EELevelObject.myCharacterJobSpeedCoeff * RescueTeamLevel.myTrainJobSpeedCoeff;
            }
            return EELevelObject.myCharacterJobSpeedCoeff;
        }

        /// <summary>
        /// Run speed for a role. It takes the table speed and multiplies it by the worker
        /// coefficient for workers, by the character coefficient for the five character roles, and
        /// by the character coefficient times a per-vehicle level coefficient for vehicles. For
        /// example, a helicopter with table speed 4, character coefficient 1 and helicopter
        /// coefficient 1.5 runs at 6.
        /// </summary>
        static float getRunSpeedByRole(Str role)
        {
            if (role == SystemStrings.str_worker)
            {
                return TabSettings.getWorkerRunSpeed() * EELevelObject.myWorkerRunSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_agent)
            {
                return TabSettings.getAgentRunSpeed() * EELevelObject.myCharacterRunSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_fireman)
            {
                return TabSettings.getFiremanRunSpeed() * EELevelObject.myCharacterRunSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_medic)
            {
                return TabSettings.getMedicRunSpeed() * EELevelObject.myCharacterRunSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_policeman)
            {
                return TabSettings.getPolicemanRunSpeed() * EELevelObject.myCharacterRunSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_gooddog)
            {
                return TabSettings.getGooddogRunSpeed() * EELevelObject.myCharacterRunSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_boat)
            {
                return TabSettings.getBoatRunSpeed() * EELevelObject.myCharacterRunSpeedCoeff * RescueTeamLevel.myBoatRunSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_helicopter)
            {
                return TabSettings.getHelicopterRunSpeed() * EELevelObject.myCharacterRunSpeedCoeff * RescueTeamLevel.myHelicopterRunSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_bulldozer)
            {
                return TabSettings.getBulldozerRunSpeed() * EELevelObject.myCharacterRunSpeedCoeff * RescueTeamLevel.myBulldozerRunSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_cranemachine)
            {
                return TabSettings.getCraneRunSpeed() * EELevelObject.myCharacterRunSpeedCoeff * RescueTeamLevel.myCraneRunSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_liftcabine)
            {
                return TabSettings.getLiftCabineRunSpeed() * EELevelObject.myCharacterRunSpeedCoeff * RescueTeamLevel.myLiftCabineRunSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_plane)
            {
                return TabSettings.getPlaneRunSpeed() * EELevelObject.myCharacterRunSpeedCoeff * RescueTeamLevel.myPlaneRunSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_train)
            {
                return TabSettings.getTrainRunSpeed() * EELevelObject.myCharacterRunSpeedCoeff * RescueTeamLevel.myTrainRunSpeedCoeff;
            }
            else if (role == RescueTeamStrings.str_dog ||
                     role == RescueTeamStrings.str_dogForCure ||
                     role == RescueTeamStrings.str_dogForCureTea ||
                     role == RescueTeamStrings.str_dogForCurecold ||
                     role == RescueTeamStrings.str_dogfirstaidkit ||
                     role == RescueTeamStrings.str_dogForBoat ||
                     role == RescueTeamStrings.str_dogForLiftBase ||
                     role == RescueTeamStrings.str_dogForBulldozer ||
                     role == RescueTeamStrings.str_dogForHelicopter1 ||
                     role == RescueTeamStrings.str_dogSavedByHelicopter ||
                     role == RescueTeamStrings.str_dogForGooddog)
            {
                return TabSettings.getDogRunSpeed();
            }
            else if (role == RescueTeamStrings.str_cat ||
                     role == RescueTeamStrings.str_catForCure ||
                     role == RescueTeamStrings.str_catForCureTea ||
                     role == RescueTeamStrings.str_catForCurecold ||
                     role == RescueTeamStrings.str_catfirstaidkit ||
                     role == RescueTeamStrings.str_catForBoat ||
                     role == RescueTeamStrings.str_catForLiftBase ||
                     role == RescueTeamStrings.str_catForBulldozer ||
                     role == RescueTeamStrings.str_catForHelicopter1 ||
                     role == RescueTeamStrings.str_catSavedByHelicopter ||
                     role == RescueTeamStrings.str_catForGooddog)
            {
                return TabSettings.getCatRunSpeed();
            }
            else if (role == RescueTeamStrings.str_kangaroo)
            {
                return TabSettings.getKangarooRunSpeed();
            }
            else if (role == RescueTeamStrings.str_panda)
            {
                return TabSettings.getPandaRunSpeed();
            }
            else if (role == RescueTeamStrings.str_bear)
            {
                return TabSettings.getBearRunSpeed();
            }
            // Roles not listed above fall back to the people speed scaled by the character
            // coefficient.
            return TabSettings.getPeopleRunSpeed() * EELevelObject.myCharacterRunSpeedCoeff;
        }

        /// <summary>
        /// Installs providers that look up the role's speeds and gameplay coefficients on every
        /// read rather than once. For example, if the character speed coefficient for a role
        /// changes from 1 to 0.5 mid-level, that unit slows down on its next speed query.
        /// </summary>
        static void setupSpeedAndUnitWorkComponents(SpeedComponent speedComponent, UnitWorkComponent unitWorkComponent, Str role)
        {
            speedComponent.speedProvider = delegate () {
                return getRunSpeedByRole(role) * GameplayCoefficientsManager.getCharacterSpeedCoefficient(role);
            };
            unitWorkComponent.jobSpeedProvider = delegate () {
                return getJobSpeedByRole(role) * GameplayCoefficientsManager.getCharacterWorkTimeCoefficient(role);
            };
        }

        /// <summary>
        /// Installs providers that always return the values passed in. Later coefficient changes do
        /// not reach these units.
        /// </summary>
        static void setupSpeedAndUnitWorkComponents(SpeedComponent speedComponent, UnitWorkComponent unitWorkComponent, float speedValue, float jobSpeedValue)
        {
            speedComponent.speedProvider = delegate () {
                return speedValue;
            };
            unitWorkComponent.jobSpeedProvider = delegate () {
                return jobSpeedValue;
            };
        }

        /// <summary>
        /// Requires initGameLogic to have created the rocket, because the static fields are
        /// otherwise null. The particle main module is a struct, but writing its loop flag through
        /// the local copy still updates the particle system.
        /// </summary>
        public static void startFireworks(bool loop = false)
        {
            ParticleSystem.MainModule particleSystemMain = myRocketParticleSystem.main;
            particleSystemMain.loop = loop;
            myRocketParticleSystem.Play();
            myRocket.setActive(true);
        }

        /// <summary>
        /// Stops emitting and hides the rocket. completeLevel calls this from its delayed job
        /// before the popup appears.
        /// </summary>
        public static void stopAndHideFireworks()
        {
            myRocketParticleSystem.Stop();
            myRocket.setActive(false);
        }

        /// <summary>
        /// Schedules four salute sounds at delay, delay+1500, delay+2250 and delay+2500 ms. The job
        /// names differ, but all four play the same sound.
        /// </summary>
        public void playFireworksSound(int delay)
        {
            GameServices.Jobs.addJob(delay, delegate
            {
                GameServices.Sounds.playSound("salute", false, 8);
            }, "FireLaunch");
            GameServices.Jobs.addJob(delay + 1500, delegate
            {
                GameServices.Sounds.playSound("salute", false, 8);
            }, "FireBoom1");
            GameServices.Jobs.addJob(delay + 2250, delegate
            {
                GameServices.Sounds.playSound("salute", false, 8);
            }, "FireBoom2");
            GameServices.Jobs.addJob(delay + 2500, delegate
            {
                GameServices.Sounds.playSound("salute", false, 8);
            }, "FireAfter");
        }

        /// <summary>
        /// Builds the letterbox pieces under one persistent holder. Two 25.6 by 7.4 planes sit 12.8
        /// units above and below the centre, each with its own HSBA material set to the same
        /// values. Two copies of one animated mesh sit beyond the 16:9 left and right edges. The
        /// final call applies the current screen's scale and position.
        /// </summary>
        void createOuterBorders()
        {
            myScreenBordersHolder = BaseObject.createObject<BaseObject>();
            myScreenBordersHolder.name = "ScreenBordersHolder";
            GameServices.registerPersistentObject(myScreenBordersHolder);
            BaseObject screenBorderObjectTop = BaseObject.createObject<BaseObject>();
            screenBorderObjectTop.name = "screenBorderObjectTop";
            MeshUtils.createPlaneMesh(screenBorderObjectTop, 25.6f, 7.4f);
            screenBorderObjectTop.initializeRendererHolder();
            myScreenBordersHolder.addChild(screenBorderObjectTop, new Vector3(0, 12.8f, 0), false);
            screenBorderObjectTop.rendererHolder.allocMaterial("top", MaterialUtils.shaderHSBA);
            screenBorderObjectTop.rendererHolder.setHSBA(new Vector4(0, 0, -100, 1));
            screenBorderObjectTop.rendererHolder.updateShader();
            BaseObject screenBorderObjectBottom = BaseObject.createObject<BaseObject>();
            screenBorderObjectBottom.name = "screenBorderObjectBottom";
            MeshUtils.createPlaneMesh(screenBorderObjectBottom, 25.6f, 7.4f);
            myScreenBordersHolder.addChild(screenBorderObjectBottom, new Vector3(0, -12.8f, 0), false);
            screenBorderObjectBottom.initializeRendererHolder();
            screenBorderObjectBottom.rendererHolder.allocMaterial("bottom", MaterialUtils.shaderHSBA);
            screenBorderObjectBottom.rendererHolder.setHSBA(new Vector4(0, 0, -100, 1));
            screenBorderObjectBottom.rendererHolder.updateShader();
            // The left piece is frozen on frame 0 of its idle sequence. Its width is measured at
            // this point, before any stretching, and saved as the reference width.
            myScreenBorderObjectLeft = AnimatorRegistry.createFromResource<MeshAnimator>(Str.create("earleft"), false);
            myScreenBorderObjectLeft.setSequence(SystemStrings.str_idle0, SequenceSwitchType.Normal);
            myScreenBorderObjectLeft.setFrame(0);
            myScreenBorderObjectLeft.registerForUpdates();
            myScreenBorderObjectLeft.name = "screenBorderObjectLeft";
            MeshAnimatorDescriptor meshAnimatorDescriptor = myScreenBorderObjectLeft.getEntity().getComponent<MeshAnimatorDescriptor>(MeshAnimatorDescriptor.KEY);
            myScreenBorderObjectOriginalWidth = myScreenBorderObjectLeft.getBoundsMaxX(meshAnimatorDescriptor) - myScreenBorderObjectLeft.getBoundsMinX(meshAnimatorDescriptor);
            // The piece is offset by its own left bound so that its mesh ends at the 16:9 left
            // edge.
            myScreenBordersHolder.addChild(myScreenBorderObjectLeft, new Vector3(CameraUtils.getMinX16x9() + myScreenBorderObjectLeft.getBoundsMinX(meshAnimatorDescriptor), 0, 0), false);

            // The right piece reuses the left mesh mirrored by an X scale of -1.
            // updateMeshVertices must follow the scale change for the mirror to show.
            myScreenBorderObjectRight = AnimatorRegistry.createFromResource<MeshAnimator>(Str.create("earleft"), false);
            myScreenBorderObjectRight.setSequence(SystemStrings.str_idle0, SequenceSwitchType.Normal);
            myScreenBorderObjectRight.setFrame(0);
            myScreenBorderObjectRight.registerForUpdates();
            myScreenBorderObjectRight.name = "screenBorderObjectRight";
            meshAnimatorDescriptor = myScreenBorderObjectRight.getEntity().getComponent<MeshAnimatorDescriptor>(MeshAnimatorDescriptor.KEY);
            meshAnimatorDescriptor.setLocalScaleX(-1);
            meshAnimatorDescriptor.updateMeshVertices();
            myScreenBordersHolder.addChild(myScreenBorderObjectRight, new Vector3(CameraUtils.getMaxX16x9() + myScreenBorderObjectRight.getBoundsMaxX(meshAnimatorDescriptor), 0, 0), false);
            updateOuterBordersSizeAndPosition();
        }

        /// <summary>
        /// Stretches the side pieces when the visible area extends past the 16:9 frame by more than
        /// a piece's width. deltaWidth is the gap between the camera's right edge and the 16:9
        /// right edge. For example, with a reference width of 2 and a gap of 3, the left scale
        /// becomes 1.5 and the right -1.5; with a gap of 1.5, the scales stay 1 and -1. Each piece
        /// is then re-anchored at its 16:9 edge.
        /// </summary>
        void updateOuterBordersSizeAndPosition()
        {
            float deltaWidth = CameraUtils.getRightTopPoint().x - CameraUtils.getMaxX16x9();
            if (myScreenBorderObjectLeft != null)
            {
                MeshAnimatorDescriptor meshAnimatorDescriptor = myScreenBorderObjectLeft.getEntity().getComponent<MeshAnimatorDescriptor>(MeshAnimatorDescriptor.KEY);
                if (deltaWidth > myScreenBorderObjectOriginalWidth)
                {
                    meshAnimatorDescriptor.setLocalScaleX(deltaWidth / myScreenBorderObjectOriginalWidth);
                }
                else
                {
                    meshAnimatorDescriptor.setLocalScaleX(1);
                }
                // The position is recomputed after scaling because the bounds change with the
                // scale.
                meshAnimatorDescriptor.transformX = CameraUtils.getMinX16x9() + myScreenBorderObjectLeft.getBoundsMinX(meshAnimatorDescriptor);
                meshAnimatorDescriptor.updateMeshVertices();
            }
            if (myScreenBorderObjectRight != null)
            {
                MeshAnimatorDescriptor meshAnimatorDescriptor = myScreenBorderObjectRight.getEntity().getComponent<MeshAnimatorDescriptor>(MeshAnimatorDescriptor.KEY);
                if (deltaWidth > myScreenBorderObjectOriginalWidth)
                {
                    meshAnimatorDescriptor.setLocalScaleX(-deltaWidth / myScreenBorderObjectOriginalWidth);
                }
                else
                {
                    meshAnimatorDescriptor.setLocalScaleX(-1);
                }
                meshAnimatorDescriptor.transformX = CameraUtils.getMaxX16x9() + myScreenBorderObjectRight.getBoundsMaxX(meshAnimatorDescriptor);
                meshAnimatorDescriptor.updateMeshVertices();
            }
        }

        /// <summary>
        /// Toggles all four border pieces through their holder, and does nothing before
        /// createOuterBorders has run.
        /// </summary>
        public void setOuterBordersVisible(bool isVisible)
        {
            if (myScreenBordersHolder != null)
            {
                myScreenBordersHolder.setActive(isVisible);
            }
        }

        /// <summary>
        /// Opens the credits window over a fog with the standard window tween, and returns it to
        /// the caller.
        /// </summary>
        public static AuthorsWindow openAuthorsWindow()
        {
            return GameServices.Windows.openWindowWithFog<RescueTeamAuthorsWindow>(str_DataWindows_authors, WindowType.System, new WindowManager.TweenFabricDelegate(TweenFactory.createWindowTween));
        }

        public static void openChangePlayerWindow()
        {
            GameServices.Windows.openWindowWithFog<RescueTeamChangePlayerWindow>(str_DataWindows_changePlayerWindow, WindowType.System, null);
        }

        /// <summary>
        /// Sets the shop points of every player with a non-empty name to 500. This replaces the
        /// stored amount rather than adding to it.
        /// </summary>
        public override void addGlobalResource()
        {
            for (int i = 0; i < GameServices.getPlayersCount(); i++)
            {
                Str playerName = GameServices.getPlayerNameAt(i);
                if (!Str.isNullOrEmpty(playerName))
                {
                    GameServices.Profiles.setValue(playerName + "_SHOP_POINTS", 500);
                }
            }
        }

        /// <summary>
        /// The two main-menu layouts share one factory type, and the normal, extra and debug maps
        /// share another.
        /// </summary>
        void registerWindowFabrics()
        {
            GameServices.Windows.registerWindowFabric(str_DataWindows_mainMenuStandard, new MainMenuWindowFabric());
            GameServices.Windows.registerWindowFabric(str_DataWindows_mainMenuCollector, new MainMenuWindowFabric());
            GameServices.Windows.registerWindowFabric(str_DataWindows_map, new RescueTeamMapWindowFabric());
            GameServices.Windows.registerWindowFabric(str_DataWindows_mapExtra, new RescueTeamMapWindowFabric());
            GameServices.Windows.registerWindowFabric(str_DataWindows_debugMap, new RescueTeamMapWindowFabric());
            GameServices.Windows.registerWindowFabric(str_DataWindows_evidence, new EvidenceWindowFabric());
            GameServices.Windows.registerWindowFabric(str_DataWindows_criminalTags, new CriminalTagsWindowFabric());
            GameServices.Windows.registerWindowFabric(str_DataWindows_MessageGodBox, new MessageGodBoxFabric());
        }

        void registerManuscriptFabrics()
        {
            Manuscript.addFactoryClass(new OpenFaceTutorialBox());
        }

        /// <summary>
        /// Registers the enum converters and style tables that window and font data need in order
        /// to be parsed.
        /// </summary>
        public override void onSetupEnumerations()
        {
            EnumConverter_ArrowingType.setup();
            FontStyleMap.RegisterFontStyles();
            TextAlignmentEnum.Register();
            EnumConverter_RingArrow.setup();
            ProgressbarSkinEnum.Register();
            HoverableSpriteObjectSkinEnum.Register();
        }

        /// <summary>
        /// Whether the next in-level click should lift the gameplay pause. processShortcuts clears
        /// it, and the gameplay-started job in onLevelLoadedHandler sets it again.
        /// </summary>
        public bool myWaitForFirstClick = true;

        /// <summary>
        /// Input handling runs before the base update on every frame. When auto-adjust is enabled
        /// outside the editor, the main camera is refitted between 21:9 and 4:3 each frame and the
        /// listed layers are kept out of its view.
        /// </summary>
        public override void Update()
        {
            processShortcuts();
            base.Update();
            if (GameContext.isCameraAutoAdjustEnabled())
            {
                if (!GameServices.isEditorMode())
                {
                    CameraUtils.adjustBetween_21x9_And_4x3(GameServices.getMainCamera(), 5.4f);
                    CameraUtils.excludeLayer(GameServices.getMainCamera(), "Offscreen");
                    CameraUtils.excludeLayer(GameServices.getMainCamera(), "Offscreen1");
                    CameraUtils.excludeLayer(GameServices.getMainCamera(), "CompoundButton");
                    CameraUtils.excludeLayer(GameServices.getMainCamera(), "SlideArea");
                }

            }
        }

        /**
         * Обработчик смены игрока внутри игры
        */
        protected override void onChangePlayerHandler(ChangePlayerEvent evt)
        {
            // After the base switch, the new player's achievements are loaded. A failed load is
            // only logged, and the reset still runs. The 16 shop slots are then mirrored into
            // counter variables. For example, if item 3 is owned, "global.shop3.purchase.counter"
            // becomes 1.
            base.onChangePlayerHandler(evt);
            try
            {
                AchieveManager.loadConfig("achieve");
            }
            catch (System.Exception exception)
            {
                GameServices.Errors.registerException(exception, "");
            }
            AchieveManager.reset("achieve");
            for (int i = 0; i < 16; i++)
            {
                GameServices.Variables.setVariableValue(Str.create("global.shop" + i + ".purchase.counter"), RescueTeamLogicHelper.isShopItemPurchased(i) ? 1 : 0);
            }
        }

        /// <summary>
        /// Screen size changes only need the side borders relaid out.
        /// </summary>
        void onChangeScreenSize()
        {
            updateOuterBordersSizeAndPosition();
        }

        /// <summary>
        /// Loads profiles the first time a main menu appears. If loading throws, default profiles
        /// are created and an info window is shown; the player switch and name display then wait
        /// until that window closes and a follow-up job runs. That path returns early, so it skips
        /// loadCameraFilterIfNecessary.
        /// </summary>
        void onMainMenuLoaded(UIWindowBaseObject windowObject)
        {
            if (!GameServices.Profiles.isLoaded())
            {
                try
                {
                    GameServices.Profiles.load();
                }
                catch (System.Exception)
                {
                    GameServices.Profiles.createDefault();
                    InfoWindow infoWindow = GameServices.Windows.openWindowWithFog<InfoWindow>(str_DataWindows_infoWindow, WindowType.System, null);
                    infoWindow.setInfoText("%USER_PROFILES_INFO_FILE_ERROR%");
                    infoWindow.setClosedDelegate(delegate
                    {
                        GameServices.Jobs.addJob(0, delegate
                        {
                            tryToChangePlayer(GameServices.Profiles.getCurrentPlayer(), null);
                            ((MainMenuWindow)windowObject).setUserName(GameServices.Profiles.getUserName());
                        }, "SetOrCreatePlayerJob");
                    });
                    return;
                }
            }
            tryToChangePlayer(GameServices.Profiles.getCurrentPlayer(), null);
            ((MainMenuWindow)windowObject).setUserName(GameServices.Profiles.getUserName());
            loadCameraFilterIfNecessary();
        }

        /// <summary>
        /// Routes ActionEvent strings from UI and scripts. Fixed names open windows, maps, the menu
        /// or pause. Any name starting with "PLAY_LEVEL_" starts the level named by the rest of the
        /// string. Unmatched names are ignored.
        /// </summary>
        void onActionEvent(ActionEvent evt)
        {
            switch (evt.ACTION)
            {
                case "REPLAY_LEVEL":
                    replayLevel();
                    break;
                case "PLAY_NEXT_LEVEL":
                    playNextLevel();
                    break;
                case "REPLAY_LEVEL_WITH_CONFIRMATION":
                    // Shows a yes/no dialog and only replays the level if the player confirms.
                    ConfirmationWindowMesh confirmationWindow = GameServices.Windows.openWindowWithFog<ConfirmationWindowMesh>(GameContext.getConfirmationWindowPath(), WindowType.System, null);
                    confirmationWindow.setFirstText("%RESTART_LEVEL?%");
                    confirmationWindow.setActionButtonText("%YES_BTN%");
                    confirmationWindow.setCancelButtonText("%NO_BTN%");
                    confirmationWindow.setActionDelegate(() =>
                    {
                        replayLevel();
                    });
                    break;
                // Unlike isCanOpenPauseMenu, this path does not check whether the game is already
                // paused. It refuses when the pause window is already active or the craft-complete
                // window is showing, and it cancels an active achievement toast instead of
                // refusing.
                case "PAUSE_GAME":
                    if (myPauseWindow == null || myPauseWindow.isActive() == true || TutorialManager.isTutorialActive() == true ||
                        (RescueTeamLevel.myLevelStartWindow != null && RescueTeamLevel.myLevelStartWindow.isActive() == true) ||
                        LevelObject.getLevelObject().getForewordComics() != null || (myCraftCompleteWindow != null && myCraftCompleteWindow.isActive() == true))
                    {
                        return;
                    }
                    if (myAchieveFoundTooltip != null && myAchieveFoundTooltip.isActive() == true)
                    {
                        myAchieveFoundTooltip.cancelShow();
                    }
                    OptionsWindow.lastTutorialScriptsState = ManuscriptEngine.isEnabledScriptsForType(SystemStrings.str_tutorial);
                    if (OptionsWindow.lastTutorialScriptsState == true)
                    {
                        ManuscriptEngine.enableScriptsForType(SystemStrings.str_tutorial, false);
                    }
                    myPauseWindow.showNow();
                    break;
                // After confirmation, returns to whichever map the player last entered, using the
                // action stored by the GOTO map cases below. If the stored action matches none of
                // them, the music restarts but no map loads.
                case "GOTO_MAP_WITH_CONFIRMATION":
                    confirmationWindow = GameServices.Windows.openWindowWithFog<ConfirmationWindowMesh>(GameContext.getConfirmationWindowPath(), WindowType.System, null);
                    confirmationWindow.setFirstText("%GOTO_MAP?%");
                    confirmationWindow.setActionButtonText("%YES_BTN%");
                    confirmationWindow.setCancelButtonText("%NO_BTN%");
                    confirmationWindow.setActionDelegate(() =>
                    {
                        GameServices.Sounds.playBackgroundMusic();
                        string enterMapAction = GameServices.Profiles.getString("LAST_MAP_ENTER_ACTION");
                        switch (enterMapAction)
                        {
                            case "GOTO_DEBUG_MAP":
                                GameServices.Levels.loadLevelOrWindow(str_DataWindows_debugMap, 0);
                                break;
                            case "GOTO_MAP_FROM_LOBBY":
                            case "GOTO_MAP":
                                GameServices.Levels.loadLevelOrWindow(str_DataWindows_map, 0);
                                break;
                            case "GOTO_EXTRA_MAP_FROM_LOBBY":
                            case "GOTO_EXTRA_MAP":
                                GameServices.Levels.loadLevelOrWindow(str_DataWindows_mapExtra, 0);
                                break;
                        }
                    });
                    break;
                // Records the entry action for later use. The briefing comic plays only on the
                // first visit, and its callback sets the played flag and then loads the map, so a
                // briefing that never finishes leaves the flag unset.
                case "GOTO_EXTRA_MAP_FROM_LOBBY":
                case "GOTO_EXTRA_MAP":
                    GameServices.Profiles.setValue("LAST_MAP_ENTER_ACTION", evt.ACTION);
                    if (GameServices.Profiles.getBool("EXTRA_MAP_COMICS_PLAYED", false) == true)
                    {
                        GameServices.Levels.loadLevelOrWindow(str_DataWindows_mapExtra, 0);
                    }
                    else
                    {
                        loadAndRunBriefing(false, "MapExtra", delegate ()
                        {
                            GameServices.Profiles.setValue("EXTRA_MAP_COMICS_PLAYED", true);
                            GameServices.Levels.loadLevelOrWindow(str_DataWindows_mapExtra, 0);
                        });
                    }
                    break;
                case "GOTO_MAP_FROM_LOBBY":
                case "GOTO_MAP":
                    GameServices.Profiles.setValue("LAST_MAP_ENTER_ACTION", evt.ACTION);
                    if (GameServices.Profiles.getBool("MAP_COMICS_PLAYED", false) == true)
                    {
                        GameServices.Levels.loadLevelOrWindow(str_DataWindows_map, 0);
                    }
                    else
                    {
                        loadAndRunBriefing(false, "Map", delegate ()
                        {
                            GameServices.Profiles.setValue("MAP_COMICS_PLAYED", true);
                            GameServices.Levels.loadLevelOrWindow(str_DataWindows_map, 0);
                        });
                    }
                    break;
                case "GOTO_DEBUG_MAP":
                    GameServices.Profiles.setValue("LAST_MAP_ENTER_ACTION", evt.ACTION);
                    GameServices.Levels.loadLevelOrWindow(str_DataWindows_debugMap, 0);
                    break;
                // The main menu layout matches the edition, mirroring the choice made for the
                // pause window.
                case "GOTO_MENU":
                    if (GameContext.isCollectorEdition())
                    {
                        GameServices.Levels.loadLevelOrWindow(str_DataWindows_mainMenuCollector, 0);
                    }
                    else
                    {
                        GameServices.Levels.loadLevelOrWindow(str_DataWindows_mainMenuStandard, 0);
                    }
                    break;
                case "GOTO_EVIDENCE":
                    GameServices.Windows.openWindowWithShadingTween<EvidenceWindow>(str_DataWindows_evidence, WindowType.System, true);
                    break;
                case "GOTO_CRIMINAL_TAGS":
                    GameServices.Windows.openWindowWithShadingTween<CriminalTagsWindow>(str_DataWindows_criminalTags, WindowType.System, true);
                    break;
                case "GOTO_OPTIONS":
                    GameServices.Windows.openWindowWithFog<RescueTeamOptionsWindow>(str_DataWindows_options, WindowType.System, new WindowManager.TweenFabricDelegate(TweenFactory.createWindowTween));
                    break;
                case "GOTO_ACHIEVES":
                    GameServices.Windows.openWindowWithFog<AchievesWindow>(str_DataWindows_achieves, WindowType.System, new WindowManager.TweenFabricDelegate(TweenFactory.createWindowTween));
                    break;
                case "GOTO_SCIENCE":
                    GameServices.Windows.openWindowWithShadingTween<ShopWindow>(str_DataWindows_ShopBox, WindowType.System, true);
                    break;
                case "GOTO_AUTHORS":
                    openAuthorsWindow();
                    break;
                // Two different extra-box layouts are used, depending on whether extra content is
                // enabled.
                case "EXTRA_WINDOW":
                    if (TabSettings.isExtraContentEnabled())
                    {
                        GameServices.Windows.openWindowWithShadingTween<ExtraBoxWindow>(str_DataWindows_ExtraBox, WindowType.System, true);
                    }
                    else
                    {
                        GameServices.Windows.openWindowWithShadingTween<ExtraBoxWindow>(str_DataWindows_ExtraBox1, WindowType.System, true);
                    }
                    break;
                case "CHANGE_PLAYER":
                    openChangePlayerWindow();
                    break;
                // IndexOf returning 0 means the action starts with the prefix. For example,
                // "PLAY_LEVEL_12" calls playLevel("12"), while "X_PLAY_LEVEL_1" is ignored.
                default:
                    if (evt.ACTION.IndexOf("PLAY_LEVEL_") == 0)
                    {
                        playLevel(evt.ACTION.Substring("PLAY_LEVEL_".Length));
                    }
                    break;
            }
        }

        /**
         * метод выполняет произвольную обработку загруженной игрового уровня. В частности он сбрасывает любое состояние в начальное состояние.
         */
        protected override void onLevelLoadedHandler(LevelLoadedEvent anEvent)
        {
            // Editor mode returns right after the base handler, so none of the profile, UI,
            // foreword or shop changes below happen there.
            base.onLevelLoadedHandler(anEvent);
            if (GameServices.isEditorMode())
            {
                return;
            }
            // Records the level as the last one played and not yet completed. completeLevel sets
            // the completed flag back to true.
            int levelNum = anEvent.levelObject.getLevelNum();
            if (LogicHelper.isExtraMode() == true)
            {
                GameServices.Profiles.setValue(GameServices.getPlayerName() + "_LAST_PLAYED_EXTRA_LEVEL", levelNum);
                GameServices.Profiles.setValue(GameServices.getPlayerName() + "_WAS_LAST_PLAYED_EXTRA_LEVEL_COMPLETED", false);
            }
            else
            {
                GameServices.Profiles.setValue(GameServices.getPlayerName() + "_LAST_PLAYED_LEVEL", levelNum);
                GameServices.Profiles.setValue(GameServices.getPlayerName() + "_WAS_LAST_PLAYED_LEVEL_COMPLETED", false);
            }
            GameServices.Levels.createUnshadingTween(0.5f);

            // Initializes and shows the level UI in a zero-delay job rather than inline.
            GameServices.Jobs.addJob(0, delegate
            {
                myLevelMainUIWindow.initialize();
                showUI(true);
            }, "ShowLevelUIJob");
            // Clears the tutorial flag variable at the start of each level.
            GameServices.Variables.getVariable(SystemStrings.str_IsTutorialActive).setValue(0);
            // After the foreword, a pending briefing callback takes priority. It is cleared before
            // being called so it runs at most once. Without one, the game is paused and, 100 ms
            // later, achievements start listening, the first-click unpause is armed and level
            // tasks start. This branch expects the level object to be an EELevelObject.
            processForeword(anEvent.levelObject, delegate ()
            {
                if (myBriefingCompletedDelegate != null)
                {
                    JobCallback briefingCompleted = myBriefingCompletedDelegate;
                    myBriefingCompletedDelegate = null;
                    briefingCompleted();
                }
                else if (anEvent.levelObject != null)
                {
                    a.GamePauseState.setPaused(true);
                    GameServices.Jobs.addJob(100, delegate
                    {
                        AchieveManager.startListen(levelNum);
                        myWaitForFirstClick = true;
                        ((EELevelObject)anEvent.levelObject).startTasksListening();
                    }, "gameplay:started");
                }
            });
            // When the level is torn down without being completed, achievements and the profile
            // are saved here; completed levels skip this save.
            anEvent.levelObject.addDestroyHandler(new HookHandler(() => {
                AchieveManager.stopListen();
                if (anEvent.levelObject.isCompleted() == false)
                {
                    AchieveManager.save("achieve");
                    GameServices.Profiles.save(false);
                }
            }));

            // Each timing variable is set from its default on every load, never from its current
            // value, so upgrades do not compound across levels. For example, with item 1 owned, a
            // default of 4000 and a coefficient of 0.75, the variable becomes 3000. The int cast
            // truncates, so 4001 times 0.75 gives 3000.
            if (RescueTeamLogicHelper.isShopItemPurchased(1))
            {
                GameServices.Variables.setVariableValue(str_workTimeForWorkerBuild4k, (int)(TypeConvert.asFloat(GameServices.Variables.getVariableDefaultValue(str_workTimeForWorkerBuild4k)) * TabSettings.getWorkerBuildTimeCoeff()));
                GameServices.Variables.setVariableValue(str_workTimeForWorkerBuild6k, (int)(TypeConvert.asFloat(GameServices.Variables.getVariableDefaultValue(str_workTimeForWorkerBuild6k)) * TabSettings.getWorkerBuildTimeCoeff()));
            }
            else
            {
                GameServices.Variables.setVariableValue(str_workTimeForWorkerBuild4k, TypeConvert.asInt(GameServices.Variables.getVariableDefaultValue(str_workTimeForWorkerBuild4k)));
                GameServices.Variables.setVariableValue(str_workTimeForWorkerBuild6k, TypeConvert.asInt(GameServices.Variables.getVariableDefaultValue(str_workTimeForWorkerBuild6k)));
            }
            if (RescueTeamLogicHelper.isShopItemPurchased(2))
            {
                GameServices.Variables.setVariableValue(str_workTimeForWorker2k, (int)(TypeConvert.asFloat(GameServices.Variables.getVariableDefaultValue(str_workTimeForWorker2k)) * TabSettings.getWorkerWorkTimeCoeff()));
                GameServices.Variables.setVariableValue(str_workTimeForWorker3k, (int)(TypeConvert.asFloat(GameServices.Variables.getVariableDefaultValue(str_workTimeForWorker3k)) * TabSettings.getWorkerWorkTimeCoeff()));
                GameServices.Variables.setVariableValue(str_workTimeForWorker4k, (int)(TypeConvert.asFloat(GameServices.Variables.getVariableDefaultValue(str_workTimeForWorker4k)) * TabSettings.getWorkerWorkTimeCoeff()));
            }
            else
            {
                GameServices.Variables.setVariableValue(str_workTimeForWorker2k, TypeConvert.asInt(GameServices.Variables.getVariableDefaultValue(str_workTimeForWorker2k)));
                GameServices.Variables.setVariableValue(str_workTimeForWorker3k, TypeConvert.asInt(GameServices.Variables.getVariableDefaultValue(str_workTimeForWorker3k)));
                GameServices.Variables.setVariableValue(str_workTimeForWorker4k, TypeConvert.asInt(GameServices.Variables.getVariableDefaultValue(str_workTimeForWorker4k)));
            }
            if (RescueTeamLogicHelper.isShopItemPurchased(3))
            {
                GameServices.Variables.setVariableValue(str_thermometerTimeLVL29, (int)(TypeConvert.asFloat(GameServices.Variables.getVariableDefaultValue(str_thermometerTimeLVL29)) * TabSettings.getThermometerLvl29Coeff()));
            }
            else
            {
                GameServices.Variables.setVariableValue(str_thermometerTimeLVL29, TypeConvert.asInt(GameServices.Variables.getVariableDefaultValue(str_thermometerTimeLVL29)));
            }
            // Fire durations are level strings rather than variables, so they are rescaled on the
            // level object itself and have no reset branch.
            if (RescueTeamLogicHelper.isShopItemPurchased(4))
            {
                correctLevelStringValue(str_fire1_1Time, anEvent.levelObject);
                correctLevelStringValue(str_fire1_2Time, anEvent.levelObject);
                correctLevelStringValue(str_fire1_3Time, anEvent.levelObject);
                correctLevelStringValue(str_fire1_4Time, anEvent.levelObject);
                correctLevelStringValue(str_fire1_5Time, anEvent.levelObject);
                correctLevelStringValue(str_fire1_6Time, anEvent.levelObject);
                correctLevelStringValue(str_fire1_7Time, anEvent.levelObject);
                correctLevelStringValue(str_fire1_8Time, anEvent.levelObject);
                correctLevelStringValue(str_fire1_9Time, anEvent.levelObject);
                correctLevelStringValue(str_fire1_10Time, anEvent.levelObject);
                correctLevelStringValue(str_fire2_1Time, anEvent.levelObject);
                correctLevelStringValue(str_fire2_2Time, anEvent.levelObject);
                correctLevelStringValue(str_fire2_3Time, anEvent.levelObject);
                correctLevelStringValue(str_fire2_4Time, anEvent.levelObject);
                correctLevelStringValue(str_fire3_1Time, anEvent.levelObject);
                correctLevelStringValue(str_fire3_2Time, anEvent.levelObject);
                correctLevelStringValue(str_fire3_3Time, anEvent.levelObject);
            }
            if (RescueTeamLogicHelper.isShopItemPurchased(5))
            {
                GameServices.Variables.setVariableValue(str_thermometerTimeLVL31, (int)(TypeConvert.asFloat(GameServices.Variables.getVariableDefaultValue(str_thermometerTimeLVL31)) * TabSettings.getThermometerLvl31Coeff()));
            }
            else
            {
                GameServices.Variables.setVariableValue(str_thermometerTimeLVL31, TypeConvert.asInt(GameServices.Variables.getVariableDefaultValue(str_thermometerTimeLVL31)));
            }
            if (RescueTeamLogicHelper.isShopItemPurchased(8))
            {
                GameServices.Variables.setVariableValue(str_workTimeCave, (int)(TypeConvert.asFloat(GameServices.Variables.getVariableDefaultValue(str_workTimeCave)) * TabSettings.getCaveWorkTimeCoeff()));
            }
            else
            {
                GameServices.Variables.setVariableValue(str_workTimeCave, TypeConvert.asInt(GameServices.Variables.getVariableDefaultValue(str_workTimeCave)));
            }
        }

        /// <summary>
        /// Scales one numeric level string by the fire-time coefficient, truncating to an int. For
        /// example, "90" with a coefficient of 0.8 becomes "72". Null or empty strings are left
        /// alone.
        /// </summary>
        void correctLevelStringValue(Str key, LevelObject levelObject)
        {
            Str durationStr = levelObject.getLevelString(key);
            if (!Str.isNullOrEmpty(durationStr))
            {
                int totalTime = NIMathUtils.ParseToInt(durationStr.String);
                levelObject.setLevelString(key, Str.create(((int)(totalTime * TabSettings.getFireTimeCoeff())).ToString()));
            }
        }

        /// <summary>
        /// Hides the level UI once the base class has handled the unload.
        /// </summary>
        protected override void onLevelUnLoadedHandler(LevelUnLoadedEvent anEvent)
        {
            base.onLevelUnLoadedHandler(anEvent);
            showUI(false);
        }

        /// <summary>
        /// Constant lookups from the base framework are answered from the game's settings table.
        /// </summary>
        public override int getIntSourceConstant(string key)
        {
            return TabSettings.getIntConstant(key);
        }

        public override float getFloatSourceConstant(string key)
        {
            return TabSettings.getFloatConstant(key);
        }

        public override bool getBoolSourceConstant(string key)
        {
            return TabSettings.getBoolConstant(key);
        }

        public override Str getStrSourceConstant(string key)
        {
            return TabSettings.getStrConstant(key);
        }

        /// <summary>
        /// Dialogs open as popups with the popup tween, using the framework's shared dialog layout.
        /// </summary>
        public override BaseDialogWindow createDialogWindow()
        {
            return GameServices.Windows.openWindow<RescueTeamDialogWindow>(ni.core.BaseBootManager.str_DataWindows_DialogScreen, WindowType.Popup, new WindowManager.TweenFabricDelegate(TweenFactory.createPopupTween), false);
        }

        /// <summary>
        /// Work-time multiplier for working on a target entity. It comes from the target's role
        /// when the entity has a targeting feature with a descriptor, and is 1 in every other case.
        /// </summary>
        public override float getWorkTimeCoeff(D.Entity targetEntity)
        {
            TargetWorkingFeature targetWorkFeature = targetEntity.getComponent<TargetWorkingFeature>(TargetWorkingFeature.KEY);
            if (targetWorkFeature != null)
            {
                GameObjectDescriptor objectDescriptor = targetWorkFeature.targetDescriptor;
                if (objectDescriptor != null)
                {
                    return GameplayCoefficientsManager.getTargetWorkTimeCoefficient(objectDescriptor.getRole());
                }
            }
            return 1;
        }
    }
}
