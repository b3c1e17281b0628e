/*
 * Drives the science shop through the shared TestGame harness and checks what it shows on screen
 * and what it saves. Each test starts a fresh game, sends the GOTO_SCIENCE action to open the
 * shop, and then reads widgets from the top window by name. One test covers a purchase, one covers
 * a button that is off because points are short, and one covers paging and tabs.
 */
using System.IO;
using ni.game.based;
using ni.game.based.text;
using ni.game.achievements;
using ni.game.based.ui;
using ni.utils.str;
using rescueteam.logic;
using rescueteam.ui;
using Xunit;

namespace RescueTeam.Tests
{
    public class ShopTests
    {
        /// <summary>
        /// Looks the child up in whatever window is first in the open-window list. If that window
        /// is not a ShopWindow, top returns null and this call throws.
        /// </summary>
        static T child<T>(string name) where T : BaseObject
        {
            return TestGame.top<ShopWindow>().getChildByName<T>(name);
        }

        /// <summary>
        /// The points are stored under the key formed from the current player's name plus
        /// _SHOP_POINTS, so the name here must match currentPlayer.
        /// </summary>
        static string profile(int points)
        {
            return "{\"currentPlayer\": \"Anna\", \"players\": [\"Anna\"], \"values\": {\"Anna_SHOP_POINTS\": " + points + "}}";
        }

        [Fact]
        public void purchaseSpendsThePointsAndMarksTheItem()
        {
            // The profile holds 0 points. In debug mode the cheat key raises the balance, and the
            // next assertions expect 500.
            TestGame.start(profile(0), "debug", true).keyPressed("cheat");
            TestGame.action("GOTO_SCIENCE");
            Assert.True(AchieveManager.listening);
            Assert.Equal("500", child<TextObjectTMP>("ShopPointsText").getText());
            // An item that has not been bought is drawn faded at alpha 0.3 and becomes fully
            // opaque (1) once bought.
            Assert.Equal(0.3f, child<MeshAnimatorObject>("item_image0").myMeshAnimator.rendererHolder.getAlpha());

            TestGame.click("purchase_button0");
            // This waits longer than the usual 20-step advance, and the results below are only
            // checked after it.
            GameServices.advance(1000);

            Assert.Equal("498", child<TextObjectTMP>("ShopPointsText").getText());
            Assert.True(RescueTeamLogicHelper.isShopItemPurchased(0));
            Assert.True(child<TextObjectTMP>("purchased_text0").isActive());
            Assert.False(child<NIButtonMesh>("purchase_button0").isActive());
            Assert.Equal(1f, child<MeshAnimatorObject>("item_image0").myMeshAnimator.rendererHolder.getAlpha());
            Assert.Equal(1, GameServices.Variables.getVariableValueAsInt(Str.create("global.shop0.purchase.counter")));
            // The purchase must be written to the profile file on disk, not only kept in memory.
            // 500 minus the item's cost of 2 gives the 498 saved here.
            string saved = File.ReadAllText(GameServices.Profiles.getFilePath());
            Assert.Contains("\"Anna_SHOP_POINTS\": 498", saved);
            Assert.Contains("\"Anna_SHOP_ITEM_PURCHASED_0\": true", saved);

            TestGame.click("BackButton");
            // The achievement listener is on while the shop is open and off again after Back.
            Assert.False(AchieveManager.listening);
        }

        [Fact]
        public void anItemCostingMoreThanThePointsHasItsButtonDisabled()
        {
            // With 1 point, item 0, which costs 2 in the first test, can't be afforded. Item 1
            // must cost no more than 1.
            TestGame.start(profile(1));
            TestGame.action("GOTO_SCIENCE");

            NIButtonMesh dear = child<NIButtonMesh>("purchase_button0");
            NIButtonMesh even = child<NIButtonMesh>("purchase_button1");
            Assert.False(dear.isEnabled());
            // A disabled button's label is drawn at alpha 0.6, and an enabled one at 1.
            Assert.Equal(0.6f, dear.getChildByName<TextObjectTMP>("Text").getAlpha());
            Assert.True(even.isEnabled());
            Assert.Equal(1f, even.getChildByName<TextObjectTMP>("Text").getAlpha());
        }

        [Fact]
        public void pagingStopsAtTheCategoryEndsAndATabStartsAtItsFirstItem()
        {
            TestGame.start();
            TestGame.action("GOTO_SCIENCE");
            Assert.False(child<NIButtonMesh>("buttonLeft").isEnabled());

            // The first category spans two pages. After one step right, the right button is off
            // and only the left one is on.
            TestGame.click("buttonRight");
            Assert.Equal("Upgrade 1", child<TextObjectTMP>("item_name0").getText());
            Assert.Equal("Upgrade 12", child<TextObjectTMP>("item_name2").getText());
            Assert.Equal("scienceico13", child<MeshAnimatorObject>("item_image2").getMesh().String);
            Assert.False(child<NIButtonMesh>("buttonRight").isEnabled());
            Assert.True(child<NIButtonMesh>("buttonLeft").isEnabled());

            TestGame.click("buttonLeft");
            Assert.Equal("Upgrade 0", child<TextObjectTMP>("item_name0").getText());
            Assert.False(child<NIButtonMesh>("buttonLeft").isEnabled());
            Assert.True(child<NIButtonMesh>("buttonRight").isEnabled());

            TestGame.click("buttonRight");
            // Switching to tab 1 from its second page resets paging, so the new tab opens on its
            // first item with left disabled. The active tab hides its button and shows its
            // back_tab image.
            TestGame.click("tab_button1");
            Assert.Equal("Upgrade 3", child<TextObjectTMP>("item_name0").getText());
            Assert.False(child<NIButtonMesh>("buttonLeft").isEnabled());
            Assert.False(child<NIButtonMesh>("tab_button1").isActive());
            Assert.True(child<MeshAnimatorObject>("back_tab1").isActive());
            Assert.True(child<NIButtonMesh>("tab_button0").isActive());
            Assert.False(child<MeshAnimatorObject>("back_tab0").isActive());
        }
    }
}
