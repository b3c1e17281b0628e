/*
 * Boots the game for tests the same way each time. Each start clears the static services and the
 * GameContext values, sets the given settings, and points the profile at a new temp file. action
 * and click then fire an event or a click and advance 20 steps, so the results are settled before
 * assertions run.
 */
using System.IO;
using ni.events;
using ni.game.based;
using ni.ui;
using rescueteam;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RescueTeam.Tests
{
    /// <summary>Starts the game as the example host does, with its own profile file.</summary>
    public static class TestGame
    {
        /// <summary>settings: GameContext keys and values, in pairs.</summary>
        public static RescueTeamBootManager start(string profileJson = null, params object[] settings)
        {
            // GameServices and GameContext are static, which is why test parallelization is turned
            // off for the assembly.
            GameServices.reset();
            GameContext.clearValues();
            // Settings are read as key/value pairs. An odd count throws at settings[i + 1], and a
            // key that is not a string fails the cast.
            for (int i = 0; i < settings.Length; i += 2)
            {
                GameContext.setValue((string)settings[i], settings[i + 1]);
            }
            // A new GUID per start keeps any two tests from sharing or reading each other's saved
            // profile.
            string profiles = Path.Combine(Path.GetTempPath(), "rescueteam-test-" + System.Guid.NewGuid() + ".json");
            GameContext.setValue("profilesFile", profiles);
            // With no JSON, no file is written, and the game starts without a profile file.
            if (profileJson != null)
            {
                File.WriteAllText(profiles, profileJson);
            }
            RescueTeamBootManager game = new RescueTeamBootManager();
            game.Start();
            GameServices.advance(20);
            return game;
        }

        public static void action(string name)
        {
            GameServices.Events.fireEvent(new ActionEvent(name, null));
            GameServices.advance(20);
        }

        public static void click(string name)
        {
            GameServices.Windows.click(GameServices.Windows.findObject<BaseObject>(name), null);
            GameServices.advance(20);
        }

        public static T top<T>() where T : UIWindowBaseObject
        {
            // Index 0 of the open-window list is treated as the top window. The as cast gives null
            // when its type is not T.
            return GameServices.Windows.getOpenWindows()[0] as T;
        }
    }
}
