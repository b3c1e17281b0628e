// Stand-in for the ni engine's windows, built from layout files, written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.serialization;
using ni.utils.str;

namespace ni.ui
{
    public enum WindowType
    {
        System,
        SystemTop,
        SystemTopNoModal,
        Popup,
        Tooltip,
    }

    public interface IWindowFabric
    {
        UIWindowBaseObject createWindow(Str path);
    }

    public class UIWindowBaseObject : BaseObject
    {
        readonly Dictionary<int, float> myPartWidths = new Dictionary<int, float>();
        readonly Dictionary<int, float> myPartHeights = new Dictionary<int, float>();
        float myBaseWidth = -1;
        float myBaseHeight = -1;

        /// <summary>Builds the children of the layout file, then runs onCreated.</summary>
        public void loadFromFile(Str path)
        {
            JsonSerializer data = JsonSerializer.fromResource(path.String);
            setSize(data.getFloat("width", myWidth), data.getFloat("height", myHeight));
            WindowManager.buildChildren(this, data);
            bind();
            created();
        }

        internal virtual void bind() { }

        public float getWindowWidth() { return myWidth; }
        public float getWindowHeight() { return myHeight; }
        public void setPartWidth(int partIndex, float width) { myPartWidths[partIndex] = width; }
        public void setPartHeight(int partIndex, float height) { myPartHeights[partIndex] = height; }

        /// <summary>The size becomes the layout's size plus the stretched parts.</summary>
        public virtual void applyModifications()
        {
            if (myBaseWidth < 0)
            {
                myBaseWidth = myWidth;
                myBaseHeight = myHeight;
            }
            myWidth = myBaseWidth;
            myHeight = myBaseHeight;
            foreach (float width in myPartWidths.Values)
            {
                myWidth += width;
            }
            foreach (float height in myPartHeights.Values)
            {
                myHeight += height;
            }
        }
    }

    public class Multiline : UIWindowBaseObject { }

    public class UIWindowBase : UIWindowBaseObject
    {
        protected NIButtonMesh myBackButtonMesh;
        protected MeshAnimatorObject myLogo;

        internal override void bind()
        {
            myLogo = getChildByName<MeshAnimatorObject>("Logo");
            myBackButtonMesh = getChildByName<NIButtonMesh>("BackButton");
            myBackButtonMesh?.addListener(button => close());
            IListenerHolder listener = GameServices.Events.registerListener<ScreenSizeChangedEvent>(evt =>
            {
                if (isActive())
                {
                    onChangeScreenSize(evt);
                }
            });
            addDestroyHandler(() => listener.unlisten());
        }

        protected override void onCreated()
        {
            if (myLogo != null)
            {
                setLogoPosition();
            }
            setBackButtonPosition();
        }

        protected virtual void onShow() { }
        protected virtual void onHide() { }

        protected virtual void onChangeScreenSize(ScreenSizeChangedEvent evt)
        {
            if (myLogo != null)
            {
                setLogoPosition();
            }
            setBackButtonPosition();
        }

        protected virtual void setBackButtonPosition() { }
        protected virtual void setLogoPosition() { }

        public virtual void showNow()
        {
            setActive(true);
            GameServices.Windows.addWindow(this, WindowType.System);
            onShow();
        }

        public void hideNow()
        {
            setActive(false);
            onHide();
        }

        public void show() { showNow(); }

        /// <summary>What the back button does: hide and destroy.</summary>
        public void close()
        {
            hideNow();
            destroy();
        }
    }

    /// <summary>Opens windows from their layout files, keeps them in order (top last), and takes the host's clicks.</summary>
    public class WindowManager
    {
        public delegate Tween TweenFabricDelegate(BaseObject window);

        readonly Dictionary<Str, IWindowFabric> myFabrics = new Dictionary<Str, IWindowFabric>();
        readonly List<UIWindowBaseObject> myWindows = new List<UIWindowBaseObject>();
        readonly Dictionary<UIWindowBaseObject, WindowType> myTypes = new Dictionary<UIWindowBaseObject, WindowType>();
        static readonly Dictionary<string, Type> myTypesByName = new Dictionary<string, Type>();
        bool myClicked;
        Collider myClickedCollider;

        public void registerWindowFabric(Str path, IWindowFabric fabric) { myFabrics[path] = fabric; }

        public T openWindow<T>(Str path, WindowType type) where T : UIWindowBaseObject
        {
            return openWindow<T>(path, type, null, true);
        }

        public T openWindow<T>(Str path, WindowType type, TweenFabricDelegate tweenFabric, bool flag) where T : UIWindowBaseObject
        {
            T window = myFabrics.TryGetValue(path, out IWindowFabric fabric) ? (T)fabric.createWindow(path) : BaseObject.createObject<T>();
            window.name = path.String.Substring(path.String.LastIndexOf('/') + 1);
            addWindow(window, type);
            window.loadFromFile(path);
            if (tweenFabric != null)
            {
                TweenManager.startTween(tweenFabric(window));
            }
            return window;
        }

        public T openWindowWithFog<T>(Str path, WindowType type, TweenFabricDelegate tweenFabric) where T : UIWindowBaseObject
        {
            return openWindow<T>(path, type, tweenFabric, true);
        }

        public T openWindowWithShadingTween<T>(Str path, WindowType type, bool flag) where T : UIWindowBaseObject
        {
            return openWindow<T>(path, type, null, flag);
        }

        public T createAsControl<T>(string controlName) where T : UIWindowBaseObject
        {
            T control = BaseObject.createObject<T>();
            control.name = controlName;
            return control;
        }

        public void openWithFog(UIWindowBase window, Action onOpened)
        {
            window.setActive(true);
            onOpened();
        }

        public void addWindow(UIWindowBaseObject window, WindowType type)
        {
            myWindows.Remove(window);
            myWindows.Add(window);
            myTypes[window] = type;
        }

        public BaseObject createFogScreen(WindowType type)
        {
            BaseObject fog = BaseObject.createObject<BaseObject>();
            fog.name = "fog";
            return fog;
        }

        /// <summary>Open, active windows, top first; a window placed inside another object shows with it.</summary>
        public List<UIWindowBaseObject> getOpenWindows()
        {
            myWindows.RemoveAll(window => window.isDestroyed());
            List<UIWindowBaseObject> list = new List<UIWindowBaseObject>();
            for (int i = myWindows.Count - 1; i >= 0; i--)
            {
                if (myWindows[i].isActive() && myWindows[i].getParent() == null)
                {
                    list.Add(myWindows[i]);
                }
            }
            return list;
        }

        /// <summary>The level takes events while no modal window is open.</summary>
        public bool isWindowAccessibleForEvents(BaseObject obj)
        {
            foreach (UIWindowBaseObject window in getOpenWindows())
            {
                WindowType type = myTypes[window];
                if (window != obj && (type == WindowType.System || type == WindowType.SystemTop || type == WindowType.Popup))
                {
                    return false;
                }
            }
            return true;
        }

        public bool isAnyClicked() { return myClicked; }
        public RaycastHit getTopCollision() { return new RaycastHit { collider = myClickedCollider }; }
        public BaseObject getRegisteredCollider(Collider collider) { return collider.owner as BaseObject; }

        /// <summary>A user's click: on target (null for the bare level), seen by the next frame.</summary>
        public void click(BaseObject target, Collider collider)
        {
            myClicked = true;
            myClickedCollider = collider;
            target?.click();
            GameServices.Events.fireEvent(new MouseClickEvent());
        }

        internal void endFrame()
        {
            myClicked = false;
            myClickedCollider = null;
        }

        /// <summary>The active object of that name in the open windows, top first.</summary>
        public T findObject<T>(string name) where T : BaseObject
        {
            foreach (UIWindowBaseObject window in getOpenWindows())
            {
                T found = findActive<T>(window, name);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        static T findActive<T>(BaseObject parent, string name) where T : BaseObject
        {
            foreach (BaseObject child in parent.getChildren())
            {
                if (!child.isActive())
                {
                    continue;
                }
                if (child.name == name && child is T found)
                {
                    return found;
                }
                T inner = findActive<T>(child, name);
                if (inner != null)
                {
                    return inner;
                }
            }
            return null;
        }

        /// <summary>Closes every window that is not registered as persistent and hides the persistent ones, kept for reuse.</summary>
        public void closeAll()
        {
            foreach (UIWindowBaseObject window in myWindows.ToArray())
            {
                if (!GameServices.isPersistentObject(window))
                {
                    window.destroy();
                    myWindows.Remove(window);
                }
                else if (window.isActive() && window is UIWindowBase shown)
                {
                    shown.hideNow();
                }
            }
        }

        static Type findType(string typeName)
        {
            if (myTypesByName.TryGetValue(typeName, out Type found))
            {
                return found;
            }
            foreach (System.Reflection.Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type type in assembly.GetTypes())
                {
                    if ((type.FullName == typeName || type.Name == typeName) && typeof(BaseObject).IsAssignableFrom(type))
                    {
                        myTypesByName[typeName] = type;
                        return type;
                    }
                }
            }
            throw new TypeLoadException("no layout type " + typeName);
        }

        internal static void buildChildren(BaseObject parent, JsonSerializer data)
        {
            foreach (JsonSerializer node in data.getArray("children"))
            {
                BaseObject child = BaseObject.createObject(findType(node.getString("type", "BaseObject")));
                child.name = node.getString("name", child.name);
                parent.addChild(child, new Vector3(node.getFloat("x", 0), node.getFloat("y", 0), node.getFloat("z", 0)));
                child.setSize(node.getFloat("width", 0), node.getFloat("height", 0));
                if (child is TextObjectTMP text && node.has("text"))
                {
                    text.setText(node.getString("text", ""));
                }
                if (child is MeshAnimatorObject mesh && node.has("mesh"))
                {
                    mesh.setMesh(node.getStr("mesh"));
                }
                if (child is NIButtonMesh button)
                {
                    button.action = node.getString("action", null);
                    button.setEnabled(node.getBool("enabled", true));
                }
                if (child is UIWindowBaseObject window && node.has("layout"))
                {
                    window.loadFromFile(node.getStr("layout"));
                }
                else
                {
                    buildChildren(child, node);
                    (child as UIWindowBaseObject)?.bind();
                    child.created();
                }
                child.setActive(node.getBool("active", true));
            }
        }
    }

    public class MainMenuWindow : UIWindowBase
    {
        public void setUserName(string userName) { setTextAsIs("UserNameText", userName); }
    }

    public class MainMenuWindowFabric : IWindowFabric
    {
        public UIWindowBaseObject createWindow(Str path) { return BaseObject.createObject<MainMenuWindow>(); }
    }

    public class InfoWindow : UIWindowBase
    {
        Action myClosed;

        protected override void onCreated()
        {
            base.onCreated();
            getChildByName<NIButtonMesh>("OkButton")?.addListener(button =>
            {
                close();
                myClosed?.Invoke();
            });
        }

        public void setInfoText(string text) { setText("InfoText", text); }
        public void setClosedDelegate(Action onClosed) { myClosed = onClosed; }
    }

    public class ConfirmationWindowMesh : UIWindowBase
    {
        Action myAction;

        protected override void onCreated()
        {
            base.onCreated();
            getChildByName<NIButtonMesh>("ActionButton").addListener(button =>
            {
                close();
                myAction?.Invoke();
            });
            getChildByName<NIButtonMesh>("CancelButton").addListener(button => close());
        }

        public void setFirstText(string text) { setText("FirstText", text); }
        public void setActionButtonText(string text) { getChildByName<NIButtonMesh>("ActionButton").setText("Text", text); }
        public void setCancelButtonText(string text) { getChildByName<NIButtonMesh>("CancelButton").setText("Text", text); }
        public void setActionDelegate(Action action) { myAction = action; }
    }

    public class AuthorsWindow : UIWindowBase { }
    public class BaseDialogWindow : UIWindowBase { }
    public class CraftCompleteWindow : UIWindowBase { }

    public class OptionsWindow : UIWindowBase
    {
        public static bool lastTutorialScriptsState;
    }

    public class CursorManager
    {
        public List<string> frames = new List<string>();
        public void readCursorTextures(List<string> frames) { this.frames = frames; }
    }
}

namespace ni.ui.tooltip
{
    using ni.ui;

    /// <summary>A text in a stretchable box; getContent gives the box, a Multiline "TooltipMainWindow" holding a "Text".</summary>
    public class TextTooltip : UIWindowBaseObject
    {
        protected string myText;
        protected TextObjectTMP myTextObject;

        protected virtual BaseObject getContent()
        {
            Multiline content = BaseObject.createObject<Multiline>();
            content.name = "TooltipMainWindow";
            BaseObject.createObject<TextObjectTMP>(content).name = "Text";
            return content;
        }

        protected virtual void resizeTooltip() { }

        protected Multiline getTooltipMainWindow() { return getChildByName<Multiline>("TooltipMainWindow"); }

        public override void applyModifications()
        {
            Multiline main = getTooltipMainWindow();
            main.applyModifications();
            setSize(main.getWindowWidth(), main.getWindowHeight());
        }

        protected void onSetup(BaseObject owner)
        {
            addChild(getContent());
            myTextObject = getChildByName<TextObjectTMP>("Text");
            myTextObject?.setText(myText);
            resizeTooltip();
            setActive(true);
        }

        public string getText() { return myText; }
    }
}

namespace ni.game.tutorial
{
    using ni.ui.tooltip;

    public class BaseTutorialWindow : TextTooltip
    {
        protected Vector2 myTargetPosition;
        protected float myTargetToBoxDistance = 3;

        public void setTutorial(string text, Vector2 target)
        {
            myText = text;
            myTargetPosition = target;
        }

        public virtual void setup(BaseObject tooltipOwner) { onSetup(tooltipOwner); }
        public virtual Vector2 getOutermostPoint(Vector2 target) { return target; }
        public virtual void setBoxPosition(float x, float y) { transform.position = new Vector3(x, y, transform.position.z); }
    }

    public static class TutorialManager
    {
        public static bool isTutorialActive() { return GameServices.Variables.getVariableValueAsInt(ni.game.based.SystemStrings.str_IsTutorialActive) > 0; }
    }

    public static class EnumConverter_ArrowingType
    {
        public static void setup()
        {
            foreach (string name in new[] { "None", "Arrow", "Ring" })
            {
                GameServices.RegisterEnumValue("ArrowingType", name);
            }
        }
    }

    public static class EnumConverter_RingArrow
    {
        public static void setup()
        {
            foreach (string name in new[] { "Left", "Right", "Up", "Down" })
            {
                GameServices.RegisterEnumValue("RingArrow", name);
            }
        }
    }
}
