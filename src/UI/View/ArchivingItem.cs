/*
 * A clickable entry that grows to 1.2 times unit scale while the pointer is over it and returns to
 * unit scale when the pointer leaves. A click raises OnArchivingSelectedHandler with GroupIndex.
 * LineIndex is stored here but nothing in this class reads it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DordaTra.LCC.App;

namespace DordaTra.LCC.UI.View
{
    public class ArchivingItem : MonoBehaviour
    {
        [SerializeField] private Button m_ArchivingBtn;
        [SerializeField] private Hover m_Hover;

        public event Action<int> OnArchivingSelectedHandler;

        public int GroupIndex { get; set; }
        public int LineIndex { get; set; }

        /// <summary>
        /// Write-only: assigning sets the local position, so the value is in the parent's space.
        /// </summary>
        public Vector3 center
        {
            set => transform.localPosition = value;
        }

      

        private void Start()
        {
            m_ArchivingBtn.onClick.AddListener(OnArchivingBtnClickHandler);
            m_Hover.onPointerEnter.AddListener(OnPointEnterHandler);
            m_Hover.onPointerExit.AddListener(OnPointExitHandler);
        }

        /// <summary>
        /// Removes the listeners that Start added, so the button and hover component keep no
        /// handlers of this destroyed item.
        /// </summary>
        private void OnDestroy()
        {
            m_ArchivingBtn.onClick.RemoveListener(OnArchivingBtnClickHandler);
            m_Hover.onPointerEnter.RemoveListener(OnPointEnterHandler);
            m_Hover.onPointerExit.RemoveListener(OnPointExitHandler);
        }

        private void OnPointEnterHandler(UnityEngine.EventSystems.PointerEventData eventData)
        {
                transform.localScale = Vector3.one * 1.2f;
        }

        private void OnPointExitHandler(UnityEngine.EventSystems.PointerEventData eventData)
        {
                transform.localScale = Vector3.one;
        }

        private void OnArchivingBtnClickHandler()
        {
            OnArchivingSelectedHandler?.Invoke(GroupIndex);
        }
    }
}
