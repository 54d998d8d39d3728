using System;
using System.Linq;

namespace TA
{
	/// <summary>
	/// Одна сетка результатов оптимизации (один показатель): значение на каждую комбинацию
	/// выбранных параметров. Один выбранный параметр даёт ряд (Values2D), два - поверхность
	/// (Values3D); X - первый параметр, Y - второй.
	/// </summary>
	[Serializable]
	public class OptimizationResultItem
	{
		public double[] Values2D { get; private set; }

		public double[,] Values3D { get; private set; }

		public double StepX { get; private set; }
		public double StepY { get; private set; }
		public double MinValueX { get; private set; }
		public double MaxValueX { get; private set; }
		public double MinValueY { get; private set; }
		public double MaxValueY { get; private set; }

		public OptimizationResultItem(OptimizatonParameters[] parameters)
		{
			if (parameters.Length >= 2)
			{
				Values3D = new double[parameters[0].Count, parameters[1].Count];
			}
			else
			{
				Values2D = new double[parameters.Length == 1 ? parameters[0].Count : 1];
			}
			if (parameters.Length >= 1)
			{
				StepX = parameters[0].Step;
				MinValueX = parameters[0].Minimum;
				MaxValueX = parameters[0].RealMaximum;
			}
			if (parameters.Length >= 2)
			{
				StepY = parameters[1].Step;
				MinValueY = parameters[1].Minimum;
				MaxValueY = parameters[1].RealMaximum;
			}
		}

		/// <summary>
		/// Значение в клетке (x, y); у ряда y не учитывается.
		/// </summary>
		public double this[int x, int y]
		{
			get { return Values3D != null ? Values3D[x, y] : Values2D[x]; }
			set
			{
				if (Values3D != null)
				{
					Values3D[x, y] = value;
				}
				else
				{
					Values2D[x] = value;
				}
			}
		}

		public double Min
		{
			get { return Values3D != null ? Values3D.Cast<double>().Min() : Values2D.Min(); }
		}

		public double Max
		{
			get { return Values3D != null ? Values3D.Cast<double>().Max() : Values2D.Max(); }
		}
	}
}
