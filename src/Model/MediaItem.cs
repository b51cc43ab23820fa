namespace DordaTra.LCC.Model
{
    public class MediaItem
    {
        /// <summary>
        /// "image" or "video".
        /// </summary>
        public string mediaType;

        /// <summary>
        /// Relative to the scene folder.
        /// </summary>
        public string path;
    }
}
