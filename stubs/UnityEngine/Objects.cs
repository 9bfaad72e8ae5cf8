// Stand-in of the Unity engine: objects, components, behaviours and transforms.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        /// <summary>
        /// False for a missing or destroyed object, as Unity's own objects test.
        /// </summary>
        public static implicit operator bool(Object exists) => exists != null && !exists.destroyed;

        /// <summary>
        /// Only this object and its components are copied here. Unlike Unity's Instantiate, child
        /// objects are not copied.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) =>
            original.Clone(position, rotation);

        /// <summary>
        /// The object leaves the scene at the end of the frame.
        /// </summary>
        public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);

        public static T FindObjectOfType<T>() where T : Component => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Component =>
            Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool inScene;

        public GameObject(string name = "New Game Object") : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            this.inScene = inScene;
            transform = new Transform();
            Attach(transform);
            if (inScene)
            {
                Engine.objects.Add(this);
            }
        }

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Any string is accepted as a tag here. Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Adds first what the type's RequireComponent attributes name; a behaviour of an active
        /// object in the scene wakes and is enabled at once.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent required in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (!components.Any(c => required.m_Type0.IsInstanceOfType(c)))
                {
                    AddComponent(required.m_Type0);
                }
            }
            Component component = (Component)Activator.CreateInstance(componentType);
            Attach(component);
            if (inScene && activeInHierarchy && component is MonoBehaviour behaviour)
            {
                Engine.Enable(behaviour);
            }
            return component;
        }

        void Attach(Component component)
        {
            component.gameObject = this;
            // The name is copied once. Unity's component name reads the GameObject's current name,
            // so a later rename would not show here.
            component.name = name;
            components.Add(component);
        }

        /// <summary>
        /// OnEnable or OnDisable runs on the behaviours of this object and of its active children
        /// when the object's state in the hierarchy changes.
        /// </summary>
        public void SetActive(bool value)
        {
            bool before = activeInHierarchy;
            activeSelf = value;
            if (inScene && before != activeInHierarchy)
            {
                Switch(value);
            }
        }

        void Switch(bool on)
        {
            foreach (MonoBehaviour behaviour in components.OfType<MonoBehaviour>().ToArray())
            {
                if (on)
                {
                    Engine.Enable(behaviour);
                }
                else
                {
                    Engine.Call(behaviour, "OnDisable");
                }
            }
            foreach (Transform child in transform.children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    child.gameObject.Switch(on);
                }
            }
        }

        /// <summary>
        /// Copies the object and its components into the scene; fields that pointed at the original
        /// object or one of its components point at the copy's.
        /// </summary>
        internal GameObject Clone(Vector3 position, Quaternion rotation)
        {
            GameObject copy = new GameObject(name + "(Clone)") { tag = tag, activeSelf = activeSelf };
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            var copies = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [this] = copy, [transform] = copy.transform };
            foreach (Component component in components.Skip(1))
            {
                // MemberwiseClone copies private fields as well. Unity's Instantiate resets fields
                // it does not serialize to their defaults, so a copy here can carry state that a
                // Unity copy would not.
                Component clone = (Component)component.Copy();
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.awake = behaviour.started = false;
                }
                copies[component] = clone;
                copy.Attach(clone);
            }
            foreach (Component clone in copy.components.Skip(1))
            {
                for (Type type = clone.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (field.GetValue(clone) is object value && copies.TryGetValue(value, out object replacement))
                        {
                            field.SetValue(clone, replacement);
                        }
                    }
                }
            }
            if (copy.activeInHierarchy)
            {
                copy.Switch(true);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal object Copy() => MemberwiseClone();
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, 0);

        /// <summary>
        /// Calls the method after time seconds, then every repeatRate seconds (once when it is 0).
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) =>
            Engine.invokes.Add(new Engine.Invocation { target = this, method = methodName, due = Engine.now + time, repeat = repeatRate });

        public void CancelInvoke() => Engine.invokes.RemoveAll(i => i.target == this);

        public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName);

        /// <summary>
        /// The scripts start plain methods by name, so the method runs to its end at once.
        /// </summary>
        public void StartCoroutine(string methodName) => Engine.Call(this, methodName);
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPosition;
        Quaternion localRotation = Quaternion.identity;

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition;
            set => localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        /// <summary>
        /// A new parent keeps the world position and rotation.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 worldPosition = position;
                Quaternion worldRotation = rotation;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);

        public void Translate(Vector3 translation) => position = position + rotation * translation;
    }
}
