/*
 * Holds the game's fixed names as Str values, each created once in a static readonly field when
 * the class is first used. Callers share these fields instead of building the same Str from text
 * again. Several groups mirror other settings: the unit and vehicle names match the run-speed keys
 * read by TabSettings, and the animal names come with a family of variants.
 */
using ni.utils.str;

namespace rescueteam
{
    /// <summary>
    /// Names the game uses for features, roles, difficulty modes, variables and blackboard keys.
    /// </summary>
    public static class RescueTeamStrings
    {
        /// <summary>
        /// Each field holds exactly the text after its "str_" prefix.
        /// </summary>
        public static readonly Str str_gooddogWorkerBaseFeature = Str.create("gooddogWorkerBaseFeature");
        public static readonly Str str_boosterUpgradeProduction = Str.create("boosterUpgradeProduction");
        public static readonly Str str_rescuebase = Str.create("rescuebase");
        public static readonly Str str_building = Str.create("building");
        public static readonly Str str_arrivedActorsCount = Str.create("arrivedActorsCount");
        public static readonly Str str_lastShopPoints = Str.create("lastShopPoints");
        /// <summary>
        /// newbie matches the prefix of TabSettings' newbieBonusTime key.
        /// </summary>
        public static readonly Str str_newbie = Str.create("newbie");
        public static readonly Str str_expert = Str.create("expert");
        public static readonly Str str_relax = Str.create("relax");
        /// <summary>
        /// people through gooddog name the same kinds that TabSettings reads run speeds for, one
        /// key each.
        /// </summary>
        public static readonly Str str_people = Str.create("people");
        public static readonly Str str_agent = Str.create("agent");
        public static readonly Str str_fireman = Str.create("fireman");
        public static readonly Str str_medic = Str.create("medic");
        public static readonly Str str_policeman = Str.create("policeman");
        public static readonly Str str_gooddog = Str.create("gooddog");
        /// <summary>
        /// boat through train are the same seven vehicles that RescueTeamLevel keeps job and run
        /// coefficients for; there the crane is named "crane", not "cranemachine".
        /// </summary>
        public static readonly Str str_boat = Str.create("boat");
        public static readonly Str str_helicopter = Str.create("helicopter");
        public static readonly Str str_bulldozer = Str.create("bulldozer");
        public static readonly Str str_cranemachine = Str.create("cranemachine");
        public static readonly Str str_liftcabine = Str.create("liftcabine");
        public static readonly Str str_plane = Str.create("plane");
        public static readonly Str str_train = Str.create("train");
        /// <summary>
        /// The dog names that follow use the same seven suffixes as the cat names, in the same
        /// order; the exact casing of the text, such as "Curecold", is kept as written.
        /// </summary>
        public static readonly Str str_dog = Str.create("dog");
        public static readonly Str str_dogForCure = Str.create("dogForCure");
        public static readonly Str str_dogForCureTea = Str.create("dogForCureTea");
        public static readonly Str str_dogForCurecold = Str.create("dogForCurecold");
        public static readonly Str str_dogfirstaidkit = Str.create("dogfirstaidkit");
        public static readonly Str str_dogForBoat = Str.create("dogForBoat");
        public static readonly Str str_dogForLiftBase = Str.create("dogForLiftBase");
        public static readonly Str str_dogForBulldozer = Str.create("dogForBulldozer");
        public static readonly Str str_dogForHelicopter1 = Str.create("dogForHelicopter1");
        public static readonly Str str_dogSavedByHelicopter = Str.create("dogSavedByHelicopter");
        public static readonly Str str_dogForGooddog = Str.create("dogForGooddog");
        /// <summary>
        /// These cat names repeat the dog suffixes one for one, so a change to one list usually
        /// needs the matching change in the other.
        /// </summary>
        public static readonly Str str_cat = Str.create("cat");
        public static readonly Str str_catForCure = Str.create("catForCure");
        public static readonly Str str_catForCureTea = Str.create("catForCureTea");
        public static readonly Str str_catForCurecold = Str.create("catForCurecold");
        public static readonly Str str_catfirstaidkit = Str.create("catfirstaidkit");
        public static readonly Str str_catForBoat = Str.create("catForBoat");
        public static readonly Str str_catForLiftBase = Str.create("catForLiftBase");
        public static readonly Str str_catForBulldozer = Str.create("catForBulldozer");
        public static readonly Str str_catForHelicopter1 = Str.create("catForHelicopter1");
        public static readonly Str str_catSavedByHelicopter = Str.create("catSavedByHelicopter");
        public static readonly Str str_catForGooddog = Str.create("catForGooddog");
        /// <summary>
        /// Together with dog and cat, these three animals have their own run-speed keys in
        /// TabSettings.
        /// </summary>
        public static readonly Str str_kangaroo = Str.create("kangaroo");
        public static readonly Str str_panda = Str.create("panda");
        public static readonly Str str_bear = Str.create("bear");
    }
}
