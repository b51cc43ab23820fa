/*
 * Kinds of measurement, which the console's measure action parses case-insensitively.
 */
namespace DordaTra.LCC.Model
{
    public enum MeasureType
    {
        Distance,
        Area,
    }
}
