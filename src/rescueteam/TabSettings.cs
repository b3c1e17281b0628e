/*
 * Reads game constants from a single settings resource that is loaded on first use and cached for
 * the program's lifetime. Four typed readers pass a key to the cached serializer and supply the
 * int, float or bool default. Every named getter below wraps exactly one key through one of those
 * readers, so adding a setting means adding a key to the resource and a one-line getter here.
 */
using ni.serialization;
using ni.utils.str;

namespace rescueteam
{
    /// <summary>
    /// The game's settings, read once from Data/Settings/TabSettings (a flat key -> value object).
    /// A missing key reads as 0, false or null.
    /// </summary>
    public static class TabSettings
    {
        /// <summary>
        /// Shared by every reader; it stays null until the first getter runs.
        /// </summary>
        static JsonSerializer mySettings;

        /// <summary>
        /// Loads on the first call and returns the same serializer afterwards; if the load yields
        /// null, the check lets the next call try again.
        /// </summary>
        static JsonSerializer getSettings()
        {
            if (mySettings == null)
            {
                mySettings = JsonSerializer.fromResource("Data/Settings/TabSettings");
            }
            return mySettings;
        }

        public static int getIntConstant(string key)
        {
            return getSettings().getInt(key, 0);
        }

        public static float getFloatConstant(string key)
        {
            return getSettings().getFloat(key, 0f);
        }

        public static bool getBoolConstant(string key)
        {
            return getSettings().getBool(key, false);
        }

        /// <summary>
        /// No default is passed here, so what a missing key returns depends on getStr alone.
        /// </summary>
        public static Str getStrConstant(string key)
        {
            return getSettings().getStr(key);
        }

        public static int getEvidenceCount()
        {
            return getIntConstant("evidenceCount");
        }

        public static int getCriminalTagsCount()
        {
            return getIntConstant("criminalTagsCount");
        }

        public static int getTabCount()
        {
            return getIntConstant("tabCount");
        }

        /// <summary>
        /// The first and last FBI file indexes are read as separate keys; nothing here checks that
        /// first is not greater than last.
        /// </summary>
        public static int getFirstFbiFileIndex()
        {
            return getIntConstant("firstFbiFileIndex");
        }

        public static int getLastFbiFileIndex()
        {
            return getIntConstant("lastFbiFileIndex");
        }

        /// <summary>
        /// The biography index bounds are likewise read independently of each other.
        /// </summary>
        public static int getFirstBiographyIndex()
        {
            return getIntConstant("firstBiographyIndex");
        }

        public static int getLastBiographyIndex()
        {
            return getIntConstant("lastBiographyIndex");
        }

        /// <summary>
        /// Read as a whole number; the unit is whatever the settings file uses.
        /// </summary>
        public static int getNewbieBonusTime()
        {
            return getIntConstant("newbieBonusTime");
        }

        public static int getLevelCompletedDelay()
        {
            return getIntConstant("levelCompletedDelay");
        }

        /// <summary>
        /// Extra content stays off unless the key is present and true.
        /// </summary>
        public static bool isExtraContentEnabled()
        {
            return getBoolConstant("extraContentEnabled");
        }

        public static float getPopupInfoWidth()
        {
            return getFloatConstant("popupInfoWidth");
        }

        public static float getPopupInfoHeight()
        {
            return getFloatConstant("popupInfoHeight");
        }

        public static float getAchieveTooltipOffsetY()
        {
            return getFloatConstant("achieveTooltipOffsetY");
        }

        /// <summary>
        /// Every run speed reads 0f when its key is missing.
        /// </summary>
        public static float getWorkerRunSpeed()
        {
            return getFloatConstant("workerRunSpeed");
        }

        public static float getPeopleRunSpeed()
        {
            return getFloatConstant("peopleRunSpeed");
        }

        public static float getAgentRunSpeed()
        {
            return getFloatConstant("agentRunSpeed");
        }

        public static float getFiremanRunSpeed()
        {
            return getFloatConstant("firemanRunSpeed");
        }

        public static float getMedicRunSpeed()
        {
            return getFloatConstant("medicRunSpeed");
        }

        public static float getPolicemanRunSpeed()
        {
            return getFloatConstant("policemanRunSpeed");
        }

        public static float getGooddogRunSpeed()
        {
            return getFloatConstant("gooddogRunSpeed");
        }

        public static float getBoatRunSpeed()
        {
            return getFloatConstant("boatRunSpeed");
        }

        public static float getHelicopterRunSpeed()
        {
            return getFloatConstant("helicopterRunSpeed");
        }

        public static float getBulldozerRunSpeed()
        {
            return getFloatConstant("bulldozerRunSpeed");
        }

        public static float getCraneRunSpeed()
        {
            return getFloatConstant("craneRunSpeed");
        }

        public static float getLiftCabineRunSpeed()
        {
            return getFloatConstant("liftCabineRunSpeed");
        }

        public static float getPlaneRunSpeed()
        {
            return getFloatConstant("planeRunSpeed");
        }

        public static float getTrainRunSpeed()
        {
            return getFloatConstant("trainRunSpeed");
        }

        public static float getDogRunSpeed()
        {
            return getFloatConstant("dogRunSpeed");
        }

        public static float getCatRunSpeed()
        {
            return getFloatConstant("catRunSpeed");
        }

        public static float getKangarooRunSpeed()
        {
            return getFloatConstant("kangarooRunSpeed");
        }

        public static float getPandaRunSpeed()
        {
            return getFloatConstant("pandaRunSpeed");
        }

        public static float getBearRunSpeed()
        {
            return getFloatConstant("bearRunSpeed");
        }

        /// <summary>
        /// A missing coefficient reads as 0f, not the neutral 1f that RescueTeamLevel's own
        /// coefficients start at.
        /// </summary>
        public static float getWorkerBuildTimeCoeff()
        {
            return getFloatConstant("workerBuildTimeCoeff");
        }

        public static float getWorkerWorkTimeCoeff()
        {
            return getFloatConstant("workerWorkTimeCoeff");
        }

        public static float getThermometerLvl29Coeff()
        {
            return getFloatConstant("thermometerLvl29Coeff");
        }

        public static float getThermometerLvl31Coeff()
        {
            return getFloatConstant("thermometerLvl31Coeff");
        }

        public static float getCaveWorkTimeCoeff()
        {
            return getFloatConstant("caveWorkTimeCoeff");
        }

        public static float getFireTimeCoeff()
        {
            return getFloatConstant("fireTimeCoeff");
        }
    }
}
