// Stands in for the Unity engine: objects, their components and transforms, copying prefabs into
// the scene and destroying objects at the end of the frame.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Copies the whole object of original, children and components, into the scene; fields of
        // the copies that referred into the original refer to their copies.
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            GameObject root = original as GameObject ?? ((Component)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            GameObject copy = root.Copy(copies);
            foreach (Component c in copies.Values.OfType<Component>())
            {
                for (System.Type t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && copies.TryGetValue(o, out Object oCopy))
                            f.SetValue(c, oCopy);
                if (c is Transform tc)
                    tc.children = tc.children.Select(child => (Transform)copies[child]).ToList();
            }
            copy.transform.parent = null;
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Scene.Add(copy);
            return copies[original];
        }

        internal Object Clone() => (Object)MemberwiseClone();

        public static void Destroy(Object obj) { Scene.destroyed.Add((GameObject)obj); }
        public static void DestroyObject(Object obj) { Destroy(obj); }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public Component GetComponent(string type) => gameObject.GetComponent(type);
    }

    public class MonoBehaviour : Component { }

    public class GameObject : Object
    {
        public string tag;
        internal List<Component> components = new List<Component>();

        // The host's way to build an object: a Transform first, then the given components.
        public GameObject(string name, string tag = "Untagged", params Component[] add)
        {
            this.name = name;
            this.tag = tag;
            foreach (Component c in add.Prepend(new Transform()))
            {
                c.gameObject = this;
                components.Add(c);
            }
        }

        public Transform transform => (Transform)components[0];
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Scene.objects.Where(g => g.tag == tag).ToArray();

        internal GameObject Copy(Dictionary<Object, Object> copies)
        {
            var copy = (GameObject)Clone();
            copies[this] = copy;
            copy.components = components.Select(c =>
            {
                var cc = (Component)c.Clone();
                cc.gameObject = copy;
                copies[c] = cc;
                return cc;
            }).ToList();
            foreach (Transform child in transform.children)
                child.gameObject.Copy(copies);
            return copy;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();

        // The host's way to hang this transform under another, keeping its local place.
        public void SetParent(Transform newParent)
        {
            parent = newParent;
            newParent.children.Add(this);
        }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : parent.rotation.Inverse * (value - parent.position);
        }
        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : parent.rotation.Inverse * value;
        }
        public Transform GetChild(int index) => children[index];
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
    }
}
