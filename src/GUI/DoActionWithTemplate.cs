/*
 * Acts on a named chart template; save is an input, and the handler must set close.
 */
namespace GUI
{
    using GUI.Charting;

    public delegate void DoActionWithTemplate(string name, ChartingControl chart, out bool close, bool save);
}
