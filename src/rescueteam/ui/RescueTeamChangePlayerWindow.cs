using ni.game.based;
using ni.game.based.ui;
using ni.ui;
using ni.utils.str;
namespace rescueteam.ui
{
    /// <summary>
    /// Lists the profile's players as buttons; choosing one (or adding a new one) switches to that
    /// player, closes the window and shows the new name in the main menu.
    /// </summary>
    public class RescueTeamChangePlayerWindow : UIWindowBase
    {
        protected override void onCreated()
        {
            base.onCreated();
            foreach (string playerName in GameServices.Profiles.getPlayers())
            {
                NIButtonMesh button = BaseObject.createObject<NIButtonMesh>(this);
                button.name = playerName;
                button.addListener(delegate { choosePlayer(playerName); });
            }
            getChildByName<NIButtonMesh>("AddPlayerButton").addListener(delegate
            {
                string playerName = "Player" + (GameServices.Profiles.getPlayers().Count + 1);
                GameServices.Profiles.addPlayer(playerName);
                choosePlayer(playerName);
            });
        }

        void choosePlayer(string playerName)
        {
            GameServices.getGame().changePlayer(Str.create(playerName));
            GameServices.Profiles.save(false);
            close();
            foreach (UIWindowBaseObject window in GameServices.Windows.getOpenWindows())
            {
                (window as MainMenuWindow)?.setUserName(GameServices.Profiles.getUserName());
            }
        }
    }
}
