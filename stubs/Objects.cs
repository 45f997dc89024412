// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform): objects with a name, a tag and components, a parent/child hierarchy of transforms, and the
// component shortcuts that the game's scripts use. The frames, scenes and physics are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Only a GameObject can be passed here, because the argument is cast to one. In Unity,
        /// instantiating a component copies its whole object and returns the copied component, but
        /// this stub throws InvalidCastException.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Engine.Instantiate((GameObject)original, position, rotation);
        }

        public static void Destroy(Object obj) { Destroy(obj, 0); }

        /// <summary>
        /// Destroying a component throws InvalidCastException in this stub, unlike Unity, which
        /// removes just that component from its object.
        /// </summary>
        public static void Destroy(Object obj, float t) { Engine.Destroy((GameObject)obj, t); }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        // A new object enters the scene being built or played; Engine.Prefab takes a template out of it.
        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.scene.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public GUIText guiText { get { return GetComponent<GUIText>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public Component GetComponent(Type type) { return components.Find(type.IsInstanceOfType); }

        public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

        public void SendMessage(string methodName, object value)
        {
            foreach (var component in components.ToArray())
                if (component is MonoBehaviour behaviour) Engine.Call(behaviour, methodName, value);
        }

        public static GameObject Find(string name) { return Engine.scene.Find(o => o.name == name); }

        /// <summary>
        /// In this stub any tag gives its matching objects or an empty array, unlike Unity, which
        /// throws for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.scene.FindAll(o => o.tag == tag).ToArray(); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }
        public AudioSource audio { get { return gameObject.GetComponent<AudioSource>(); } }
        public Animation animation { get { return gameObject.animation; } }
        public Camera camera { get { return gameObject.GetComponent<Camera>(); } }
        public GUIText guiText { get { return gameObject.guiText; } }

        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

        // Instantiate's copy of this component and its field values.
        internal virtual Component Copy() { return (Component)MemberwiseClone(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine); }
    }

    public sealed class Transform : Component
    {
        Transform parentTransform;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        // Setting a parent keeps the world position and rotation, as in Unity.
        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                parentTransform = value;
                position = p;
                rotation = r;
            }
        }

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
            set { localPosition = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * (value - parentTransform.position); }
        }

        public Quaternion rotation
        {
            get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }

        public void Rotate(float xAngle, float yAngle, float zAngle) { localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle); }

        public void Translate(float x, float y, float z) { position = position + rotation * new Vector3(x, y, z); }
    }
}
