// A plain stand-in for the Unity engine, written for this game: the UI components and button
// events that the scripts and the host use. Nothing is drawn; the host's `show` prints them.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> mListeners = new List<UnityAction>();

        public void AddListener(UnityAction pCall)
        {
            mListeners.Add(pCall);
        }

        public void Invoke()
        {
            foreach (UnityAction lCall in mListeners)
            {
                lCall();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public enum Type { Simple, Filled }
        public enum FillMethod { Radial360 }

        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f, 1f);
        public Type type;
        public FillMethod fillMethod;
        public int fillOrigin;
        public bool fillClockwise;
        public float fillAmount = 1f;
    }

    public class Text : MonoBehaviour
    {
        public string text = string.Empty;
    }

    public class Dropdown : MonoBehaviour
    {
        public int value;
    }

    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>
        /// Loads at the end of the frame; a scene the host has not registered is not in the build.
        /// </summary>
        public static void LoadScene(string pSceneName)
        {
            Engine.LoadScene(pSceneName);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = Engine.sActiveScene };
        }
    }
}
