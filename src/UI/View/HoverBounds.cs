using UnityEngine;
using UnityEngine.EventSystems;

namespace DordaTra.LCC.UI.View
{
    /// <summary>
    /// One area of a HoverBoundsGroup: it reports the pointer entering and leaving it to the group.
    /// </summary>
    public class HoverBounds : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        private HoverBoundsGroup _hoverBoundsGroup;

        public HoverBoundsGroup HoverBoundsGroup
        {
            set => _hoverBoundsGroup = value;
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (_hoverBoundsGroup != null)
                _hoverBoundsGroup.Enter(this, eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (_hoverBoundsGroup != null)
                _hoverBoundsGroup.Exit(this, eventData);
        }
    }
}
