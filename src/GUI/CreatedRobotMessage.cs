using MTS;

namespace GUI
{
	/// <summary>
	/// Форма сообщений, предназначенных для добавления созданного робота в окно тестера.
	/// </summary>
	public class CreatedRobotMessage : FormMessageBase
	{
		/// <summary>
		/// Возвращает идентификатор робота в таблице [dbo].[MTS]. 
		/// </summary>
		public int MTSID { get; private set; }

		/// <summary>
		/// Создает новый экземпляры класса CreatedRobotMessage с заданными параметрами.
		/// </summary>
		/// <param name="mtsid">Идентификатор робота в таблице [dbo].[MTS].</param>
		public CreatedRobotMessage(int mtsid)
		{
			// The id is stored as given; zero or negative values are not rejected here.
			this.MTSID = mtsid;
		}
	}
}
