// Stand-in for the ni engine's scene objects, jobs, tweens, levels and settings, written from the game's calls.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using ni.events;
using ni.serialization;
using ni.ui;
using ni.utils.str;
using ni.game.logic;

namespace ni.game.based
{
    public delegate void JobCallback();
    public delegate void HookHandler();

    public class TransformDataComponent
    {
        public bool localRotation;
        public float rotation;
        public float positionWithoutRebuilding_x;
        public float positionWithoutRebuilding_y;
        public void setRotationWithoutRebuilding(float angle) { rotation = angle; }
    }

    public class RendererHolder
    {
        public static Vector4 DefaultHSBA = new Vector4(0, 0, 0, 1);
        public Vector4 hsba = DefaultHSBA;
        public readonly Dictionary<string, string> materials = new Dictionary<string, string>();
        float myAlpha = 1;
        public int StencilMask { get; set; }
        public int StencilComp { get; set; }
        public void setHSBA(Vector4 value) { hsba = value; }
        public void setAlpha(float alpha) { myAlpha = alpha; }
        public float getAlpha() { return myAlpha; }
        public void updateShader() { }
        public void allocMaterial(string materialName, string shaderName) { materials[materialName] = shaderName; }
    }

    public class BaseObject : MonoBehaviour
    {
        readonly List<BaseObject> myChildren = new List<BaseObject>();
        readonly List<HookHandler> myDestroyHandlers = new List<HookHandler>();
        BaseObject myParent;
        bool myActive = true;
        TransformDataComponent myTransformData;
        protected float myWidth;
        protected float myHeight;
        public RendererHolder rendererHolder = new RendererHolder();
        public Collider collider;

        public TransformDataComponent TransformDataComponent { get { return myTransformData ??= new TransformDataComponent(); } }

        public static T createObject<T>() where T : BaseObject
        {
            return createObject<T>(null);
        }

        public static T createObject<T>(BaseObject parent) where T : BaseObject
        {
            return (T)createObject(typeof(T), parent);
        }

        public static T createObject<T>(BaseObject parent, bool flag) where T : BaseObject
        {
            return createObject<T>(parent);
        }

        public static BaseObject createObject(Type type, BaseObject parent = null)
        {
            // Unity makes a MonoBehaviour only through AddComponent on a GameObject; this stub
            // constructs it directly with Activator.CreateInstance, non-public constructors
            // included.
            BaseObject obj = (BaseObject)Activator.CreateInstance(type, true);
            obj.name = type.Name;
            parent?.addChild(obj);
            return obj;
        }

        public List<BaseObject> getChildren() { return myChildren; }
        public BaseObject getParent() { return myParent; }

        public T getChildByName<T>(string childName) where T : BaseObject
        {
            foreach (BaseObject child in myChildren)
            {
                if (child.name == childName && child is T found)
                {
                    return found;
                }
                T inner = child.getChildByName<T>(childName);
                if (inner != null)
                {
                    return inner;
                }
            }
            return null;
        }

        public void addChild(BaseObject child)
        {
            addChild(child, child.transform.localPosition);
        }

        public void addChild(BaseObject child, Vector3 localPosition)
        {
            child.myParent?.myChildren.Remove(child);
            child.myParent = this;
            myChildren.Add(child);
            child.transform.parent = transform;
            child.transform.localPosition = localPosition;
        }

        public void addChild(BaseObject child, Vector3 localPosition, bool flag)
        {
            addChild(child, localPosition);
        }

        public virtual void setActive(bool active) { myActive = active; }
        public bool isActive() { return myActive && !myDestroyed; }

        /// <summary>Active itself and in every parent.</summary>
        public bool isActiveInHierarchy()
        {
            return isActive() && (myParent == null || myParent.isActiveInHierarchy());
        }

        public virtual void setSize(float width, float height) { myWidth = width; myHeight = height; }

        public void setText(string childName, string text)
        {
            getChildByName<ni.game.based.text.TextObjectTMP>(childName)?.setText(text);
        }

        public void setTextAsIs(string childName, string text)
        {
            getChildByName<ni.game.based.text.TextObjectTMP>(childName)?.setTextAsIs(text);
        }

        public void addDestroyHandler(HookHandler handler) { myDestroyHandlers.Add(handler); }

        public virtual void destroy()
        {
            if (myDestroyed)
            {
                return;
            }
            foreach (BaseObject child in myChildren.ToArray())
            {
                child.destroy();
            }
            foreach (HookHandler handler in myDestroyHandlers.ToArray())
            {
                handler();
            }
            myParent?.myChildren.Remove(this);
            myDestroyed = true;
        }

        public bool isDestroyed() { return myDestroyed; }

        public UIWindowBaseObject getParentWindow()
        {
            for (BaseObject parent = myParent; parent != null; parent = parent.myParent)
            {
                if (parent is UIWindowBaseObject window)
                {
                    return window;
                }
            }
            return null;
        }

        public void initializeRendererHolder() { rendererHolder = new RendererHolder(); }

        /// <summary>Runs once the object's layout children are built.</summary>
        protected virtual void onCreated() { }
        internal void created() { onCreated(); }

        /// <summary>What a user's click, hover and hover end do on this object.</summary>
        public virtual void click() { }
        public virtual void hoverEnter() { }
        public virtual void hoverLeave() { }
    }

    public class DisplayObject : BaseObject { }

    public class DestroyableObject
    {
        readonly List<HookHandler> myHandlers = new List<HookHandler>();
        public DestroyableObject(object owner) { }
        public void addHandler(HookHandler handler) { myHandlers.Add(handler); }

        public void destroy()
        {
            foreach (HookHandler handler in myHandlers)
            {
                handler();
            }
            myHandlers.Clear();
        }
    }

    public class PrefabObject : BaseObject
    {
        GameObject myInstance;
        public Str resourcePath;

        public void setFromResource(Str path)
        {
            resourcePath = path;
            myInstance = new GameObject(transform);
            myInstance.AddComponent(new ParticleSystem());
        }

        public GameObject getPrefabInstance() { return myInstance; }
    }

    public class MeshAnimatorObject : BaseObject
    {
        public ni.animation.mesh.MeshAnimator myMeshAnimator;
        readonly List<Action> myHoverEnter = new List<Action>();
        readonly List<Action> myHoverLeave = new List<Action>();
        Action myClickListener;
        Str mySequence;
        public bool CheckMeshAnimationSystem { get; set; } = true;

        public MeshAnimatorObject()
        {
            myMeshAnimator = new ni.animation.mesh.MeshAnimator();
            addChild(myMeshAnimator);
        }

        public void setMesh(Str meshName)
        {
            myMeshAnimator.setMeshName(meshName);
        }

        public Str getMesh() { return myMeshAnimator.getMeshName(); }

        public override void setSize(float width, float height)
        {
            base.setSize(width, height);
            myMeshAnimator.setSize(width, height);
        }
        public void applyConfig() { }
        public void setSequence(Str sequenceName) { mySequence = sequenceName; }
        public Str getSequence() { return mySequence; }
        public Vector3 getBoundsSize() { return new Vector3(myWidth, myHeight, 0); }
        public void addOnHoverEnterDelegate(Action handler) { myHoverEnter.Add(handler); }
        public void addOnHoverLeaveDelegate(Action handler) { myHoverLeave.Add(handler); }
        public void clearOnHoverEnterDelegate() { myHoverEnter.Clear(); }
        public void clearOnHoverLeaveDelegate() { myHoverLeave.Clear(); }

        public void addCollider()
        {
            collider = new Collider { owner = this };
        }

        public void clearHoverCollider()
        {
            collider = null;
            clearOnHoverEnterDelegate();
            clearOnHoverLeaveDelegate();
        }

        public void setLBClickListener(Action handler) { myClickListener = handler; }

        public override void click() { myClickListener?.Invoke(); }

        public override void hoverEnter()
        {
            foreach (Action handler in myHoverEnter.ToArray())
            {
                handler();
            }
        }

        public override void hoverLeave()
        {
            foreach (Action handler in myHoverLeave.ToArray())
            {
                handler();
            }
        }
    }

    public static class SystemStrings
    {
        public static readonly Str str_work1 = Str.create("work1");
        public static readonly Str str_work2 = Str.create("work2");
        public static readonly Str str_idle0 = Str.create("idle0");
        public static readonly Str str_idle1 = Str.create("idle1");
        public static readonly Str str_koLocaleKey = Str.create("ko");
        public static readonly Str str_green = Str.create("green");
        public static readonly Str str_red = Str.create("red");
        public static readonly Str str_blue = Str.create("blue");
        public static readonly Str str_tutorial = Str.create("tutorial");
        public static readonly Str str_workCompleted = Str.create("workCompleted");
        public static readonly Str str_worker = Str.create("worker");
        public static readonly Str str_character = Str.create("character");
        public static readonly Str str_changeVariables = Str.create("changeVariables");
        public static readonly Str str_resource = Str.create("resource");
        public static readonly Str str_IsTutorialActive = Str.create("IsTutorialActive");
        public static readonly Str str_lastLevelTime = Str.create("lastLevelTime");
        public static readonly Str str_lastLevelStars = Str.create("lastLevelStars");
        public static readonly Str str_lastLevelBestTime = Str.create("lastLevelBestTime");
    }

    /// <summary>Engine settings from Data/Settings/GameContext; setValue changes one for this run.</summary>
    public static class GameContext
    {
        static readonly Dictionary<string, object> myOverrides = new Dictionary<string, object>();
        static JsonSerializer mySettings;

        static object get(string key)
        {
            if (myOverrides.TryGetValue(key, out object value))
            {
                return value;
            }
            mySettings ??= JsonSerializer.fromResource("Data/Settings/GameContext");
            return mySettings.getValue(key);
        }

        public static void setValue(string key, object value) { myOverrides[key] = value; }
        public static void clearValues() { myOverrides.Clear(); }
        static bool flag(string key) { return get(key) is bool value && value; }
        static int number(string key) { return ni.utils.math.TypeConvert.asInt(get(key)); }

        public static bool isDebugMode() { return flag("debug"); }
        public static bool isAllLevelsUnlocked() { return flag("allLevelsUnlocked"); }
        public static bool isCollectorEdition() { return flag("collectorEdition"); }
        public static bool isAutoPlayLevelEnabled() { return flag("autoPlay"); }
        public static bool isCameraAutoAdjustEnabled() { return flag("cameraAutoAdjust"); }
        public static bool isTimeModeEnabled() { return flag("timeMode"); }
        public static bool isEditorMode() { return flag("editorMode"); }
        public static int getLevelsCount() { return number("levelsCount"); }
        public static int getExtraLevelsCount() { return number("extraLevelsCount"); }
        public static int getAutoPlayLevel() { return number("autoPlayLevel"); }
        public static int getVSyncCount() { return number("vSyncCount"); }
        public static int getTargetFrameRate() { return number("targetFrameRate"); }
        public static Str getLocaleKey() { return Str.create((string)get("locale")); }
        public static Str getConfirmationWindowPath() { return Str.create((string)get("confirmationWindowPath")); }
        public static string getProfilesFile() { return (string)get("profilesFile"); }
    }

    public class RunnerJob
    {
        public string name;
        public long due;
        public int delay;
        public bool repeat;
        public int count;
        public JobCallback callback;
        public bool removed;
    }

    /// <summary>Delayed and repeating callbacks, run by the clock the host advances.</summary>
    public class JobManager
    {
        readonly List<RunnerJob> myJobs = new List<RunnerJob>();

        public RunnerJob addJob(int delayMs, JobCallback callback, string jobName)
        {
            return addJob(delayMs, callback, jobName, false, 0);
        }

        public RunnerJob addJob(int delayMs, JobCallback callback, string jobName, bool repeat, int repeatCount)
        {
            RunnerJob job = new RunnerJob { name = jobName, delay = delayMs, due = GameServices.getTime() + delayMs, callback = callback, repeat = repeat, count = repeatCount };
            myJobs.Add(job);
            return job;
        }

        public void removeJob(RunnerJob job)
        {
            if (job != null)
            {
                job.removed = true;
                myJobs.Remove(job);
            }
        }

        /// <summary>Runs every job due by now, earliest first, including those the callbacks add.</summary>
        public void update(long now)
        {
            while (true)
            {
                RunnerJob next = null;
                foreach (RunnerJob job in myJobs)
                {
                    if (job.due <= now && (next == null || job.due < next.due))
                    {
                        next = job;
                    }
                }
                if (next == null)
                {
                    return;
                }
                if (next.repeat && next.count > 1)
                {
                    next.count--;
                    next.due += Math.Max(1, next.delay);
                }
                else
                {
                    myJobs.Remove(next);
                }
                next.callback();
            }
        }
    }

    public class SoundManager
    {
        public readonly List<string> played = new List<string>();

        public void playSound(string soundName, bool loop, int channel)
        {
            played.Add(soundName);
            Console.WriteLine("sound: " + soundName);
        }

        public void stopSounds(bool flag) { }

        public void playBackgroundMusic()
        {
            played.Add("background music");
        }
    }

    public class Tween
    {
        readonly float myDuration;
        readonly Action<float> myOnProgress;
        float myElapsed;
        bool myPlaying;
        bool myActive = true;
        Action myCompleteAction;
        Action myEndListener;

        public Tween(float duration, Action<float> onProgress = null)
        {
            myDuration = duration;
            myOnProgress = onProgress;
        }

        public void play() { myPlaying = true; }
        public void setActive(bool active) { myActive = active; }
        public void destroy(bool flag) { myPlaying = false; TweenManager.unregisterTween(this); }
        public void setCompleteAction(Action action) { myCompleteAction = action; }
        public void setEndListener(Action listener) { myEndListener = listener; }

        /// <summary>Advances by ms; true when the tween ended.</summary>
        internal bool advance(int ms)
        {
            if (!myPlaying || !myActive)
            {
                return false;
            }
            myElapsed += ms / 1000f;
            float progress = myDuration <= 0 ? 1 : Math.Min(1, myElapsed / myDuration);
            myOnProgress?.Invoke(progress);
            if (progress < 1)
            {
                return false;
            }
            myPlaying = false;
            myCompleteAction?.Invoke();
            myEndListener?.Invoke();
            return true;
        }
    }

    public class FloatTween : Tween
    {
        public FloatTween(float duration, float from, float to, Func<float, float> easing, Action<float> onUpdate, bool flag)
            : base(duration, progress => onUpdate(from + (to - from) * easing(progress)))
        {
        }
    }

    public static class EasingCurves
    {
        public static Func<float, float> easeLinearity = progress => progress;
    }

    public static class TweenManager
    {
        static readonly List<Tween> myTweens = new List<Tween>();

        public static void registerTween(Tween tween)
        {
            if (!myTweens.Contains(tween))
            {
                myTweens.Add(tween);
            }
        }

        public static void unregisterTween(Tween tween) { myTweens.Remove(tween); }
        internal static void clear() { myTweens.Clear(); }

        public static void startTween(Tween tween)
        {
            registerTween(tween);
            tween.play();
        }

        public static void update(int ms)
        {
            foreach (Tween tween in myTweens.ToArray())
            {
                if (tween.advance(ms))
                {
                    myTweens.Remove(tween);
                }
            }
        }
    }

    public static class TweenFactory
    {
        public static Tween createWindowTween(BaseObject window) { return new Tween(0.3f); }
        public static Tween createPopupTween(BaseObject window) { return new Tween(0.3f); }
        public static Tween createTween_disapr(Transform target, bool useGameplayTime) { return new Tween(0.3f); }

        public static Tween createTween_alpha_show_aqua(BaseObject target, bool flag)
        {
            Tween tween = new Tween(0.3f, progress => target.rendererHolder.setAlpha(progress));
            tween.play();
            return tween;
        }

        public static Tween scaleIn(Transform target, float from, float to, bool flag, float duration)
        {
            return new Tween(duration, progress => target.localScale = new Vector3(from + (to - from) * progress, target.localScale.y, target.localScale.z));
        }

        public static Tween tweenAlpha(RendererHolder target, bool flag, float from, float to, float duration)
        {
            return new Tween(duration, progress => target.setAlpha(from + (to - from) * progress));
        }
    }

    public class LevelLoadedEvent : AbstractEvent
    {
        public LevelObject levelObject;
        public LevelLoadedEvent(LevelObject levelObject) { this.levelObject = levelObject; }
    }

    public class LevelUnLoadedEvent : AbstractEvent
    {
        public LevelObject levelObject;
        public LevelUnLoadedEvent(LevelObject levelObject) { this.levelObject = levelObject; }
    }

    public class LevelObject : BaseObject
    {
        static LevelObject myCurrent;
        int myLevelNum;
        bool myCompleted;
        int[] myStarTimes = new int[3];
        readonly Dictionary<Str, Str> myStrings = new Dictionary<Str, Str>();
        public readonly List<D.Entity> entities = new List<D.Entity>();

        public static LevelObject getLevelObject() { return myCurrent; }
        internal static void setLevelObject(LevelObject level) { myCurrent = level; }

        internal void load(int levelNum, JsonSerializer data)
        {
            myLevelNum = levelNum;
            List<JsonSerializer> times = data.getArray("starTimes");
            for (int i = 0; i < 3 && i < times.Count; i++)
            {
                myStarTimes[i] = ni.utils.math.TypeConvert.asInt(times[i].element.GetDouble());
            }
            JsonSerializer strings = data.getObject("strings");
            foreach (string key in strings?.keys() ?? new List<string>())
            {
                myStrings[Str.create(key)] = strings.getStr(key);
            }
        }

        public int getLevelNum() { return myLevelNum; }
        public bool isCompleted() { return myCompleted; }
        public void setCompleted(bool completed) { myCompleted = completed; }
        public Str getLevelString(Str key) { return myStrings.TryGetValue(key, out Str value) ? value : null; }
        public void setLevelString(Str key, Str value) { myStrings[key] = value; }
        /// <summary>No comics ship: always null.</summary>
        public object getForewordComics() { return null; }
        public int getLevel3StarsTime() { return myStarTimes[0]; }
        public int getLevel2StarsTime() { return myStarTimes[1]; }
        public int getLevel1StarsTime() { return myStarTimes[2]; }
    }

    /// <summary>Loads levels (Data/Levels/levelN) and screen windows, one at a time.</summary>
    public class LevelManager
    {
        public static bool InLevel { get; set; }
        Type myLevelType = typeof(LevelObject);
        BaseObject myScreen;
        public Str currentScreenPath;
        public Str lastMap = Str.create("map");
        public float unshadingTweenDuration;
        public bool fading;

        public LevelManager()
        {
            GameServices.Events.registerListener<PauseWindowEvent>(evt =>
            {
                if (!evt.isPaused && LevelObject.getLevelObject() != null)
                {
                    InLevel = true;
                }
            });
        }

        public void createUnshadingTween(float duration) { unshadingTweenDuration = duration; }
        public void fadingOn() { fading = true; }
        public void setLevelObjectType(Type levelType) { myLevelType = levelType; }

        public void loadLevelOrWindow(Str path, int levelNum)
        {
            unloadCurrent();
            currentScreenPath = path;
            if (path.String.StartsWith("Data/Levels/"))
            {
                loadLevel(path, levelNum);
                return;
            }
            if (path.String.ToLowerInvariant().Contains("map"))
            {
                lastMap = Str.create(path.String.Substring(path.String.LastIndexOf('/') + 1));
            }
            UIWindowBaseObject window = GameServices.Windows.openWindow<UIWindowBase>(path, WindowType.System);
            myScreen = window;
            GameServices.Events.fireEvent(new UIWindowLoadedEvent(path, window));
        }

        void unloadCurrent()
        {
            LevelObject level = LevelObject.getLevelObject();
            if (level != null)
            {
                GameServices.Events.fireEvent(new LevelUnLoadedEvent(level));
                LevelObject.setLevelObject(null);
                InLevel = false;
                level.destroy();
            }
            myScreen?.destroy();
            myScreen = null;
            GameServices.Windows.closeAll();
        }

        void loadLevel(Str path, int levelNum)
        {
            JsonSerializer data = JsonSerializer.fromResource(path.String);
            LevelObject level = (LevelObject)BaseObject.createObject(myLevelType);
            level.name = "level" + levelNum;
            level.load(levelNum, data);
            foreach (ni.utils.calc.CalcVarBase variable in GameServices.Variables.getVariables(null))
            {
                if (variable.category != Str.create("global"))
                {
                    variable.setValue(ni.utils.math.TypeConvert.asFloat(variable.defaultValue));
                }
            }
            JsonSerializer variables = data.getObject("variables");
            foreach (string key in variables?.keys() ?? new List<string>())
            {
                GameServices.Variables.setVariableValue(Str.create(key), variables.getFloat(key, 0));
            }
            LevelObject.setLevelObject(level);
            InLevel = true;
            GameServices.resetLevelTimer();
            foreach (JsonSerializer entityData in data.getArray("entities"))
            {
                level.entities.Add(GameServices.Logic.createEntity(level, entityData));
            }
            GameServices.Events.fireEvent(new LevelLoadedEvent(level));
        }
    }
}

namespace ni.game.based.text
{
    /// <summary>Texts of the locale's file Data/Texts/locale: each %KEY% is replaced, unknown keys stay.</summary>
    public class Localization
    {
        static readonly Regex myKeyPattern = new Regex("%([^%\\s]+)%");
        JsonSerializer myTexts;

        public string translate(string key)
        {
            if (key == null)
            {
                return null;
            }
            myTexts ??= JsonSerializer.fromResource("Data/Texts/" + GameContext.getLocaleKey());
            return myKeyPattern.Replace(key, match => myTexts.getString(match.Groups[1].Value, match.Value));
        }
    }

    public class TextObjectTMP : BaseObject
    {
        string myText = "";
        float myAlpha = 1;

        public void setText(string text) { myText = GameServices.localization.translate(text) ?? ""; }
        public void setText(object text) { setText(text?.ToString()); }
        public void setTextAsIs(string text) { myText = text ?? ""; }
        public string getText() { return myText; }
        public void setAlpha(float alpha) { myAlpha = alpha; }
        public float getAlpha() { return myAlpha; }

        /// <summary>0.1 per character of the longest line.</summary>
        public float getTextWidth()
        {
            int longest = 0;
            foreach (string line in myText.Split('\n'))
            {
                longest = Math.Max(longest, line.Length);
            }
            return longest * 0.1f;
        }

        /// <summary>0.3 per line.</summary>
        public float getTextHeight() { return myText.Split('\n').Length * 0.3f; }
    }
}

namespace ni.game.based.ui
{
    using ni.game.based.text;

    public interface IGridLayout
    {
        void setGridItemTemplate(string templatePath);
        void setParameters(int columns, int rows, float spacingX, float spacingY);
        void setItemHeight(float height);
        void setup(int itemCount, Action<int, object> itemSetup);
    }

    /// <summary>One column of items, each built from the template layout.</summary>
    public class NISlideAreaNew : BaseObject, IGridLayout
    {
        string myTemplate;
        public float itemHeight;
        public bool wheelEnabled;

        public void resetContent()
        {
            foreach (BaseObject child in getChildren().ToArray())
            {
                child.destroy();
            }
        }

        public IGridLayout getContentContainer() { return this; }
        public void setWheelEnabled(bool enabled) { wheelEnabled = enabled; }
        public void setGridItemTemplate(string templatePath) { myTemplate = templatePath; }
        public void setParameters(int columns, int rows, float spacingX, float spacingY) { }
        public void setItemHeight(float height) { itemHeight = height; }

        public void setup(int itemCount, Action<int, object> itemSetup)
        {
            for (int i = 0; i < itemCount; i++)
            {
                UIWindowBaseObject item = GameServices.Windows.createAsControl<UIWindowBaseObject>("item" + i);
                item.loadFromFile(myTemplate);
                addChild(item, new Vector3(0, -i * itemHeight, 0));
                itemSetup(i, item);
            }
        }
    }

    public class MapInfoPopup : BaseObject
    {
        public string title = "";
        public float width;
        public float height;

        public void initialize(float width, float height, float delay)
        {
            this.width = width;
            this.height = height;
            setActive(false);
        }

        public void hidePopup(bool immediately) { setActive(false); }
        public void setTexts(string title, string text1, string text2) { this.title = GameServices.localization.translate(title); }

        public void showPopup(Vector3 position)
        {
            transform.position = position;
            setActive(true);
        }
    }

    public class NIButtonMesh : BaseObject
    {
        readonly List<Action<NIButtonMesh>> myListeners = new List<Action<NIButtonMesh>>();
        bool myEnabled = true;
        public string action;

        public void setEnabled(bool enabled) { myEnabled = enabled; }
        public bool isEnabled() { return myEnabled; }
        public void addListener(Action<NIButtonMesh> listener) { myListeners.Add(listener); }
        public void removeAllListeners() { myListeners.Clear(); }

        /// <summary>Only an active, enabled button runs its listeners, then fires its action.</summary>
        public override void click()
        {
            if (!isActiveInHierarchy() || !myEnabled)
            {
                return;
            }
            foreach (Action<NIButtonMesh> listener in myListeners.ToArray())
            {
                listener(this);
            }
            if (action != null)
            {
                GameServices.Events.fireEvent(new ActionEvent(action, null));
            }
        }
    }

    public class NIProgressbarMesh : BaseObject
    {
        public float value;
        public void setValue(float value) { this.value = value; }
    }
}
