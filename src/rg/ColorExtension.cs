/*
 * Returns a copy of a Color with only its alpha changed; the caller's value is untouched.
 */
using UnityEngine;

namespace rg
{
    public static class ColorExtension
    {
        public static Color SetAlpha(this Color c, float a)
        {
            c.a = a;
            return c;
        }
    }
}
