/*
 * Drives the menus through actions and button clicks: the first map visits, the leave-level
 * confirmation, windows opened over the main menu, player switching and the cheat key. top reads
 * the name of the first entry in the open window list. Profile values are seeded through the JSON
 * given to TestGame.start.
 */
using System;
using System.IO;
using ni.game.achievements;
using ni.game.based;
using ni.game.based.text;
using ni.ui;
using ni.utils.str;
using Xunit;

namespace RescueTeam.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Anna has no stored values, while Bob has shop item 3 bought and the three_stars
        /// achievement. Switching between them shows which values follow the player.
        /// </summary>
        const string twoPlayers = "{\"currentPlayer\": \"Anna\", \"players\": [\"Anna\", \"Bob\"], \"values\": "
            + "{\"Bob_SHOP_ITEM_PURCHASED_3\": true, \"Bob_ACHIEVE_three_stars\": true}}";

        /// <summary>
        /// The name of the first window in the open list, which these tests treat as the one in
        /// front.
        /// </summary>
        static string top() { return GameServices.Windows.getOpenWindows()[0].name; }

        [Fact]
        public void mapBriefingRunsOnceThenTheConfirmationReturnsToTheMap()
        {
            TestGame.start();
            // MAP_COMICS_PLAYED stays unset until the first map visit and is true afterwards.
            Assert.False(GameServices.Profiles.getBool("MAP_COMICS_PLAYED", false));

            TestGame.action("GOTO_MAP");
            Assert.Equal("map", top());
            Assert.True(GameServices.Profiles.getBool("MAP_COMICS_PLAYED", false));
            TestGame.click("MenuButton");
            Assert.Equal("mainMenuStandard", top());

            // The confirmation asks before leaving, and its action button returns to the standard
            // map, the last map kind shown.
            TestGame.action("GOTO_MAP_WITH_CONFIRMATION");
            Assert.Equal("Leave the level and go to the map?", GameServices.Windows.findObject<TextObjectTMP>("FirstText").getText());
            TestGame.click("ActionButton");
            Assert.Equal("map", top());
        }

        [Fact]
        public void confirmationReturnsToTheLastMapKindOrNowhere()
        {
            // With collectorEdition and no map visited yet, confirming leaves the collector main
            // menu in front.
            TestGame.start(null, "collectorEdition", true);
            TestGame.action("GOTO_MAP_WITH_CONFIRMATION");
            TestGame.click("ActionButton");
            Assert.Equal("mainMenuCollector", top());

            // Visiting the extra map sets only its own comics flag. Later confirmations return to
            // mapExtra as the last map kind.
            TestGame.action("GOTO_EXTRA_MAP_FROM_LOBBY");
            Assert.Equal("mapExtra", top());
            Assert.True(GameServices.Profiles.getBool("EXTRA_MAP_COMICS_PLAYED", false));
            Assert.False(GameServices.Profiles.getBool("MAP_COMICS_PLAYED", false));
            TestGame.action("GOTO_MENU");
            Assert.Equal("mainMenuCollector", top());
            TestGame.action("GOTO_MAP_WITH_CONFIRMATION");
            TestGame.click("ActionButton");
            Assert.Equal("mapExtra", top());

            // On the debug map, Cancel keeps it in front. Confirming returns to it and leaves it
            // as the only open window.
            TestGame.action("GOTO_DEBUG_MAP");
            TestGame.action("GOTO_MAP_WITH_CONFIRMATION");
            TestGame.click("CancelButton");
            Assert.Equal("debugMap", top());
            TestGame.action("GOTO_MAP_WITH_CONFIRMATION");
            TestGame.click("ActionButton");
            Assert.Equal("debugMap", top());
            Assert.Single(GameServices.Windows.getOpenWindows());
        }

        [Fact]
        public void menuWindowsOpenOverTheMenuAndCloseWithTheirBackButton()
        {
            TestGame.start();
            // Each action opens a second window over the menu, and its back button closes it
            // again, leaving the standard main menu in front.
            foreach (string action in new[] { "GOTO_OPTIONS", "GOTO_ACHIEVES", "GOTO_AUTHORS", "CHANGE_PLAYER" })
            {
                TestGame.action(action);
                Assert.Equal(2, GameServices.Windows.getOpenWindows().Count);
                TestGame.click("BackButton");
                Assert.Equal("mainMenuStandard", top());
            }
        }

        [Fact]
        public void choosingAPlayerSwitchesCountersAchievementsAndName()
        {
            TestGame.start(twoPlayers);
            Assert.Equal(0, GameServices.Variables.getVariableValueAsInt(Str.create("global.shop3.purchase.counter")));

            TestGame.action("CHANGE_PLAYER");
            // Choosing Bob loads his shop counter of 1 and leaves shop 2 at 0. It also completes
            // achievement 1 and shows his name on the main menu.
            TestGame.click("Bob");

            Assert.Equal("Bob", GameServices.getPlayerName().String);
            Assert.Equal(1, GameServices.Variables.getVariableValueAsInt(Str.create("global.shop3.purchase.counter")));
            Assert.Equal(0, GameServices.Variables.getVariableValueAsInt(Str.create("global.shop2.purchase.counter")));
            Assert.True(AchieveManager.isCompleted(1));
            Assert.Equal("Bob", TestGame.top<MainMenuWindow>().getChildByName<TextObjectTMP>("UserNameText").getText());

            TestGame.action("CHANGE_PLAYER");
            // A new player gets the default name Player3, zeroed counters and no completed
            // achievement.
            TestGame.click("AddPlayerButton");
            Assert.Equal("Player3", TestGame.top<MainMenuWindow>().getChildByName<TextObjectTMP>("UserNameText").getText());
            Assert.Equal(0, GameServices.Variables.getVariableValueAsInt(Str.create("global.shop3.purchase.counter")));
            Assert.False(AchieveManager.isCompleted(1));
        }

        [Fact]
        public void brokenAchievementConfigIsReportedAndTheSwitchGoesOn()
        {
            // The achievement config is read from the output folder. It is saved here and restored
            // in finally, so later tests see a valid file even if the switch throws.
            string config = Path.Combine(AppContext.BaseDirectory, "Resources/Data/achieve.json");
            string saved = File.ReadAllText(config);
            TestGame.start(twoPlayers);
            try
            {
                File.WriteAllText(config, "[ broken");
                TestGame.action("CHANGE_PLAYER");
                TestGame.click("Bob");
            }
            finally
            {
                File.WriteAllText(config, saved);
            }
            // The broken file is expected to record exactly one error, and the switch still loads
            // Bob's shop counter.
            Assert.Single(GameServices.Errors.errors);
            Assert.Equal(1, GameServices.Variables.getVariableValueAsInt(Str.create("global.shop3.purchase.counter")));
        }

        [Fact]
        public void cheatKeyGivesEveryPlayer500ShopPoints()
        {
            // Anna starts with 900 points, and after the cheat both players hold exactly 500. The
            // cheat therefore sets the points rather than adding to them.
            rescueteam.RescueTeamBootManager game = TestGame.start(
                "{\"currentPlayer\": \"Anna\", \"players\": [\"Anna\", \"Bob\"], \"values\": {\"Anna_SHOP_POINTS\": 900}}", "debug", true);
            game.keyPressed("cheat");

            Assert.Equal(500, GameServices.Profiles.getInt("Anna_SHOP_POINTS"));
            Assert.Equal(500, GameServices.Profiles.getInt("Bob_SHOP_POINTS"));
        }
    }
}
