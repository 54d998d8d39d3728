using DevExpress.XtraBars;

namespace GUI.Controls
{
    /// <summary>
    /// Bar controller whose menu links are drawn by its owner: it raises CustomDraw for each
    /// (the chart window paints its popup menus in the chart's colours).
    /// </summary>
    public class CustomBarAndDockingController : BarAndDockingController
    {
        public event BarCustomDrawEventHandler CustomDraw;

        public void RaiseCustomDraw(BarCustomDrawEventArgs e)
        {
            CustomDraw?.Invoke(this, e);
        }
    }
}
