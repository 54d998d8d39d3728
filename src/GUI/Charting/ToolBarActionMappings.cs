using System.Collections.Generic;
using ChartEngines;
using ChartEngines.Interfaces;

namespace GUI.Charting
{
    /// <summary>
    /// The chart's drawing tools by their toolbar actions: the engine mouse mode each turns on,
    /// the trend kind of each trend tool and the symbol of each arrow tool.
    /// </summary>
    public static class ToolBarActionMappings
    {
        public static readonly Dictionary<ToolBarAction, TrendType> TrendsMapping = new Dictionary<ToolBarAction, TrendType>
        {
            { ToolBarAction.Trend, TrendType.Simple },
            { ToolBarAction.TrendRay, TrendType.Ray },
            { ToolBarAction.TrendRange, TrendType.Range },
        };

        public static readonly Dictionary<ToolBarAction, ChartingSymbols> ArrowsMapping = new Dictionary<ToolBarAction, ChartingSymbols>
        {
            { ToolBarAction.ArrowUp, ChartingSymbols.ArrowUp },
            { ToolBarAction.ArrowDown, ChartingSymbols.ArrowDown },
            { ToolBarAction.ArrowLeft, ChartingSymbols.ArrowLeft },
            { ToolBarAction.ArrowRight, ChartingSymbols.ArrowRight },
        };

        private static readonly Dictionary<ToolBarAction, MouseModes> ModesMapping = new Dictionary<ToolBarAction, MouseModes>
        {
            { ToolBarAction.Level, MouseModes.DrawingHorizLevel },
            { ToolBarAction.DrawText, MouseModes.DrawingText },
            { ToolBarAction.DrawRectangle, MouseModes.DrawingShape },
            { ToolBarAction.DrawEllipse, MouseModes.DrawingShape },
            { ToolBarAction.DrawLinearRegressionChannel, MouseModes.DrawingChannel },
            { ToolBarAction.DrawEqualChannel, MouseModes.DrawingChannel },
            { ToolBarAction.DrawAndrewsPitchfork, MouseModes.DrawingAndrewPitchfork },
            { ToolBarAction.DrawVertical, MouseModes.DrawingVerticalLine },
            { ToolBarAction.DrawFibonacciRetracements, MouseModes.DrawingFibo },
            { ToolBarAction.DrawFibonacciFan, MouseModes.DrawingFibo },
            { ToolBarAction.DrawSuperLabel, MouseModes.DrawingSuperLabel },
        };

        /// <summary>The engine is in the drawing mode of the tool (for a trend, of that trend kind; for an arrow, any symbol).</summary>
        public static bool HasMode(TorlafenChart chart, ToolBarAction action)
        {
            TrendType trend;
            if (TrendsMapping.TryGetValue(action, out trend))
                return chart.IsInMode(MouseModes.DrawingTrend) && chart.MakeTrendRay == trend;
            if (ArrowsMapping.ContainsKey(action))
                return chart.IsInMode(MouseModes.DrawingSymbolOnChart);
            MouseModes mode;
            return ModesMapping.TryGetValue(action, out mode) && chart.IsInMode(mode);
        }
    }
}
