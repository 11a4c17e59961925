// Stand-in for Unity: GameObject, its components and the messages a host sends to them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class Object
    {
        private string objectName = "";

        public virtual string name {
            get { return objectName; }
            set { objectName = value; }
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();

        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; private set; }

        public GameObject(string name) {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public bool activeInHierarchy {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value) {
            // This only sets the flag. Unity's SetActive also sends OnEnable or OnDisable, and
            // Awake on first activation, to the object's scripts.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() {
            return components.OfType<T>().FirstOrDefault();
        }

        // The object itself, then its active descendants, depth first.
        public T[] GetComponentsInChildren<T>() {
            List<T> found = components.OfType<T>().ToList();
            foreach (Transform child in transform.children.Where(c => c.gameObject.activeSelf)) {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>() {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        // Calls the method of that name on each MonoBehaviour of an active object, as Unity's messages do.
        public void SendMessage(string methodName, object value = null) {
            if (!activeInHierarchy) {
                return;
            }
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToList()) {
                MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                // A component without the method is skipped in silence. Unity, by default, logs an
                // error when no component on the object receives the message.
                if (method == null) {
                    continue;
                }
                try {
                    method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
                } catch (TargetInvocationException e) {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public override string name {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() {
            return gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>() {
            return gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position;
        public Transform parent { get; private set; }

        public void SetParent(Transform newParent) {
            if (parent != null) {
                parent.children.Remove(this);
            }
            // Only the parent link changes here. Position is a plain field, so a child never moves
            // with its parent as it does in Unity.
            parent = newParent;
            if (newParent != null) {
                newParent.children.Add(this);
            }
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
    }
}
