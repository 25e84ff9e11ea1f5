// A plain stand-in for the Unity engine, written for this game: objects, components, transforms
// and behaviours, with only the members that src/ and Game/ call.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string mName = string.Empty;
        internal bool mDestroyed;

        public virtual string name
        {
            get { return mName; }
            set { mName = value; }
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object pObject)
        {
            Engine.sToDestroy.Add(pObject);
        }

        /// <summary>
        /// Only a GameObject passes the cast here, and a component throws InvalidCastException,
        /// whereas Unity keeps the component's whole GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object pTarget)
        {
            ((GameObject)pTarget).mKeep = true;
        }

        /// <summary>
        /// The original must be a GameObject here, and a component throws on the cast, whereas
        /// Unity clones its GameObject and returns the copied component.
        /// </summary>
        public static T Instantiate<T>(T pOriginal) where T : Object
        {
            return Instantiate(pOriginal, null);
        }

        public static T Instantiate<T>(T pOriginal, Transform pParent) where T : Object
        {
            GameObject lClone = Engine.Clone((GameObject)(Object)pOriginal, pParent);
            Engine.Wake(lClone);
            return (T)(Object)lClone;
        }

        public static T Instantiate<T>(T pOriginal, Vector3 pPosition, Quaternion pRotation, Transform pParent) where T : Object
        {
            GameObject lClone = Engine.Clone((GameObject)(Object)pOriginal, pParent);
            lClone.transform.position = pPosition;
            lClone.transform.rotation = pRotation;
            Engine.Wake(lClone);
            return (T)(Object)lClone;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> mComponents = new List<Component>();
        internal bool mActive = true;
        internal bool mKeep;
        internal bool mPrefab;
        public string tag = "Untagged";
        public readonly Transform transform;

        public GameObject(string pName)
        {
            name = pName;
            // Every GameObject gets a RectTransform in this stub; in Unity a plain new GameObject
            // gets a Transform.
            transform = new RectTransform();
            Attach(transform);
            Engine.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return mActive; } }

        public bool activeInHierarchy
        {
            get { return mActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool pValue)
        {
            mActive = pValue;
            Engine.Wake(this);
        }

        internal void Attach(Component pComponent)
        {
            pComponent.mGameObject = this;
            mComponents.Add(pComponent);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T lComponent = new T();
            Attach(lComponent);
            Engine.Wake(this);
            return lComponent;
        }

        public T GetComponent<T>()
        {
            foreach (Component lComponent in mComponents)
            {
                if (lComponent is T lFound)
                {
                    return lFound;
                }
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> lFound = new List<T>();
            foreach (Component lComponent in mComponents)
            {
                if (lComponent is T lOne)
                {
                    lFound.Add(lOne);
                }
            }
            return lFound.ToArray();
        }

        /// <summary>
        /// The earliest created active object of that name, or null.
        /// </summary>
        public static GameObject Find(string pName)
        {
            foreach (GameObject lObject in Engine.sObjects)
            {
                if (lObject.name == pName && lObject.activeInHierarchy)
                {
                    return lObject;
                }
            }
            return null;
        }

        /// <summary>
        /// A tag that nothing carries gives an empty array here; Unity throws for a tag that is not
        /// defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string pTag)
        {
            List<GameObject> lFound = new List<GameObject>();
            foreach (GameObject lObject in Engine.sObjects)
            {
                if (lObject.tag == pTag && lObject.activeInHierarchy)
                {
                    lFound.Add(lObject);
                }
            }
            return lFound.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject mGameObject;

        public GameObject gameObject { get { return mGameObject; } }
        public Transform transform { get { return mGameObject.transform; } }

        public override string name
        {
            get { return mGameObject.name; }
            set { mGameObject.name = value; }
        }

        public string tag
        {
            get { return mGameObject.tag; }
            set { mGameObject.tag = value; }
        }

        public T GetComponent<T>()
        {
            return mGameObject.GetComponent<T>();
        }

        internal Component CloneTo(GameObject pObject)
        {
            Component lCopy = (Component)MemberwiseClone();
            pObject.Attach(lCopy);
            lCopy.OnCloned();
            return lCopy;
        }

        internal virtual void OnCloned()
        {
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> mChildren = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        /// <summary>
        /// A plain field that ignores the parent, unlike Unity, where rotation is the world
        /// rotation built from the parents.
        /// </summary>
        public Quaternion rotation = new Quaternion { w = 1f };
        Transform mParent;

        public Transform parent { get { return mParent; } }
        public int childCount { get { return mChildren.Count; } }

        public Transform GetChild(int pIndex)
        {
            return mChildren[pIndex];
        }

        /// <summary>
        /// World position: the parent's position plus localPosition.
        /// </summary>
        public Vector3 position
        {
            // Only offsets are added; Unity also applies the parent's rotation and scale.
            get { return mParent == null ? localPosition : mParent.position + localPosition; }
            set { localPosition = mParent == null ? value : value - mParent.position; }
        }

        /// <summary>
        /// Keeps the world position, as Unity does.
        /// </summary>
        public void SetParent(Transform pParent)
        {
            Vector3 lWorld = position;
            if (mParent != null)
            {
                mParent.mChildren.Remove(this);
            }
            mParent = pParent;
            if (pParent != null)
            {
                pParent.mChildren.Add(this);
            }
            position = lWorld;
        }

        /// <summary>
        /// A direct child by name, inactive ones too.
        /// </summary>
        public Transform Find(string pName)
        {
            // A name containing slashes is compared as one whole name, not followed as a path as
            // Unity does.
            foreach (Transform lChild in mChildren)
            {
                if (lChild.name == pName)
                {
                    return lChild;
                }
            }
            return null;
        }

        public Transform FindChild(string pName)
        {
            return Find(pName);
        }
    }

    public class RectTransform : Transform
    {
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool mAwoken;
        internal bool mStarted;

        internal override void OnCloned()
        {
            mAwoken = false;
            mStarted = false;
        }

        public Coroutine StartCoroutine(IEnumerator pRoutine)
        {
            Coroutine lCoroutine = new Coroutine(this, pRoutine);
            lCoroutine.Step();
            return lCoroutine;
        }

        /// <summary>
        /// Starts the method of that name, private ones too.
        /// </summary>
        public Coroutine StartCoroutine(string pMethodName)
        {
            return StartCoroutine((IEnumerator)Engine.FindMessage(GetType(), pMethodName).Invoke(this, null));
        }
    }
}
