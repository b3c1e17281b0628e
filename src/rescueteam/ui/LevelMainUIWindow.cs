using ni.events;
using ni.game.based;
using ni.ui;
using ni.utils.str;
namespace rescueteam.ui
{
    /// <summary>
    /// The level HUD: pause button, special resources panel and level borders. Built once, kept in
    /// the window list as a non-modal window so the level still takes clicks.
    /// </summary>
    public class LevelMainUIWindow : UIWindowBase
    {
        static readonly Str str_DataWindows_LevelMainUIWindow = Str.create("Data/Windows/LevelMainUIWindow");

        LevelBorder myLevelBorder;
        InfoTooltip myInfoTooltip;

        public LevelMainUIWindow()
        {
            loadFromFile(str_DataWindows_LevelMainUIWindow);
            GameServices.Windows.addWindow(this, WindowType.SystemTopNoModal);
            GameServices.registerPersistentObject(this);
        }

        protected override void onCreated()
        {
            base.onCreated();
            myLevelBorder = getChildByName<LevelBorder>("LevelBorder");
            // Initialised once here, so the panel hears every level load from now on.
            LevelCraftPanel craftPanel = getChildByName<LevelCraftPanel>("LevelCraftPanel");
            craftPanel.isHoverableIcons = true;
            craftPanel.initialize();
            GameServices.Events.registerListener<SpecialResourceIconClickEvent>(evt =>
            {
                if (myInfoTooltip != null)
                {
                    myInfoTooltip.destroy();
                }
                myInfoTooltip = BaseObject.createObject<InfoTooltip>();
                myInfoTooltip.initialize(GameServices.localization.translate("%" + evt.varName + "%"), evt.icon);
            });
        }

        protected override void onChangeScreenSize(ScreenSizeChangedEvent evt)
        {
            base.onChangeScreenSize(evt);
            myLevelBorder.fitToWidth();
        }

        public void initialize()
        {
            myLevelBorder.fitToWidth();
        }

        public void toggleShowUI()
        {
            setActive(!isActive());
        }

        public void showUI(bool isShow)
        {
            setActive(isShow);
        }
    }
}
