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
        // Names the engine uses: a new gesture starts at dmsStarted (adding its points), a grabbed
        // handle moves at dmsPointMoving, a grabbed primitive at dmsObjectMoving.
        dmsNone = dmsUndefined,
        Adding = dmsStarted,
        Move = dmsPointMoving,
        MovingPoint = dmsPointMoving,
        Drag = dmsObjectMoving,
        MovingWholePrimitive = dmsObjectMoving,
        dmsMovingSecondPoint = 10,
        DoubleAdditional = 11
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
