using UnityEngine;

namespace DordaTra.Common.Utils
{
    /// <summary>
    /// Rules for polygons given by their vertices in order, in 3D.
    /// </summary>
    public static class GeometryUtil
    {
        /// <summary>
        /// The area of a planar polygon.
        /// </summary>
        public static float CalculateArea(Vector3[] points)
        {
            return Normal(points).magnitude / 2;
        }

        /// <summary>
        /// True when the outline is concave: it turns one way at one vertex and the other way at
        /// another. Straight runs count as neither.
        /// </summary>
        public static bool IsHollow(Vector3[] points)
        {
            Vector3 normal = Normal(points);
            bool hasLeft = false;
            bool hasRight = false;
            for (int i = 0, cnt = points.Length; i < cnt; i++)
            {
                Vector3 a = points[i];
                Vector3 b = points[(i + 1) % cnt];
                Vector3 c = points[(i + 2) % cnt];
                float turn = Vector3.Dot(Vector3.Cross(b - a, c - b), normal);
                if (turn > 1e-6f) hasLeft = true;
                if (turn < -1e-6f) hasRight = true;
            }

            return hasLeft && hasRight;
        }

        /// <summary>
        /// True when every point lies within tolerance of the plane of the first three.
        /// </summary>
        public static bool PointsAreCoplanar(Vector3[] points, float tolerance)
        {
            Vector3 normal = Vector3.Cross(points[1] - points[0], points[2] - points[0]).normalized;
            foreach (Vector3 point in points)
            {
                if (Mathf.Abs(Vector3.Dot(point - points[0], normal)) > tolerance)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// The sum of the vertices' cross products: along the polygon's normal, twice its area long.
        /// </summary>
        private static Vector3 Normal(Vector3[] points)
        {
            Vector3 sum = Vector3.zero;
            for (int i = 0, cnt = points.Length; i < cnt; i++)
            {
                sum += Vector3.Cross(points[i], points[(i + 1) % cnt]);
            }

            return sum;
        }
    }
}
