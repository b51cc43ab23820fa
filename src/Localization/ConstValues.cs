/*
 * Holds script-term keys whose values equal their names, plus enums for transition status and UI
 * sorting layers.
 */
namespace DordaTra.LCC.Localization {
    public static class ScriptTerms {
        public const string ERROR_FILE_PATH_EMPTY = "ERROR_FILE_PATH_EMPTY";
        public const string ERROR_FILE_PATH_NOT_SPLAT = "ERROR_FILE_PATH_NOT_SPLAT";
        public const string ERROR_FILE_PATH_UNVALID = "ERROR_FILE_PATH_UNVALID";
    }
}
namespace DordaTra.LCC.App {
    public enum TransitionStatus
    {
        None,
        View = 2,
    }
    public enum UISortingLayer
    {
        None,
        Normal = 1,
        TitleBar = 8,
        /// <summary>
        /// Implicit values continue from TitleBar's 8: ToolBar is 9, Loading is 10.
        /// </summary>
        ToolBar,
        Loading,
        MessageBox = 99,
        Cursor = 100,
    }
}
