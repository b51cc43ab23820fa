using System;
using DordaTra.LCC.App;
using DordaTra.LCC.Model;
using UnityEngine;
using UnityEngine.UI;

namespace DordaTra.LCC.UI.View
{
    /// <summary>
    /// A mark's marker on the canvas. A click reports its mark's id.
    /// </summary>
    public class MarkPointItem : MonoBehaviour
    {
        [SerializeField] private Button m_Button;
        [SerializeField] private RectTransform m_Icon;

        /// <summary>
        /// Up to this distance from the camera the icon keeps its full size; further away it
        /// shrinks in proportion.
        /// </summary>
        [SerializeField] private float m_FullSizeDistance = 10f;

        public event Action<int> onSelectedHandler;

        public Vector3 worldPos { get; set; }

        public MarkData markData { get; set; }

        private void Start()
        {
            m_Button.onClick.AddListener(OnButtonClickHandler);
        }

        private void OnDestroy()
        {
            m_Button.onClick.RemoveListener(OnButtonClickHandler);
        }

        public void SetPos(Vector3 uiPos)
        {
            transform.localPosition = uiPos;
        }

        /// <summary>
        /// Scales the inner icon only: the item's own scale is MarkView's, which zeroes it for
        /// markers behind the camera.
        /// </summary>
        public void RefreshScale()
        {
            float distance = Vector3.Distance(AppMgr.Instance.MainCamera.transform.position, worldPos);
            m_Icon.localScale = Vector3.one * Mathf.Min(1f, m_FullSizeDistance / distance);
        }

        private void OnButtonClickHandler()
        {
            onSelectedHandler?.Invoke(markData.id);
        }
    }
}
