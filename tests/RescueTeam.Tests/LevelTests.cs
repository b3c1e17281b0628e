/*
 * Plays levels 1 and 2 and checks what starting, pausing, finishing and in-level triggers do to
 * the pause state, level variables and stored profile values. playLevel starts a level and then
 * gives the one click the level waits for. complete lets a chosen play time pass, fires the
 * levelCompleted trigger and returns the win popup. Profile values are read back under Anna's name
 * prefix.
 */
using ni.game.achievements;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.game.logic.craft;
using ni.ui;
using ni.utils.str;
using rescueteam;
using rescueteam.ui;
using Xunit;

namespace RescueTeam.Tests
{
    public class LevelTests
    {
        /// <summary>
        /// Starts a profile for Anna but leaves the values object open, so each use appends its
        /// entries and closes with "}}".
        /// </summary>
        const string Anna = "{\"currentPlayer\": \"Anna\", \"players\": [\"Anna\"], \"values\": {";

        static int variable(string name) { return GameServices.Variables.getVariableValueAsInt(Str.create(name)); }

        /// <summary>
        /// The level waits for one click anywhere, given here as a click on nothing. The 200 ms
        /// waits let the start and the unpause run.
        /// </summary>
        static void playLevel(string action)
        {
            TestGame.action(action);
            GameServices.advance(200);
            GameServices.Windows.click(null, null);
            GameServices.advance(200);
        }

        [Fact]
        public void playingALevelAppliesUpgradesAndWaitsForTheFirstClick()
        {
            // Shop items 2 and 4 are marked as bought. Before the first click, the expected
            // work-time variables and the fire1_1Time level string reflect those upgrades, and the
            // last played level is stored as 1.
            TestGame.start(Anna + "\"Anna_SHOP_ITEM_PURCHASED_2\": true, \"Anna_SHOP_ITEM_PURCHASED_4\": true}}");
            TestGame.action("PLAY_LEVEL_1");
            GameServices.advance(200);

            Assert.True(a.GamePauseState.isPaused());
            Assert.IsType<LevelMainUIWindow>(TestGame.top<UIWindowBaseObject>());
            Assert.Equal(1600, variable("workTimeForWorker2k"));
            Assert.Equal(4000, variable("workTimeForWorkerBuild4k"));
            Assert.Equal("30000", LevelObject.getLevelObject().getLevelString(Str.create("fire1_1Time")).String);
            Assert.Equal(1, GameServices.Profiles.getInt("Anna_LAST_PLAYED_LEVEL"));

            GameServices.Windows.click(null, null);
            GameServices.advance(200);
            Assert.False(a.GamePauseState.isPaused());
        }

        [Fact]
        public void continueUnpausesTheLevelAndEscapeWaitsForIt()
        {
            RescueTeamBootManager game = TestGame.start();
            TestGame.action("GOTO_MAP");
            TestGame.action("PLAY_LEVEL_1");
            GameServices.advance(200);
            // While the level still waits for its first click, openPauseMenu returns false.
            Assert.False(game.openPauseMenu());

            GameServices.Windows.click(null, null);
            GameServices.advance(200);
            // Escape pauses the level and opens the pause window with Replay enabled. A further
            // openPauseMenu call while that window is open returns false.
            game.keyPressed("escape");
            GameServices.advance(20);
            Assert.True(a.GamePauseState.isPaused());
            Assert.True(TestGame.top<UIWindowPauseObject>().getChildByName<NIButtonMesh>("ReplayButton").isEnabled());
            Assert.False(game.openPauseMenu());

            TestGame.click("ContinueButton");
            Assert.False(a.GamePauseState.isPaused());
            Assert.IsType<LevelMainUIWindow>(TestGame.top<UIWindowBaseObject>());

            // Pausing, choosing the map and confirming must leave the map as the only open window.
            TestGame.action("PAUSE_GAME");
            TestGame.click("MapButton");
            TestGame.click("ActionButton");
            GameServices.advance(100);
            Assert.Equal("map", Assert.Single(GameServices.Windows.getOpenWindows()).name);
        }

        /// <summary>
        /// afterMs is the play time the popup reports. The 5000 ms after the trigger let the win
        /// popup come to the front.
        /// </summary>
        static LevelWinPopup complete(int afterMs)
        {
            GameServices.advance(afterMs);
            GameServices.Events.fireEvent(new TriggerCompletedEvent("levelCompleted", null));
            GameServices.advance(5000);
            return TestGame.top<LevelWinPopup>();
        }

        [Fact]
        public void starsAndPointsGrowOnlyByTheImprovement()
        {
            // Anna starts with a one-star best and 5 shop points. Finishing in 30000 ms earns
            // three stars, so 3 - 1 = 2 points are shown and added, giving 7, and 00:30 becomes
            // the best time.
            TestGame.start(Anna + "\"Anna_STARS_LEVEL_1\": 1, \"Anna_SHOP_POINTS\": 5}}");
            playLevel("PLAY_LEVEL_1");
            LevelWinPopup popup = complete(30000);

            Assert.True(popup.getChildByName<BaseObject>("Star2").isActive());
            Assert.Equal("2", popup.getChildByName<TextObjectTMP>("PointsText").getText());
            Assert.Equal("00:30", popup.getChildByName<TextObjectTMP>("BestTimeText").getText());
            Assert.Equal(7, GameServices.Profiles.getInt("Anna_SHOP_POINTS"));

            // The replay takes 100000 ms (01:40) and earns no star. The stored three stars, the
            // 00:30 best time and the 7 points stay unchanged, 0 points are shown, and the play
            // count reaches 2.
            TestGame.click("ReplayButton");
            GameServices.advance(200);
            GameServices.Windows.click(null, null);
            popup = complete(100000);

            Assert.False(popup.getChildByName<BaseObject>("Star1").isActive());
            Assert.Equal("01:40", popup.getChildByName<TextObjectTMP>("TimeText").getText());
            Assert.Equal("00:30", popup.getChildByName<TextObjectTMP>("BestTimeText").getText());
            Assert.Equal("0", popup.getChildByName<TextObjectTMP>("PointsText").getText());
            Assert.Equal(3, GameServices.Profiles.getInt("Anna_STARS_LEVEL_1"));
            Assert.Equal(7, GameServices.Profiles.getInt("Anna_SHOP_POINTS"));
            Assert.Equal(2, GameServices.Profiles.getInt("Anna_PLAY_TIMES_LEVEL_1"));
        }

        [Fact]
        public void completingRecordsFindsAndNextGoesToTheExtraLevel()
        {
            TestGame.start(Anna + "}}");
            // Completing level 2 stores the completion, evidence 1 and criminal tag 0. Next then
            // starts extra level 3, which the extra window lists as extra level 1.
            playLevel("PLAY_LEVEL_2");
            complete(1000);
            Assert.True(GameServices.Profiles.getBool("Anna_COMPLETED_LEVEL_2", false));
            Assert.True(GameServices.Profiles.getBool("Anna_EVIDENCE_FOUND_1", false));
            Assert.True(GameServices.Profiles.getBool("Anna_CRIMINAL_TAG_FOUND_0", false));

            TestGame.click("NextButton");
            GameServices.advance(200);
            Assert.Equal(3, GameServices.Profiles.getInt("Anna_LAST_PLAYED_EXTRA_LEVEL"));
        }

        [Fact]
        public void craftOpenAchievementAndResourceTriggers()
        {
            TestGame.start();
            playLevel("PLAY_LEVEL_1");
            string opened = null;
            // The craft.open trigger with a recipe name fires CraftRecipeOpenEvent and marks that
            // recipe opened. achieveCompleted completes the numbered achievement. A
            // ResourceSetEvent sets a known variable, while an unknown name must not create one.
            GameServices.Events.registerListener<CraftRecipeOpenEvent>(evt => opened = evt.recipeName);

            GameServices.Events.fireEvent(new TriggerCompletedEvent("craft.open", "rope"));
            GameServices.Events.fireEvent(new TriggerCompletedEvent("achieveCompleted", 1));
            GameServices.Events.fireEvent(new ResourceSetEvent(Str.create("wood"), 9));
            GameServices.Events.fireEvent(new ResourceSetEvent(Str.create("nosuch"), 9));

            Assert.Equal("rope", opened);
            Assert.True(GameServices.Logic.getCraftRecipeByName(Str.create("rope")).isOpenByUser);
            Assert.True(AchieveManager.isCompleted(1));
            Assert.Equal(9, variable("wood"));
            Assert.Null(GameServices.Variables.tryGetVariable(Str.create("nosuch")));
        }
    }
}
