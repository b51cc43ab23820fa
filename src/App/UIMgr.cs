using System.Collections.Generic;
using DordaTra.LCC.UI.View;
using UnityEngine;

namespace DordaTra.LCC.App
{
    /// <summary>
    /// The canvas: it covers the screen with its origin at the centre and scale 1, and holds one
    /// root per LayerType for the views.
    /// </summary>
    public class UIMgr : SingletonMono<UIMgr>
    {
        private readonly Dictionary<LayerType, Transform> _layerRootDic = new Dictionary<LayerType, Transform>();

        public Transform GetLayerRoot(LayerType layerType)
        {
            if (!_layerRootDic.TryGetValue(layerType, out Transform layerRoot))
            {
                layerRoot = new GameObject(layerType.ToString()).transform;
                layerRoot.SetParent(transform, false);
                _layerRootDic.Add(layerType, layerRoot);
            }

            return layerRoot;
        }

        public Vector3 WorldToUIPos(Vector3 worldPos)
        {
            return ScreenToUIPos(AppMgr.Instance.MainCamera.WorldToScreenPoint(worldPos));
        }

        public Vector3 ScreenToUIPos(Vector2 screenPos)
        {
            return new Vector3(screenPos.x - Screen.width / 2f, screenPos.y - Screen.height / 2f, 0);
        }
    }
}
