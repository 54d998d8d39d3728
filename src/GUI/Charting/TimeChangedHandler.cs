/*
 * Declares callback signatures for chart controls, all returning void.
 */
using System;
using System.Windows.Forms;
using ChartEngines.Interfaces;

namespace GUI.Charting
{
    public delegate void DateTimeValueChangedHandler(DateTime oldtime, DateTime newtime);

    public delegate void CheckBoxChanged(GUIObjectPropertiesControl Control, Control SubControl);

    public delegate void ComboSelectChanged(GUIObjectPropertiesControl Control, Control SubControl);

    public delegate void ExternalFill(GUIObjectPropertiesControl Control);

    /// <summary>
    /// New position comes before old here, while DateTimeValueChangedHandler passes old before new,
    /// so argument order differs when wiring handlers.
    /// </summary>
    public delegate void OnChartScroll(double NewPosition, double OldPosition);

    public delegate void SeriesChangesHandler(AdSeriesBase sender);

    public delegate void CriticalChangesHandler(System.Collections.Generic.List<string> criticalChanges);
}
