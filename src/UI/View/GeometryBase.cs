using System;
using System.Collections.Generic;
using UnityEngine;

namespace DordaTra.LCC.UI.View
{
    /// <summary>
    /// A shape on the canvas drawn from canvas positions keyed by point index.
    /// </summary>
    public abstract class GeometryBase<T> : MonoBehaviour where T : GeometryBase<T>
    {
        protected readonly SortedDictionary<int, Vector3> _posDic = new SortedDictionary<int, Vector3>();

        public event Action<T, Vector3> centerPosUpdateHandler;

        public int groupIndex { get; set; }

        public Vector3 center { get; protected set; }

        public void SetPos(int pointIndex, Vector3 uiPos)
        {
            _posDic[pointIndex] = uiPos;
        }

        /// <summary>
        /// Lays the shape out from its positions and raises centerPosUpdateHandler; false when it
        /// lacks positions to be drawn.
        /// </summary>
        public abstract bool Draw();

        protected void RaiseCenterPosUpdate()
        {
            centerPosUpdateHandler?.Invoke((T)this, center);
        }
    }
}
