/*
 * The two perspective modes AppMgr.PerspectiveType can hold; SelfMode is its default value.
 */
namespace DordaTra.LCC.App
{
    public enum PerspectiveType
    {
        SelfMode,
        PivotMode,
    }
}
