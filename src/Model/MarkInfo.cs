using System.Collections.Generic;

namespace DordaTra.LCC.Model
{
    /// <summary>
    /// The marks of a scene, as read from its mark.json.
    /// </summary>
    public class MarkInfo
    {
        public List<MarkData> marks = new List<MarkData>();

        /// <summary>
        /// Null when no mark has the id.
        /// </summary>
        public MarkData GetMarkData(int id)
        {
            return marks.Find(markData => markData.id == id);
        }
    }
}
