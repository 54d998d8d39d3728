using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TA.Script
{
	public class ScriptedIndicator : ScriptedCode, IScriptedIndicator
	{
        private static readonly int WaitingThreadTimeout = 5000; // Мс

		public ScriptedIndicator()
		{
			ZeroBased = false;
		}

		/// <returns>Имя индикатора</returns>
        public string IndicatorName
        {
            get { return Name; }
            set { Name = value; }
        }

		/// <returns>индикатор - ценовое исследование; иначе осцилятор; свойство является скриптуемым</returns>
		public bool PriceStudy { get; set; }

		/// <returns>входной иследуемый временной ряд</returns>
		public AdsInput Stream
		{
			// This throws if no input has been declared, since First is used on an empty
			// collection.
			get { return AllInputs.Values.First(); }
		}

		/// <returns>Уровни индикатора</returns>
		public List<AdsLevel> Levels = new List<AdsLevel>();

		/// <returns>Отрицательный индикатор: истинно, когда индикатор инвертируется от 0 к 100</returns>
		public bool ZeroBased { get; set; }

		protected string Account { get; private set; }

		/// <summary>
		/// Setup для бумаг с ордерфлоу
		/// </summary>
		/// <param name="positionDataAccess"></param>
		/// <param name="idFI">Id финансового инструмента</param>
		/// <param name="timeFrame">Таймфрейм</param>
		/// <param name="account">Счет</param>
		public void Setup(IPositionDataAccess positionDataAccess, int idFI, int timeFrame, string account)
		{
			Setup(positionDataAccess);
			// Account, instrument id and timeframe are set only for candle inputs. For other input
			// types Account keeps its previous value.
			if (Input.Type != DataPointsEnum.CandleStorage)
				return;
			Account = account;
			Input.IdFI = idFI;
			Input.Timeframe = timeFrame;
		}

		/// <summary>
		/// Используется для задания входного временного ряда
		/// </summary>
		/// <param name="points">входной временной ряд</param>
		public void InitInput(List<DataPoint> points)
		{
			foreach (DataPoint point in points)
			{
				// Time points are registered before the values, so every input point has a
				// matching entry in Times.
				Add2Times(point.DateTime);
			}

			InitInput(Input.Name, points);
		}

		/// <summary>
		/// Используется для задания входного временного ряда
		/// </summary>
		/// <param name="points">входной временной ряд</param>
		public void InitInput(SortedList<long, double> points)
		{
			foreach (var point in points)
			{
				Add2Times(DataPoint.DateTimeFromSeconds(point.Key));
			}

			InitInput(Input.Name, points);
		}

		/// <summary>
		/// Метод для чтения скрипта, определяет значения индикатора по Times (и если надо по Inputs)
		/// </summary>
		public virtual void Evaluate()
		{
		}

		/// <summary>
		/// Добавить уровень
		/// </summary>
		/// <param name="value"></param>
		/// <param name="color"></param>
		/// <param name="owner"></param>
		public void AddLevel(double value, System.Drawing.Color color, string owner = "")
		{
			AddLevel(value, color, LineStyles.Solid, 1, owner);
		}

		/// <summary>
		/// Добавить уровень
		/// </summary>
		/// <param name="value"></param>
		/// <param name="color"></param>
		/// <param name="style"></param>
		/// <param name="width"></param>
		/// <param name="owner"></param>
		public void AddLevel(double value, System.Drawing.Color color, LineStyles style, int width, string owner = "")
		{
			// A level without an owner is attached to the first entry of Series. If no series
			// exists yet, the owner stays empty.
			if (owner == "" && Series.Count > 0)
			{
				owner = Series.First().Key;
			}

			Levels.Add(new AdsLevel(value, color, style, width) {Owner = owner});
		}

		/// <summary>
		/// Запустить расчет
		/// </summary>
		/// <param name="values"></param>
		/// <param name="throwIt">Выкидывать IndicatorInitException</param>
		/// <param name="where">Место вызова метода</param>
		public void Execute(SortedList<string, SortedList<long, double>> values, bool throwIt, string where)
		{
			try
			{
				// The index is reset before CalculateIndicators, so precalculation starts from the
				// first time point.
				CurrentIndex = 0;
				CalculateIndicators();
				
				for (int i = 0; i < Times.Count; i++)
				{
					CurrentIndex = i;
					try
					{
						Evaluate();
					}
					catch (IndicatorInitException)
					{
						if (throwIt)
							throw;
					}
					catch (Exception)
					{
						// Any other script error stops evaluation at this time point. Points
						// already computed stay in Series, and later time points are left
						// unevaluated.
						break;
					}
				}

				foreach (var d in Times)
				{
					long sec = DataPoint.SecondsFromDateTime(d);
					foreach (var ser in Series)
                    {
						// A null target means the results stay in Series only.
						// InitializeAndPrepare always passes null.
						if (values == null)
							continue;
						// Only series whose name the caller pre-registered in values are copied
						// out.
						if (!values.ContainsKey(ser.Value.Name))
							continue;
						if (!ser.Value.Points.ContainsKey(sec))
							continue;
						// Existing timestamps are overwritten, so repeated runs refresh the
						// caller's lists instead of failing on duplicate keys.
						if(!values[ser.Value.Name].ContainsKey(sec))
							values[ser.Value.Name].Add(sec, ser.Value.Points[sec]);
						else
							values[ser.Value.Name][sec] = ser.Value.Points[sec];
					}
				}
			}
			catch (IndicatorInitException)
			{
				if (throwIt)
					throw;
			}
			catch (Exception e)
			{
				LogFileManager.AddError(Name + " Execute", e, "error");
			}
		}

		/// <summary>
		/// Переключает рассчет на тестовый, с использованием библиотеки
		/// </summary>
		public void SwitchToTestCalculation()
		{
			// Repeated calls keep the existing test calculator and library instead of recreating
			// them.
			if (indicatorCalculator != null && (indicatorCalculator is IndicatorCalculatorTestingWithRefactoring))
				return;
			indicatorCalculator = new IndicatorCalculatorTestingWithRefactoring(this);
			_LIB = new LibStorage(indicatorCalculator);
		}

		/// <summary>
		/// Инициализация и заполнение входных полей
		/// </summary>
		/// <param name="pointsSimple"></param>
		/// <param name="pointsCandle"></param>
		/// <param name="inThread"></param>
		/// <returns></returns>
		public override bool InitializeAndPrepare(SortedList<long, double> pointsSimple, List<DataPoint> pointsCandle, bool inThread)
		{
			ProcessInitialization();
			Prepare();

			// Clearing happens after Prepare and before Times is rebuilt, so the script's setup
			// survives while previous data does not.
			Clear();
			// Union drops duplicates, so a second present in both inputs is added to Times only
			// once.
			var secnds = pointsSimple.Select(x => x.Key).Union(pointsCandle.Select(x => DataPoint.SecondsFromDateTime(x.DateTime)));

			foreach (var sec in secnds)
			{
				Add2Times(DataPoint.DateTimeFromSeconds(sec));
			}

			foreach (var input in AllInputs)
			{
				if (input.Value.Type == DataPointsEnum.SortedListLongDouble)
				{
					InitInput(input.Value.Name, pointsSimple);
				}
				if (input.Value.Type == DataPointsEnum.CandleStorage)
				{
					InitInput(input.Value.Name, pointsCandle);
				}
			}

			if (inThread)
			{
				Task th = Task.Factory.StartNew(() => Execute(null, true, "InitializeAndPrepare in thread"));
				// Task.Wait returns false if Execute has not finished within 5000 ms, but the task
				// keeps running in the background. An IndicatorInitException raised inside the
				// task surfaces here wrapped in an AggregateException.
				return th.Wait(WaitingThreadTimeout); //ждем 5 секунд
			}

			Execute(null, true, "InitializeAndPrepare");
			return true;
		}

		/// <summary>
		/// выполнить расчет
		/// </summary>
		public override bool ProcessEvaluation()
		{
			Evaluate();
			return base.ProcessEvaluation();
		}

		/// <summary>
		/// выполнить инициализацию
		/// </summary>
		public override bool ProcessInitialization()
		{
			Initialize();
			return base.ProcessInitialization();
		}

		/// <summary>
		/// Надо ли корректировать серию, по факту (не по тому что поставлено в инициализации)
		/// </summary>
		/// <param name="serName"></param>
		/// <returns></returns>
		public bool NeedToCorrect(string serName)
		{
			XSeries ser;
			// This returns false both for an unknown series name and for a series that does not
			// need correction.
			return Series.TryGetValue(serName, out ser) && ser.NeedToCorrect;
		}
	}
}
