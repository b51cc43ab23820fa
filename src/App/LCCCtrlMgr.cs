using UnityEngine;

namespace DordaTra.LCC.App
{
    /// <summary>
    /// The open scene. Its data is right-handed with Z up, the engine left-handed with Y up.
    /// </summary>
    public class LCCCtrlMgr : SingletonMono<LCCCtrlMgr>
    {
        /// <summary>
        /// The open scene folder, set by whoever opens it.
        /// </summary>
        public string BaseDir { get; set; }

        public Vector3 LCCObjectToWorldSpace(Vector3 point)
        {
            return new Vector3(point.x, point.z, point.y);
        }

        /// <summary>
        /// The same change of basis for a rotation: the axis is swapped like a point and, as the
        /// handedness flips, the angle turns the other way.
        /// </summary>
        public Quaternion LCCObjectToWorldSpace(Quaternion rotation)
        {
            return new Quaternion(-rotation.x, -rotation.z, -rotation.y, rotation.w);
        }
    }
}
