/*
 * Declares assorted delegate signatures used across the GUI. They cover change notifications, data
 * updates, painting, resizing, popups, cursors, script changes, tab actions, grid band clicks and
 * value queries. GetControlTextHandler and GetMaximumHandler return a value; the rest return void.
 */
namespace GUI
{

    using TA.Script;

    #region Делегаты

    public delegate void OnChangeHandler();

    public delegate void OnDataUpdateEvent(DataChangeSet updates);

    public delegate void OnPaintHandler(System.Windows.Forms.PaintEventArgs e);

    public delegate void ResizeWindowEvent(int cx, int cy, int ccx, int ccy);

    public delegate void ShowPopupEvent(System.Drawing.Point Location);

    public delegate void SetResizeCursorEvent(System.Windows.Forms.Cursor cursor);

    public delegate void ScriptChanged(TorlafenScript script, bool source, bool assembly);

    public delegate void TabActionHandler(ADTab newTab);

    public delegate bool GetControlTextHandler(DevExpress.XtraGrid.Columns.GridColumn column, int rowHandle, out string Text);

    public delegate int GetMaximumHandler();

    public delegate void GridBandClickHandler(DevExpress.XtraGrid.Views.BandedGrid.GridBand band);
    #endregion
}
