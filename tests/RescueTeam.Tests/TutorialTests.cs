/*
 * Tests the tutorial face box and several RescueTeamUIHelper layout rules on a freshly started
 * game. Tutorial boxes are opened by running the faceTutorialBox manuscript command, and their
 * size, position, rotation and alpha are compared with fixed numbers. The other tests check enum
 * name parsing and where edge buttons, logos and the bottom panel are placed.
 */
using System;
using System.Linq;
using FontStyles;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.manuscript;
using ni.ui;
using ni.utils.str;
using rescueteam.ui;
using Xunit;

namespace RescueTeam.Tests
{
    public class TutorialTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test runs on its own freshly started
        /// game.
        /// </summary>
        public TutorialTests() { TestGame.start(); }

        static FaceTutorialBox faceTutorialBox(params string[] arguments)
        {
            Manuscript.run("faceTutorialBox", arguments.ToList());
            // The advance of 400 steps comes before the box is looked up. Single throws unless
            // exactly one FaceTutorialBox is open.
            GameServices.advance(400);
            return GameServices.Windows.getOpenWindows().OfType<FaceTutorialBox>().Single();
        }

        [Fact]
        public void faceTutorialBoxShowsTheTextAwayFromTheTarget()
        {
            // The first argument is a text key in %...% form, and the shown text is its resolved
            // string.
            FaceTutorialBox box = faceTutorialBox("%tutorial_text%", "3", "2");

            MeshAnimatorObject avatar = box.getChildByName<MeshAnimatorObject>("TooltipMainWindow");
            FaceTutorialPopup popup = avatar.getChildByName<FaceTutorialPopup>("FaceTutorialPopup");
            Assert.Equal("gamemapava0", avatar.getMesh().String);
            TextObjectTMP text = popup.getChildByName<TextObjectTMP>("Text");
            Assert.Equal("Click the house to repair it.", text.getText());
            // The transform data copy keeps the text's place (not a rotation), so a rebuild leaves it there.
            Assert.Equal(new[] { text.transform.localPosition.x, text.transform.localPosition.y, 0f }, new[] { text.TransformDataComponent.positionWithoutRebuilding_x, text.TransformDataComponent.positionWithoutRebuilding_y, text.TransformDataComponent.rotation });
            // The popup is 2.9 wide, sits at y 1.7, is tilted 10 degrees and is fully opaque.
            Assert.Equal(new[] { 2.9f, 1.7f, 10f, 1f }, new[] { popup.getSize().x, popup.transform.localPosition.y, popup.transform.localRotation.eulerZ, popup.rendererHolder.getAlpha() });
            Assert.Equal(new[] { 0.41f, 0.48f }, new[] { box.transform.position.x, box.transform.position.y });
        }

        [Fact]
        public void emptyTextShowsTheFaceAloneKeptOnScreen()
        {
            // Empty text creates no popup. With arguments 20 and 0, the box lands at (9.6, -0.54).
            FaceTutorialBox box = faceTutorialBox("", "20", "0");

            Assert.Null(box.getChildByName<FaceTutorialPopup>("FaceTutorialPopup"));
            Assert.Equal(new[] { 9.6f, -0.54f }, new[] { box.transform.position.x, box.transform.position.y });
        }

        [Fact]
        public void enumerationsAcceptExactlyTheNamesTheyRegister()
        {
            // Each registered TextAlignmentEnum name parses back to its index, 0 through 8 in the
            // order it was registered.
            Assert.Equal(Enumerable.Range(0, 9), GameServices.getEnumValues("TextAlignmentEnum").Select(name => (int)TextAlignmentEnum.Parse(name)));
            // Parsing rejects these names with EnumValueException: "left" for text alignment and
            // "Left" for the two skin enums.
            Assert.Throws<EnumValueException>(() => TextAlignmentEnum.Parse("left"));
            Assert.Throws<EnumValueException>(() => ProgressbarSkinEnum.Parse("Left"));
            Assert.Throws<EnumValueException>(() => HoverableSpriteObjectSkinEnum.Parse("Left"));
        }

        [Fact]
        public void buttonsAndLogosSitAtTheScreenEdges()
        {
            TestGame.action("GOTO_EVIDENCE");
            MeshAnimatorObject logo = BaseObject.createObject<MeshAnimatorObject>();
            logo.setSize(3, 1);
            NIButtonMesh button = BaseObject.createObject<NIButtonMesh>();
            RescueTeamUIHelper.setLogoPosition(logo);
            RescueTeamUIHelper.setRightBottomButtonPosition(button);

            // X values are rounded to 3 places so float error does not fail the match. The back
            // button sits at -8, the window's Logo at -7.22, a 3-wide logo at -8.1 and the
            // bottom-right button at 8.
            Assert.Equal(new[] { -8f, -7.22f, -8.1f, 8f }, new[] { GameServices.Windows.findObject<NIButtonMesh>("BackButton"), GameServices.Windows.findObject<BaseObject>("Logo"), logo, button }
                .Select(placed => (float)Math.Round(placed.transform.localPosition.x, 3)));
            // The large wood icon maps to its small form, and coin stays unchanged.
            Assert.Equal(new[] { "sourcesicowood", "coin" }, new[] { "sourcesicolargewood", "coin" }.Select(icon => RescueTeamUIHelper.getCustomSmallIconName(Str.create(icon)).String));
        }

        [Fact]
        public void bottomPanelTakesTheWiderOfTheTextAndTheMinimum()
        {
            // 20 characters give the panel width 2.56 and 100 give 4.4, so short text gets the
            // minimum and long text sets the width.
            foreach ((int length, float width) in new[] { (20, 2.56f), (100, 4.4f) })
            {
                Multiline back = BaseObject.createObject<Multiline>();
                TextObjectTMP text = BaseObject.createObject<TextObjectTMP>();
                text.setTextAsIs(new string('a', length));

                RescueTeamUIHelper.setBottomPanelPositionAndSize(back, text);

                // The panel is centred, so it sits at -width/2 and the text sits at width/2 inside
                // it. For 4.4 that is -2.2 and 2.2.
                Assert.Equal(new[] { width, -width / 2, width / 2 }, new[] { back.getWindowWidth(), back.transform.position.x, text.transform.localPosition.x }.Select(x => (float)Math.Round(x, 3)));
            }
        }
    }
}
