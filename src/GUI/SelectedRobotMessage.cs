using System.Collections.Generic;
using System.Collections.ObjectModel;

using MTS;
using TA.Script;

namespace GUI
{
	/// <summary>
	/// Форма сообщений, предназначенных для выбора робота (где ранее был выбран другой робот).
	/// </summary>
	public class SelectedRobotMessage : FormMessageBase
	{
		/// <summary>
		/// Индикаторы, которые надо нарисовать на графике.
		/// </summary>
		private List<IndicatorToDraw> indicatorsToDraw = new List<IndicatorToDraw>();

		/// <summary>
		/// Возвращает идентификатор финансового инструмента, для которого нужно переключить график.
		/// </summary>
		public int IdFi { get; private set; }

		/// <summary>
		/// Возвращает таймфрейм, на котором нужно переключить график.
		/// </summary>
		public int Timeframe { get; private set; }

		/// <summary>
		/// Возвращает роботf для которого нужно переключить график.
		/// </summary>
		public MTSWorker MTSWorker { get; private set; }

		/// <summary>
		/// Если значение параметра равно true, это повторное выбор уже выбранного робота.
		/// </summary>
		public bool Repeated { get; private set; }

		/// <summary>
		/// Индикаторы, которые надо нарисовать на графике.
		/// </summary>
		public ReadOnlyCollection<IndicatorToDraw> IndicatorsToDraw
		{
			get
			{
				// Each read returns a new read-only wrapper over the live list, so indicators
				// added later also appear through wrappers taken earlier.
				return this.indicatorsToDraw.AsReadOnly();
			}
		}

		/// <summary>
		/// Создает новый экземпляр класса SelectedRobotMessage с заданными параметрами.
		/// </summary>
		/// <param name="idfi">Финансовый инструмент, для которого нужно переключить график.</param>
		/// <param name="timeframe">Таймфрейм, на котором нужно переключить график.</param>
		/// <param name="worker">Робот, для которого нужно переключить график.</param>
		/// <param name="repeated">Если это повторное выбор уже выбранного робота, значение равно true.</param>
		public SelectedRobotMessage(int idfi, int timeframe, MTSWorker worker, bool repeated)
		{
			// Arguments are stored unchecked, so a null worker is accepted here.
			this.IdFi = idfi;
			this.Timeframe = timeframe;
			this.MTSWorker = worker;
			// Repeated only records the caller's flag; nothing here compares against a previous
			// selection.
			this.Repeated = repeated;
		}

		/// <summary>
		/// Добавляет индикатор, который надо нарисовать на графике.
		/// </summary>
		/// <param name="indicator">Нарисовываемый на графике индикатор.</param>
		public void AddIndicatorToDraw(IndicatorToDraw indicator)
		{
			// The list keeps duplicates, null entries and insertion order.
			this.indicatorsToDraw.Add(indicator);
		}

		/// <summary>
		/// Добавляет список индикаторов, которые нужно нарисовать на графике.
		/// </summary>
		/// <param name="indicatorsToDraw">Индикаторы для рисования на графике.</param>
		public void AddIndicatorsToDraw(IEnumerable<IndicatorToDraw> indicatorsToDraw)
		{
			// Throws ArgumentNullException if the sequence is null; items are appended after
			// existing ones in enumeration order.
			this.indicatorsToDraw.AddRange(indicatorsToDraw);
		}
	}
}
