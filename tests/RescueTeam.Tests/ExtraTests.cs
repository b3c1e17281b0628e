/*
 * Checks the three pages reached from the extra window: the level guide, the files viewer and the
 * biographies. open starts a game with one profile named Anna and opens a page from the extra
 * window. text and enabled then read named objects from whatever window is open. Each test passes
 * profile values such as stars, best times and completed levels as JSON fragments. That controls
 * what a page shows and how far its arrows may page.
 */
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.ui;
using rescueteam.ui.extra;
using Xunit;

namespace RescueTeam.Tests
{
    public class ExtraTests
    {
        /// <summary>
        /// The fragment is placed inside the profile's values object, so it must be comma-separated
        /// "key": value pairs without outer braces. settings are passed to TestGame.start as
        /// alternating names and values, such as "debug", true.
        /// </summary>
        static T open<T>(string button, string values = "", params object[] settings) where T : UIWindowBaseObject
        {
            TestGame.start("{\"currentPlayer\": \"Anna\", \"players\": [\"Anna\"], \"values\": {" + values + "}}", settings);
            TestGame.action("EXTRA_WINDOW");
            TestGame.click(button);
            return TestGame.top<T>();
        }

        /// <summary>
        /// Both helpers search all open windows by name, so they read whichever page is currently
        /// showing.
        /// </summary>
        static string text(string name) { return GameServices.Windows.findObject<TextObjectTMP>(name).getText(); }
        static bool enabled(string name) { return GameServices.Windows.findObject<NIButtonMesh>(name).isEnabled(); }

        [Fact]
        public void levelGuideShowsLevelOneWithStarsTimesGuideAndResources()
        {
            // The stored best time of 75000 ms is shown as 01:15, next to the level's own
            // three-star target of 01:30. With nothing completed, both arrows are disabled.
            LevelGuideWindow guide = open<LevelGuideWindow>("LevelGuideButton", "\"Anna_STARS_LEVEL_1\": 2, \"Anna_BEST_TIME_LEVEL_1\": 75000");

            Assert.Equal("ExtraBoxLevelGuide", guide.name);
            Assert.Equal("Level 1 guide", text("levelGuideLabel"));
            Assert.Equal("Level 1", text("secondTitleText"));
            Assert.True(guide.getChildByName<BaseObject>("Star1").isActive());
            Assert.False(guide.getChildByName<BaseObject>("Star2").isActive());
            Assert.Equal("01:30", text("3starsTime"));
            Assert.Equal("01:15", text("yourTime"));
            Assert.Equal("Gather wood and food, then repair the house.", text("guide_txt"));
            Assert.Equal("sourcesicowood", guide.getChildByName<MeshAnimatorObject>("resourceIcon0").getMesh().String);
            Assert.Equal("5", text("resourceText0"));
            Assert.Equal("0", text("resourceText2"));
            Assert.False(enabled("LeftButton"));
            Assert.False(enabled("RightButton"));
        }

        [Fact]
        public void levelGuidePagesIntoExtraLevelsNumberedFromOneAndStopsAtTheLast()
        {
            // Completing level 1, level 2 and extra level 3 makes three pages reachable. Two
            // clicks reach the extra page, which is labelled extra level 1 even though its key
            // says 3, and the right arrow then stops.
            open<LevelGuideWindow>("LevelGuideButton", "\"Anna_COMPLETED_LEVEL_1\": true, \"Anna_COMPLETED_LEVEL_2\": true, \"Anna_COMPLETED_EXTRA_LEVEL_3\": true");
            TestGame.click("RightButton");
            TestGame.click("RightButton");

            Assert.Equal("Extra level 1 guide", text("levelGuideLabel"));
            Assert.Equal("Level 1", text("secondTitleText"));
            Assert.Equal("Bring water to the camp.", text("guide_txt"));
            Assert.False(enabled("RightButton"));
            TestGame.click("LeftButton");
            Assert.Equal("Level 2 guide", text("levelGuideLabel"));
        }

        [Fact]
        public void levelGuideRightButtonStopsAtTheFirstNotPassedLevelUnlessAllLevelsAreUnlocked()
        {
            // With only level 1 completed, the guide may move on to level 2, the first level not
            // yet passed, but no further.
            open<LevelGuideWindow>("LevelGuideButton", "\"Anna_COMPLETED_LEVEL_1\": true");
            TestGame.click("RightButton");
            Assert.False(enabled("RightButton"));

            // A second start inside the same test, with no completions. With the debug and
            // allLevelsUnlocked settings, the right arrow is enabled even on the first page.
            open<LevelGuideWindow>("LevelGuideButton", "", "debug", true, "allLevelsUnlocked", true);
            Assert.True(enabled("RightButton"));
        }

        [Fact]
        public void levelGuideTimesNeedTimeModeAndTheBonusIsForNewbiesOnly()
        {
            // With timeMode off, the time objects are not created at all, so the lookups return
            // null rather than hidden objects.
            open<LevelGuideWindow>("LevelGuideButton", "", "timeMode", false);
            Assert.Null(GameServices.Windows.findObject<TextObjectTMP>("3starsTimeLabel"));
            Assert.Null(GameServices.Windows.findObject<TextObjectTMP>("yourTime"));

            // The extra window is opened by hand here because open would call TestGame.start again
            // after the mode change. In gameplay mode 1 the three-star target reads 01:00, instead
            // of the 01:30 seen with the default start.
            TestGame.start();
            GameServices.setCurrentGameplayMode(1);
            TestGame.action("EXTRA_WINDOW");
            TestGame.click("LevelGuideButton");
            Assert.Equal("01:00", text("3starsTime"));
        }

        [Fact]
        public void fbiFilesShowTheFirstFile()
        {
            // With no levels completed, only file 0 is available, so both arrows are disabled.
            FbiFileWindow files = open<FbiFileWindow>("FbiFilesButton");

            Assert.Equal("ExtraBoxFbiFile", files.name);
            Assert.Equal("File 0", text("secondTitleText"));
            Assert.Equal("Secret data", text("leftDataText"));
            Assert.Equal("A short report on the first case.", text("descriptionText"));
            Assert.Equal("headefba0", files.getChildByName<MeshAnimatorObject>("topIcon").getMesh().String);
            Assert.False(enabled("LeftButton"));
            Assert.False(enabled("RightButton"));
        }

        [Fact]
        public void fbiFilesPageWhenTheNextFileIsAllowedUpToTheLast()
        {
            // Completing level 1 makes file 1 reachable, and it is the last one, so the right
            // arrow stops there. A restart with only the debug setting enables paging from file 0.
            open<FbiFileWindow>("FbiFilesButton", "\"Anna_COMPLETED_LEVEL_1\": true");
            TestGame.click("RightButton");

            Assert.Equal("File 1", text("secondTitleText"));
            Assert.True(enabled("LeftButton"));
            Assert.False(enabled("RightButton"));

            open<FbiFileWindow>("FbiFilesButton", "", "debug", true);
            Assert.True(enabled("RightButton"));
        }

        [Fact]
        public void biographiesShowTheFirstPersonWithStarRowsBesideTheText()
        {
            PersonBiographyWindow bio = open<PersonBiographyWindow>("BiographiesButton");

            Assert.Equal("ExtraBoxPersonBiography", bio.name);
            Assert.Equal("Person 0", text("secondTitleText"));
            Assert.Equal("120", text("friendsCountText"));
            Assert.Equal("340", text("followersCountText"));
            Assert.Equal("Text block 5 of person 0.", text("textBlock5"));
            Assert.Equal("Driving\nSwimming", text("textBlock4"));
            // starsHolder1 is expected at x 1.3 and holds eight stars. Star 2 lies on the top row
            // at x 0.62, and star 7 lies lower, at x 1.24 and y -0.33.
            BaseObject holder = bio.getChildByName<BaseObject>("starsHolder1");
            Assert.Equal(1.3f, holder.transform.localPosition.x, 3);
            var stars = holder.getChildren();
            Assert.Equal(8, stars.Count);
            Assert.Equal(0.62f, stars[2].transform.localPosition.x, 3);
            Assert.Equal(0f, stars[2].transform.localPosition.y, 3);
            Assert.Equal(1.24f, stars[7].transform.localPosition.x, 3);
            Assert.Equal(-0.33f, stars[7].transform.localPosition.y, 3);
            Assert.Equal(6, bio.getChildByName<BaseObject>("starsHolder2").getChildren().Count);
            Assert.Equal("Cooking\nSinging", text("textBlock6"));
            Assert.False(enabled("LeftButton"));

            // Person 1 has an empty first star holder, and as the last person it leaves the right
            // arrow disabled.
            TestGame.click("RightButton");
            Assert.Equal("Person 1", text("secondTitleText"));
            Assert.Empty(bio.getChildByName<BaseObject>("starsHolder1").getChildren());
            Assert.False(enabled("RightButton"));
        }
    }
}
