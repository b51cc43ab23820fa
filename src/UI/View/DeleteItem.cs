/*
 * A delete button and a cancel button that follow a line or polygon. TraceGeometry subscribes to
 * the geometry's center-update event, and each new center moves the delete button to that center
 * plus m_Offset. Pointer enter and exit on the assigned hover group are forwarded as
 * OnHoverHandler(true) and OnHoverHandler(false). The two buttons raise OnDeleteHandler or
 * OnCancelHandler with Index. Each TraceGeometry call should be paired with UnTraceGeometry on the
 * same geometry, or its updates keep moving this item.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DordaTra.LCC.UI.View
{
    public class DeleteItem : MonoBehaviour
    {
        [SerializeField] private Button m_DeleteBtn;
        [SerializeField] private Button m_CancelBtn;

        /// <summary>
        /// Added to every center. With the default, a center of (100, 200, 0) puts the delete
        /// button at (100, 135, 0).
        /// </summary>
        [SerializeField] private Vector3 m_Offset = new Vector3(0, -65, 0);

        [SerializeField] private HoverBoundsGroup m_HoverBoundsGroup;
        [SerializeField] private HoverBounds m_DeleteHoverBounds;

        public event Action<bool> OnHoverHandler;
        public event Action<int> OnCancelHandler;
        public event Action<int> OnDeleteHandler;

        public int Index { get; set; }

        public Vector3 Center
        {
            // Only the delete button's transform is set, and the value is treated as a local
            // position.
            set => m_DeleteBtn.transform.localPosition = value + m_Offset;
        }

        public HoverBoundsGroup HoverBoundsGroup
        {
            // Listeners are taken off the previous group before the swap, so a replaced group
            // stops raising OnHoverHandler. The same group is also passed to m_DeleteHoverBounds.
            set
            {
                if (m_HoverBoundsGroup != null)
                {
                    m_HoverBoundsGroup.onPointerEnter.RemoveListener(OnPointEnterHandler);
                    m_HoverBoundsGroup.onPointerExit.RemoveListener(OnPointExitHandler);
                }

                m_HoverBoundsGroup = value;
                m_DeleteHoverBounds.HoverBoundsGroup = value;

                m_HoverBoundsGroup.onPointerEnter.AddListener(OnPointEnterHandler);
                m_HoverBoundsGroup.onPointerExit.AddListener(OnPointExitHandler);
            }
        }

        private void Start()
        {
            m_CancelBtn.onClick.AddListener(OnCancelBtnClickHandler);
            m_DeleteBtn.onClick.AddListener(OnDeleteBtnClickHandler);
        }

        /// <summary>
        /// The switch matches the concrete type, and a geometry that is neither LineItem nor
        /// PolygonItem is ignored. Subscribing twice makes each center update run the handler
        /// twice.
        /// </summary>
        public void TraceGeometry<T>(GeometryBase<T> geometry) where T : GeometryBase<T>
        {
            switch (geometry)
            {
                case LineItem lineItem:
                    lineItem.centerPosUpdateHandler += OnCenterPosUpdateHandler;
                    break;
                case PolygonItem polygonItem:
                    polygonItem.centerPosUpdateHandler += OnCenterPosUpdateHandler;
                    break;
            }
        }

        public void UnTraceGeometry<T>(GeometryBase<T> geometry) where T : GeometryBase<T>
        {
            switch (geometry)
            {
                case LineItem lineItem:
                    lineItem.centerPosUpdateHandler -= OnCenterPosUpdateHandler;
                    break;
                case PolygonItem polygonItem:
                    polygonItem.centerPosUpdateHandler -= OnCenterPosUpdateHandler;
                    break;
            }
        }

        /// <summary>
        /// There are two overloads because the line and polygon events pass their own item type.
        /// Both only reposition the delete button.
        /// </summary>
        private void OnCenterPosUpdateHandler(LineItem lineItem, Vector3 center)
        {
            Center = center;
        }

        private void OnCenterPosUpdateHandler(PolygonItem polygonItem, Vector3 center)
        {
            Center = center;
        }

        private void OnPointEnterHandler(UnityEngine.EventSystems.PointerEventData eventData)
        {
            OnHoverHandler?.Invoke(true);
        }

        private void OnPointExitHandler(UnityEngine.EventSystems.PointerEventData eventData)
        {
            OnHoverHandler?.Invoke(false);
        }

        private void OnDeleteBtnClickHandler()
        {
            OnDeleteHandler.Invoke(Index);
        }

        private void OnCancelBtnClickHandler()
        {
            OnCancelHandler?.Invoke(Index);
        }
    }
}
