// Stand-in for the ni engine's service locator, written from the game's calls; also the host clock the example drives.
using System;
using System.Collections.Generic;
using UnityEngine;
using ni.core;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.logic;
using ni.ui;
using ni.utils.calc;
using ni.utils.debug;
using ni.utils.str;

public class EnumValueException : Exception
{
    public EnumValueException(string message) : base(message) { }
}

public static class GameServices
{
    static long myTime;
    static float myLevelTime;
    static bool myLevelTimerStarted;
    static BaseBootManager myGame;
    static int myGameplayMode;
    static readonly Dictionary<int, Str> myDifficultyModes = new Dictionary<int, Str>();
    static readonly Dictionary<string, List<string>> myEnums = new Dictionary<string, List<string>>();
    static readonly HashSet<BaseObject> myPersistentObjects = new HashSet<BaseObject>();
    static readonly Camera myCamera = new Camera();

    public static EventManager Events { get; private set; }
    public static ProfileManager Profiles { get; private set; }
    public static WindowManager Windows { get; private set; }
    public static VariableManager Variables { get; private set; }
    public static JobManager Jobs { get; private set; }
    public static JobManager TickJobs { get; private set; }
    public static LevelManager Levels { get; private set; }
    public static LogicManager Logic { get; private set; }
    public static ComponentRegistry Components { get; private set; }
    public static CursorManager Cursors { get; private set; }
    public static SoundManager Sounds { get; private set; }
    public static ErrorManager Errors { get; private set; }
    public static Localization localization { get; private set; }

    static GameServices()
    {
        reset();
    }

    /// <summary>Fresh services, as a new start of the program has them.</summary>
    public static void reset()
    {
        Events = new EventManager();
        Profiles = new ProfileManager();
        Windows = new WindowManager();
        Variables = new VariableManager();
        Jobs = new JobManager();
        TickJobs = new JobManager();
        Levels = new LevelManager();
        Logic = new LogicManager();
        Components = new ComponentRegistry();
        Cursors = new CursorManager();
        Sounds = new SoundManager();
        Errors = new ErrorManager();
        localization = new Localization();
        myPersistentObjects.Clear();
        ni.game.based.TweenManager.clear();
        ni.camera.CameraUtils.setScreenSize(1920, 1080);
        myEnums.Clear();
        myGameplayMode = 0;
        LevelObject.setLevelObject(null);
        LevelManager.InLevel = false;
        a.GamePauseState.setPaused(false);
        a.GamePauseState.setPauseWindowOpened(false);
    }

    public static long getTime() { return myTime; }

    /// <summary>The host's clock: one frame per 20 ms runs the jobs, the tweens, the level timer and the game's Update.</summary>
    public static void advance(int ms)
    {
        // Unity runs a MonoBehaviour's Update once per rendered frame, while this stub steps in
        // fixed 20 ms frames. So advance(50) runs three frames (passed 0, 20, 40) and moves the
        // clock by 60 ms, and advance(0) or a negative value runs none.
        for (int passed = 0; passed < ms; passed += 20)
        {
            myTime += 20;
            Jobs.update(myTime);
            TickJobs.update(myTime);
            TweenManager.update(20);
            if (LevelObject.getLevelObject() != null && !a.GamePauseState.isPaused())
            {
                myLevelTime += 20;
                myLevelTimerStarted = true;
            }
            myGame?.Update();
            Windows.endFrame();
        }
    }

    internal static void setGame(BaseBootManager game) { myGame = game; }
    public static BaseBootManager getGame() { return myGame; }
    public static Camera getMainCamera() { return myCamera; }

    internal static void resetLevelTimer()
    {
        myLevelTime = 0;
        myLevelTimerStarted = false;
    }

    public static bool isLevelTimerStarted() { return myLevelTimerStarted; }
    public static float getLevelTime() { return myLevelTime; }

    public static void RegisterEnumValue(string enumName, string value)
    {
        if (!myEnums.TryGetValue(enumName, out List<string> values))
        {
            values = new List<string>();
            myEnums[enumName] = values;
        }
        values.Add(value);
    }

    public static List<string> getEnumValues(string enumName) { return myEnums.TryGetValue(enumName, out List<string> values) ? values : new List<string>(); }

    public static void registerSystemObject(BaseObject obj) { myPersistentObjects.Add(obj); }
    public static void registerPersistentObject(BaseObject obj) { myPersistentObjects.Add(obj); }
    public static void addObject(BaseObject obj) { myPersistentObjects.Add(obj); }
    public static bool isPersistentObject(BaseObject obj) { return myPersistentObjects.Contains(obj); }
    public static IEnumerable<BaseObject> getRegisteredObjects() { return myPersistentObjects; }

    public static void registerDifficultyMode(int index, Str name, bool flag1, bool flag2) { myDifficultyModes[index] = name; }
    public static void setCurrentGameplayMode(int index) { myGameplayMode = index; }
    public static Str getCurrentGameplayMode() { return myDifficultyModes.TryGetValue(myGameplayMode, out Str mode) ? mode : null; }

    public static Str getPlayerName() { return Profiles.getCurrentPlayer(); }
    public static int getPlayersCount() { return Profiles.getPlayers().Count; }
    public static Str getPlayerNameAt(int index) { return Str.create(Profiles.getPlayers()[index]); }

    /// <summary>The name of the last map screen loaded ("map" before any).</summary>
    public static Str getCurrentMapString() { return Levels.lastMap; }

    public static bool isTimeModeEnabled() { return GameContext.isTimeModeEnabled(); }
    public static bool isEditorMode() { return GameContext.isEditorMode(); }
}
