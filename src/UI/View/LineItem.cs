using System;
using UnityEngine;
using UnityEngine.UI;

namespace DordaTra.LCC.UI.View
{
    /// <summary>
    /// A segment from the point startIndex to the point endIndex, dashed or solid.
    /// </summary>
    public class LineItem : GeometryBase<LineItem>
    {
        [SerializeField] private Image m_DashImg;
        [SerializeField] private Image m_SolidImg;

        public event Action<LineItem, Vector3> TwoThirdPosUpdateHandler;

        public int index { get; set; }
        public int startIndex { get; set; }
        public int endIndex { get; set; }
        public float width { get; set; }

        public bool isDash
        {
            set
            {
                m_DashImg.gameObject.SetActive(value);
                m_SolidImg.gameObject.SetActive(!value);
            }
        }

        public Color Color
        {
            set
            {
                m_DashImg.color = value;
                m_SolidImg.color = value;
            }
        }

        /// <summary>
        /// Lays the line's rect from start to end, then raises its centre and the point two
        /// thirds of the way from start to end.
        /// </summary>
        public override bool Draw()
        {
            if (!_posDic.TryGetValue(startIndex, out Vector3 start) || !_posDic.TryGetValue(endIndex, out Vector3 end))
                return false;

            Vector3 direction = end - start;
            RectTransform rectTransform = (RectTransform)transform;
            rectTransform.localPosition = (start + end) / 2;
            rectTransform.localRotation = Quaternion.Euler(0, 0, (float)Math.Atan2(direction.y, direction.x) * Mathf.Rad2Deg);
            rectTransform.sizeDelta = new Vector2(direction.magnitude, width);

            center = (start + end) / 2;
            RaiseCenterPosUpdate();
            TwoThirdPosUpdateHandler?.Invoke(this, start + direction * (2f / 3f));
            return true;
        }
    }
}
