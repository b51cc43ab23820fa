using System.Collections.Generic;

namespace DordaTra.LCC.Model
{
    /// <summary>
    /// One mark. Positions and rotations are in the scene's right-handed, Z-up space; a rotation is
    /// given as viewEuler (degrees) or, when that is absent, as the quaternion viewRotation.
    /// </summary>
    public class MarkData
    {
        public int id;
        public string title;
        public string description;
        public string link;
        public string linkTitle;
        public float[] markPosition;
        public float[] viewPosition;
        public float[] viewEuler;
        public float[] viewRotation;
        public List<MediaItem> medias;

        /// <summary>
        /// The first media item, or null when there is none.
        /// </summary>
        public MediaItem GetFirstMediaItem()
        {
            return medias != null && medias.Count > 0 ? medias[0] : null;
        }
    }
}
