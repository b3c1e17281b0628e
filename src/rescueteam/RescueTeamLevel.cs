/*
 * Defines the game's level, which holds static per-vehicle speed coefficients and, each time it
 * starts listening for tasks, copies pause-window events into the gameplay pause. One listener
 * lives in a static field shared by every level instance. Starting a new level first drops the
 * previous listener. Destroying a level removes the listener only if it is still the one that
 * level registered.
 */
using ni.events;
using ni.game.based;
using ni.game.logic;
using ni.ui;

namespace rescueteam
{
    /// <summary>
    /// The game's level: vehicle speed coefficients, and the listener that mirrors the pause
    /// window's state into the gameplay pause while the level runs.
    /// </summary>
    public class RescueTeamLevel : EELevelObject
    {
        public static UIWindowBase myLevelStartWindow;

        /// <summary>
        /// Each vehicle has a job and a run coefficient, all starting at 1f; being static, a value
        /// set once holds across levels until it is changed.
        /// </summary>
        public static float myBoatJobSpeedCoeff = 1f;
        public static float myBoatRunSpeedCoeff = 1f;
        public static float myHelicopterJobSpeedCoeff = 1f;
        public static float myHelicopterRunSpeedCoeff = 1f;
        public static float myBulldozerJobSpeedCoeff = 1f;
        public static float myBulldozerRunSpeedCoeff = 1f;
        public static float myCraneJobSpeedCoeff = 1f;
        public static float myCraneRunSpeedCoeff = 1f;
        public static float myLiftCabineJobSpeedCoeff = 1f;
        public static float myLiftCabineRunSpeedCoeff = 1f;
        public static float myPlaneJobSpeedCoeff = 1f;
        public static float myPlaneRunSpeedCoeff = 1f;
        public static float myTrainJobSpeedCoeff = 1f;
        public static float myTrainRunSpeedCoeff = 1f;

        /// <summary>
        /// Null whenever no level is listening, which is what
        /// isGameplayPauseEventListenerInitialized reports.
        /// </summary>
        static IListenerHolder myGameplayPauseListener;

        public static bool isGameplayPauseEventListenerInitialized()
        {
            return myGameplayPauseListener != null;
        }

        public override void startTasksListening()
        {
            base.startTasksListening();
            if (myGameplayPauseListener != null)
            {
                myGameplayPauseListener.unlisten();
            }
            // The local copy lets the destroy handler below compare against the exact listener
            // this call registered.
            IListenerHolder listener = GameServices.Events.registerListener<PauseWindowEvent>(new EventCallback<PauseWindowEvent>(delegate (PauseWindowEvent evt)
            {
                a.GamePauseState.setPaused(evt.isPaused);
            }));
            myGameplayPauseListener = listener;
            addDestroyHandler(new HookHandler(() =>
            {
                // A newer level's listener is left alone.
                if (myGameplayPauseListener == listener)
                {
                    listener.unlisten();
                    myGameplayPauseListener = null;
                }
            }));
        }
    }
}
