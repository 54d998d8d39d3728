/*
 * Holds the outcome of an optimization run: the total time, all tested parameters, the selected
 * ones, and one OptimizationResultItem grid per performance figure. The constructor creates a grid
 * for each Kind from the selected parameters. AddResultIteration then writes one value per figure
 * into cell [x, y] of each grid. Figures missing from a report are stored as 0, and an exception
 * while writing is logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using SELRABEX.Common.Helpers;
using TA.Script;

namespace TA
{
	/// <summary>
	/// Класс результата тестов.
	/// </summary>
	[Serializable]
	public class OptimizationResult
	{
		/// <summary>
		/// Возможные показатели эффективности стратегии:
		/// </summary>
		public enum Kind
		{
			[Description("Доходность")]
			YieldPercent = 0,
			[Description("Профит фактор")]
			ProfitFactor = 1,
			[Description("Фактор восстановления")]
			RecoveryFactor = 2,
			[Description("Максимальная просадка")]
			MaxDrawDownPercent = 3,
			[Description("Доля прибыльных сделок")]
			ProfitablePartPercent = 4,
			[Description("Средняя сделка, %")]
			AverageDealPercent = 5,
			[Description("Число сделок")]
			DealsCount = 6,
			[Description("Средний % прибыльных сделок")]
			ProfitAveragePercent = 7,
			[Description("Коэфф. наклона")]
			Torlafen = 8,
			[Description("Коэфф. бета")]
			Beta = 9,
			[Description("Отклонение")]
			Sigma = 10,
			[Description("Доходность/Риск")]
			TorlafenSigma = 11,
			// Names the equity report (MTS) fills the same figures under.
			[Description("Максимальная просадка")] MaxDDPercent = MaxDrawDownPercent,
			/// <summary>
			/// Each alias shares its number with an earlier member. Enum.GetValues in the
			/// constructor therefore returns it again, and the second assignment replaces the grid
			/// created under the same key. The dictionary ends with 12 keys.
			/// </summary>
			[Description("Доля прибыльных сделок")] PofitablePercent = ProfitablePartPercent,
			[Description("Средняя сделка, %")] AverageTradePercent = AverageDealPercent,
			[Description("Число сделок")] TotalTrades = DealsCount,
			[Description("Коэфф. наклона")] KRegression = Torlafen,
			[Description("Коэфф. бета")] BRegression = Beta,
			[Description("Отклонение")] C = Sigma,
			[Description("Доходность/Риск")] D = TorlafenSigma,
		}

		/// <summary>
		/// Общее время
		/// </summary>
		public TimeSpan TotalTime;

		public OptimizatonParameters[] SelectedParameters;

		public OptimizatonParameters[] AllParameters;
		
		/// <summary>
		/// Массив цифр - результатов оптимизации.
		/// </summary>
		public OptimizationResultItem this[Kind kind]
		{
			get
			{
				// A Kind value outside the defined set, such as (Kind)99, returns null instead of
				// throwing.
				if (optimizationResults.ContainsKey(kind))
				{
					return optimizationResults[kind];
				}
				return null;
			}
		}
		/// <summary>
		/// Keyed by the numeric Kind value, so an alias name and its original read and write the
		/// same grid.
		/// </summary>
		private Dictionary<Kind, OptimizationResultItem> optimizationResults = new Dictionary<Kind, OptimizationResultItem>();

		/// <summary>
		/// Конструктор
		/// </summary>
		public OptimizationResult(TimeSpan totalTime, List<OptimizatonParameters> parameters)
		{
			TotalTime = totalTime;
			AllParameters = parameters.ToArray();
			// Only parameters marked Selected are passed to the grids.
			SelectedParameters = parameters.Where(x => x.Selected).ToArray();
			foreach (Kind kind in Enum.GetValues(typeof(Kind)))
			{
				optimizationResults[kind] = new OptimizationResultItem(SelectedParameters);
			}
		}

		/// <summary>
		/// Добавляет результат одной итерации
		/// </summary>
		public void AddResultIteration(int x, int y, Dictionary<Kind, double> report)
		{
			try
			{
				// Assigning through the item indexer inside this loop changes the grid's own cell,
				// not the dictionary, so enumerating Keys stays valid.
				foreach (Kind kind in optimizationResults.Keys)
				{

					double value = 0;
					// A null report or a missing figure writes 0, so every grid gets a value for
					// each iteration.
					if (report != null && report.ContainsKey(kind))
					{
						value = report[kind];
					}
					optimizationResults[kind][x, y] = value;
				}
			}
			catch (Exception e)
			{
				// An exception from one grid ends the loop, so the remaining figures of this
				// iteration are not written and the caller sees no error.
				SELRABEX.Common.Helpers.LogFileManager.AddError("AddResultIteration", e, "error");
			}
		}
	}
}
