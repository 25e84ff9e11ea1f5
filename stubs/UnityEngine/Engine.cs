// A plain stand-in for the Unity engine, written for this game: the frame loop, messages,
// coroutines, physics triggers and scene loading that the host (Game/) drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// What the Unity player does between frames. Game/ registers the scenes and runs the frames.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> sObjects = new List<GameObject>();
        internal static readonly List<Object> sToDestroy = new List<Object>();
        internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> sScenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> sMessages = new Dictionary<(Type, string), MethodInfo>();
        static readonly HashSet<(BoxCollider2D, BoxCollider2D)> sTouching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        static bool sBuilding;
        static string sPendingScene;
        internal static string sActiveScene = string.Empty;
        internal static long sFrame;
        public static bool sQuit;

        public static IEnumerable<GameObject> Objects { get { return sObjects; } }

        public static void RegisterScene(string pName, Action pBuild)
        {
            sScenes[pName] = pBuild;
        }

        internal static void Add(GameObject pObject)
        {
            sObjects.Add(pObject);
        }

        /// <summary>
        /// Takes the object and its children out of the world: a prefab, never awakened.
        /// </summary>
        public static void MakePrefab(GameObject pObject)
        {
            pObject.mPrefab = true;
            sObjects.Remove(pObject);
            foreach (Transform lChild in pObject.transform.mChildren)
            {
                MakePrefab(lChild.gameObject);
            }
        }

        internal static GameObject Clone(GameObject pOriginal, Transform pParent)
        {
            GameObject lCopy = new GameObject(pOriginal.name + (pOriginal.transform.parent == null ? "(Clone)" : string.Empty));
            lCopy.tag = pOriginal.tag;
            lCopy.mActive = pOriginal.mActive;
            if (pParent != null)
            {
                lCopy.transform.SetParent(pParent);
            }
            lCopy.transform.localPosition = pOriginal.transform.localPosition;
            lCopy.transform.localScale = pOriginal.transform.localScale;
            lCopy.transform.rotation = pOriginal.transform.rotation;
            foreach (Component lComponent in pOriginal.mComponents)
            {
                if (!(lComponent is Transform))
                {
                    lComponent.CloneTo(lCopy);
                }
            }
            foreach (Transform lChild in pOriginal.transform.mChildren)
            {
                Clone(lChild.gameObject, lCopy.transform);
            }
            return lCopy;
        }

        /// <summary>
        /// Sends Awake to each component not yet awakened, when the object is active and in the world.
        /// </summary>
        internal static void Wake(GameObject pObject)
        {
            if (sBuilding || pObject.mPrefab || pObject.mDestroyed || !pObject.activeInHierarchy)
            {
                return;
            }
            foreach (Component lComponent in pObject.mComponents.ToArray())
            {
                if (lComponent is MonoBehaviour lBehaviour && !lBehaviour.mAwoken)
                {
                    lBehaviour.mAwoken = true;
                    Send(lBehaviour, "Awake");
                }
            }
            foreach (Transform lChild in pObject.transform.mChildren.ToArray())
            {
                Wake(lChild.gameObject);
            }
        }

        /// <summary>
        /// The most-derived declaration of the message, non-public too, or null.
        /// </summary>
        internal static MethodInfo FindMessage(Type pType, string pName)
        {
            if (!sMessages.TryGetValue((pType, pName), out MethodInfo lMethod))
            {
                for (Type lType = pType; lMethod == null && lType != typeof(MonoBehaviour); lType = lType.BaseType)
                {
                    foreach (MethodInfo lOne in lType.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (lOne.Name == pName)
                        {
                            lMethod = lOne;
                            break;
                        }
                    }
                }
                sMessages[(pType, pName)] = lMethod;
            }
            return lMethod;
        }

        /// <summary>
        /// Calls the message if the behaviour has it; an exception is printed and the frame goes on.
        /// </summary>
        internal static void Send(MonoBehaviour pBehaviour, string pName, params object[] pArgs)
        {
            MethodInfo lMethod = FindMessage(pBehaviour.GetType(), pName);
            if (lMethod == null)
            {
                return;
            }
            try
            {
                lMethod.Invoke(pBehaviour, lMethod.GetParameters().Length == 0 ? null : pArgs);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine(e.InnerException);
            }
        }

        static List<MonoBehaviour> LiveBehaviours()
        {
            List<MonoBehaviour> lLive = new List<MonoBehaviour>();
            foreach (GameObject lObject in sObjects)
            {
                if (lObject.activeInHierarchy)
                {
                    foreach (MonoBehaviour lBehaviour in lObject.GetComponents<MonoBehaviour>())
                    {
                        if (lBehaviour.mAwoken)
                        {
                            lLive.Add(lBehaviour);
                        }
                    }
                }
            }
            return lLive;
        }

        static void Tick(string pMessage)
        {
            foreach (MonoBehaviour lBehaviour in LiveBehaviours())
            {
                if (lBehaviour.mDestroyed || lBehaviour.gameObject.mDestroyed)
                {
                    continue;
                }
                if (!lBehaviour.mStarted)
                {
                    lBehaviour.mStarted = true;
                    Send(lBehaviour, "Start");
                }
                Send(lBehaviour, pMessage);
            }
        }

        /// <summary>
        /// One frame of 0.02 s: FixedUpdate, physics, Update, coroutines, then the Destroy calls and
        /// a pending scene load.
        /// </summary>
        public static void RunFrame()
        {
            // Exactly one FixedUpdate runs per frame, before Update. In Unity the number of
            // FixedUpdate calls per frame varies with frame time and can be zero or several.
            Tick("FixedUpdate");
            Physics();
            Tick("Update");
            foreach (Coroutine lCoroutine in sCoroutines.ToArray())
            {
                if (lCoroutine.Ready())
                {
                    lCoroutine.Step();
                }
            }
            DestroyPending();
            if (sPendingScene != null)
            {
                string lScene = sPendingScene;
                sPendingScene = null;
                Build(lScene);
            }
            Input.sUp.Clear();
            sFrame++;
        }

        static void DestroyPending()
        {
            foreach (Object lObject in sToDestroy.ToArray())
            {
                if (lObject is GameObject lGameObject)
                {
                    DestroyTree(lGameObject);
                    if (lGameObject.transform.parent != null)
                    {
                        lGameObject.transform.parent.mChildren.Remove(lGameObject.transform);
                    }
                }
                else if (lObject is Component lComponent && lComponent.gameObject != null)
                {
                    lComponent.mDestroyed = true;
                    lComponent.gameObject.mComponents.Remove(lComponent);
                }
            }
            sToDestroy.Clear();
        }

        static void DestroyTree(GameObject pObject)
        {
            pObject.mDestroyed = true;
            sObjects.Remove(pObject);
            foreach (Component lComponent in pObject.mComponents)
            {
                lComponent.mDestroyed = true;
            }
            foreach (Transform lChild in pObject.transform.mChildren)
            {
                DestroyTree(lChild.gameObject);
            }
        }

        internal static void LoadScene(string pName)
        {
            if (!sScenes.ContainsKey(pName))
            {
                Console.WriteLine("Scene '" + pName + "' couldn't be loaded: it is not in the build.");
                return;
            }
            sPendingScene = pName;
        }

        /// <summary>
        /// Destroys every root object not kept by DontDestroyOnLoad, builds the scene, then awakens it.
        /// </summary>
        static void Build(string pName)
        {
            foreach (GameObject lObject in sObjects.ToArray())
            {
                if (lObject.transform.parent == null && !lObject.mKeep)
                {
                    DestroyTree(lObject);
                }
            }
            sActiveScene = pName;
            sBuilding = true;
            sScenes[pName]();
            sBuilding = false;
            foreach (GameObject lObject in sObjects.ToArray())
            {
                if (lObject.transform.parent == null)
                {
                    Wake(lObject);
                }
            }
        }

        /// <summary>
        /// Moves each object with a Rigidbody2D, then sends OnTriggerEnter2D when two boxes start to
        /// overlap and OnTriggerStay2D while they do, where at least one side has a Rigidbody2D.
        /// </summary>
        static void Physics()
        {
            List<BoxCollider2D> lBoxes = new List<BoxCollider2D>();
            HashSet<GameObject> lBodies = new HashSet<GameObject>();
            foreach (GameObject lObject in sObjects.ToArray())
            {
                if (!lObject.activeInHierarchy)
                {
                    continue;
                }
                Rigidbody2D lBody = lObject.GetComponent<Rigidbody2D>();
                if (lBody != null)
                {
                    // Only velocity moves a body here, with no gravity, drag or contact response.
                    // In Unity a dynamic Rigidbody2D falls under gravity by default and is pushed
                    // apart from solid colliders.
                    lObject.transform.localPosition += (Vector3)(lBody.velocity * Time.deltaTime);
                    lBodies.Add(lObject);
                }
                lBoxes.AddRange(lObject.GetComponents<BoxCollider2D>());
            }
            HashSet<(BoxCollider2D, BoxCollider2D)> lNow = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < lBoxes.Count; i++)
            {
                for (int j = i + 1; j < lBoxes.Count; j++)
                {
                    BoxCollider2D lA = lBoxes[i];
                    BoxCollider2D lB = lBoxes[j];
                    if (lA.gameObject != lB.gameObject && (lBodies.Contains(lA.gameObject) || lBodies.Contains(lB.gameObject)) && lA.Overlaps(lB))
                    {
                        lNow.Add((lA, lB));
                        // Every overlap is reported as a trigger, because colliders here have no
                        // isTrigger flag; Unity sends trigger messages only when one collider is a
                        // trigger, and collision messages otherwise. Pairs that stop overlapping
                        // leave sTouching without an OnTriggerExit2D, which Unity would send.
                        string lMessage = sTouching.Contains((lA, lB)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                        SendAll(lA.gameObject, lMessage, lB);
                        SendAll(lB.gameObject, lMessage, lA);
                    }
                }
            }
            sTouching.Clear();
            sTouching.UnionWith(lNow);
        }

        static void SendAll(GameObject pObject, string pMessage, Collider2D pOther)
        {
            foreach (MonoBehaviour lBehaviour in pObject.GetComponents<MonoBehaviour>())
            {
                if (lBehaviour.mAwoken)
                {
                    Send(lBehaviour, pMessage, pOther);
                }
            }
        }

        public static void HoldKey(KeyCode pKey)
        {
            Input.sHeld.Add(pKey);
        }

        public static void ReleaseKey(KeyCode pKey)
        {
            if (Input.sHeld.Remove(pKey))
            {
                Input.sUp.Add(pKey);
            }
        }
    }

    public sealed class Coroutine
    {
        readonly MonoBehaviour mOwner;
        readonly IEnumerator mRoutine;
        double mWaitUntil;
        long mFrame;

        internal Coroutine(MonoBehaviour pOwner, IEnumerator pRoutine)
        {
            mOwner = pOwner;
            mRoutine = pRoutine;
        }

        internal bool Ready()
        {
            return Engine.sFrame > mFrame && Engine.sFrame * (double)Time.deltaTime >= mWaitUntil - 1e-6;
        }

        /// <summary>
        /// Runs to the next yield; a WaitForSeconds waits that long, any other value one frame.
        /// The coroutine ends with its object.
        /// </summary>
        internal void Step()
        {
            Engine.sCoroutines.Remove(this);
            if (mOwner.mDestroyed || mOwner.gameObject.mDestroyed)
            {
                return;
            }
            try
            {
                if (!mRoutine.MoveNext())
                {
                    return;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return;
            }
            mFrame = Engine.sFrame;
            mWaitUntil = mRoutine.Current is WaitForSeconds lWait ? Time.time + (double)lWait.mSeconds : 0;
            Engine.sCoroutines.Add(this);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float mSeconds;

        public WaitForSeconds(float pSeconds)
        {
            mSeconds = pSeconds;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s for every frame. In Unity, deltaTime inside Update is the measured
        /// length of the last frame, and only FixedUpdate sees the fixed step.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float time { get { return (float)(Engine.sFrame * (double)deltaTime); } }
    }

    public enum KeyCode
    {
        Return, Space, UpArrow, DownArrow, C, V, X, Z
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> sHeld = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> sUp = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode pKey)
        {
            return sHeld.Contains(pKey);
        }

        public static bool GetKeyUp(KeyCode pKey)
        {
            return sUp.Contains(pKey);
        }
    }

    public static class Debug
    {
        public static void Log(object pMessage)
        {
            Console.WriteLine(pMessage);
        }
    }

    public static class Application
    {
        public static string persistentDataPath
        {
            // A PersistentData folder under the current working directory, unlike Unity, which
            // gives a per-user application data folder that depends on the platform.
            get { return System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(), "PersistentData"); }
        }

        /// <summary>
        /// No browser here: the URL is printed.
        /// </summary>
        public static void OpenURL(string pURL)
        {
            Console.WriteLine("open url: " + pURL);
        }

        public static void Quit()
        {
            Engine.sQuit = true;
        }
    }
}
