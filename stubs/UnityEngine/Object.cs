// Stand-in for UnityEngine.Object (Unity engine). Not the real library: written from the game's calls.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject go)
            {
                GameObject clone = go.CloneTree(null);
                clone.name = go.name + "(Clone)";
                clone.ActivateParticles();
                return clone;
            }
            // A non-GameObject is copied field by field on its own, and the positioned overload
            // drops position and rotation for it; Unity instead clones a Component's whole
            // GameObject and returns the copy's component.
            Object copy = (Object)original.MemberwiseClone();
            copy.name = original.name + "(Clone)";
            return copy;
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            if (original is GameObject go)
            {
                GameObject clone = go.CloneTree(null);
                clone.name = go.name + "(Clone)";
                clone.transform.position = position;
                clone.transform.rotation = rotation;
                clone.ActivateParticles();
                return clone;
            }
            return Instantiate(original);
        }

        // Host-facing: components of type T on live GameObjects that are active in the hierarchy.
        public static T[] FindObjectsOfType<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject go in GameObject.all)
            {
                if (go.IsLive && go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is T t)
                        {
                            found.Add(t);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }
    }
}
