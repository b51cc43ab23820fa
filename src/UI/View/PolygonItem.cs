using System.Linq;
using UnityEngine;

namespace DordaTra.LCC.UI.View
{
    /// <summary>
    /// An area's fill. While drawing, its highest vertex is the one that follows the mouse.
    /// </summary>
    public class PolygonItem : GeometryBase<PolygonItem>
    {
        private bool _finished;

        /// <summary>
        /// Setting it drops the vertex that followed the mouse and draws the outline without it.
        /// </summary>
        public bool finished
        {
            set
            {
                if (value && !_finished && _posDic.Count > 0)
                {
                    _posDic.Remove(_posDic.Keys.Last());
                    Draw();
                }

                _finished = value;
            }
        }

        /// <summary>
        /// False under three vertices; the centre is the mean of the vertices.
        /// </summary>
        public override bool Draw()
        {
            if (_posDic.Count < 3)
                return false;

            Vector3 sum = Vector3.zero;
            foreach (Vector3 pos in _posDic.Values)
                sum += pos;
            center = sum / _posDic.Count;
            RaiseCenterPosUpdate();
            return true;
        }
    }
}
