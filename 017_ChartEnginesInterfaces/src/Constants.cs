using SELRABEX.Common.DataStructures;
using ChartEngines;
using System.ComponentModel;

namespace ChartEngines.Interfaces
{
    /// <summary>
    /// Специальные символы для рисования на графиках
    /// </summary>
    public enum ChartingSymbols
    {
        /// <summary>
        /// Each symbol carries the same caption in two attributes; keep both in step when editing.
        /// </summary>
        [Description("Стрелка вверх")]
        [EnumDescription("Стрелка вверх", ChartingSymbols.ArrowUp)]
        ArrowUp             = 100,

        [Description("Стрелка вниз")]
        [EnumDescription("Стрелка вниз", ChartingSymbols.ArrowDown)]
        ArrowDown           = 101,

        [Description("Стрелка влево")]
        [EnumDescription("Стрелка влево", ChartingSymbols.ArrowLeft)]
        ArrowLeft           = 102,

        [Description("Стрелка вправо")]
        [EnumDescription("Стрелка вправо", ChartingSymbols.ArrowRight)]
        ArrowRight          = 103,
        Up = ArrowUp,
        Down = ArrowDown,
        Left = ArrowLeft,
        Right = ArrowRight,
    }

    /// <summary>
    /// Stage of an AcDrawingMode. A new mode starts at dmsStarted, or dmsUndefined when its click
    /// could not be mapped.
    /// </summary>
    public enum DrawingModeStages
    {
        dmsUndefined,
        dmsStarted,
        dmsDrawing,
        dmsFinished,
        dmsObjectMoving,
        dmsPointMoving,
        dmsNarrowing,
        dmsNone = dmsUndefined,
        dmsMovingSecondPoint = 10,
        Adding = 11,
        DoubleAdditional = 12,
        Drag = 13,
        Move = 14,
        MovingPoint = 15,
        MovingWholePrimitive = 16,
    }
}
namespace ChartEngines
{
    public enum AxisAlignment
    {
        Left,
        Right
    }
}
