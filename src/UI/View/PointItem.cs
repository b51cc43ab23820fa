using UnityEngine;

namespace DordaTra.LCC.UI.View
{
    /// <summary>
    /// A measured point on the canvas.
    /// </summary>
    public class PointItem : MonoBehaviour
    {
        public int groupIndex { get; set; }
        public int index { get; set; }
        public Vector3 worldPos { get; set; }

        public void SetPos(int index, Vector3 uiPos)
        {
            transform.localPosition = uiPos;
        }
    }
}
