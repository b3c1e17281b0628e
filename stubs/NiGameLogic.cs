// Stand-in for the ni engine's game logic (entities, features, actions, achievements, shop), written from the game's calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using ni.animation.mesh;
using ni.events;
using ni.game.based;
using ni.game.logic.actions;
using ni.game.logic.craft;
using ni.game.logic.features;
using ni.serialization;
using ni.ui;
using ni.utils.calc;
using ni.utils.str;

namespace a
{
    public static class GamePauseState
    {
        static bool myPaused;
        static bool myPauseWindowOpened;
        public static bool isPaused() { return myPaused; }
        public static void setPaused(bool paused) { myPaused = paused; }
        public static void setPauseWindowOpened(bool opened) { myPauseWindowOpened = opened; }
    }
}

namespace D
{
    public class Entity
    {
        readonly Dictionary<int, object> myComponents = new Dictionary<int, object>();
        public readonly Dictionary<Str, object> blackboard = new Dictionary<Str, object>();
        public readonly string name;
        public ni.game.logic.GameObjectDescriptor descriptor;
        public MeshAnimator mesh;
        public bool clicksDisabled;

        public Entity(string name) { this.name = name; }
        public void addComponent(int key, object component) { myComponents[key] = component; }

        public T getComponent<T>(int componentKey)
        {
            return myComponents.TryGetValue(componentKey, out object component) && component is T found ? found : default;
        }
    }
}

namespace ni.game.gameresources.events
{
    public class ResourceSetEvent : AbstractEvent
    {
        public Str RESOURCE_NAME;
        public int AMOUNT;
        public ResourceSetEvent(Str resourceName, int amount) { RESOURCE_NAME = resourceName; AMOUNT = amount; }
    }
}

namespace ni.game.logic.workqueue
{
    public class CantDoActionsEvent : AbstractEvent
    {
        public object source;
        public CantDoActionsEvent(object source) { this.source = source; }
    }
}

namespace ni.game.logic.craft
{
    public class CraftRecipe
    {
        public readonly Str name;
        public bool isOpenByUser;
        public CraftRecipe(Str name) { this.name = name; }
        public void setIsOpenByUser(bool isOpen) { isOpenByUser = isOpen; }
    }

    public class CraftRecipeOpenEvent : AbstractEvent
    {
        public string recipeName;
        public CraftRecipeOpenEvent(string recipeName) { this.recipeName = recipeName; }
    }
}

namespace ni.game.achievements
{
    public class TriggerCompletedEvent : AbstractEvent
    {
        public string TRIGGER_ACTION;
        public object myParameter;
        public TriggerCompletedEvent(string action, object parameter) { TRIGGER_ACTION = action; myParameter = parameter; }
    }

    public class AchieveFoundWindow : UIWindowBase
    {
        public Vector3 myPositionOffset;
        public void cancelShow() { hideNow(); }
    }

    public class AchievesWindow : UIWindowBase { }

    /// <summary>Achievements listed in Data/name; their completed flags are kept in the profile per player.</summary>
    public static class AchieveManager
    {
        static List<Str> myNames = new List<Str>();
        static List<bool> myCompleted = new List<bool>();
        public static bool listening;
        public static int listenedLevel = -1;

        public static void startListen() { listening = true; }
        public static void startListen(int levelNum) { listening = true; listenedLevel = levelNum; }
        public static void stopListen() { listening = false; }
        public static bool isCompleted(int achieveIndex) { return myCompleted[achieveIndex]; }

        public static void setAchieveCompleted(int achieveIndex, bool completed) { myCompleted[achieveIndex] = completed; }

        public static void loadConfig(string configName)
        {
            List<Str> names = new List<Str>();
            foreach (JsonSerializer item in JsonSerializer.fromResource("Data/" + configName).items())
            {
                names.Add(item.getStr("name"));
            }
            myNames = names;
        }

        static string key(int index) { return GameServices.getPlayerName() + "_ACHIEVE_" + myNames[index]; }

        public static void reset(string configName)
        {
            myCompleted = new List<bool>();
            for (int i = 0; i < myNames.Count; i++)
            {
                myCompleted.Add(GameServices.Profiles.getBool(key(i), false));
            }
        }

        public static void save(string configName)
        {
            for (int i = 0; i < myCompleted.Count; i++)
            {
                GameServices.Profiles.setValue(key(i), myCompleted[i]);
            }
        }
    }
}

namespace ni.game.logic.actions
{
    public delegate void CompletionCallback();

    public class ActionBase
    {
        Str myType;
        Dictionary<Str, float> myConditions = new Dictionary<Str, float>();

        public virtual void loadFromJson(JsonSerializer json)
        {
            myType = json.getStr("type");
            myConditions = GameObjectDescriptor.readConditions(json);
        }

        public virtual ActionBase createInstance() { return new ActionBase(); }
        public virtual void process(FeatureBase feature, D.Entity entity, CompletionCallback complete) { }
        protected bool checkAllConditions(D.Entity entity) { return GameObjectDescriptor.checkConditions(myConditions); }
        public Str getType() { return myType; }
    }

    /// <summary>Adds each listed amount to its variable.</summary>
    public class ChangeVariablesAction : ActionBase
    {
        readonly List<CalcVarBase> myVariables = new List<CalcVarBase>();

        public override void loadFromJson(JsonSerializer json)
        {
            base.loadFromJson(json);
            JsonSerializer variables = json.getObject("variables");
            foreach (string key in variables?.keys() ?? new List<string>())
            {
                myVariables.Add(new CalcVarBase(Str.create(key), Str.Empty, variables.getFloat(key, 0)));
            }
        }

        public override ActionBase createInstance() { return new ChangeVariablesAction(); }
        public List<CalcVarBase> getVariables() { return myVariables; }

        public override void process(FeatureBase feature, D.Entity entity, CompletionCallback complete)
        {
            foreach (CalcVarBase variable in myVariables)
            {
                GameServices.Variables.setVariableValue(variable.getName(), GameServices.Variables.getVariableValueAsInt(variable.getName()) + variable.getValue());
            }
            complete();
        }
    }

    public static class ActionFabric
    {
        static readonly Dictionary<Str, ActionBase> myPrototypes = new Dictionary<Str, ActionBase>
        {
            { Str.create("changeVariables"), new ChangeVariablesAction() },
        };

        public static void registerAction(Str actionName, ActionBase prototype) { myPrototypes[actionName] = prototype; }

        public static ActionBase create(JsonSerializer json)
        {
            ActionBase action = myPrototypes.TryGetValue(json.getStr("type"), out ActionBase prototype) ? prototype.createInstance() : new ActionBase();
            action.loadFromJson(json);
            return action;
        }
    }
}

namespace ni.game.logic.features
{
    public class FeatureBase
    {
        public static Func<D.Entity, FeatureBase, bool, bool> myClickConditionHook;
        Str myName;
        Dictionary<Str, float> myConditions = new Dictionary<Str, float>();
        readonly List<ActionBase> myActions = new List<ActionBase>();

        public virtual void load(JsonSerializer json)
        {
            myName = json.getStr("name");
            myConditions = GameObjectDescriptor.readConditions(json);
            foreach (JsonSerializer action in json.getArray("actions"))
            {
                myActions.Add(ActionFabric.create(action));
            }
        }

        public Str getName() { return myName; }
        public bool checkConditions() { return GameObjectDescriptor.checkConditions(myConditions); }

        public List<ActionBase> getActionsByType(Str actionType)
        {
            return myActions.FindAll(action => action.getType() == actionType);
        }

        /// <summary>A click: the hook decides, then the actions run one after another.</summary>
        public bool click(D.Entity entity)
        {
            bool allowed = checkConditions();
            if (myClickConditionHook != null)
            {
                allowed = myClickConditionHook(entity, this, allowed);
            }
            if (allowed)
            {
                runAction(entity, 0);
            }
            return allowed;
        }

        void runAction(D.Entity entity, int index)
        {
            if (index < myActions.Count)
            {
                myActions[index].process(this, entity, () => runAction(entity, index + 1));
            }
        }
    }

    public static class FeatureFabric
    {
        static readonly Dictionary<Str, Func<FeatureBase>> myFabrics = new Dictionary<Str, Func<FeatureBase>>
        {
            { Str.create("actorWork"), () => new ActorWorkFeature() },
        };

        public static void registerFeatureFabric(Str featureName, Func<FeatureBase> fabric) { myFabrics[featureName] = fabric; }

        public static FeatureBase create(JsonSerializer json)
        {
            FeatureBase feature = myFabrics.TryGetValue(json.getStr("name"), out Func<FeatureBase> fabric) ? fabric() : new FeatureBase();
            feature.load(json);
            return feature;
        }
    }

    /// <summary>Its "returnedToBase" feature runs when the actor is back at its base.</summary>
    public class ActorWorkFeature : FeatureBase
    {
        FeatureBase myReturnedToBase;

        public override void load(JsonSerializer json)
        {
            base.load(json);
            JsonSerializer returned = json.getObject("returnedToBase");
            myReturnedToBase = returned == null ? null : FeatureFabric.create(returned);
        }

        public FeatureBase getReturnedToBaseFeature() { return myReturnedToBase; }
    }

    public class TargetWorkingFeature
    {
        public static int KEY = 5;
        public GameObjectDescriptor targetDescriptor;
    }

    public class WorkerBaseFeature : FeatureBase
    {
        public static object lastShownPath;

        /// <summary>A straight path from the first entity of the worker role to the target; null without one.</summary>
        public static object findPathTo(D.Entity target, out WorkerBaseFeature workerBaseFeature, Str workerRole, bool flag1, bool flag2)
        {
            workerBaseFeature = null;
            foreach (D.Entity worker in GameServices.Logic.getEntitiesWithRole(workerRole))
            {
                return new List<Vector3> { worker.mesh.transform.position, target.mesh.transform.position };
            }
            return null;
        }

        public static void showImpassablePath(object path, WorkerBaseFeature workerBaseFeature) { lastShownPath = path; }
    }
}

namespace ni.game.logic
{
    public class SpeedComponent
    {
        public static int KEY = 3;
        public Func<float> speedProvider;
    }

    public class UnitWorkComponent
    {
        public static int KEY = 4;
        public Func<float> jobSpeedProvider;
    }

    public class ComponentRegistry
    {
        readonly Dictionary<Type, int> myKeys = new Dictionary<Type, int>
        {
            { typeof(MeshAnimatorDescriptor), MeshAnimatorDescriptor.KEY },
            { typeof(MeshPartsComponent), MeshPartsComponent.componentId },
            { typeof(SpeedComponent), SpeedComponent.KEY },
            { typeof(UnitWorkComponent), UnitWorkComponent.KEY },
            { typeof(TargetWorkingFeature), TargetWorkingFeature.KEY },
        };

        public int getKey<T>() { return myKeys.TryGetValue(typeof(T), out int key) ? key : -1; }
    }

    public class GameObjectDescriptor
    {
        readonly Str myRole;
        readonly Str myRoleType;
        public readonly List<FeatureBase> features = new List<FeatureBase>();

        public GameObjectDescriptor(Str role, Str roleType)
        {
            myRole = role;
            myRoleType = roleType;
        }

        public object getFeature(Str featureName) { return features.Find(feature => feature.getName() == featureName); }
        public Str getRoleType() { return myRoleType; }
        public Str getRole() { return myRole; }

        /// <summary>"conditions": {"variable": least value}.</summary>
        internal static Dictionary<Str, float> readConditions(JsonSerializer json)
        {
            Dictionary<Str, float> conditions = new Dictionary<Str, float>();
            JsonSerializer data = json.getObject("conditions");
            foreach (string key in data?.keys() ?? new List<string>())
            {
                conditions[Str.create(key)] = data.getFloat(key, 0);
            }
            return conditions;
        }

        internal static bool checkConditions(Dictionary<Str, float> conditions)
        {
            foreach (KeyValuePair<Str, float> condition in conditions)
            {
                if (GameServices.Variables.getVariableValueAsInt(condition.Key) < condition.Value)
                {
                    return false;
                }
            }
            return true;
        }
    }

    public static class GameObjectDescriptorManager
    {
        public delegate void DelegateBindingHook(GameObjectDescriptor descriptor);
        public static DelegateBindingHook bindHook;
        public static DelegateBindingHook unbindHook;
    }

    /// <summary>Per-role coefficients, 1 unless set.</summary>
    public static class GameplayCoefficientsManager
    {
        public static readonly Dictionary<Str, float> targetWorkTime = new Dictionary<Str, float>();
        public static readonly Dictionary<Str, float> characterSpeed = new Dictionary<Str, float>();
        public static readonly Dictionary<Str, float> characterWorkTime = new Dictionary<Str, float>();

        static float get(Dictionary<Str, float> map, Str role) { return map.TryGetValue(role, out float value) ? value : 1; }
        public static float getTargetWorkTimeCoefficient(Str role) { return get(targetWorkTime, role); }
        public static float getCharacterSpeedCoefficient(Str role) { return get(characterSpeed, role); }
        public static float getCharacterWorkTimeCoefficient(Str role) { return get(characterWorkTime, role); }
    }

    public static class EntityUtils
    {
        static readonly Str str_mesh = Str.create("mesh");

        public static object getObjectFromBlackboard(D.Entity entity, Str key) { return entity.blackboard.TryGetValue(key, out object value) ? value : null; }
        public static void setBlackboardValue(D.Entity entity, Str key, object value) { entity.blackboard[key] = value; }
        public static bool isClickActionsDisabled(D.Entity entity) { return entity.clicksDisabled; }
        public static Str getMeshAnimatorName(D.Entity entity) { return entity.mesh?.getMeshName() ?? str_mesh; }
        public static Str getRole(D.Entity entity) { return entity.descriptor?.getRole(); }
        public static GameObjectDescriptor getGameObjectDescriptor(D.Entity entity) { return entity.descriptor; }
    }

    public class EELevelObject : LevelObject
    {
        public static float myCharacterRunSpeedCoeff = 1;
        public static float myCharacterJobSpeedCoeff = 1;
        public static float myWorkerRunSpeedCoeff = 1;
        public static float myWorkerJobSpeedCoeff = 1;
        public virtual void startTasksListening() { }
    }

    public static class LogicHelper
    {
        /// <summary>The first regular level the player has not completed, or the first extra one after them all.</summary>
        public static int getFirstNotPassedLevel()
        {
            string player = GameServices.getPlayerName().String;
            int levels = GameContext.getLevelsCount();
            for (int i = 1; i <= levels + GameContext.getExtraLevelsCount(); i++)
            {
                string key = i > levels ? "_COMPLETED_EXTRA_LEVEL_" : "_COMPLETED_LEVEL_";
                if (!GameServices.Profiles.getBool(player + key + i, false))
                {
                    return i;
                }
            }
            return levels + GameContext.getExtraLevelsCount() + 1;
        }

        public static bool isExtraMode()
        {
            LevelObject level = LevelObject.getLevelObject();
            return level != null && level.getLevelNum() > GameContext.getLevelsCount();
        }

        public static Str getIconName(Str variableName) { return Str.create("sourcesico" + variableName); }
        public static Str getIcon2Name(Str variableName) { return Str.create("sourcesicolarge" + variableName); }
        public static void removeDarkenFromWindow(UIWindowBase window) { }
    }

    /// <summary>Entities of the current level, role-type handlers and craft recipes (Data/Craft).</summary>
    public class LogicManager
    {
        readonly Dictionary<Str, Action<D.Entity, Str>> myRoleTypeHandlers = new Dictionary<Str, Action<D.Entity, Str>>();
        readonly Dictionary<Str, CraftRecipe> myRecipes = new Dictionary<Str, CraftRecipe>();

        public LogicManager()
        {
            foreach (JsonSerializer item in JsonSerializer.fromResource("Data/Craft").items())
            {
                Str recipeName = item.getStr("name");
                myRecipes[recipeName] = new CraftRecipe(recipeName);
            }
        }

        public List<D.Entity> getEntitiesWithRole(Str role)
        {
            LevelObject level = LevelObject.getLevelObject();
            return level == null ? new List<D.Entity>() : level.entities.FindAll(entity => EntityUtils.getRole(entity) == role);
        }

        public CraftRecipe getCraftRecipeByName(Str recipeName) { return myRecipes.TryGetValue(recipeName, out CraftRecipe recipe) ? recipe : null; }
        public void registerRoleTypeHandler(Str roleType, Action<D.Entity, Str> handler) { myRoleTypeHandlers[roleType] = handler; }

        /// <summary>An entity of the level file: mesh with parts, components, features, then its role type's handler.</summary>
        public D.Entity createEntity(LevelObject level, JsonSerializer data)
        {
            MeshAnimator mesh = BaseObject.createObject<MeshAnimator>(level);
            mesh.name = data.getString("name", "entity");
            mesh.setMeshName(data.getStr("mesh"));
            mesh.collider = new Collider { owner = mesh };
            foreach (JsonSerializer part in data.getArray("parts"))
            {
                mesh.addPart(Str.create(part.element.GetString()));
            }
            D.Entity entity = mesh.getEntity();
            entity.mesh = mesh;
            entity.clicksDisabled = data.getBool("clicksDisabled", false);
            entity.descriptor = new GameObjectDescriptor(data.getStr("role"), data.getStr("roleType"));
            entity.addComponent(SpeedComponent.KEY, new SpeedComponent());
            entity.addComponent(UnitWorkComponent.KEY, new UnitWorkComponent());
            if (data.has("targetRole"))
            {
                entity.addComponent(TargetWorkingFeature.KEY, new TargetWorkingFeature { targetDescriptor = new GameObjectDescriptor(data.getStr("targetRole"), null) });
            }
            JsonSerializer blackboard = data.getObject("blackboard");
            foreach (string key in blackboard?.keys() ?? new List<string>())
            {
                entity.blackboard[Str.create(key)] = blackboard.getValue(key);
            }
            foreach (JsonSerializer feature in data.getArray("features"))
            {
                entity.descriptor.features.Add(FeatureFabric.create(feature));
            }
            GameObjectDescriptorManager.bindHook?.Invoke(entity.descriptor);
            if (entity.descriptor.getRoleType() != null && myRoleTypeHandlers.TryGetValue(entity.descriptor.getRoleType(), out Action<D.Entity, Str> handler))
            {
                handler(entity, entity.descriptor.getRole());
            }
            return entity;
        }
    }

    public class ShopItem
    {
        public int myCost;
        public Dictionary<Str, float> modifiers = new Dictionary<Str, float>();

        /// <summary>Adds each modifier's amount to its variable.</summary>
        public void applyModifiers()
        {
            foreach (KeyValuePair<Str, float> modifier in modifiers)
            {
                GameServices.Variables.setVariableValue(modifier.Key, GameServices.Variables.getVariableValueAsInt(modifier.Key) + modifier.Value);
            }
        }
    }

    /// <summary>The shop items of Data/Shop.</summary>
    public static class ShopManager
    {
        static Dictionary<Str, ShopItem> myItems;

        public static ShopItem getShopItem(Str itemName)
        {
            if (myItems == null)
            {
                myItems = new Dictionary<Str, ShopItem>();
                foreach (JsonSerializer data in JsonSerializer.fromResource("Data/Shop").items())
                {
                    ShopItem item = new ShopItem { myCost = data.getInt("cost", 0) };
                    JsonSerializer modifiers = data.getObject("modifiers");
                    foreach (string key in modifiers?.keys() ?? new List<string>())
                    {
                        item.modifiers[Str.create(key)] = modifiers.getFloat(key, 0);
                    }
                    myItems[data.getStr("name")] = item;
                }
            }
            return myItems[itemName];
        }
    }
}
