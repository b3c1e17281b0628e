// Stand-in for UnityEngine, written from the game's calls: plain values, no rendering.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name { get; set; }
        internal bool myDestroyed;

        static bool alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.myDestroyed;
        }

        public static implicit operator bool(Object o)
        {
            return alive(o);
        }

        public static bool operator ==(Object x, Object y)
        {
            if (!alive(x) || !alive(y))
            {
                return !alive(x) && !alive(y);
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public override bool Equals(object other)
        {
            return ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }
    }

    public class Component : Object
    {
        Transform myTransform;
        GameObject myGameObject;

        public Transform transform
        {
            // Unlike Unity, where a component shares its GameObject's transform, each component
            // here that is not itself a Transform gets its own new Transform.
            get { return myTransform ??= (this as Transform) ?? new Transform(); }
        }

        public GameObject gameObject
        {
            get { return myGameObject ??= new GameObject(transform); }
        }
    }

    public class MonoBehaviour : Component
    {
    }

    public class GameObject : Object
    {
        readonly List<Component> myComponents = new List<Component>();
        public Transform transform { get; }

        public GameObject(Transform transform = null)
        {
            this.transform = transform ?? new Transform();
        }

        public void AddComponent(Component component)
        {
            myComponents.Add(component);
        }

        public T GetComponent<T>()
        {
            foreach (Component component in myComponents)
            {
                if (component is T found)
                {
                    return found;
                }
            }
            return default;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);
        public Quaternion localRotation { get; set; }
        public Transform parent { get; set; }

        public Vector3 position
        {
            // Unity applies the parent's rotation and scale as well; this stub only adds the
            // parent's position.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }
    }

    public class Camera : Component
    {
        public float orthographicSize = 5.4f;
        public readonly List<string> excludedLayers = new List<string>();
    }

    public class Collider : Component
    {
        public object owner;
    }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
    }

    public struct Bounds
    {
        public Vector3 size { get; set; }
    }

    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            readonly ParticleSystem mySystem;
            public MainModule(ParticleSystem system) { mySystem = system; }
            public bool loop { get { return mySystem.myLoop; } set { mySystem.myLoop = value; } }
        }

        bool myLoop;
        public bool isPlaying { get; private set; }
        public MainModule main { get { return new MainModule(this); } }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public struct Vector2
    {
        public float x;
        public float y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public float sqrMagnitude { get { return x * x + y * y; } }

        public Vector2 normalized
        {
            get
            {
                float length = (float)Math.Sqrt(sqrMagnitude);
                return length > 0 ? new Vector2(x / length, y / length) : new Vector2(0, 0);
            }
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 right { get { return new Vector3(1, 0, 0); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    }

    public struct Quaternion
    {
        public float eulerZ;
        /// <summary>
        /// Only the z angle is kept, whereas Unity builds a full rotation from all three angles.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z) { return new Quaternion { eulerZ = z }; }
    }

    public static class Mathf
    {
        public static float Max(float a, float b) { return Math.Max(a, b); }
        public static float Clamp(float value, float min, float max) { return value < min ? min : (value > max ? max : value); }
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; }
        public static int qualityLevel { get; private set; }
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) { qualityLevel = index; }
    }

    public static class Time
    {
        /// <summary>
        /// Reads the game's own clock in milliseconds, converted to seconds, instead of Unity's
        /// real time since startup.
        /// </summary>
        public static float realtimeSinceStartup { get { return GameServices.getTime() / 1000f; } }
    }
}
