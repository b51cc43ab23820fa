/*
 * Shows one stored metric value as text in metres or feet, and can forward hover events tagged
 * with its index. The Number setter keeps the value and formats it at once with the unit read from
 * ToolBarController.Instance. RefreshMeasureUnit can be called again later to reformat the same
 * value in another unit. Hoverable adds or removes this object's handlers on the hover group, and
 * they raise OnHoverHandler with Index and true on enter or false on exit. Awake reads the hover
 * rect's base size, so it must run before either height method.
 */
using System;
using System.Globalization;
using DordaTra.LCC.Model;
using DordaTra.LCC.UI.Controller;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace DordaTra.LCC.UI.View
{
    /// <summary>
    /// The label of a segment's length or of an area, in the tool bar's unit. A hoverable label
    /// reports the pointer entering and leaving its hover group.
    /// </summary>
    public class NumberItem : MonoBehaviour
    {
        private const float FEET_PER_METRE = 3.28084f;

        [SerializeField] private TextMeshProUGUI m_NumberTMP;
        [SerializeField] private HoverBoundsGroup m_HoverBoundsGroup;
        [SerializeField] private HoverBounds m_HoverBounds;

        /// <summary>
        /// How far the hover bounds grow down to cover the delete button below the label.
        /// </summary>
        [SerializeField] private float m_HoverHeightOffset = 65f;

        /// <summary>
        /// Always metric; conversion happens only when formatting, so switching units back and
        /// forth never compounds rounding.
        /// </summary>
        private float _number;
        private bool _hoverable;
        private Vector2 _normalSize;

        public event Action<int, bool> OnHoverHandler;

        public MeasureType MeasureType { get; set; }
        public int GroupIndex { get; set; }
        public int Index { get; set; }

        public Vector3 Center
        {
            set => transform.localPosition = value;
        }

        /// <summary>
        /// In metres, or square metres for an area.
        /// </summary>
        public float Number
        {
            set
            {
                _number = value;
                RefreshMeasureUnit(ToolBarController.Instance.MeasurementUnitCategory);
            }
        }

        public bool Hoverable
        {
            set
            {
                // Keeps each handler added at most once by this setter, and never removes handlers
                // that were not added.
                if (_hoverable == value) return;
                _hoverable = value;
                if (value)
                {
                    m_HoverBoundsGroup.onPointerEnter.AddListener(OnPointerEnterHandler);
                    m_HoverBoundsGroup.onPointerExit.AddListener(OnPointerExitHandler);
                }
                else
                {
                    m_HoverBoundsGroup.onPointerEnter.RemoveListener(OnPointerEnterHandler);
                    m_HoverBoundsGroup.onPointerExit.RemoveListener(OnPointerExitHandler);
                }
            }
        }

        public HoverBoundsGroup HoverBoundsGroup => m_HoverBoundsGroup;

        private void Awake()
        {
            m_HoverBounds.HoverBoundsGroup = m_HoverBoundsGroup;
            _normalSize = ((RectTransform)m_HoverBounds.transform).sizeDelta;
        }

        public void RefreshMeasureUnit(MeasurementUnitCategory measurementUnitCategory)
        {
            bool isArea = MeasureType == MeasureType.Area;
            float number = _number;
            string unit = isArea ? "m²" : "m";
            // Any category other than Imperial keeps metres.
            if (measurementUnitCategory == MeasurementUnitCategory.Imperial)
            {
                // For example 2.5 m² in Imperial becomes 2.5 × 10.7639 = 26.91, shown as
                // "26.91ft²"; 1.2 m becomes 3.937, shown as "3.94ft". There is no space before the
                // unit, and the invariant culture always gives a dot as the decimal separator.
                number *= isArea ? FEET_PER_METRE * FEET_PER_METRE : FEET_PER_METRE;
                unit = isArea ? "ft²" : "ft";
            }

            m_NumberTMP.text = number.ToString("F2", CultureInfo.InvariantCulture) + unit;
        }

        public void SetHoverHeight()
        {
            RectTransform hoverRect = (RectTransform)m_HoverBounds.transform;
            // A normal size of 100×40 with offset 65 gives 100×105 at local y −32.5; with a
            // centred pivot the top edge stays at y 20 and the extra 65 lies below.
            hoverRect.sizeDelta = _normalSize + new Vector2(0, m_HoverHeightOffset);
            hoverRect.localPosition = Vector3.down * (m_HoverHeightOffset / 2);
        }

        public void SetNormalHeight()
        {
            RectTransform hoverRect = (RectTransform)m_HoverBounds.transform;
            hoverRect.sizeDelta = _normalSize;
            // Back to the local origin, not to a position saved in Awake.
            hoverRect.localPosition = Vector3.zero;
        }

        private void OnPointerEnterHandler(PointerEventData eventData)
        {
            // Reports Index only; GroupIndex is not passed.
            OnHoverHandler?.Invoke(Index, true);
        }

        private void OnPointerExitHandler(PointerEventData eventData)
        {
            OnHoverHandler?.Invoke(Index, false);
        }
    }
}
