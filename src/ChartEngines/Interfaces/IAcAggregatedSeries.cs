using System.Collections.Generic;
using System.Drawing;

namespace ChartEngines.Interfaces
{
    /// <summary>
    /// Series contract used by panels, captions and drawing. Selection, caption, pen and price step
    /// come from here.
    /// </summary>
    public interface IAcAggregatedSeries
    {
        bool GetSelected();
        void SetSelected(bool Value);
        string GetCaption(bool brackets, bool include);
        string GetLabel(int id);
        LinkedList<int> GetAllSeries();
        object GetParent();
        void ParametersChanged();
		bool Is2Draw(bool scrolling);

        string[] GetPropertiesToExclude();
        double GetPriceStep();
        int GetProfileGrouping();
        /// <summary>
        /// Определяет, насколько меняется данная серия при изменении данных
        /// </summary>
        /// <param name="value">Серия, включающая данные</param>
        /// <returns>
        /// 0, если значения не изменились
        /// 1, если текущие значения отличаются от предыдущих в большую сторону
        /// -1, если текущие значения отличаются от предыдущих в меньшую сторону
        /// </returns>
        int GetSignOfChange(IAcValue value);

        PointTypes GetPointType();
        System.Drawing.Pen GetPen(object sender);
        IAcPen GetVirtualPen();
    }
}
