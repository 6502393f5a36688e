// Stand-in for the Unity engine, which no registry serves: the object model that src/ and host/ use.
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Copies the object and its components; a field that pointed at the original or one of its
        // components points at the copy's.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(original.name, original.tag);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = original.transform.localScale;
            var copies = new Dictionary<object, object> { [original] = copy, [original.transform] = copy.transform };
            foreach (Component component in original.components)
            {
                if (component is Transform) continue;
                Component clone = component.Clone(copy);
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (Component clone in copy.components)
            {
                for (System.Type type = clone.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(clone);
                        if (value != null && copies.TryGetValue(value, out object to)) field.SetValue(clone, to);
                    }
                }
            }
            return copy;
        }

        // The object leaves the scene at the end of the frame in which t seconds of game time have passed.
        public static void Destroy(Object obj, float t = 0f)
        {
            GameObject gameObject = (GameObject)obj;
            gameObject.destroyAt = System.Math.Min(gameObject.destroyAt, Engine.time + t);
        }
    }

    public class GameObject : Object
    {
        public string tag;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal double destroyAt = double.PositiveInfinity;

        // A new object stands in the scene; host/ takes a prefab template out of it again.
        public GameObject(string name, string tag = "Untagged")
        {
            this.name = name;
            this.tag = tag;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (Component component in components)
            {
                if (component is T found) return found;
            }
            return null;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.Find(o => o.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Engine.objects.FindAll(o => o.tag == tag).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        internal Component Clone(GameObject owner)
        {
            Component clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            return clone;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Run(routine);
        }
    }

    public class SerializeField : System.Attribute
    {
    }
}
