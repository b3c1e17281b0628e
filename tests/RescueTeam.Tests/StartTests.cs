/*
 * Checks the state of the game right after it boots, for several settings passed through
 * TestGame.start. These are the standard main menu with the saved player, recovery from a profile
 * that won't parse, the collector edition menus, and autoplay loading a given level.
 */
using ni.game.based;
using ni.game.based.text;
using ni.ui;
using Xunit;

namespace RescueTeam.Tests
{
    public class StartTests
    {
        [Fact]
        public void startOpensTheMainMenuWithThePlayerName()
        {
            TestGame.start("{\"currentPlayer\": \"Anna\", \"players\": [\"Anna\"], \"values\": {}}");

            MainMenuWindow menu = TestGame.top<MainMenuWindow>();
            Assert.Equal("mainMenuStandard", menu.name);
            Assert.Equal("Anna", menu.getChildByName<TextObjectTMP>("UserNameText").getText());
            // These assertions pin down the cursor frame list, the 9 registered text alignments
            // and the default gameplay mode after boot.
            Assert.Equal(new[] { "cursor0_idle0" }, GameServices.Cursors.frames);
            Assert.Equal(9, GameServices.getEnumValues("TextAlignmentEnum").Count);
            Assert.Equal("newbie", GameServices.getCurrentGameplayMode().String);
        }

        [Fact]
        public void brokenProfileShowsTheInfoWindowAndSetsThePlayerWhenClosed()
        {
            // The profile is not valid JSON, so the game shows an info window before the main
            // menu.
            TestGame.start("{ broken");

            InfoWindow info = TestGame.top<InfoWindow>();
            Assert.NotEqual(0, info.getChildByName<TextObjectTMP>("InfoText").getText().Length);
            // The message must have its % placeholders filled in, not shown raw.
            Assert.DoesNotContain("%", info.getChildByName<TextObjectTMP>("InfoText").getText());
            TestGame.click("OkButton");

            MainMenuWindow menu = TestGame.top<MainMenuWindow>();
            // After OK, the player is set to the name Player.
            Assert.Equal("Player", menu.getChildByName<TextObjectTMP>("UserNameText").getText());
        }

        [Fact]
        public void collectorEditionOpensTheCollectorMenu()
        {
            // No profile file is written, and collectorEdition is switched on in GameContext.
            TestGame.start(null, "collectorEdition", true);

            Assert.Equal("mainMenuCollector", TestGame.top<MainMenuWindow>().name);
            TestGame.action("PLAY_LEVEL_1");
            TestGame.action("PAUSE_GAME");
            Assert.Equal("PauseGameBoxCollector", TestGame.top<UIWindowBase>().name);
        }

        [Fact]
        public void autoplayPlaysTheLevel()
        {
            // autoPlay and autoPlayLevel 2 make the game load level 2 by itself at startup.
            TestGame.start(null, "autoPlay", true, "autoPlayLevel", 2);

            Assert.Equal(2, LevelObject.getLevelObject().getLevelNum());
        }
    }
}
