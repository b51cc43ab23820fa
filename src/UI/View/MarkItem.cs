/*
 * A list entry for one mark that shows the mark's title. It toggles its selection highlight and
 * its line. A click marks it selected and passes the mark's id to onSelectedHandler listeners.
 */
using System;
using DordaTra.LCC.Model;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DordaTra.LCC.UI.View
{
    /// <summary>
    /// A note in the annotation list. A click selects it and reports its mark's id.
    /// </summary>
    public class MarkItem : MonoBehaviour
    {
        [SerializeField] private Button m_Button;
        [SerializeField] private RectTransform m_SelectedRoot;
        [SerializeField] private RectTransform m_LineRoot;
        [SerializeField] private TextMeshProUGUI m_TitleTMP;

        private bool _selected;
        private MarkData _markData;

        public event Action<int> onSelectedHandler;

        /// <summary>
        /// Setting this shows or hides m_SelectedRoot. A click only ever sets it to true, so
        /// clearing the other entries is left to whoever handles onSelectedHandler.
        /// </summary>
        public bool selected
        {
            get => _selected;
            set
            {
                _selected = value;
                m_SelectedRoot.gameObject.SetActive(value);
            }
        }

        public bool showLine
        {
            set => m_LineRoot.gameObject.SetActive(value);
        }

        public MarkData markData
        {
            // Must be set before the button is clicked, since the click handler reads the id from
            // the stored data.
            set
            {
                _markData = value;
                m_TitleTMP.text = value.title;
            }
        }

        private void Start()
        {
            // The listener is added in Start and removed in OnDestroy, so a destroyed entry no
            // longer reacts to its button.
            m_Button.onClick.AddListener(OnButtonClickHandler);
        }

        private void OnDestroy()
        {
            m_Button.onClick.RemoveListener(OnButtonClickHandler);
        }

        private void OnButtonClickHandler()
        {
            selected = true;
            onSelectedHandler?.Invoke(_markData.id);
        }
    }
}
