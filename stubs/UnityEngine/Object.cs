// Stand-in for Unity: objects, components and the hierarchy of transforms. It keeps values and
// runs the scripts; it renders nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// This is only a null test; Unity also gives false for a destroyed object.
        /// </summary>
        public static implicit operator bool(Object exists) => exists != null;

        /// <summary>
        /// Copies the original's object with its components and children, points the copy's
        /// references to parts of the original at the copy's own parts, then calls Awake on the copies.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original as GameObject ?? ((Component)(Object)original).gameObject, map);
            foreach (var item in map.Values)
            {
                for (var type = item.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(item) is Object value && map.TryGetValue(value, out var own))
                        {
                            field.SetValue(item, own);
                        }
                    }
                }
            }
            copy.transform.SetParent(parent);
            foreach (var behaviour in map.Values.OfType<MonoBehaviour>())
            {
                PlayerLoop.Add(behaviour);
            }
            return (T)map[original];
        }

        private static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            // MemberwiseClone is shallow: reference fields other than Unity objects, such as
            // lists, stay shared between original and copy, where Unity gives the copy its own.
            var copy = (GameObject)source.MemberwiseClone();
            map[source] = copy;
            copy.components = source.components.Select(c => (Component)(map[c] = (Component)c.MemberwiseClone())).ToList();
            copy.transform.children = source.transform.children.Select(child => Copy(child.gameObject, map).transform).ToList();
            return copy;
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            // Every object starts with a RectTransform here; Unity's new GameObject gets a plain
            // Transform.
            components.Add(new RectTransform() { gameObject = this });
        }

        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public Transform transform => (Transform)components[0];

        /// <summary>
        /// Only the flag changes; Unity would also call OnEnable or OnDisable.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T() { gameObject = this };
            components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                PlayerLoop.Add(behaviour);
            }
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public int childCount => children.Count;
        /// <summary>
        /// Kept as set, without wrapping to 0..360.
        /// </summary>
        public Vector3 eulerAngles { get; set; }

        public void SetParent(Transform parent)
        {
            this.parent?.children.Remove(this);
            this.parent = parent;
            parent?.children.Add(this);
        }

        public Transform GetChild(int index) => children[index];

        public int GetSiblingIndex() => parent == null ? 0 : parent.children.IndexOf(this);
    }

    public class RectTransform : Transform
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
    }
}
