// Stand-in for the Unity engine (not Unity's code): engine objects, components and the callbacks the engine sends them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastInstanceID;
        readonly int instanceID = ++lastInstanceID;
        bool destroyed;

        public string name { get; set; }

        public int GetInstanceID() => instanceID;

        // Unity's objects read as null once destroyed.
        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed, yNull = y is null || y.destroyed;
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other) => other is Object o && this == o;

        public override int GetHashCode() => instanceID;

        public static void DestroyImmediate(Object obj)
        {
            if (obj == null) return;
            if (obj is Behaviour behaviour) behaviour.enabled = false;
            obj.SendCallback("OnDestroy");
            // Destroying a GameObject here leaves its components alive and sends them no
            // OnDestroy, whereas Unity destroys them along with it.
            if (obj is Component component) component.gameObject.components.Remove(component);
            obj.destroyed = true;
        }

        // The engine calls a callback by its name, whatever its access, on the class or a base class.
        internal void SendCallback(string callback)
        {
            for (Type type = GetType(); type != null; type = type.BaseType)
            {
                MethodInfo method = type.GetMethod(callback, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    // An exception thrown by the callback reaches the caller here, whereas Unity
                    // catches it, logs it and goes on.
                    method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name) { this.name = name; }

        // As the editor does for a component a user adds to an [ExecuteAlways] script: OnEnable, then Reset.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this, name = name };
            components.Add(component);
            // No Awake is sent here, while Unity sends Awake before OnEnable.
            component.SendCallback("OnEnable");
            component.SendCallback("Reset");
            return component;
        }

        public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Component GetComponent(Type type) => gameObject.GetComponent(type);
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                SendCallback(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour { }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// No Awake or OnEnable is sent to the new object here, unlike Unity's CreateInstance.
        /// </summary>
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
    }

    public static class Resources
    {
        // Reads Resources/<name>.asset beside the program: one "field: value" line for each public field to set.
        public static T Load<T>(string name) where T : Object
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Resources", name + ".asset");
            if (!File.Exists(path)) return null;
            ScriptableObject asset = ScriptableObject.CreateInstance(typeof(T));
            asset.name = name;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split(':', 2, StringSplitOptions.TrimEntries);
                FieldInfo field = parts.Length == 2 ? typeof(T).GetField(parts[0]) : null;
                if (field == null) continue;
                // Only Material and Texture2D fields get values, a Texture2D from text such as
                // "64x32" split at the x; Unity restores every serialized field of the asset.
                if (field.FieldType == typeof(Material))
                    field.SetValue(asset, new Material(Shader.Find(parts[1])));
                else if (field.FieldType == typeof(Texture2D))
                {
                    string[] size = parts[1].Split('x');
                    field.SetValue(asset, new Texture2D(int.Parse(size[0]), int.Parse(size[1])));
                }
            }
            return (T)(Object)asset;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);

        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
    }
}
