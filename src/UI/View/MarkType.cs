/*
 * Two values; None comes first, so it is the default (0).
 */
namespace DordaTra.LCC.UI.View
{
    public enum MarkType
    {
        None,
        View,
    }
}
