// A plain stand-in for the Unity engine, written from what src/ calls: objects, components and
// the transform tree. The frames and scene loads that drive them are in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#pragma warning disable CS0660, CS0661
namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        internal virtual bool Alive => !destroyed;

        // A destroyed object is false and compares equal to null, as a missing one does.
        public static implicit operator bool(Object obj) => !(obj is null) && obj.Alive;
        public static bool operator ==(Object a, Object b) => a ? (bool)b && ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Clone(original, position, rotation);
        public static void Destroy(Object obj) => Engine.Destroy(obj);
        public static void DontDestroyOnLoad(Object target) => Engine.Root(Engine.ObjectOf(target)).kept = true;
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public string tag = "Untagged";
        public int layer;
        public bool activeSelf { get; internal set; } = true;
        // Every transform is a RectTransform here, so a UI object needs no second kind.
        public Transform transform { get; }

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<RectTransform>();
            Engine.objects.Add(this);
        }

        internal bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>
        /// Adding a script calls no Awake here, unlike Unity, which wakes it at once on an active
        /// object; it waits for a scene load, SetActive(true) or Instantiate.
        /// </summary>
        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        // An object first activated in a running scene wakes its scripts at once.
        public void SetActive(bool value)
        {
            var waking = value && !activeSelf;
            activeSelf = value;
            if (waking) Engine.Wake(this);
        }

        public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);
        /// <summary>
        /// A tag that no object carries gives null here, where Unity throws if the tag is not
        /// defined.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        internal override bool Alive => gameObject;

        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
    }

    public class Transform : Component
    {
        public Vector3 localPosition, eulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        // Set, the object keeps its place in the world; set to null, it detaches.
        public Transform parent
        {
            get => parentTransform;
            set
            {
                var world = position;
                Attach(value);
                position = world;
            }
        }

        internal void Attach(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        Vector3 scale => parent is null ? localScale : Vector3.Scale(parent.scale, localScale);

        // A child follows its parent's position and scale, so a flipped parent flips its children.
        public Vector3 position
        {
            // A parent's rotation is ignored here: unlike Unity, a child's offset is not turned by
            // it, and eulerAngles stays local.
            get => parent is null ? localPosition : parent.position + Vector3.Scale(parent.scale, localPosition);
            set
            {
                if (parent is null) localPosition = value;
                else
                {
                    var s = parent.scale;
                    var offset = value - parent.position;
                    localPosition = new Vector3(offset.x / s.x, offset.y / s.y, offset.z / s.z);
                }
            }
        }

        float radians => eulerAngles.z * MathF.PI / 180;
        public Vector3 right => new Vector3(MathF.Cos(radians), MathF.Sin(radians), 0);
        public Vector3 up => new Vector3(-MathF.Sin(radians), MathF.Cos(radians), 0);

        /// <summary>
        /// Only a direct child's name matches here; Unity also takes a path such as a/b.
        /// </summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.gameObject.name == name);
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = value;
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class HideInInspectorAttribute : Attribute { }
}
