/*
 * Canvas layers; UIMgr creates one root object per value and names it after the value.
 */
namespace DordaTra.LCC.UI.View
{
    public enum LayerType
    {
        UI,
    }
}
