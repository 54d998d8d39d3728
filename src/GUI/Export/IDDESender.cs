namespace GUI.Export
{
	/// <summary>
	/// Тип действий выполняемых клиентом DDE
	/// </summary>
	public enum DDEAction
	{
		/// <summary>
		/// запрос на открытие DDE-канала передачи данных
		/// </summary>
		Open,
		/// <summary>
		/// запрос на закрытие DDE-канала
		/// </summary>
		Close,
		/// <summary>
		/// запрос для отправки данных DDE-серверу от имени данного DDE-клиента (не поддерживается в данной реализации)
		/// </summary>
		Send,
		/// <summary>
		/// запрос для передачи значения вычисляемого выражения
		/// </summary>
		Request
	};

	/// <summary>
	/// Интерфейс вызывающего класса
	/// </summary>
	public interface IDDESender
	{
		/// <summary>
		/// Вызывающий класса
		/// </summary>
		object Sender { get; }

		/// <summary>
		/// Событие обработки запроса
		/// </summary>
		/// <param name="action">Вид запроса</param>
		/// <param name="CommandText">аргумент запроса, в данном слечае вычисляемое выражение (в переводе на русский язык)</param>
		/// <param name="ValueText">выходное значение</param>
		void OnComplete(DDEAction action, string CommandText, string ValueText);
	};
}
