using System.Drawing;

namespace GUI.MAT.OptimizationChart
{
	/// <summary>
	/// Схема цвета для отрисовки тепло-холод
	/// </summary>
	public sealed class ColorSchema
	{
		/// <summary>
		/// Color.FromArgb throws for components outside 0..255, so interpolated values are clamped
		/// here.
		/// </summary>
		private static int Trunc(int s)
		{
			if (s < 0) s = 0;
			if (s > 255) s = 255;
			return s;
		}

		/// <summary>
		/// Получить цвет по индексу
		/// </summary>
		/// <param name="max">Верхняя граница градиентный цветовой палиры</param>
		/// <param name="min">Нижняя граница градиентный цветовой палиры</param>
		/// <param name="coeff">Значение коеффициента из общего диапазона цветов, от 0 до 1</param>
		/// <returns>Цвет из цветовой схемы</returns>
		public static Color GetSchemaColor(Color max, Color min, double coeff)
		{
			// Each channel is blended linearly: coeff 0 gives min and 1 gives max. Example: min R
			// 0, max R 200 and coeff 0.25 give R 50.
			return Color.FromArgb(
				Trunc((int)(min.A + (max.A - min.A) * coeff)),
				Trunc((int)(min.R + (max.R - min.R) * coeff)),
				Trunc((int)(min.G + (max.G - min.G) * coeff)),
				Trunc((int)(min.B + (max.B - min.B) * coeff)));
		}

        /// <summary>
		/// Размер схемы - в шагах
		/// </summary>
		public int Size = 100;

		/// <summary>
		/// Цвет в верхней точке диапазона
		/// </summary>
		public Color UpperEndColor { get; set; }

		/// <summary>
		/// Цвет в нуле в верхной половине диапазона
		/// </summary>
		public Color UpperZeroColor { get; set; }

		/// <summary>
		/// Цвет в нуле в нижней половине диапазона
		/// </summary>
		public Color LowerZeroColor { get; set; }

		/// <summary>
		/// Цвет в нижняя точке диапазона
		/// </summary>
		public Color LowerEndColor { get; set; }
	}

	/// <summary>
	/// Plain holder; no order between Min, Middle and Max is enforced.
	/// </summary>
	public sealed class RangeSchema
	{
		private double _middle;
		private double _max;

		/// <summary>
		/// Визуальный минимум
		/// </summary>
		public double Min { get; set; }

		/// <summary>
		/// Первый порог
		/// </summary>
		public double Max
		{
			get
			{
				return _max;
			}
			set
			{
				_max = value;
			}
		}

		/// <summary>
		/// Второй порог
		/// </summary>
		public double Middle
		{
			get
			{
				return _middle;
			}
			set
			{
				_middle = value;
			}
		}
	}
}
