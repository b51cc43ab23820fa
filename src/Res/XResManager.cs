/*
 * Lists resource platforms and stores the current one.
 */
namespace DordaTra.LCC.Res {

    public enum EResPlatform {
        unknown = 0,
        standalonewindows,
        iOS,
        android,
        webgl,
    }

    public static class ResConf{
        /// <summary>
        /// Starts as unknown, the zero value.
        /// </summary>
        public static EResPlatform eResPlatform;
    }
}
