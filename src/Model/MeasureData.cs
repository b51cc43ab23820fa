using System.Collections.Generic;

namespace DordaTra.LCC.Model
{
    /// <summary>
    /// One saved measurement of a scene's measure.json; its points are right-handed, Z up.
    /// </summary>
    public class MeasureData
    {
        public MeasureType measureType;
        public List<float[]> points;
        public string description;
    }
}
