// A plain stand-in for the Unity engine, written for this game: vectors, colours and the maths
// helpers that the scripts call.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float pX, float pY)
        {
            x = pX;
            y = pY;
        }

        public static Vector2 operator *(Vector2 pV, float pF)
        {
            return new Vector2(pV.x * pF, pV.y * pF);
        }

        public static implicit operator Vector3(Vector2 pV)
        {
            return new Vector3(pV.x, pV.y, 0f);
        }

        public static implicit operator Vector2(Vector3 pV)
        {
            return new Vector2(pV.x, pV.y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
        public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

        public Vector3(float pX, float pY, float pZ)
        {
            x = pX;
            y = pY;
            z = pZ;
        }

        public static Vector3 operator +(Vector3 pA, Vector3 pB)
        {
            return new Vector3(pA.x + pB.x, pA.y + pB.y, pA.z + pB.z);
        }

        public static Vector3 operator -(Vector3 pA, Vector3 pB)
        {
            return new Vector3(pA.x - pB.x, pA.y - pB.y, pA.z - pB.z);
        }
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        /// <summary>
        /// Rotation of pAngle degrees about pAxis; a zero axis gives no rotation.
        /// </summary>
        public static Quaternion AngleAxis(float pAngle, Vector3 pAxis)
        {
            float lLength = Mathf.Sqrt(pAxis.x * pAxis.x + pAxis.y * pAxis.y + pAxis.z * pAxis.z);
            if (lLength == 0f)
            {
                return new Quaternion { w = 1f };
            }
            float lHalf = pAngle * Mathf.Deg2Rad / 2f;
            float lSin = Mathf.Sin(lHalf) / lLength;
            return new Quaternion { x = pAxis.x * lSin, y = pAxis.y * lSin, z = pAxis.z * lSin, w = Mathf.Cos(lHalf) };
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float pR, float pG, float pB, float pA)
        {
            r = pR;
            g = pG;
            b = pB;
            a = pA;
        }
    }

    public static class Mathf
    {
        public const float Deg2Rad = (float)(System.Math.PI / 180.0);

        public static float Sin(float pF) { return (float)System.Math.Sin(pF); }
        public static float Cos(float pF) { return (float)System.Math.Cos(pF); }
        public static float Sqrt(float pF) { return (float)System.Math.Sqrt(pF); }
        public static float Floor(float pF) { return (float)System.Math.Floor(pF); }
        public static float Round(float pF) { return (float)System.Math.Round(pF); }

        /// <summary>
        /// Eases from pFrom to pTo as pT goes 0 to 1 (clamped), slow at both ends.
        /// </summary>
        public static float SmoothStep(float pFrom, float pTo, float pT)
        {
            float lT = System.Math.Clamp(pT, 0f, 1f);
            lT = lT * lT * (3f - 2f * lT);
            return pFrom + (pTo - pFrom) * lT;
        }
    }

    public static class Random
    {
        static readonly System.Random sRandom = new System.Random();

        /// <summary>
        /// An int from pMin up to, not including, pMax.
        /// </summary>
        public static int Range(int pMin, int pMax)
        {
            return sRandom.Next(pMin, pMax);
        }
    }
}
