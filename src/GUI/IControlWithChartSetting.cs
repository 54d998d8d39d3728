/*
 * Exposes a control's two chart colours, one setter for both, and the grid band holding its chart.
 */
namespace GUI
{
    using System.Drawing;

    using DevExpress.XtraGrid.Views.BandedGrid;

    public interface IControlWithChartSetting
    {
        NameColorItem GetFirstColor();

        NameColorItem GetSecondColor();

        void SetColors(Color color1, Color color2);

        GridBand GetChartBand();
    }
}
