using System.Drawing;

namespace GUI.MAT.OptimizationChart
{
	/// <summary>
	/// Дата провайдер для графиков (HeatMap, Parallel coordinate chart, FFit Chart, etc..)
	/// </summary>
	public interface IGraphProvider
	{
		#region public properties
		/// <summary>
		/// Минимальное значение дата-провайдера по OX
		/// </summary>
		double MinValueX { get; }

		/// <summary>
		/// Максимальное значение дата-провайдера по OX
		/// </summary>
		double MaxValueX { get; }

		/// <summary>
		/// Минимальное значение дата-провайдера по OY
		/// </summary>
		double MinValueY { get; }

		/// <summary>
		/// Максимальное значение дата-провайдера по OY
		/// </summary>
		double MaxValueY { get; }

		/// <summary>
		/// Минимальное значение дата провайдера по цветовой схеме
		/// </summary>
		double MinColorSchemaValue { get; }

		/// <summary>
		/// Максимальное значение дата провайдера по цветовой схеме
		/// </summary>
		double MaxColorSchemaValue { get; }

		/// <summary>
		/// Значение дата-провайдера в "пороге" цветовой схемы
		/// </summary>
		double ThresholdColorSchemaValue { get; }

		/// <summary>
		/// Шрифт для надписей цветовой схемы
		/// </summary>
		Font LegendFont { get; set; }

		/// <summary>
		/// Цветовая схема
		/// </summary>
		ColorSchema ColorSchema { get; }

		/// <summary>
		/// Цвет перекрестья
		/// </summary>
		Color CrosshairColor { get; }

		/// <summary>
		/// Data as a flat array, for charts that use a single dimension of values.
		/// </summary>
		double[] Values2D { get; }

		/// <summary>
		/// Data as a two-dimensional grid, for charts such as a heat map where each cell holds one
		/// value.
		/// </summary>
		double[,] Values3D { get; }
		#endregion public properties
	}
}
