/*
 * Drives the level HUD through game events and checks the special-resource panel, its tooltips and
 * the level borders on resized screens. resource fires the same ResourceSetEvent a level would.
 * components returns the slots of LevelCraftPanel in order. resize changes the camera size, fires
 * both resize events and lets 20 ms pass so listeners can react.
 */
using System.Collections.Generic;
using System.Linq;
using ni.camera;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.gameresources.events;
using ni.utils.str;
using rescueteam.ui;
using Xunit;

namespace RescueTeam.Tests
{
    public class HudTests
    {
        static void resource(string name, int amount)
        {
            GameServices.Events.fireEvent(new ResourceSetEvent(Str.create(name), amount));
        }

        static List<BaseObject> components()
        {
            return GameServices.Windows.findObject<LevelCraftPanel>("LevelCraftPanel").getChildren();
        }

        [Fact]
        public void specialResourcesShowUpToFiveAndMoveUpOnRemoval()
        {
            TestGame.start();
            // Level 2 starts right after level 1, so the panel is checked after one level has
            // replaced another.
            TestGame.action("PLAY_LEVEL_1");
            TestGame.action("PLAY_LEVEL_2");
            List<string> shown = new List<string>();
            GameServices.Events.registerListener<ActionEvent>(evt => shown.Add(evt.ACTION));
            // Six resources arrive but only five slots show. Setting medkit to 2 afterwards turns
            // its count into "x2", while a count of 1 keeps the count text hidden. Five
            // ActionEvents are expected along the way.
            foreach (string name in new[] { "medkit", "rope", "tea", "blanket", "shovel", "extinguisher" })
            {
                resource(name, 1);
            }
            resource("medkit", 2);
            GameServices.advance(500);

            Assert.Equal(new[] { true, true, true, true, true, false }, components().Select(c => c.isActive()));
            Assert.Equal(1.8f, components()[0].transform.localPosition.y, 2);
            Assert.Equal("x2", components()[0].getChildByName<TextObjectTMP>("SpecialResourceCount").getText());
            Assert.False(components()[1].getChildByName<TextObjectTMP>("SpecialResourceCount").isActive());
            Assert.Equal(5, shown.Count);

            MeshAnimatorObject icon = GameServices.Windows.findObject<MeshAnimatorObject>("SpecialResourceIcon");
            // Hovering an icon sets its renderer's hsba.z to 0.3.
            icon.hoverEnter();
            Assert.Equal(0.3f, icon.myMeshAnimator.rendererHolder.hsba.z);

            // Setting medkit to 0 removes it from the top slot and the sixth resource moves in.
            // Five slots stay active, and the fifth sits at y -1.8, mirroring the first slot's
            // 1.8.
            resource("medkit", 0);
            Assert.Equal(5, components().Count(c => c.isActive()));
            Assert.Equal(-1.8f, components()[4].transform.localPosition.y, 2);

            LevelCraftPanel panel = GameServices.Windows.findObject<LevelCraftPanel>("LevelCraftPanel");
            // Leaving for the map removes every child of the panel.
            TestGame.action("GOTO_MAP");
            Assert.Empty(panel.getChildren());
        }

        [Fact]
        public void clickingASpecialResourceShowsItsTooltip()
        {
            TestGame.start();
            TestGame.action("PLAY_LEVEL_1");
            resource("medkit", 1);
            resource("extinguisher", 1);
            // The first icon is clicked by name and the second through its slot. Exactly one
            // tooltip must still be live, the second one's, with the text Extinguisher and a width
            // of 1.2.
            TestGame.click("SpecialResourceIcon");
            components()[1].getChildByName<MeshAnimatorObject>("SpecialResourceIcon").click();

            InfoTooltip tooltip = Assert.Single(components().Select(c => c.getChildByName<InfoTooltip>("InfoTooltip")), t => t != null && !t.isDestroyed());
            Assert.Equal("Extinguisher", tooltip.getText());
            Assert.Equal(1.2f, tooltip.getWindowWidth(), 3);
        }

        static void resize(int width, int height)
        {
            CameraUtils.setScreenSize(width, height);
            GameServices.Events.fireEvent(new ChangeResolutionEvent());
            GameServices.Events.fireEvent(new ScreenSizeChangedEvent());
            GameServices.advance(20);
        }

        static void assertBordersPinned()
        {
            Assert.Equal(CameraUtils.getMinX() + 0.6f, GameServices.Windows.findObject<BaseObject>("BorderLeft").transform.localPosition.x, 3);
            Assert.Equal(CameraUtils.getMaxX() - 0.6f, GameServices.Windows.findObject<BaseObject>("BorderRight").transform.localPosition.x, 3);
        }

        [Fact]
        public void levelBordersStayPinnedToTheScreenEdges()
        {
            TestGame.start();
            // Resizing to 2400 wide before the level starts checks that the borders are placed for
            // the current size. The later 1440 resize checks that they follow a change. In both
            // cases each border stays 0.6 inside its screen edge.
            resize(2400, 1080);
            TestGame.action("PLAY_LEVEL_1");
            assertBordersPinned();

            resize(1440, 1080);
            assertBordersPinned();
            // Puts the shared screen size back to 1920x1080 so later tests do not start 1440 wide.
            resize(1920, 1080);
        }
    }
}
