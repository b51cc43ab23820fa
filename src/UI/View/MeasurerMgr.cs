/*
 * Creates, tracks and removes measurement items for a view opened at a fixed resource path. Every
 * item, whether restored from the JSON file at Start or begun by StartMeasure, goes through
 * GenerateMeasurerItem. That method clones the template, gives the clone the next group index and
 * a back reference, subscribes to its empty-points event and files it in the dictionary.
 * IsDrawing, ShowArchiving and the removal handler all read that dictionary by group index. An
 * item that reports no points left is dropped from it and its GameObject destroyed.
 */
using System.Collections.Generic;
using System.IO;
using DordaTra.LCC.App;
using DordaTra.LCC.Model;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;

namespace DordaTra.LCC.UI.View
{
    /// <summary>
    /// Measuring view: it makes one MeasurerItem per measurement, draws the scene's saved ones at
    /// Start, and shows a saved measurement's description when its badge is clicked.
    /// </summary>
    public class MeasurerMgr : BaseView
    {
        public const string PATH = "ui/measure/measurer_view";
        public const string FILE_NAME = "measure.json";

        [SerializeField] private MeasurerItem m_MeasurerItemTemplate;
        [SerializeField] private RectTransform m_ArchivingRoot;
        [SerializeField] private TextMeshProUGUI m_ArchivingTMP;

        /// <summary>
        /// Keyed by GroupIndex, which counts up with every item made.
        /// </summary>
        private readonly Dictionary<int, MeasurerItem> _measurerItemDic = new Dictionary<int, MeasurerItem>();
        /// <summary>
        /// Never reset or reused, so a removed item's key is never handed out again and
        /// Dictionary.Add never meets a duplicate.
        /// </summary>
        private int _groupIndex;

        public static MeasurerMgr OpenView()
        {
            return Open<MeasurerMgr>(PATH, LayerType.UI);
        }

        public override string uiPath => PATH;

        public bool IsDrawing
        {
            get
            {
                foreach (var kv in _measurerItemDic)
                {
                    if (kv.Value.IsDrawing) return true;
                }

                return false;
            }
        }

        private void Start()
        {
            // With no file in the base directory nothing is restored; content that is not a JSON
            // list of MeasureData makes this Start throw.
            string path = Path.Combine(LCCCtrlMgr.Instance.BaseDir, FILE_NAME);
            if (!File.Exists(path))
                return;

            foreach (MeasureData measureData in JsonConvert.DeserializeObject<List<MeasureData>>(File.ReadAllText(path)))
            {
                MeasurerItem measurerItem = GenerateMeasurerItem(measureData.measureType);
                measurerItem.MeasureData = measureData;
                measurerItem.IsArchiving = true;
                measurerItem.DrawRightHandPoints(measureData.points);
            }
        }

        /// <summary>
        /// A new measurement, waiting for its first point.
        /// </summary>
        public MeasurerItem StartMeasure(MeasureType measureType)
        {
            MeasurerItem measurerItem = GenerateMeasurerItem(measureType);
            measurerItem.ReadyDraw();
            return measurerItem;
        }

        /// <summary>
        /// An unknown group index is ignored; otherwise the panel is shown with that item's
        /// description and stays shown, as nothing here hides it.
        /// </summary>
        public void ShowArchiving(int groupIndex)
        {
            if (!_measurerItemDic.TryGetValue(groupIndex, out var measurerItem))
                return;

            m_ArchivingRoot.gameObject.SetActive(true);
            m_ArchivingTMP.text = measurerItem.MeasureData.description;
        }

        private MeasurerItem GenerateMeasurerItem(MeasureType measureType)
        {
            // The clone is activated here, so the template itself can stay inactive in the layout.
            MeasurerItem measurerItem = m_MeasurerItemTemplate.gameObject.GenerateCopy<MeasurerItem>();
            measurerItem.gameObject.SetActive(true);
            measurerItem.MeasureType = measureType;
            measurerItem.GroupIndex = _groupIndex++;
            measurerItem.MeasurerMgr = this;
            measurerItem.OnPointsEmptyHandler += OnPointsEmptyHandler;
            _measurerItemDic.Add(measurerItem.GroupIndex, measurerItem);
            return measurerItem;
        }

        /// <summary>
        /// A measurement with no point left goes.
        /// </summary>
        private void OnPointsEmptyHandler(int groupIndex)
        {
            if (!_measurerItemDic.TryGetValue(groupIndex, out var measurerItem))
                return;

            _measurerItemDic.Remove(groupIndex);
            Destroy(measurerItem.gameObject);
        }
    }
}
