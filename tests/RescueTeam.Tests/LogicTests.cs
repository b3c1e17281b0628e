/*
 * Starts level 1 before every test and checks how entities behave in it: speed providers, click
 * scripts, part changes, circle effects, blocked clicks, engine hooks and the logic helpers.
 * Entities are either found by name or built from JSON and appended to the level. Clicks go to an
 * entity's mesh collider and are followed by 20 ms of game time. Static speed settings changed by
 * a test are reset in Dispose.
 */
using System.Linq;
using ni.animation.mesh;
using ni.game.based;
using ni.game.based.text;
using ni.game.logic;
using ni.game.logic.features;
using ni.game.logic.workqueue;
using ni.serialization;
using ni.utils.str;
using rescueteam;
using rescueteam.logic;
using rescueteam.ui;
using Xunit;

namespace RescueTeam.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so every test gets a fresh game from the
    /// constructor and a reset from Dispose.
    /// </summary>
    public class LogicTests : System.IDisposable
    {
        /// <summary>
        /// Counts the CantDoActionsEvent events fired since this instance's game started.
        /// </summary>
        int myCantDoCount;
        RescueTeamBootManager myGame;

        public LogicTests()
        {
            myGame = TestGame.start();
            TestGame.action("PLAY_LEVEL_1");
            GameServices.Events.registerListener<CantDoActionsEvent>(evt => myCantDoCount++);
        }

        public void Dispose()
        {
            // These coefficients are static, so without this reset a value set in one test would
            // change speeds in every test that runs after it.
            EELevelObject.myCharacterRunSpeedCoeff = EELevelObject.myCharacterJobSpeedCoeff = RescueTeamLevel.myBoatRunSpeedCoeff = 1;
            GameplayCoefficientsManager.characterSpeed.Clear();
            GameplayCoefficientsManager.targetWorkTime.Clear();
        }

        /// <summary>
        /// Returns the first entity with that name, or null when none matches.
        /// </summary>
        static D.Entity get(string name) { return LevelObject.getLevelObject().entities.Find(entity => entity.name == name); }

        static D.Entity add(string json)
        {
            // Single quotes become double quotes so JSON can be written inside C# strings without
            // escaping; this converts every single quote, including any inside a value. Appending
            // the new entity to the level's list lets get find it by name.
            D.Entity entity = GameServices.Logic.createEntity(LevelObject.getLevelObject(), JsonSerializer.parse(json.Replace('\'', '"')));
            LevelObject.getLevelObject().entities.Add(entity);
            return entity;
        }

        static void click(D.Entity entity)
        {
            GameServices.Windows.click(entity.mesh, entity.mesh.collider);
            GameServices.advance(20);
        }

        /// <summary>
        /// The order matches the expected speeds in the first test.
        /// </summary>
        static readonly string[] units = { "worker1", "dog1", "boat1", "man1", "puppy", "other" };
        static float speed(string name) { return get(name).getComponent<SpeedComponent>(SpeedComponent.KEY).speedProvider(); }
        /// <summary>
        /// Counts the circle effects under the entity's mesh, whose names start with "circle_".
        /// </summary>
        static int circles(D.Entity entity) { return entity.mesh.getChildren().Count(child => child.name.StartsWith("circle_")); }
        static int variable(string name) { return GameServices.Variables.getVariableValueAsInt(Str.create(name)); }

        [Fact]
        public void animalMeshSpeedIsFixedWhileRolesReadCoefficientsLive()
        {
            add("{'name':'puppy','role':'dog','roleType':'character'}");
            add("{'name':'other','role':'x','roleType':'character'}");
            // The coefficients change after every entity exists, so the expected values only hold
            // if providers read them when called. dog1 and the puppy keep speed 3 whatever the
            // coefficients are.
            EELevelObject.myCharacterRunSpeedCoeff = RescueTeamLevel.myBoatRunSpeedCoeff = 2;
            GameplayCoefficientsManager.characterSpeed[Str.create("worker")] = 3;
            EELevelObject.myCharacterJobSpeedCoeff = 2;

            Assert.Equal(new[] { 6f, 3f, 10f, 3f, 3f, 3f }, units.Select(speed));
            Assert.Equal(new[] { 1f, 2f }, new[] { "dog1", "boat1" }.Select(name => get(name).getComponent<UnitWorkComponent>(UnitWorkComponent.KEY).jobSpeedProvider()));
        }

        [Fact]
        public void clickingAnEntityRunsItsScriptActions()
        {
            D.Entity house = get("house1");

            // Clicking house1 leaves only its third part active and adds a red circle using mesh
            // highlight2. 5000 ms later no circle remains.
            click(house);

            Assert.Equal(new[] { false, false, true }, house.mesh.getParts().Select(part => part.mySequencePart.isActive()));
            Assert.Equal("highlight2", ((MeshAnimator)house.mesh.getChildren().Single(child => child.name == "circle_red")).getMeshName().String);
            GameServices.advance(5000);
            Assert.Equal(0, circles(house));
        }

        [Fact]
        public void changePartByFullNameSetsTheSequenceAndAlwaysCompletes()
        {
            D.Entity entity = add("{'parts':['smoke','smoke_big'],'features':[{'name':'f','actions':["
                + "{'type':'changePart','partName':'smoke','sequence':'burn','randomFPS':true,'show':false},"
                + "{'type':'changePart','partName':'big','searchFoolName':false,'show':false,'conditions':{'wood':99}},"
                + "{'type':'changeVariables','variables':{'wood':1}}]}]}");

            // Wood starts at 5 in this level, so 6 shows the third action still ran after the
            // second one's wood 99 condition failed. The second action, with searchFoolName false,
            // left smoke_big shown. The first action hid smoke and gave it the burn sequence at an
            // FPS between 10 and 20.
            click(entity);

            MeshAnimator smoke = (MeshAnimator)entity.mesh.getParts()[0].mySequencePart;
            Assert.Equal(new[] { false, true }, entity.mesh.getParts().Select(part => part.mySequencePart.isActive()));
            Assert.Equal("burn", smoke.getSequence().String);
            Assert.InRange(smoke.getSequenceFPS(Str.create("burn")), 10, 20);
            Assert.Equal(6, variable("wood"));
        }

        [Fact]
        public void greenCirclesStopOnAClick()
        {
            D.Entity entity = add("{'features':[{'name':'f','actions':[{'type':'circlesEffect','stopOnClick':true}]}]}");

            click(entity);
            // The click on the level background comes 1100 ms after the effect started, and 4000
            // ms later no circle is left.
            GameServices.advance(1100);
            TestGame.click("level");
            GameServices.advance(4000);

            Assert.Equal(0, circles(entity));
        }

        [Fact]
        public void clickHookShowsTheBlockedPathAndExemptsTheBooster()
        {
            // lastShownPath is static, so it is cleared first to make the NotNull check depend on
            // this click only.
            WorkerBaseFeature.lastShownPath = null;
            // The cut feature needs 10 wood and the level has 5. The click raises one
            // CantDoActionsEvent, leaves wood at 5 and sets the shown path.
            click(add("{'features':[{'name':'cut','conditions':{'wood':10},'actions':[{'type':'changeVariables','variables':{'wood':1}}]}]}"));
            Assert.Equal(new[] { 1, 5 }, new[] { myCantDoCount, variable("wood") });
            Assert.NotNull(WorkerBaseFeature.lastShownPath);

            // With clicksDisabled, cut does not run and no new can't-do event fires, yet the
            // unconditioned boosterUpgradeProduction feature still adds food. The second booster,
            // guarded by wood 99, is expected not to add its 9.
            click(add("{'clicksDisabled':true,'features':[{'name':'cut','actions':[{'type':'changeVariables','variables':{'wood':1}}]},"
                + "{'name':'boosterUpgradeProduction','actions':[{'type':'changeVariables','variables':{'food':1}}]},"
                + "{'name':'boosterUpgradeProduction','conditions':{'wood':99},'actions':[{'type':'changeVariables','variables':{'food':9}}]}]}"));
            Assert.Equal(new[] { 5, 4, 1 }, new[] { variable("wood"), variable("food"), myCantDoCount });
        }

        [Fact]
        public void engineHooksAnswerFromTheGame()
        {
            // targetWorkTime is keyed by the entity's targetRole, so the entity with role house_1
            // gets 0.5, and worker1 gets 1.
            GameplayCoefficientsManager.targetWorkTime[Str.create("house_1")] = 0.5f;

            Assert.Equal(6, myGame.getIntSourceConstant("evidenceCount"));
            Assert.Equal(new[] { 0.5f, 1f }, new[] { myGame.getWorkTimeCoeff(add("{'targetRole':'house_1'}")), myGame.getWorkTimeCoeff(get("worker1")) });
            Assert.Equal(typeof(RescueTeamTutorialWindow), myGame.getTutorialWindowClass());
            Assert.IsType<RescueTeamLevel>(LevelObject.getLevelObject());
            Assert.Same(myGame.createDialogWindow(), TestGame.top<RescueTeamDialogWindow>());
        }

        [Fact]
        public void logicHelpersReadTheLevelEntities()
        {
            // Shop points are stored under the current player's name prefix, and setTotalCoinsText
            // shows that value, 12.
            GameServices.Profiles.setValue(GameServices.getPlayerName() + "_SHOP_POINTS", 12);
            GameObjectDescriptor shop = add("{'features':[{'name':'buy','actions':[{'type':'changeVariables','variables':{'wood':2,'food':3}}]},"
                + "{'name':'actorWork','returnedToBase':{'name':'back','actions':[{'type':'changeVariables','variables':{'food':4}}]}}]}").descriptor;
            TextObjectTMP coins = BaseObject.createObject<TextObjectTMP>();
            RescueTeamLogicHelper.setTotalCoinsText(coins);

            // Without a variable name, the first changed variable of buy is wood; asking for food
            // returns its change of 3. getPurchasedGoodsQuantity reads the food 4 from the
            // returnedToBase action of actorWork.
            Assert.Equal("wood", RescueTeamLogicHelper.getFirstChangedVariable(shop, Str.create("buy")).getName().String);
            Assert.Equal(3f, RescueTeamLogicHelper.getFirstChangedVariable(shop, Str.create("buy"), Str.create("food")).getValue());
            Assert.Equal(4, RescueTeamLogicHelper.getPurchasedGoodsQuantity((ActorWorkFeature)shop.getFeature(Str.create("actorWork"))));
            Assert.Equal(2, RescueTeamLogicHelper.getWorkersAmountInBuilding(get("base1")));
            Assert.Equal(new[] { 1, 0 }, new[] { RescueTeamLogicHelper.getUpgradeLevel(get("house1")), RescueTeamLogicHelper.getUpgradeLevel(get("worker1")) });
            // The level is read from the role name: a_2 gives 2, a_3_b gives 3, a_1_2 gives 1 and
            // a_10 gives 0.
            Assert.Equal(new[] { 2, 3, 1, 0 }, new[] { "a_2", "a_3_b", "a_1_2", "a_10" }.Select(role => RescueTeamLogicHelper.getUpgradeLevel(Str.create(role))));
            // worker1 gets one of idle0, idle1 or work5, while dog1 gets null.
            Assert.Contains(RescueTeamLogicHelper.getRandomIdleSequence(get("worker1")).String, new[] { "idle0", "idle1", "work5" });
            Assert.Null(RescueTeamLogicHelper.getRandomIdleSequence(get("dog1")));
            Assert.Equal("12", coins.getText());
        }
    }
}
