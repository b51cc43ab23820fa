/*
 * Holds the chosen measurement unit system and tells listeners through
 * MeasurementUnitCategoryChangeHandler when it changes.
 */
using System;
using DordaTra.LCC.App;
using DordaTra.LCC.Model;

namespace DordaTra.LCC.UI.Controller
{
    public class ToolBarController : SingletonMono<ToolBarController>
    {
        /// <summary>
        /// Starts as Metric, the enum's zero value, so the starting unit raises no event.
        /// </summary>
        private MeasurementUnitCategory _measurementUnitCategory;

        public event Action<MeasurementUnitCategory> MeasurementUnitCategoryChangeHandler;

        /// <summary>
        /// Setting another value raises MeasurementUnitCategoryChangeHandler.
        /// </summary>
        public MeasurementUnitCategory MeasurementUnitCategory
        {
            get => _measurementUnitCategory;
            set
            {
                if (_measurementUnitCategory == value) return;
                _measurementUnitCategory = value;
                MeasurementUnitCategoryChangeHandler?.Invoke(value);
            }
        }
    }
}
