using System.Drawing;

namespace GUI.MAT.OptimizationChart
{
	/// <summary>
	/// Интерфейс рендерера
	/// </summary>
	public interface IChartRenderer : System.IDisposable
	{
		/// <summary>
		/// Отрисовка графика
		/// </summary>
		void RenderChart(Graphics g, float width, float height);

		/// <summary>
		/// Отрисовка кросхеш
		/// </summary>
		void RenderCrosshair(int x, int y);

		/// <summary>
		/// Чистим кэш
		/// </summary>
		void ClearCache();

		/// <summary>
		/// Провайдер данных
		/// </summary>
		IGraphProvider Provider { get; set; }
	}
}
