/*
 * Tests for the evidence and criminal-tag collection windows. Each test starts TestGame with a
 * profile whose per-player keys carry the current player's name as a prefix, then runs a
 * navigation action. It then checks the children of the first open window and the values saved
 * back to the profile. The helpers only work after start and the action, because child looks up
 * the open windows at the moment it is called.
 */
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using rescueteam.ui;
using Xunit;

namespace RescueTeam.Tests
{
    public class CollectionTests
    {
        /// <summary>
        /// Subclassing EvidenceWindow gives the test access to its static myEvidenceInfoPopup, the
        /// shared hover popup. The class is never instantiated.
        /// </summary>
        class EvidencePopup : EvidenceWindow
        {
            public static MapInfoPopup get() { return myEvidenceInfoPopup; }
        }

        /// <summary>
        /// The values text is inserted as it is, so callers pass comma-separated JSON pairs with
        /// escaped quotes. The current player is Anna, so the per-player keys start with "Anna_".
        /// </summary>
        static string profile(string values)
        {
            return "{\"currentPlayer\": \"Anna\", \"players\": [\"Anna\"], \"values\": {" + values + "}}";
        }

        /// <summary>
        /// Looks the child up in the window at index 0 of the open windows, not necessarily the
        /// newest one.
        /// </summary>
        static T child<T>(string name) where T : BaseObject
        {
            return GameServices.Windows.getOpenWindows()[0].getChildByName<T>(name);
        }

        [Fact]
        public void evidenceWindowCountsAndShowsTheFoundEvidence()
        {
            TestGame.start(profile("\"Anna_EVIDENCE_FOUND_1\": true, \"Anna_EVIDENCE_FOUND_3\": true, \"Anna_EVIDENCE_FOUND_4\": true"));
            TestGame.action("GOTO_EVIDENCE");

            Assert.IsType<EvidenceWindow>(TestGame.top<EvidenceWindow>());
            Assert.Equal("gmstandartsectwoitm0", child<MeshAnimatorObject>("evidence0").getMesh().String);
            Assert.Equal("gmstandartsectwoitm2", child<MeshAnimatorObject>("evidence1").getMesh().String);
            // Evidence 1, 3 and 4 are found, which is 3 of 6, so the counter reads "3/6" and the
            // progress bar is 0.5.
            Assert.Equal("3/6", child<TextObjectTMP>("evidenceCounterText").getText());
            Assert.Equal(0.5f, child<NIProgressbarMesh>("evidencesProgress").value);
            Assert.Equal("work1", child<MeshAnimatorObject>("ColbIcon").getSequence().String);
            Assert.Equal(3, GameServices.Profiles.getInt(GameServices.getCurrentMapString() + "_EVIDENCE_COUNT"));
            // Because the default passed here is true, this assertion holds only if the flag is
            // actually stored as false.
            Assert.False(GameServices.Profiles.getBool("achiev_recieved", true));

            MapInfoPopup popup = EvidencePopup.get();
            MeshAnimatorObject found = child<MeshAnimatorObject>("evidence1");
            found.hoverEnter();
            Assert.True(popup.isActive());
            Assert.Equal("Evidence 1", popup.title);
            // The popup is placed 1 unit above the evidence the pointer is over.
            Assert.Equal(found.transform.position.y + 1f, popup.transform.position.y);
            found.hoverLeave();
            Assert.False(popup.isActive());
            child<MeshAnimatorObject>("evidence0").hoverEnter();
            Assert.Equal("Not found yet", popup.title);
        }

        [Fact]
        public void allEvidenceFoundPlaysWork2AndAnEqualBestCountKeepsTheAchievementFlag()
        {
            // The stored best count of 6 equals the new count, since all six are found, and the
            // achievement flag stored as true must stay true.
            TestGame.start(profile("\"map_EVIDENCE_COUNT\": 6, \"achiev_recieved\": true, \"Anna_EVIDENCE_FOUND_0\": true, \"Anna_EVIDENCE_FOUND_1\": true, " +
                "\"Anna_EVIDENCE_FOUND_2\": true, \"Anna_EVIDENCE_FOUND_3\": true, \"Anna_EVIDENCE_FOUND_4\": true, \"Anna_EVIDENCE_FOUND_5\": true"));
            TestGame.action("GOTO_EVIDENCE");

            Assert.Equal("work2", child<MeshAnimatorObject>("ColbIcon").getSequence().String);
            Assert.True(GameServices.Profiles.getBool("achiev_recieved", false));
        }

        [Fact]
        public void aFoundCriminalTagIsMarkedNewOnce()
        {
            // Tag 1 is found and already shown, and tag 2 is found but not yet shown. So only tag
            // 2 should carry the NewMark, and the counter reads 2 of 4.
            TestGame.start(profile("\"Anna_CRIMINAL_TAG_FOUND_1\": true, \"Anna_CRIMINAL_TAG_SHOWN_1\": true, \"Anna_CRIMINAL_TAG_FOUND_2\": true"));
            TestGame.action("GOTO_CRIMINAL_TAGS");

            Assert.IsType<CriminalTagsWindow>(TestGame.top<CriminalTagsWindow>());
            Assert.Equal("criminaltaglocked", child<MeshAnimatorObject>("criminalTag0").getMesh().String);
            Assert.Equal("criminaltag1", child<MeshAnimatorObject>("criminalTag1").getMesh().String);
            Assert.False(child<MeshAnimatorObject>("criminalTag1").getChildByName<MeshAnimatorObject>("NewMark").isActive());
            Assert.True(child<MeshAnimatorObject>("criminalTag2").getChildByName<MeshAnimatorObject>("NewMark").isActive());
            Assert.Equal("2/4", child<TextObjectTMP>("criminalTagsCounterText").getText());

            // Leaving and reopening the window checks that opening it once records tag 2 as shown,
            // which clears its mark.
            TestGame.click("BackButton");
            TestGame.action("GOTO_CRIMINAL_TAGS");
            Assert.False(child<MeshAnimatorObject>("criminalTag2").getChildByName<MeshAnimatorObject>("NewMark").isActive());
        }
    }
}
