// Stand-in for the ni engine's utilities (strings, math, JSON, variables, camera, scripts), written from the game's calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;
using ni.game.based;
using ni.game.tutorial;
using ni.utils.str;

namespace ni.utils.str
{
    public class Str
    {
        public static readonly Str Empty = new Str("");
        public string String { get; }

        Str(string value)
        {
            String = value;
        }

        public static Str create(string value)
        {
            return value == null ? null : new Str(value);
        }

        public static bool isNullOrEmpty(Str value)
        {
            return ReferenceEquals(value, null) || value.String.Length == 0;
        }

        public static implicit operator Str(string value)
        {
            return create(value);
        }

        public static bool operator ==(Str a, Str b)
        {
            return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : a.Equals(b);
        }

        public static bool operator !=(Str a, Str b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Str other && other.String == String;
        }

        public override int GetHashCode()
        {
            return String.GetHashCode();
        }

        public override string ToString()
        {
            return String;
        }
    }

    public static class StringUtils
    {
        public static string formatInt(int value)
        {
            return value.ToString(CultureInfo.InvariantCulture);
        }

        public static string millisecondsToMMSSTimeString(int milliseconds)
        {
            int seconds = Math.Max(0, milliseconds) / 1000;
            return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
        }
    }
}

namespace ni.utils.math
{
    public static class TypeConvert
    {
        public static int asInt(object value)
        {
            return (int)asFloat(value);
        }

        public static float asFloat(object value)
        {
            switch (value)
            {
                case null: return 0;
                case bool flag: return flag ? 1 : 0;
                case string text: return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float parsed) ? parsed : 0;
                default: return Convert.ToSingle(value, CultureInfo.InvariantCulture);
            }
        }
    }

    public static class NIMathUtils
    {
        static readonly System.Random myRandom = new System.Random();

        public static float roundXdigits(float value, int digits)
        {
            return (float)Math.Round(value, digits, MidpointRounding.AwayFromZero);
        }

        /// <summary>Whole number from min to max, both included.</summary>
        public static int randomNormal(int min, int max)
        {
            return myRandom.Next(min, max + 1);
        }

        public static int ParseToInt(string value)
        {
            return int.Parse(value.Trim(), CultureInfo.InvariantCulture);
        }
    }

    public static class TransformHelper
    {
        public static Vector3 setX(Vector3 v, float x) { return new Vector3(x, v.y, v.z); }
        public static Vector3 setY(Vector3 v, float y) { return new Vector3(v.x, y, v.z); }
        /// <summary>Sets z.</summary>
        public static Vector3 TransformHelper2(Vector3 v, float value) { return new Vector3(v.x, v.y, value); }
        /// <summary>Moves y by value.</summary>
        public static Vector3 TransformHelper3(Vector3 v, float value) { return new Vector3(v.x, v.y + value, v.z); }
        /// <summary>Sets the transform's local z.</summary>
        public static void TransformHelper3(Transform t, float value) { t.localPosition = TransformHelper2(t.localPosition, value); }
    }
}

namespace ni.utils
{
    public class PoolMap<TKey, TValue>
    {
        readonly Dictionary<TKey, TValue> myMap = new Dictionary<TKey, TValue>();

        public TValue get(TKey key)
        {
            return myMap.TryGetValue(key, out TValue value) ? value : default;
        }

        public void put(TKey key, TValue value)
        {
            myMap[key] = value;
        }

        public void remove(TKey key)
        {
            myMap.Remove(key);
        }
    }
}

namespace ni.serialization
{
    public class JsonSerializer
    {
        readonly JsonElement myElement;

        public JsonSerializer(JsonElement element)
        {
            myElement = element;
        }

        public static string resourcePath(string path)
        {
            return Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
        }

        public static JsonSerializer fromResource(string path)
        {
            return parse(File.ReadAllText(resourcePath(path)));
        }

        public static JsonSerializer parse(string json)
        {
            return new JsonSerializer(JsonDocument.Parse(json).RootElement.Clone());
        }

        public JsonElement element { get { return myElement; } }

        public bool has(string key)
        {
            return myElement.ValueKind == JsonValueKind.Object && myElement.TryGetProperty(key, out _);
        }

        JsonElement? find(string key)
        {
            if (myElement.ValueKind == JsonValueKind.Object && myElement.TryGetProperty(key, out JsonElement value) && value.ValueKind != JsonValueKind.Null)
            {
                return value;
            }
            return null;
        }

        public string getString(string key, string defaultValue)
        {
            JsonElement? value = find(key);
            return value == null ? defaultValue : (value.Value.ValueKind == JsonValueKind.String ? value.Value.GetString() : value.Value.GetRawText());
        }

        public Str getStr(string key)
        {
            return Str.create(getString(key, null));
        }

        public bool getBool(string key, bool defaultValue)
        {
            JsonElement? value = find(key);
            return value == null ? defaultValue : value.Value.ValueKind == JsonValueKind.True;
        }

        public int getInt(string key, int defaultValue)
        {
            JsonElement? value = find(key);
            return value == null ? defaultValue : (int)value.Value.GetDouble();
        }

        public float getFloat(string key, float defaultValue)
        {
            JsonElement? value = find(key);
            return value == null ? defaultValue : (float)value.Value.GetDouble();
        }

        public JsonSerializer getObject(string key)
        {
            JsonElement? value = find(key);
            return value == null ? null : new JsonSerializer(value.Value);
        }

        public List<JsonSerializer> getArray(string key)
        {
            return (key == null ? this : getObject(key))?.items() ?? new List<JsonSerializer>();
        }

        public List<JsonSerializer> items()
        {
            List<JsonSerializer> list = new List<JsonSerializer>();
            if (myElement.ValueKind == JsonValueKind.Array)
            {
                foreach (JsonElement item in myElement.EnumerateArray())
                {
                    list.Add(new JsonSerializer(item));
                }
            }
            return list;
        }

        public List<string> keys()
        {
            List<string> list = new List<string>();
            if (myElement.ValueKind == JsonValueKind.Object)
            {
                foreach (JsonProperty property in myElement.EnumerateObject())
                {
                    list.Add(property.Name);
                }
            }
            return list;
        }

        public object getValue(string key)
        {
            JsonElement? value = find(key);
            if (value == null)
            {
                return null;
            }
            switch (value.Value.ValueKind)
            {
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.String: return value.Value.GetString();
                case JsonValueKind.Number:
                    double number = value.Value.GetDouble();
                    return number == Math.Floor(number) && Math.Abs(number) < int.MaxValue ? (object)(int)number : (float)number;
                default: return value.Value.GetRawText();
            }
        }
    }
}

namespace ni.utils.calc
{
    public class CalcVarBase
    {
        readonly Str myName;
        readonly Dictionary<int, Action<CalcVarBase, float, float>> myListeners = new Dictionary<int, Action<CalcVarBase, float, float>>();
        int myNextListenerId;
        float myValue;
        public readonly Str category;
        public readonly object defaultValue;
        public readonly int order;

        public CalcVarBase(Str name, Str category, object defaultValue, int order = -1)
        {
            myName = name;
            this.category = category;
            this.defaultValue = defaultValue;
            this.order = order;
            myValue = ni.utils.math.TypeConvert.asFloat(defaultValue);
        }

        public Str getName() { return myName; }
        public float getValue() { return myValue; }

        public void setValue(float value)
        {
            float oldValue = myValue;
            myValue = value;
            foreach (Action<CalcVarBase, float, float> listener in new List<Action<CalcVarBase, float, float>>(myListeners.Values))
            {
                listener(this, oldValue, value);
            }
        }

        public void inc(float delta)
        {
            setValue(myValue + delta);
        }

        public int addValueListener(Action<CalcVarBase, float, float> listener)
        {
            myListeners[++myNextListenerId] = listener;
            return myNextListenerId;
        }

        public void removeValueListener(int listenerId)
        {
            myListeners.Remove(listenerId);
        }
    }

    /// <summary>Named variables; the global definitions come from Data/Variables.</summary>
    public class VariableManager
    {
        readonly Dictionary<Str, CalcVarBase> myVariables = new Dictionary<Str, CalcVarBase>();

        public VariableManager()
        {
            foreach (ni.serialization.JsonSerializer item in ni.serialization.JsonSerializer.fromResource("Data/Variables").items())
            {
                Str name = item.getStr("name");
                myVariables[name] = new CalcVarBase(name, item.getStr("category") ?? Str.Empty, item.getValue("default") ?? 0, item.getInt("order", -1));
            }
        }

        public CalcVarBase getVariable(Str name)
        {
            return tryGetVariable(name) ?? throw new KeyNotFoundException("no variable " + name);
        }

        public CalcVarBase tryGetVariable(Str name)
        {
            return name != null && myVariables.TryGetValue(name, out CalcVarBase variable) ? variable : null;
        }

        public void setVariableValue(Str name, float value)
        {
            CalcVarBase variable = tryGetVariable(name);
            if (variable == null)
            {
                variable = new CalcVarBase(name, Str.Empty, 0);
                myVariables[name] = variable;
            }
            variable.setValue(value);
        }

        public object getVariableDefaultValue(Str name)
        {
            return getVariable(name).defaultValue;
        }

        public int getVariableValueAsInt(Str name)
        {
            CalcVarBase variable = tryGetVariable(name);
            return variable == null ? 0 : (int)variable.getValue();
        }

        public List<CalcVarBase> getVariables(Str group)
        {
            List<CalcVarBase> list = new List<CalcVarBase>();
            foreach (CalcVarBase variable in myVariables.Values)
            {
                if (group == null || variable.category == group)
                {
                    list.Add(variable);
                }
            }
            return list;
        }
    }
}

namespace ni.utils.debug
{
    public class ErrorManager
    {
        public readonly List<string> errors = new List<string>();

        public void registerException(Exception exception, string message)
        {
            errors.Add(message + exception.Message);
            Console.Error.WriteLine("error: " + message + exception.Message);
        }
    }

    public static class Guard
    {
        public static void NullLocalVariable(object value, string variableName)
        {
            if (value == null)
            {
                throw new NullReferenceException(variableName + " is null");
            }
        }
    }
}

namespace ni.utils.material
{
    public static class MaterialUtils
    {
        public static string shaderHSBA = "HSBA";
    }
}

namespace ni.utils.mesh
{
    public static class MeshUtils
    {
        public static void createPlaneMesh(BaseObject target, float width, float height)
        {
            target.setSize(width, height);
        }
    }
}

namespace ni.camera
{
    /// <summary>Orthographic view 5.4 high each side of the centre; the width follows the screen's aspect.</summary>
    public static class CameraUtils
    {
        static float myHalfHeight = 5.4f;
        static float myAspect = 16f / 9f;

        public static void setScreenSize(int width, int height)
        {
            myAspect = (float)width / height;
            myHalfHeight = 5.4f;
        }

        public static float getMaxY() { return myHalfHeight; }
        public static float getMinY() { return -myHalfHeight; }
        public static float getMaxX() { return myHalfHeight * myAspect; }
        public static float getMinX() { return -getMaxX(); }
        public static float getMaxX16x9() { return myHalfHeight * 16f / 9f; }
        public static float getMinX16x9() { return -getMaxX16x9(); }
        public static Vector3 getRightTopPoint() { return new Vector3(getMaxX(), getMaxY(), 0); }
        public static bool isCurrentAspect_4x3_OrLess() { return myAspect <= 4f / 3f + 0.001f; }

        /// <summary>Keeps the view height at value for aspects from 4:3 to 21:9; past 21:9 the height shrinks so the width stays.</summary>
        public static void adjustBetween_21x9_And_4x3(Camera camera, float value)
        {
            camera.orthographicSize = myAspect > 21f / 9f ? value * (21f / 9f) / myAspect : value;
            myHalfHeight = camera.orthographicSize;
        }

        public static void excludeLayer(Camera camera, string layerName)
        {
            if (!camera.excludedLayers.Contains(layerName))
            {
                camera.excludedLayers.Add(layerName);
            }
        }
    }
}

namespace ni.manuscript.expressions
{
    public interface IManuscriptExpression
    {
        string getName();
        IManuscriptExpression create();
        void execute(List<string> arguments);
    }
}

namespace ni.manuscript.expressions.functions
{
    /// <summary>Script command that opens a tutorial box: text, then the target's x and y.</summary>
    public class OpenTutorialBox : IManuscriptExpression
    {
        readonly string myFunctionName;
        protected BaseTutorialWindow myMessageWindow;

        public OpenTutorialBox(string functionName)
        {
            myFunctionName = functionName;
        }

        public string getName() { return myFunctionName; }

        public virtual IManuscriptExpression create()
        {
            return new OpenTutorialBox(myFunctionName);
        }

        protected virtual void createMessageBox()
        {
            myMessageWindow = (BaseTutorialWindow)BaseObject.createObject(GameServices.getGame().getTutorialWindowClass());
        }

        public void execute(List<string> arguments)
        {
            createMessageBox();
            float x = arguments.Count > 1 ? ni.utils.math.TypeConvert.asFloat(arguments[1]) : 0;
            float y = arguments.Count > 2 ? ni.utils.math.TypeConvert.asFloat(arguments[2]) : 0;
            myMessageWindow.setTutorial(GameServices.localization.translate(arguments.Count > 0 ? arguments[0].Trim('"') : ""), new Vector2(x, y));
            GameServices.Windows.addWindow(myMessageWindow, ni.ui.WindowType.Tooltip);
            myMessageWindow.setup(null);
        }
    }
}

namespace ni.manuscript
{
    public static class Manuscript
    {
        static readonly Dictionary<string, ni.manuscript.expressions.IManuscriptExpression> myFactories = new Dictionary<string, ni.manuscript.expressions.IManuscriptExpression>();

        public static void addFactoryClass(ni.manuscript.expressions.IManuscriptExpression expression)
        {
            myFactories[expression.getName()] = expression;
        }

        /// <summary>Runs a registered command by name, as a level script does.</summary>
        public static bool run(string name, List<string> arguments)
        {
            if (!myFactories.TryGetValue(name, out var factory))
            {
                return false;
            }
            factory.create().execute(arguments);
            return true;
        }
    }

    public static class ManuscriptEngine
    {
        static readonly Dictionary<Str, bool> myDisabled = new Dictionary<Str, bool>();

        public static bool isEnabledScriptsForType(Str scriptType)
        {
            return !myDisabled.ContainsKey(scriptType);
        }

        public static void enableScriptsForType(Str scriptType, bool enabled)
        {
            if (enabled)
            {
                myDisabled.Remove(scriptType);
            }
            else
            {
                myDisabled[scriptType] = true;
            }
        }
    }
}
