/*
 * Declares read-write properties that describe how a series is drawn and profiled; an implementer
 * must support both getting and setting each one.
 */
using System.Drawing;
using ChartEngines.Interfaces;

namespace GUI.Charting
{
    /// <summary>
    /// Описание параметров серии
    /// </summary>
    public interface ISeriesDefinition
    {
        bool BuildProfile { get; set; }
        int MpvGroupSize { get; set; }
        bool MpvSeventyPercents { get; set; }
        AcValueWithCheck Factor { get; set; }
        string VolumeProfileDescription { get; set; }
        IAcPen LineColorPen { get; set; }
        Color UpColor { get; set; }
        Color DownColor { get; set; }
        bool ShowLastValue { get; set; }
        bool DrawOutline { get; set; }
    }
}
