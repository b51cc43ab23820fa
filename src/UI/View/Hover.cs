using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace DordaTra.LCC.UI.View
{
    /// <summary>
    /// Passes the pointer entering and leaving this object on to its events.
    /// </summary>
    public class Hover : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        public UnityEvent<PointerEventData> onPointerEnter = new UnityEvent<PointerEventData>();
        public UnityEvent<PointerEventData> onPointerExit = new UnityEvent<PointerEventData>();

        public void OnPointerEnter(PointerEventData eventData)
        {
            onPointerEnter.Invoke(eventData);
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            onPointerExit.Invoke(eventData);
        }
    }
}
