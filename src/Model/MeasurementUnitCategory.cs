/*
 * Unit systems for measurements; ToolBarController starts with Metric, the enum's default value.
 */
namespace DordaTra.LCC.Model
{
    public enum MeasurementUnitCategory
    {
        Metric,
        Imperial,
    }
}
