// Stand-in for the ni engine's core: the boot lifecycle Unity and the engine give the game, the data model and the profiles.
using System;
using System.Collections.Generic;
using System.IO;
using JsonSerializerOptions = System.Text.Json.JsonSerializerOptions;
using System.Text.Json.Nodes;
using ni.events;
using ni.game.based;
using ni.game.logic;
using ni.serialization;
using ni.ui;
using ni.utils.str;

namespace ni.core
{
    public class LevelData
    {
        readonly JsonSerializer myData;
        public LevelData(JsonSerializer data) { myData = data; }
        public int ThreeStarsLevelTime { get { return myData.getArray("starTimes")[0].element.GetInt32() / 1000; } }
        public object getVariableValue(Str variableName) { return myData.getObject("variables")?.getValue(variableName.String); }
    }

    /// <summary>The levels' data (Data/Levels) and the resources' order (Data/Variables).</summary>
    public class DataModel
    {
        readonly Dictionary<int, LevelData> myLevels = new Dictionary<int, LevelData>();

        public void readStartData() { readData(); }

        public void readData()
        {
            myLevels.Clear();
            for (int i = 1; i <= GameContext.getLevelsCount() + GameContext.getExtraLevelsCount(); i++)
            {
                myLevels[i] = new LevelData(JsonSerializer.fromResource("Data/Levels/level" + i));
            }
        }

        public LevelData getLevelData(int levelNumber) { return myLevels.TryGetValue(levelNumber, out LevelData data) ? data : null; }
        public int getResourceOrder(Str resourceName) { return GameServices.Variables.getVariable(resourceName).order; }
    }

    /// <summary>Key/value store per machine in one JSON file: the players, the current one, and the values.</summary>
    public class ProfileManager
    {
        JsonObject myValues = new JsonObject();
        List<string> myPlayers = new List<string>();
        string myCurrentPlayer;
        bool myLoaded;

        public string getFilePath() { return Path.GetFullPath(GameContext.getProfilesFile() ?? "profiles.json"); }
        public bool isLoaded() { return myLoaded; }

        /// <summary>A missing file gives the default profile; a broken one throws.</summary>
        public void load()
        {
            if (!File.Exists(getFilePath()))
            {
                createDefault();
                return;
            }
            JsonObject root = JsonNode.Parse(File.ReadAllText(getFilePath())).AsObject();
            myValues = root["values"].AsObject();
            myPlayers = new List<string>();
            foreach (JsonNode player in root["players"].AsArray())
            {
                myPlayers.Add(player.GetValue<string>());
            }
            myCurrentPlayer = root["currentPlayer"].GetValue<string>();
            myLoaded = true;
        }

        public void createDefault()
        {
            myValues = new JsonObject();
            myPlayers = new List<string> { "Player" };
            myCurrentPlayer = "Player";
            myLoaded = true;
        }

        public void save(bool flag)
        {
            JsonObject root = new JsonObject
            {
                ["currentPlayer"] = myCurrentPlayer,
                ["players"] = new JsonArray(myPlayers.ConvertAll(player => (JsonNode)player).ToArray()),
                ["values"] = myValues.DeepClone(),
            };
            File.WriteAllText(getFilePath(), root.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        public int getInt(string key) { return myValues[key] is JsonValue value && value.TryGetValue(out int number) ? number : 0; }
        public bool getBool(string key, bool defaultValue) { return myValues[key] is JsonValue value && value.TryGetValue(out bool flag) ? flag : defaultValue; }
        public string getString(string key) { return myValues[key] is JsonValue value && value.TryGetValue(out string text) ? text : null; }
        public void setValue(string key, int value) { myValues[key] = value; }
        public void setValue(string key, bool value) { myValues[key] = value; }
        public void setValue(string key, string value) { myValues[key] = value; }
        public JsonObject getValues() { return myValues; }

        public Str getCurrentPlayer() { return Str.create(myCurrentPlayer); }
        public void setCurrentPlayer(Str playerName) { myCurrentPlayer = playerName.String; }
        public string getUserName() { return myCurrentPlayer; }
        public List<string> getPlayers() { return myPlayers; }

        public void addPlayer(string playerName)
        {
            if (!myPlayers.Contains(playerName))
            {
                myPlayers.Add(playerName);
            }
        }
    }

    /// <summary>What Unity and the engine do for the game: start, frames, keys, levels and player change.</summary>
    public class BaseBootManager : UnityEngine.MonoBehaviour
    {
        public static Str str_DataWindows_DialogScreen = Str.create("Data/Windows/DialogScreen");
        static readonly Str str_DataWindows_mainMenuStandard = Str.create("Data/Windows/mainMenuStandard");
        static readonly Str str_DataWindows_mainMenuCollector = Str.create("Data/Windows/mainMenuCollector");
        protected JobCallback myBriefingCompletedDelegate;
        readonly List<JobCallback> myLoadingJobs = new List<JobCallback>();
        DataModel myDataModel;
        int myLastLevel;

        /// <summary>Enumerations, data model, the game's start processes, then the loading jobs in order.</summary>
        public void Start()
        {
            GameServices.setGame(this);
            onSetupEnumerations();
            myDataModel = createDataModel();
            onProcessDataModel(myDataModel);
            GameServices.Levels.setLevelObjectType(getLevelType());
            GameServices.Events.registerListener<ChangePlayerEvent>(onChangePlayerHandler);
            GameServices.Events.registerListener<LevelLoadedEvent>(evt =>
            {
                myLastLevel = evt.levelObject.getLevelNum();
                onLevelLoadedHandler(evt);
            });
            GameServices.Events.registerListener<LevelUnLoadedEvent>(onLevelUnLoadedHandler);
            onStartBeginProcess();
            onStartEndProcess();
            foreach (JobCallback job in myLoadingJobs)
            {
                job();
            }
        }

        protected void addLoadingJob(JobCallback job) { myLoadingJobs.Add(job); }

        /// <summary>Opens the main menu.</summary>
        protected void started()
        {
            GameServices.Levels.loadLevelOrWindow(GameContext.isCollectorEdition() ? str_DataWindows_mainMenuCollector : str_DataWindows_mainMenuStandard, 0);
        }

        /// <summary>
        /// Unity calls Update by itself once per rendered frame; in this stub it runs only when
        /// GameServices.advance calls it, once per 20 ms step.
        /// </summary>
        public virtual void Update() { }

        /// <summary>Escape opens the pause menu; the cheat key works in debug mode only.</summary>
        public void keyPressed(string key)
        {
            if (key == "escape")
            {
                openPauseMenu();
            }
            else if (key == "cheat" && GameContext.isDebugMode())
            {
                addGlobalResource();
            }
        }

        /// <summary>Unity's application-quit message: the profile is written.</summary>
        public void OnApplicationQuit() { GameServices.Profiles.save(false); }

        public DataModel getGameDataModel() { return myDataModel; }

        protected virtual void onProcessDataModel(DataModel model) { }
        protected virtual DataModel createDataModel() { return new DataModel(); }
        public virtual bool openPauseMenu() { return false; }
        public virtual void toggleShowUI() { }
        public virtual void showUI(bool isShow) { }
        protected virtual void onStartBeginProcess() { }
        protected virtual void onStartEndProcess() { }
        public virtual Type getTutorialWindowClass() { return typeof(ni.game.tutorial.BaseTutorialWindow); }
        protected virtual Type getLevelType() { return typeof(LevelObject); }
        public virtual void addGlobalResource() { }
        public virtual void onSetupEnumerations() { }
        protected virtual void onChangePlayerHandler(ChangePlayerEvent evt) { }
        protected virtual void onLevelLoadedHandler(LevelLoadedEvent anEvent) { }
        protected virtual void onLevelUnLoadedHandler(LevelUnLoadedEvent anEvent) { }
        public virtual int getIntSourceConstant(string key) { return 0; }
        public virtual float getFloatSourceConstant(string key) { return 0; }
        public virtual bool getBoolSourceConstant(string key) { return false; }
        public virtual Str getStrSourceConstant(string key) { return null; }
        public virtual BaseDialogWindow createDialogWindow() { return null; }
        public virtual float getWorkTimeCoeff(D.Entity targetEntity) { return 1; }

        protected void bindHandler(GameObjectDescriptor descriptor) { }
        protected void unbindHandler(GameObjectDescriptor descriptor) { }

        /// <summary>No comics ship: these call back at once.</summary>
        protected void processForeword(LevelObject levelObject, JobCallback onComplete) { onComplete(); }
        protected void processAfterword(LevelObject levelObject, JobCallback onComplete) { onComplete(); }
        protected void loadAndRunBriefing(bool flag, string briefingName, JobCallback onComplete) { onComplete(); }
        protected void loadCameraFilterIfNecessary() { }

        protected void tryToChangePlayer(Str playerName, JobCallback onComplete)
        {
            GameServices.Profiles.setCurrentPlayer(playerName);
            GameServices.Events.fireEvent(new ChangePlayerEvent(playerName));
            onComplete?.Invoke();
        }

        /// <summary>What the change-player window calls.</summary>
        public void changePlayer(Str playerName) { tryToChangePlayer(playerName, null); }

        protected void playLevel(string level)
        {
            int levelNum = int.Parse(level);
            GameServices.Levels.loadLevelOrWindow(Str.create("Data/Levels/level" + levelNum), levelNum);
        }

        protected void replayLevel() { playLevel(myLastLevel.ToString()); }

        protected void playNextLevel()
        {
            if (myLastLevel < GameContext.getLevelsCount() + GameContext.getExtraLevelsCount())
            {
                playLevel((myLastLevel + 1).ToString());
            }
        }
    }
}
