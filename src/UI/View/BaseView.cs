using DordaTra.LCC.App;
using UnityEngine;

namespace DordaTra.LCC.UI.View
{
    /// <summary>
    /// A view built from its layout and opened under the canvas root of its layer.
    /// </summary>
    public abstract class BaseView : MonoBehaviour
    {
        public abstract string uiPath { get; }

        public static T Open<T>(string path, LayerType layer) where T : BaseView
        {
            T view = Instantiate(Resources.Load<T>(path), UIMgr.Instance.GetLayerRoot(layer));
            view.Initialize();
            return view;
        }

        protected virtual void Initialize()
        {
        }

        public virtual void OnClose()
        {
        }
    }
}
