using System;
using System.IO;
using DordaTra.LCC.App;

namespace DordaTra.LCC.Res
{
    public class ResMgr : SingletonMono<ResMgr>
    {
        /// <summary>
        /// The file's bytes, or null with an error logged when it can't be read.
        /// </summary>
        public byte[] LoadBytes(string path)
        {
            try
            {
                return File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                Debugger.LogError($"load bytes {path} fail: {e.Message}");
                return null;
            }
        }
    }
}
