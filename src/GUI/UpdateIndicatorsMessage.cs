using System.Collections.Generic;
using System.Collections.ObjectModel;

using TA.Script;

namespace GUI
{
	/// <summary>
	/// Форма сообщений, предназначенных для обновления индикаторов на графике.
	/// </summary>
	public class UpdateIndicatorsMessage : FormMessageBase
	{
		/// <summary>
		/// Список индикаторов, которые нужно добавить на график.
		/// </summary>
		private List<IndicatorToDraw> indicatorsToDraw = new List<IndicatorToDraw>();

		/// <summary>
		/// Возвращает идентификатор финансового инструмента, индикаторы которого надо обновить.
		/// </summary>
		public int IdFi { get; private set; }

		/// <summary>
		/// Возвращает идентификатор робота в таблице [dbo].[MTS]. 
		/// </summary>
		public int MTSID { get; private set; }

		/// <summary>
		/// Список индикаторов, которые нужно добавить на график. 
		/// </summary>
		public ReadOnlyCollection<IndicatorToDraw> IndicatorsToDraw
		{
			get
			{
				// Each read wraps the same underlying list, so later AddIndicatorsToDraw calls
				// show up in wrappers already handed out.
				return indicatorsToDraw.AsReadOnly();
			}
		}

		/// <summary>
		/// Создает новый экземпляр класса UpdateIndicatorsMessage с заданными параметрами.
		/// </summary>
		/// <param name="mtsid">Идентификатор робота, для которого необходимо обновить индикаторы.</param>
		/// <param name="idfi">Финансовый инструмент, индикаторы которого нужно обновить.</param>
		public UpdateIndicatorsMessage(int mtsid, int idfi)
		{
			// The argument order differs from SelectedRobotMessage: robot id first, then
			// instrument id. Both are int, so swapping them still compiles.
			this.MTSID = mtsid;
			this.IdFi = idfi;
		}

		/// <summary>
		/// Добавляет список индикаторов, которые нужно добавить на график.
		/// </summary>
		/// <param name="indicatorsToDraw">Индикаторы для рисования на графике.</param>
		public void AddIndicatorsToDraw(IEnumerable<IndicatorToDraw> indicatorsToDraw)
		{
			// Throws ArgumentNullException on a null sequence; duplicates are kept.
			this.indicatorsToDraw.AddRange(indicatorsToDraw);
		}
	}
}
