using Core.Services;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace GUI.Charting
{
    /// <summary>
    /// Класс для отображения информации о чартинговом контроле.
    /// </summary>
    public class ChartingControlDisplayProperties
    {
        /// <summary>
        /// Заголовок контрола
        /// </summary>
        public string CaptionString { get; private set; }

        /// <summary>
        /// Достаточно ли CaptionString для описания (т.е. не нужно отображать всплывающую подсказку)
        /// </summary>
        public bool CaptionStringEnough { get; private set; }


        /// <summary>
        /// Нужно ли добавлять данный ChartingToolControl в ChartingToolManager
        /// </summary>
        public bool NeedAddToChartManager { get; private set; }

        /// <summary>
        /// Номера панелей, не подлежащих отображению.
        /// </summary>
        public ReadOnlyCollection<int> SkipPanelIndex { get; internal set; }

        /// <summary>
        /// Defaults to true when not given to the constructor.
        /// </summary>
        public bool AllowNewOrder { get; internal set; }
        
        public ChartingControlDisplayProperties(string captionString, bool captionStringEnough, bool needAddToChartManager, bool allowNewOrder = true, List<int> skipPanelIndex = null)
        {
            CaptionString = captionString;
            CaptionStringEnough = captionStringEnough;
            NeedAddToChartManager = needAddToChartManager;
            AllowNewOrder = allowNewOrder;

            // SkipPanelIndex is never null, and a null argument gives an empty collection. A given
            // list is wrapped, not copied, so later changes to it show through.
            if (skipPanelIndex == null)
                SkipPanelIndex = new ReadOnlyCollection<int>(new List<int>());
            else
                SkipPanelIndex = skipPanelIndex.AsReadOnly();
        }

        /// <summary>
        /// The only way to change the caption after construction.
        /// </summary>
        public void SetCaption(string caption)
        {
            CaptionString = caption;
        }
    }
}
