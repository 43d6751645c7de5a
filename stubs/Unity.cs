/*
 * Stand-in for the Unity engine: what the plug-in calls, and Engine, the frame loop. No renderer:
 * what is drawn is the pose between Engine.Update and Engine.EndOfFrame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { HideAndDontSave = 61 }

    public class DefaultExecutionOrder : Attribute
    {
        public readonly int order;

        public DefaultExecutionOrder(int order) => this.order = order;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

        // Degrees; turns about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => Turn(0, 1, 0, y) * Turn(1, 0, 0, x) * Turn(0, 0, 1, z);

        private static Quaternion Turn(float ax, float ay, float az, float degrees)
        {
            float sin = (float)Math.Sin(degrees * Math.PI / 360), cos = (float)Math.Cos(degrees * Math.PI / 360);
            return new Quaternion(ax * sin, ay * sin, az * sin, cos);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public override string ToString() => FormattableString.Invariant($"({x:F3}, {y:F3}, {z:F3}, {w:F3})");
    }

    public static class Time
    {
        public static float unscaledTime { get; internal set; }
    }

    public class WaitForEndOfFrame
    {
    }

    public class Object
    {
        internal static readonly List<Object> live = new List<Object>();

        protected Object() => live.Add(this);

        public virtual string name { get; set; }
        public HideFlags hideFlags { get; set; }

        // A destroyed object equals null.
        private static bool Alive(Object o) => o is object && live.Contains(o);
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj)
        {
            (obj as GameObject)?.components.ForEach(Destroy);
            // Removal happens at once, so the object equals null right away, unlike Unity, which
            // defers destruction to the end of the frame.
            live.Remove(obj);
        }

        /// <summary>
        /// Does nothing here, unlike Unity, which keeps the object alive across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static Object FindObjectOfType(Type type) => live.FirstOrDefault(type.IsInstanceOfType);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public Transform transform { get; }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            (component as MonoBehaviour)?.Send("Awake");
            return component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
    }

    public class Transform : Component
    {
        /// <summary>
        /// Setting the parent keeps the local position here, unlike Unity, whose parent setter
        /// keeps the world position.
        /// </summary>
        public Transform parent { get; set; }
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = new Quaternion(0, 0, 0, 1);

        public bool IsChildOf(Transform ancestor) => ReferenceEquals(this, ancestor) || parent is object && parent.IsChildOf(ancestor);
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal readonly List<IEnumerator> routines = new List<IEnumerator>();

        // Runs to the first yield; Engine.EndOfFrame resumes it.
        public void StartCoroutine(IEnumerator routine)
        {
            // Any yielded value resumes at Engine.EndOfFrame, unlike Unity, where yielding null
            // resumes after the next frame's Update.
            if (routine.MoveNext())
            {
                routines.Add(routine);
            }
        }

        internal void Send(string message) =>
            GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
    }

    public static class Engine
    {
        public static void Update(float deltaTime)
        {
            Time.unscaledTime += deltaTime;
            List<MonoBehaviour> all = Object.live.OfType<MonoBehaviour>()
                .OrderBy(b => b.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0).ToList();
            foreach (MonoBehaviour b in all.Where(b => !b.started))
            {
                b.started = true;
                b.Send("Start");
            }
            all.ForEach(b => b.Send("Update"));
            all.ForEach(b => b.Send("LateUpdate"));
        }

        public static void EndOfFrame() => Object.live.OfType<MonoBehaviour>().ToList().ForEach(b => b.routines.RemoveAll(r => !r.MoveNext()));
    }
}
