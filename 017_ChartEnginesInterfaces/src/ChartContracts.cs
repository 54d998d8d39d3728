using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace ChartEngines.Interfaces
{
    /// <summary>
    /// The chart engine as panels, series, primitives and the caller's hooks see it.
    /// </summary>
    public interface IChartEngine
    {
    }

    /// <summary>
    /// Canvas the chart draws on: the GDI+ calls the engine uses.
    /// </summary>
    public interface IGraphics
    {
    }

    public interface IAcSeries
    {
    }

    public interface IAcValue
    {
    }

    public interface IAcValueAxis
    {
    }
}
