// Stand-in for UnityEngine.Vector4: a 4D vector.
using System;

namespace UnityEngine
{
    /// <summary>Stand-in for Unity's Vector4.</summary>
    [Serializable]
    public struct Vector4
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }
}
