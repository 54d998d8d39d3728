/*
 * Describes one strategy parameter swept from Minimum to Maximum in steps of Step. Reset puts
 * Value at Minimum. Increment then advances it one step at a time until the next value would pass
 * Maximum, and at that point InProcess turns false. GetAllValues lists every value in the range
 * for a selected parameter, and IndexOf maps a value back to its step number.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Serialization;
using SELRABEX.Common.Helpers;
using TA.Script;

namespace TA
{
	/// <summary>
	/// Параметры тестов
	/// </summary>
	[Serializable]
	public class OptimizatonParameters
	{
		private bool _inProcess;
		public string Name { get; set; }

		public double Minimum { get; set; }

		public double Maximum { get; set; }

		public double Step { get; set; }

		public double Value { get; set; }

		public bool Selected { get; set; }

		public string AlgorithmName { get; set; }

		public double RealMaximum { get; set; }

		public void Reset()
		{
			Value = Minimum;
			_inProcess = Value <= Maximum;
		}

		public bool InProcess
		{
			get { return _inProcess; }
		}

		/// <summary>
		/// Инкриментирует значение и проверяет не вышло ли оно за пределы выбранного интервала
		/// </summary>
		public bool Increment()
		{
			var result = false;

			// Rounds to the larger decimal count of Step and Value so floating error does not
			// build up. For example, Value 0.1 and Step 0.2 give 0.30000000000000004, which rounds
			// to 0.3 at one place.
			var next = Math.Round(Value + Step, Math.Max(Decimals(Step), Decimals(Value)));
			if (next <= Maximum)
			{
				Value = next;
				result = true;
			}
			else
			{
				// Value stays at the last in-range value once the range is exhausted.
				_inProcess = false;
			}

			return result;
		}

		private static int Decimals(double number)
		{
			// Uses up to 15 decimals in the invariant culture, so the separator is always '.'. For
			// example, 0.25 formats as ".25" and gives 2, while 0 formats as "" and gives 0.
			var parts = number.ToString("#.###############", CultureInfo.InvariantCulture).Split('.');
			return parts.Length > 1 ? parts[1].Length : 0;
		}

		/// <summary>
		/// Возвращает максимальное кол-во шагов.
		/// </summary>
		public int Count
		{
			get
			{
				// Counts the values from Minimum to RealMaximum inclusive. For example, Minimum 1,
				// RealMaximum 2 and Step 0.25 give (1 + 0.25) / 0.25 = 5.
				return (int) Math.Round((RealMaximum - Minimum + Step) / Step);
			}
		}

		/// <summary>
		/// Возвращает все возможные значения(с учетом шагов)
		/// </summary>
		public double[] GetAllValues()
		{
			List<double> values = new List<double>();
			if (Selected)
			{
				int round = 0;
				var sss = Step.ToString("#.###############", CultureInfo.InvariantCulture).Replace(',', '.').Split('.');
				if (sss.Length > 1)
				{
					round = sss[1].Length;
				}
				// Rounding each sum keeps the loop exact. For example, Minimum 0.1, Step 0.1 and
				// Maximum 0.3 yield 0.1, 0.2, 0.3. Without rounding, 0.2 + 0.1 would exceed 0.3
				// and the last value would be lost.
				for (double i = Minimum; i <= Maximum; i = Math.Round(i + Step, round))
				{
					values.Add(i);
				}
			}
			else
			{
				// An unselected parameter contributes only its current Value.
				values.Add(Value);
			}
			return values.ToArray();
		}

		public int IndexOf(double value)
		{
			// Reverses the GetAllValues steps. For example, Minimum 1, Step 0.25 and value 1.75
			// give index 3, and the rounding absorbs small floating error.
			return (int) Math.Round((value - Minimum)/Step);
		}
	}
}
