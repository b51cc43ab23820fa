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
            Vector3 sum = Vector3.zero;
            for (int i = 0, cnt = points.Length; i < cnt; i++)
            {
                sum += Vector3.Cross(points[i], points[(i + 1) % cnt]);
            }

            // The sum of the vertices' cross products is along the normal, twice the area long.
            return sum.magnitude / 2;
        }

        /// <summary>
        /// True when the outline is concave or crosses itself: it turns one way at one vertex and
        /// the other way at another. Straight runs count as neither.
        /// </summary>
        public static bool IsHollow(Vector3[] points)
        {
            Vector3 firstTurn = Vector3.zero;
            for (int i = 0, cnt = points.Length; i < cnt; i++)
            {
                Vector3 a = points[i];
                Vector3 b = points[(i + 1) % cnt];
                Vector3 c = points[(i + 2) % cnt];
                Vector3 turn = Vector3.Cross(b - a, c - b);
                if (firstTurn == Vector3.zero)
                    firstTurn = turn;
                else if (Vector3.Dot(turn, firstTurn) < 0)
                    return true;
            }

            return false;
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
    }
}
