using System.IO;
using DordaTra.LCC.App;
using DordaTra.LCC.Model;
using Newtonsoft.Json;

namespace DordaTra.LCC.UI.Controller
{
    public class MarkController : SingletonMono<MarkController>
    {
        public const string FILE_NAME = "mark.json";

        private MarkInfo _markInfo;

        /// <summary>
        /// Read from mark.json in the scene folder on first use; empty when the folder has none.
        /// </summary>
        public MarkInfo markInfo
        {
            get
            {
                if (_markInfo == null)
                {
                    string path = Path.Combine(LCCCtrlMgr.Instance.BaseDir, FILE_NAME);
                    _markInfo = File.Exists(path) ? JsonConvert.DeserializeObject<MarkInfo>(File.ReadAllText(path)) : new MarkInfo();
                }

                return _markInfo;
            }
        }
    }
}
