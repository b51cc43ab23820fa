using UnityEngine;

namespace DordaTra.LCC.App
{
    public static class Extensions
    {
        /// <summary>
        /// A copy under parent, else beside the original. It keeps the original's active state.
        /// </summary>
        public static T GenerateCopy<T>(this GameObject gameObject, Transform parent = null)
        {
            GameObject copy = Object.Instantiate(gameObject, parent != null ? parent : gameObject.transform.parent);
            return copy.GetComponent<T>();
        }

        public static void SetScaleZero(this Transform transform)
        {
            transform.localScale = Vector3.zero;
        }

        public static void SetScaleOne(this Transform transform)
        {
            transform.localScale = Vector3.one;
        }

        public static Vector3 ToVector3(this float[] values)
        {
            return new Vector3(values[0], values[1], values[2]);
        }

        /// <summary>
        /// The values in the order x, y, z, w.
        /// </summary>
        public static Quaternion ToQuaternion(this float[] values)
        {
            return new Quaternion(values[0], values[1], values[2], values[3]);
        }
    }
}
