// A plain stand-in for the Unity engine, written for this game: resources, sprites, sound (the
// sound device's stand-in prints what it plays) and 2D physics components.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text;
    }

    public class Sprite : Object
    {
    }

    public class AudioClip : Object
    {
        public float length;
    }

    public static class Resources
    {
        /// <summary>
        /// Loads from Resources/ beside the program, by path without extension: a TextAsset from
        /// path.txt, a Sprite or AudioClip from any file path.*; null when there is none.
        /// </summary>
        public static T Load<T>(string pPath) where T : Object
        {
            string lPath = Path.Combine(AppContext.BaseDirectory, "Resources", pPath);
            string lFolder = Path.GetDirectoryName(lPath);
            string lName = Path.GetFileName(lPath);
            if (typeof(T) == typeof(TextAsset))
            {
                return File.Exists(lPath + ".txt") ? (T)(Object)new TextAsset { name = lName, text = File.ReadAllText(lPath + ".txt") } : null;
            }
            string[] lFiles = Directory.Exists(lFolder) ? Directory.GetFiles(lFolder, lName + ".*") : new string[0];
            if (lFiles.Length == 0)
            {
                return null;
            }
            if (typeof(T) == typeof(AudioClip))
            {
                return (T)(Object)new AudioClip { name = lName, length = WaveLength(lFiles[0]) };
            }
            return (T)(Object)new Sprite { name = lName };
        }

        /// <summary>
        /// Seconds of a plain 44-byte-header WAV file: data size over bytes a second.
        /// </summary>
        static float WaveLength(string pFile)
        {
            byte[] lBytes = File.ReadAllBytes(pFile);
            return lBytes.Length < 44 ? 0f : BitConverter.ToInt32(lBytes, 40) / (float)BitConverter.ToInt32(lBytes, 28);
        }
    }

    /// <summary>
    /// The sound device's stand-in: nothing is heard; Play and PlayOneShot print the clip's name.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        bool mPlaying;
        float mStartTime;

        public bool isPlaying
        {
            get { return mPlaying && (loop || Time.time < mStartTime + clip.length); }
        }

        public void Play()
        {
            mPlaying = true;
            mStartTime = Time.time;
            Console.WriteLine("sound: " + clip.name);
        }

        public void Stop()
        {
            mPlaying = false;
        }

        public void PlayOneShot(AudioClip pClip)
        {
            Console.WriteLine("sound: " + pClip.name);
        }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size;

        /// <summary>
        /// Boxes at position + offset; a box of no area touches nothing.
        /// </summary>
        internal bool Overlaps(BoxCollider2D pOther)
        {
            Vector3 lA = transform.position + (Vector3)offset;
            Vector3 lB = pOther.transform.position + (Vector3)pOther.offset;
            return size.x * size.y > 0 && pOther.size.x * pOther.size.y > 0
                && Math.Abs(lA.x - lB.x) * 2 < size.x + pOther.size.x
                && Math.Abs(lA.y - lB.y) * 2 < size.y + pOther.size.y;
        }
    }
}
