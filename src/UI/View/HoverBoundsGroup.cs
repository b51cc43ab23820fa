using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace DordaTra.LCC.UI.View
{
    /// <summary>
    /// Several areas hovered as one: onPointerEnter when the pointer enters the first of them,
    /// onPointerExit when it leaves the last, so moving from one to another is no exit.
    /// </summary>
    public class HoverBoundsGroup : MonoBehaviour
    {
        public UnityEvent<PointerEventData> onPointerEnter = new UnityEvent<PointerEventData>();
        public UnityEvent<PointerEventData> onPointerExit = new UnityEvent<PointerEventData>();

        private readonly HashSet<HoverBounds> _hoveredBounds = new HashSet<HoverBounds>();

        public void Enter(HoverBounds hoverBounds, PointerEventData eventData)
        {
            if (_hoveredBounds.Add(hoverBounds) && _hoveredBounds.Count == 1)
                onPointerEnter.Invoke(eventData);
        }

        public void Exit(HoverBounds hoverBounds, PointerEventData eventData)
        {
            if (_hoveredBounds.Remove(hoverBounds) && _hoveredBounds.Count == 0)
                onPointerExit.Invoke(eventData);
        }
    }
}
