// Stand-in for Unity: Object, GameObject, Component, Transform and MonoBehaviour, written from the scripts' calls.
// Nothing renders or moves by itself; EngineHost sends the messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in Unity
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed;
            bool bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        // Destroys at once; a GameObject takes its components with it
        public static void Destroy(Object obj)
        {
            // Unity waits until after the current Update loop; here destruction happens
            // immediately. A component destroyed on its own stays in its object's list, so
            // GetComponent can still return it, though it then compares equal to null.
            if (obj is GameObject gameObject)
            {
                GameObject.all.Remove(gameObject);
                gameObject.components.ForEach(c => c.destroyed = true);
            }
            if ((object)obj != null)
            {
                obj.destroyed = true;
            }
        }

        // Clones tag, layer, active state and every component with its field values, then sends Awake.
        // The parent is not kept: the stand-in has no hierarchy.
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent = null)
        {
            GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag, layer = original.layer };
            copy.SetActive(original.activeSelf);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.components.Skip(1))
            {
                // This is a shallow copy: fields that point at the original's own components keep
                // pointing there, whereas Unity's Instantiate redirects such references to the
                // copy.
                Component clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                copy.components.Add(clone);
            }
            copy.components.ForEach(c => EngineHost.Send(c, "Awake"));
            return copy;
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.kept = true;
        }

        // The first live component of type T on an active object
        public static T FindObjectOfType<T>() where T : Object
        {
            return GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal List<Component> components = new List<Component>();
        internal bool kept;
        internal bool prefab;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; private set; } = true;
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            all.Add(this);
        }

        public void SetActive(bool value)
        {
            // Only the flag changes here; Unity would also send OnEnable or OnDisable to the
            // object's scripts.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            if (!prefab)
            {
                EngineHost.Send(component, "Awake");
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        // Calls the method of that name on every component that has it
        public void SendMessage(string methodName, object value)
        {
            components.ToList().ForEach(c => EngineHost.Send(c, methodName, value));
        }
    }

    public class Component : Object
    {
        internal bool started;
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public void Translate(Vector3 translation, Space relativeTo)
        {
            position += translation;
        }
    }

    public enum Space { World }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            EngineHost.StartRoutine(this, routine, null);
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.StartRoutine(this, Delay(methodName, time), methodName);
        }

        public void CancelInvoke(string methodName)
        {
            EngineHost.CancelInvoke(this, methodName);
        }

        private IEnumerator Delay(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            EngineHost.Send(this, methodName);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }
}
