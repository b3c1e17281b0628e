/*
 * Static helpers shared by game logic and UI. They read the first variable changed by a feature's
 * change-variables actions, turn a level time into a star count and derive an upgrade level from a
 * role name. They also read and write per-player profile flags for shop items, evidence and
 * criminal tags. Each profile key starts with the current player name, so every read and write
 * applies only to that player. The descriptor overload of getFirstChangedVariable looks up a
 * feature and passes its change-variables actions to the list overload, which
 * getPurchasedGoodsQuantity also calls.
 */
using ni.core;
using ni.utils;

using ni.game.logic;
using ni.game.logic.features;
using ni.game.logic.actions;

using ni.utils.calc;

using ni.utils.str;

using System;

using ni.utils.math;

using System.Collections.Generic;

using UnityEngine;

using ni.game.based;
using ni.game.based.text;

using FontStyles;
using D;
namespace rescueteam.logic
{
    public static class RescueTeamLogicHelper
    {
        /// <summary>
        /// Returns null when the descriptor has no feature under that name. Otherwise it returns
        /// whatever the list overload finds. A null varName accepts a variable of any name.
        /// </summary>
        public static CalcVarBase getFirstChangedVariable(GameObjectDescriptor gameObjectDescriptor, Str feature, Str varName = null)
        {
            FeatureBase feat = (FeatureBase)gameObjectDescriptor.getFeature(feature);
            if (feat != null)
            {
                return getFirstChangedVariable(feat.getActionsByType(SystemStrings.str_changeVariables), varName);
            }
            return null;
        }

        // Определить кол-во "звезд" за уровень
        public static int getLevelStarsAmount(int levelTime, LevelObject levelObject)
        {
            int starsAmount = 0;

            // Thresholds are tested from the 3-star time down, each with a strict less-than. For
            // example, with limits 60, 90 and 120, a time of 75 fails the first test and passes
            // the second, giving 2. A time of exactly 120 passes none and gives 0.
            if (levelTime < levelObject.getLevel3StarsTime())
            {
                starsAmount = 3;
            }
            else if (levelTime < levelObject.getLevel2StarsTime())
            {
                starsAmount = 2;
            }
            else if (levelTime < levelObject.getLevel1StarsTime())
            {
                starsAmount = 1;
            }

            return starsAmount;
        }

        /// <summary>
		/// Получить первую изменяемую переменную по имени
		/// </summary>
		/// <param name="actions"> Список действий, в которых изменяются переменные </param>
		/// <param name="varName"> Имя переменной для поиска </param>
		/// <returns> Первая изменяемая переменная, имя которой соответсвует параметру varName </returns>
		public static CalcVarBase getFirstChangedVariable(List<ActionBase> actions, Str varName = null)
        {
            // Actions are scanned in list order. The result is the first variable, in the first
            // change-variables action, whose name matches. A null list or no match returns null.
            if (actions != null)
            {
                for (int i = 0; i < actions.Count; i++)
                {
                    // The type check must come before the cast on the next line, because other
                    // action types would fail that cast.
                    if (actions[i].getType() == SystemStrings.str_changeVariables)
                    {
                        List<CalcVarBase> vars = ((ChangeVariablesAction)actions[i]).getVariables();
                        for (int j = 0; j < vars.Count; j++)
                        {
                            CalcVarBase variable = vars[j];
                            if (varName == null || variable.getName() == varName)
                            {
                                return variable;
                            }
                        }
                    }
                }
            }
            return null;
        }

        public static int getPurchasedGoodsQuantity(ActorWorkFeature actorWorkFeature)
        {
            if (actorWorkFeature != null)
            {
                FeatureBase featureBase = actorWorkFeature.getReturnedToBaseFeature();
                if (featureBase != null)
                {
                    // Takes the first variable changed on returning to base, whatever its name,
                    // and converts its value to int. The result is 0 when the feature, the
                    // returned-to-base feature or the variable is missing.
                    CalcVarBase variable = getFirstChangedVariable(featureBase.getActionsByType(SystemStrings.str_changeVariables), null);
                    if (variable != null)
                        return TypeConvert.asInt(variable.getValue());
                }
            }

            return 0;
        }

        public static int getWorkersAmountInBuilding(Entity entity)
        {
            // The cast unboxes the blackboard object, so the value stored under the arrived-actors
            // key must be a boxed int.
            return (int)EntityUtils.getObjectFromBlackboard(entity, RescueTeamStrings.str_arrivedActorsCount);
        }


        /// <summary>
		/// Возвращает уровень прокачки объекта
		/// </summary>
		/// <returns>Уровень прокачки UpgradeLevel</returns>
		public static int getUpgradeLevel(Entity entity)
        {
            GameObjectDescriptor gameObjectDescriptor = EntityUtils.getGameObjectDescriptor(entity);
            // Only descriptors whose role type is building have an upgrade level. Any other or
            // missing descriptor gives 0.
            if (gameObjectDescriptor != null && gameObjectDescriptor.getRoleType() == RescueTeamStrings.str_building)
            {
                return getUpgradeLevel(gameObjectDescriptor.getRole());
            }
            return 0;
        }
        /// <summary>
        /// Возвращает уровень прокачки объекта
        /// </summary>
        /// <returns>Уровень прокачки UpgradeLevel</returns>
        public static int getUpgradeLevel(Str role)
        {

            // Levels are tested in the order 1, 2, 3, and the first match wins. For example,
            // "tower_1_x_3" gives 1 and "tower_3" gives 3. "tower_10" gives 0, because it neither
            // ends with "_1" nor contains "_1_".
            if (role.String.EndsWith("_1") || role.String.Contains("_1_"))
            {
                return 1;
            }
            else if (role.String.EndsWith("_2") || role.String.Contains("_2_"))
            {
                return 2;
            }
            else if (role.String.EndsWith("_3") || role.String.Contains("_3_"))
            {
                return 3;
            }
            return 0;
        }

        public static bool isShopItemPurchased(int itemNum)
        {
            // The flag is false until something writes true under the same player-scoped key.
            return GameServices.Profiles.getBool(GameServices.getPlayerName() + "_SHOP_ITEM_PURCHASED_" + itemNum, false);
        }

        /// <summary>
        /// The three idle sequences a worker picks from.
        /// </summary>
        private static Str[] myWorkerIdleSequences = new Str[] { SystemStrings.str_idle0, SystemStrings.str_idle1, Str.create("work5") };

        public static Str getRandomIdleSequence(Entity entity)
        {
            if (EntityUtils.getRole(entity) == SystemStrings.str_worker)
            {
                // The random value is used directly as an index, so it must stay within the three
                // entries of myWorkerIdleSequences.
                return myWorkerIdleSequences[NIMathUtils.randomNormal(0, 2)];
            }

            // Non-worker entities get null, so callers must handle a missing sequence.
            return null;
        }

        //Улики

        public static int getEvidenceVariableValue(int evidenceIndex)
        {
            // The variable name is built from the index, so index 3 reads the variable
            // "evidence3".
            return GameServices.Variables.getVariableValueAsInt(Str.create("evidence" + evidenceIndex));
        }

        /// <summary>
        /// Takes the index as text, so the key uses the string exactly as given.
        /// </summary>
        public static bool isEvidenceFound(string evidenceIndexString)
        {
            return GameServices.Profiles.getBool(GameServices.getPlayerName() + "_EVIDENCE_FOUND_" + evidenceIndexString, false);
        }

        // Значки разыскиваемых преступников

        public static int getCriminalTagVariableValue(int criminalTagIndex)
        {
            return GameServices.Variables.getVariableValueAsInt(Str.create("criminalTag" + criminalTagIndex));
        }

        public static bool isCriminalTagFound(int criminalTagIndex)
        {
            return GameServices.Profiles.getBool(GameServices.getPlayerName() + "_CRIMINAL_TAG_FOUND_" + criminalTagIndex, false);
        }

        public static bool isCriminalTagWasShown(int criminalTagIndex)
        {
            // The shown flag is separate from the found flag. setCriminalTagShown writes true
            // under this same key, so the two together let a tag be presented only once per
            // player.
            return GameServices.Profiles.getBool(GameServices.getPlayerName() + "_CRIMINAL_TAG_SHOWN_" + criminalTagIndex, false);
        }

        public static void setCriminalTagShown(int criminalTagIndex)
        {
            GameServices.Profiles.setValue(GameServices.getPlayerName() + "_CRIMINAL_TAG_SHOWN_" + criminalTagIndex, true);
        }




        public static void setTotalCoinsText(TextObjectTMP textObject)
        {
            // Does nothing for a null text object. Otherwise it formats the player's _SHOP_POINTS
            // profile value into the text.
            if (textObject != null)
            {
                int totalCoins = GameServices.Profiles.getInt(GameServices.getPlayerName() + "_SHOP_POINTS");
                textObject.setTextAsIs(StringUtils.formatInt(totalCoins));
            }
        }
    }
}
